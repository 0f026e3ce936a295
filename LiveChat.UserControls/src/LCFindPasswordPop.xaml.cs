/*
 * Lets a user ask the LiveChat web service to reset a password from a popup hosted by an
 * LCLogonMainGrid. Clicking submit disables the button, validates the company name and content
 * boxes with CheckInput, then Submit calls the SOAP service and ProcessResult turns its numeric
 * result and message code into a localized alert or message box. Cancel and the close image both
 * ask MainGrid to hide the popup. MainGrid must be assigned by the host before any handler runs,
 * since every path uses it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using LiveChat.Entities;
using System.Windows.Threading;
using LiveChat.UserControls.LiveChatWS;
using System.ServiceModel;
using System.Configuration;
using LiveChat.CustomControls;

namespace LiveChat.UserControls
{
	public partial class LCFindPasswordPop : UserControl
	{
        /// <summary>
        /// Host grid that shows the alert and message boxes and toggles this popup; set by the
        /// owner, not here.
        /// </summary>
        public LCLogonMainGrid MainGrid;

        /// <summary>
        /// SOAP client built lazily on the first Submit and reused for later submits.
        /// </summary>
        LiveChatWSSoapClient LCWS;

		public LCFindPasswordPop()
		{
			this.InitializeComponent();
		}
        /// <summary>
        /// Every user-facing text goes through LCUserLanguage by resource key, so messages follow
        /// the current UI language.
        /// </summary>
        private string GetDynamicString(string key)
        {
            return LCUserLanguage.GetDynamicString(key);
        }

        #region Methods
        private void Submit()
        {
            try
            {
                if (LCWS == null)
                {
                    // The endpoint base comes from the LiveChatCP app setting; a missing or
                    // whitespace-only value falls back to the built-in address.
                    string address = ConfigurationSettings.AppSettings["LiveChatCP"];
                    if (address == null || string.IsNullOrEmpty(address.Trim()))
                    {
                        address = "http://cp1.acme.example/LiveChatCP/";
                    }
                    // Guarantees the separator before appending the service file, e.g.
                    // ".../LiveChatCP" becomes ".../LiveChatCP/LiveChat.asmx" instead of
                    // ".../LiveChatCPLiveChat.asmx".
                    if (!address.EndsWith("/"))
                    {
                        address += "/";
                    }
                    LCWS = new LiveChatWSSoapClient("LiveChatWSSoap", new EndpointAddress(address + "LiveChat.asmx"));
                }

                string resultMessage = "";
                // The lookup type is the numeric Tag of the selected combo item; with no selection
                // or a non-numeric Tag the resulting exception is handled by the catch below.
                ComboBoxItem cbi = Cb_InputTitle.SelectedItem as ComboBoxItem;
                int type = int.Parse(cbi.Tag.ToString());
                // The service returns a status code and fills resultMessage with a code word that
                // ProcessResult maps to text.
                int result = LCWS.resetLiveChatPassword(Tb_companyName.Text, type, Tb_InputContent.Text, out resultMessage);
                ProcessResult(result, resultMessage);
            }
            catch (Exception ex)
            {
                // Any failure, whether network, endpoint or parsing, is logged and then shown as
                // an error alert instead of propagating to the click handler.
                UserErrorLog.Log(ex, "Submit");
                MainGrid.ShowAlertBox("LCFindPasswordPop", "Submit",
                    GetDynamicString("Error_FindPassword"),
                    GetDynamicString("Error_FindPassword_Desc"),
                    ex, AlertType.Error);
            }
        }

        private void Cancel()
        {
            MainGrid.Switch_FindPasswordPop(false);
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, focusing the offending box;
        /// emptiness is tested before length so an empty box gets the "input" message rather than
        /// the "too short" one.
        /// </summary>
        private bool CheckInput()
        {
            if (Tb_companyName.Text == "")
            {
                MainGrid.ShowAlertBox(
                    GetDynamicString("Error_FindPassword_InputCompanyName"),
                    GetDynamicString("Error_FindPassword_InputCompanyName_Desc"),
                    AlertType.Warning);
                Tb_companyName.Focus();
                return false;
            }
            if (Tb_InputContent.Text == "")
            {
                MainGrid.ShowAlertBox(
                    GetDynamicString("Error_FindPassword_InputContent"),
                    GetDynamicString("Error_FindPassword_InputContent_Desc"),
                    AlertType.Warning);
                Tb_InputContent.Focus();
                return false;
            }
            // Lengths count raw characters without trimming: "A" fails here, "  " passes, and 101
            // characters fails the later limit of 100.
            if (Tb_companyName.Text.Length < 2)
            {
                MainGrid.ShowAlertBox(
                    GetDynamicString("Error_FindPassword_CompanyNameLen"),
                    GetDynamicString("Error_FindPassword_CompanyNameLen_Desc"),
                    AlertType.Warning);
                Tb_companyName.Focus();
                return false;
            }
            if (Tb_InputContent.Text.Length < 2)
            {
                MainGrid.ShowAlertBox(
                    GetDynamicString("Error_FindPassword_ContentLen"),
                    GetDynamicString("Error_FindPassword_ContentLen_Desc"),
                    AlertType.Warning);
                Tb_InputContent.Focus();
                return false;
            }
            if (Tb_companyName.Text.Length > 100)
            {
                MainGrid.ShowAlertBox(
                    GetDynamicString("Error_FindPassword_TooLong"),
                    GetDynamicString("Error_FindPassword_TooLong_Desc"),
                    AlertType.Warning);
                Tb_companyName.Focus();
                return false;
            }
            if (Tb_InputContent.Text.Length > 100)
            {
                MainGrid.ShowAlertBox(
                    GetDynamicString("Error_FindPassword_TooLong"),
                    GetDynamicString("Error_FindPassword_TooLong_Desc"),
                    AlertType.Warning);
                Tb_InputContent.Focus();
                return false;
            }
            return true;
        }

        private void ProcessResult(int result, string message)
        {
            // Only 1 means success; the same key serves as both title and description.
            if (result == 1)
            {
                MainGrid.ShowAlertBox(
                    GetDynamicString("L_FindPassword_Succeed"),
                    GetDynamicString("L_FindPassword_Succeed"),
                    AlertType.Info);
            }
            else
            {
                string basetitle = GetDynamicString("L_FindPassword_Failed");
                string title = "";
                // Known code words each have their own localized text; every other value,
                // including null, falls to the default case.
                switch (message)
                {
                    case "NEEDMOREINFO":
                        title = GetDynamicString("Error_FindPassword_NEEDMOREINFO");
                        break;
                    case "NOTFOUND":
                        title = GetDynamicString("Error_FindPassword_NOTFOUND");
                        break;
                    case "INACCURACY":
                        title = GetDynamicString("Error_FindPassword_INACCURACY");
                        break;
                    case "SYSTEMERROR":
                        title = GetDynamicString("Error_FindPassword_SYSTEMERROR");
                        break;
                    case "SENDMAILERROR":
                        title = GetDynamicString("Error_FindPassword_SENDMAILERROR");
                        break;
                    case "NOADMIN":
                        title = GetDynamicString("Error_FindPassword_NOADMIN");
                        break;
                    case "TOOMANYADMIN":
                        title = GetDynamicString("Error_FindPassword_TOOMANYADMIN");
                        break;
                    default:
                        // The raw code is appended to the generic text so an unrecognized reply is
                        // still visible, e.g. "XYZ" shows the unknown-error text followed by
                        // "XYZ".
                        title = GetDynamicString("Error_FindPassword_UNKNOW") + message;
                        break;
                }
                // Base failure title and specific reason are joined on two lines in one message
                // box.
                MainGrid.ShowMessageBox(basetitle + "\r\n" + title);
            }
        }
        #endregion

        #region UI
        private void btn_sumbit_Click(object sender, RoutedEventArgs e)
        {
            // The button stays disabled while validation and the blocking service call run, and is
            // re-enabled afterwards whatever the outcome, since Submit catches its own exceptions.
            btn_sumbit.IsEnabled = false;
            if (CheckInput())
            {
                Submit();
            }
            btn_sumbit.IsEnabled = true;
        }

        private void btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            Cancel();
        }

        private void Img_Close_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Same effect as Cancel: hides the popup through the host grid.
            MainGrid.Switch_FindPasswordPop(false);
        }

        private void Tb_companyName_FocusableChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

        }
        #endregion
    }
}
