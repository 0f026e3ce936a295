/*
 * Shows one offline message, found by id in LCUser.ServiceOfflineMessages, with a reply box. The
 * user can reply, close the message, or cancel. Reply and Close both send
 * OfflineMessage_ReplyMessage, Close with the fixed text "CLOSE", then refresh the parent grid.
 * Every exit path calls LC_ProcessOfflineMessageLocker with false, then hides the parent window.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Data;

using LiveChat.Entities;

namespace LiveChat.UserControls
{
    /// <summary>
    /// Interaction logic for LCServiceReplyOfflineMessage.xaml
    /// </summary>
    public partial class LCServiceReplyOfflineMessage : UserControl
    {
        #region Public Declare
        

        public LCServiceMainGrid_New ServiceMainGrid;
        public Guid MessageId;
        public DataRow MessageDataRow;
        public LCServiceSubWindow ParentWindow = null;
        #endregion

        #region Construct & Other Private Functions
        private string GetDynamicString(string key)
        {
            return ServiceMainGrid.GetDynamicString(key);
        }
        /// <summary>
        /// Fields are assigned before BindData because it reads MessageId and alerts through
        /// ServiceMainGrid. When allowcontrolenalbe is false only Cancel stays usable, so the
        /// message can be viewed but not answered or closed.
        /// </summary>
        public LCServiceReplyOfflineMessage(LCServiceSubWindow parent, LCServiceMainGrid_New maingrid, Guid messsageid,bool allowcontrolenalbe)
        {
            InitializeComponent();
             this.MessageId = messsageid;
            this.ParentWindow = parent;
            this.ServiceMainGrid = maingrid;
            BindData();

            this.Btn_Reply.IsEnabled = allowcontrolenalbe;
            this.Btn_Close.IsEnabled = allowcontrolenalbe;
            Tb_ReplyContent.IsEnabled = allowcontrolenalbe;

        }

        private bool ReplyOfflineMessage()
        {
            try
            {
                // Checks run in this order: invalid text, then empty or whitespace-only. Either
                // one alerts and returns false, which keeps the window open.
                if (CommonClass.ContainInvalidText(this.Tb_ReplyContent.Text))
                {
                    this.ServiceMainGrid.ShowAlertBox(GetDynamicString("Error_ContainInvalidString"), GetDynamicString("Error_ContainInvalidString"), AlertType.NoAlert);
                    return false;
                }
                if (string.IsNullOrEmpty(Tb_ReplyContent.Text) || Tb_ReplyContent.Text.Trim() == "")
                {
                    this.ServiceMainGrid.ShowAlertBox(GetDynamicString("S_Str_CannotReplyEmpty"), GetDynamicString("S_Str_CannotReplyEmpty"), AlertType.NoAlert);
                    Tb_ReplyContent.Focus();
                    return false;
                }
                LCUser.Send(MessageClass.OfflineMessage_ReplyMessage(LCUser.CompanyId,LCUser.AutoUserId,MessageId, this.Tb_ReplyContent.Text.Trim()));
               
                // The parent grid is refreshed and the message lock released only after the send
                // call returns.
                this.ParentWindow.ParentMaingrid.UpdateData();     
                this.ServiceMainGrid.LC_ProcessOfflineMessageLocker(this.MessageId, false);
            }
            catch (Exception ex)
            {
                this.ServiceMainGrid.ShowAlertBox(ex.Message, ex.Message, AlertType.NoAlert);
                return false;
            }
            return true;
        }
        public void BindData()
        {
            try
            {
                if (LCUser.ServiceOfflineMessages == null || LCUser.ServiceOfflineMessages.Tables.Count==0)
                {
                    this.ServiceMainGrid.ShowAlertBox(GetDynamicString("S_Str_NoOfflineMsgData"), GetDynamicString("S_Str_NoOfflineMsgData"), AlertType.AlertBox);
                    return;
                }
                // Matches the MessageId column against the Guid's string form; only the first
                // matching row is shown.
                DataRow[] collectedRows = LCUser.ServiceOfflineMessages.Tables[0].Select("MessageId='" + this.MessageId.ToString() + "'");
                if (collectedRows == null || collectedRows.Length == 0)
                {
                    this.ServiceMainGrid.ShowAlertBox(GetDynamicString("S_Str_NoSpeOfflineMsg"), GetDynamicString("S_Str_NoSpeOfflineMsg"), AlertType.AlertBox);
                    return;
                }
                MessageDataRow = collectedRows[0];
                Tb_MessageContent.Text = MessageDataRow["Content"].ToString();
                // Any reply already stored is loaded into the reply box, so the agent edits it
                // rather than starting blank.
                Tb_ReplyContent.Text = MessageDataRow["ReplyContent"].ToString();

            }
            catch
            {
            }            
        }

        private void HideWindow()
        {
            // Hides the window first, then calls OnHide.
            this.ParentWindow.Hide();
            this.ParentWindow.OnHide();
        }
        private void ResetControls()
        {
            this.Tb_MessageContent.Clear();
            this.Tb_ReplyContent.Clear();
        }
        #endregion

        #region Events handlers

        private void Btn_Cancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ResetControls();
            // Cancel sends nothing to the server; it only clears the text boxes and releases the
            // lock.
            ServiceMainGrid.LC_ProcessOfflineMessageLocker(MessageId, false);
            HideWindow();
        }

        private void Btn_OK_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (ReplyOfflineMessage())
                HideWindow();
        }

        private void Btn_Close_Click(object sender, RoutedEventArgs e)
        {
            // Closing asks for confirmation first; answering anything but Yes leaves the message
            // and its lock untouched.
            if (ParentWindow.ParentMaingrid.ServiceMainGrid.ShowConfirmBox(ParentWindow, GetDynamicString("S_Str_SureCloseOfflineMsg"), GetDynamicString("S_Str_SureCloseOfflineMsg"), CustomControls.TaskDialogIcon.QuestionIcon, CustomControls.TaskDialogButton.YesNo) == CustomControls.TaskDialogResult.Yes)
            {
                LCUser.Send(MessageClass.OfflineMessage_ReplyMessage(LCUser.CompanyId, LCUser.AutoUserId, MessageId, "CLOSE"));
                this.ParentWindow.ParentMaingrid.UpdateData();
                ServiceMainGrid.LC_ProcessOfflineMessageLocker(MessageId, false);
                HideWindow();
            }
        }
        #endregion
    }

}
