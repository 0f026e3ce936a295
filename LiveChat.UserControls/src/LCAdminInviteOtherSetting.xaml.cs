/*
 * Edits four integers for the visitor invitation image: top margin, left margin, width and height.
 * They live in slots 0 to 3 of ChatSetting.InviteAdvSetting on the shared AdminMainGrid. Init
 * fills the boxes from those slots once InviteAdvChanged is set, and otherwise from
 * LCUser.PageSetting. OK runs CheckInput, which stops at the first bad box and writes all four
 * slots only when every value passes; OK then raises the change flags and hides the hosting
 * sub-window. Set Default copies LCUser.DefaultPageSetting into the boxes only, so the slots
 * change when OK is next pressed.
 */
using System;
using System.Data.SqlClient;
using System.Windows;
using System.Windows.Controls;
using LiveChat.CustomControls;
using LiveChat.Entities;


namespace LiveChat.UserControls
{
    public partial class LCAdminInviteOtherSetting : UserControl
    {
        /// <summary>
        /// Sub-window that hosts this panel; Cancel and a successful OK hide it rather than close
        /// it.
        /// </summary>
        public LCAdminSubWindow ParentWindow;
        /// <summary>
        /// Shared grid that owns SystemSetting, shows alerts, and whose own ParentWindow gets focus
        /// back after this panel is hidden.
        /// </summary>
        public LCAdminMainGrid AdminMainGrid;

        public LCAdminInviteOtherSetting(LCAdminSubWindow parentwindow,LCAdminMainGrid adminmaingrid)
		{
            // InitLanguage runs before InitializeComponent, so
            // LCUserLanguage.InitLanguageBySetting is given this control before its XAML elements
            // are created.
            InitLanguage();
            this.InitializeComponent();
            this.ParentWindow = parentwindow;
            this.AdminMainGrid = adminmaingrid;
        }

        public void Init()
        {
            try
            {
                // The saved array wins only when InviteAdvChanged is true and the array is not
                // null; if it has fewer than four slots, the exception is caught below with the
                // earlier boxes already filled.
                if (AdminMainGrid.SystemSetting.ChatSetting.InviteAdvChanged && AdminMainGrid.SystemSetting.ChatSetting.InviteAdvSetting != null)
                {
                    Tb_MarginTop.Text = AdminMainGrid.SystemSetting.ChatSetting.InviteAdvSetting[0].ToString();
                    Tb_MarginLeft.Text = AdminMainGrid.SystemSetting.ChatSetting.InviteAdvSetting[1].ToString();
                    Tb_ImageWidth.Text = AdminMainGrid.SystemSetting.ChatSetting.InviteAdvSetting[2].ToString();
                    Tb_Imageheight.Text = AdminMainGrid.SystemSetting.ChatSetting.InviteAdvSetting[3].ToString();
                }
                else if (LCUser.PageSetting != null)
                {
                    Tb_MarginTop.Text = LCUser.PageSetting.RequestPictureTop.Value.ToString();
                    Tb_MarginLeft.Text = LCUser.PageSetting.RequestPictureLeft.Value.ToString();
                    Tb_ImageWidth.Text = LCUser.PageSetting.RequestPictureWidth.Value.ToString();
                    Tb_Imageheight.Text = LCUser.PageSetting.RequestPictureHeight.Value.ToString();
                }
                else
                {
                    // With neither source available, the boxes keep whatever text they held and
                    // only an information alert appears.
                    AdminMainGrid.ShowAlertBox(GetDynamicString("A_AdvInviteSetting_LoadError"), GetDynamicString("A_AdvInviteSetting_LoadErrorDesc"), AlertType.InforBox);
                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "Init");
            }

        }

        /// <summary>
        /// Returns true only when all four boxes parse as int and lie in range: top 0 to 500, left
        /// 0 to 1000, width 0 to 1000, height 0 to 500. Boxes are checked in that order; the first
        /// failure shows an alert, takes focus and returns before anything is written. Example: top
        /// "600" with valid others fails the 500 limit and returns false.
        /// </summary>
        private bool CheckInput()
        {
            try
            {
                int MarginTop;
                int MarginLeft;
                int ImageWidth;
                int Imageheight;

                // Non-numeric and empty text both fail TryParse here and get the same alert as a
                // negative value.
                if (!int.TryParse(Tb_MarginTop.Text, out MarginTop))
                {
                    AdminMainGrid.ShowAlertBox(GetDynamicString("Error_NeedIntWithZero"), GetDynamicString("Error_NeedIntWithZero_Desc"), AlertType.ErrorBox);
                    Tb_MarginTop.Focus();
                    return false;
                }
                else
                {
                    if (MarginTop < 0)
                    {
                        AdminMainGrid.ShowAlertBox(GetDynamicString("Error_NeedIntWithZero"), GetDynamicString("Error_NeedIntWithZero_Desc"), AlertType.ErrorBox);
                        Tb_MarginTop.Focus();
                        return false;
                    }
                    else if (MarginTop > 500)
                    {
                        AdminMainGrid.ShowAlertBox(GetDynamicString("Error_PositionOverstep2"), GetDynamicString("Error_PositionOverstep2_Desc"), AlertType.ErrorBox);
                        Tb_MarginTop.Focus();
                        return false;
                    }
                }

                if (!int.TryParse(Tb_MarginLeft.Text, out MarginLeft))
                {
                    AdminMainGrid.ShowAlertBox(GetDynamicString("Error_NeedIntWithZero"), GetDynamicString("Error_NeedIntWithZero_Desc"), AlertType.ErrorBox);
                    Tb_MarginLeft.Focus();
                    return false;
                }
                else
                {
                    if (MarginLeft < 0)
                    {
                        AdminMainGrid.ShowAlertBox(GetDynamicString("Error_NeedIntWithZero"), GetDynamicString("Error_NeedIntWithZero_Desc"), AlertType.ErrorBox);
                        Tb_MarginLeft.Focus();
                        return false;
                    }
                    else if (MarginLeft > 1000)
                    {
                        AdminMainGrid.ShowAlertBox(GetDynamicString("Error_PositionOverstep"), GetDynamicString("Error_PositionOverstep_Desc"), AlertType.ErrorBox);
                        Tb_MarginLeft.Focus();
                        return false;
                    }
                }
                if (!int.TryParse(Tb_ImageWidth.Text, out ImageWidth))
                {
                    AdminMainGrid.ShowAlertBox(GetDynamicString("Error_NeedIntWithZero"), GetDynamicString("Error_NeedIntWithZeroDesc"), AlertType.ErrorBox);
                    Tb_ImageWidth.Focus();
                    return false;
                }
                else
                {
                    if (ImageWidth < 0)
                    {
                        AdminMainGrid.ShowAlertBox(GetDynamicString("Error_NeedIntWithZero"), GetDynamicString("Error_NeedIntWithZeroDesc"), AlertType.ErrorBox);
                        Tb_ImageWidth.Focus();
                        return false;
                    }
                    else if (ImageWidth > 1000)
                    {
                        AdminMainGrid.ShowAlertBox(GetDynamicString("Error_PositionOverstep"), GetDynamicString("Error_PositionOverstep_Desc"), AlertType.ErrorBox);
                        Tb_ImageWidth.Focus();
                        return false;
                    }
                }
                if (!int.TryParse(Tb_Imageheight.Text, out Imageheight))
                {
                    AdminMainGrid.ShowAlertBox(GetDynamicString("Error_NeedIntWithZero"), GetDynamicString("Error_NeedIntWithZeroDesc"), AlertType.ErrorBox);
                    Tb_Imageheight.Focus();
                    return false;
                }
                else
                {
                    if (Imageheight < 0)
                    {
                        AdminMainGrid.ShowAlertBox(GetDynamicString("Error_NeedIntWithZero"), GetDynamicString("Error_NeedIntWithZeroDesc"), AlertType.ErrorBox);
                        Tb_Imageheight.Focus();
                        return false;
                    }
                    else if (Imageheight > 500)
                    {
                        AdminMainGrid.ShowAlertBox(GetDynamicString("Error_PositionOverstep2"), GetDynamicString("Error_PositionOverstep2_Desc"), AlertType.ErrorBox);
                        Tb_Imageheight.Focus();
                        return false;
                    }
                }
                

                // Writes happen only after every check passes, so a rejected entry never leaves
                // the array half updated; a null InviteAdvSetting throws here and ends as a false
                // result.
                AdminMainGrid.SystemSetting.ChatSetting.InviteAdvSetting[0] = MarginTop;
                AdminMainGrid.SystemSetting.ChatSetting.InviteAdvSetting[1] = MarginLeft;
                AdminMainGrid.SystemSetting.ChatSetting.InviteAdvSetting[2] = ImageWidth;
                AdminMainGrid.SystemSetting.ChatSetting.InviteAdvSetting[3] = Imageheight;
                
                return true;
            }
            catch (Exception ex)
            {
                // Any exception makes CheckInput return false, so OK leaves the panel open and
                // raises no flags.
                UserErrorLog.Log(ex, "CheckInput()");
                return false;
            }
        }

        /// <summary>
        /// Hides the panel without writing any slot or flag; the typed text simply stays in the
        /// boxes.
        /// </summary>
        private void Btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.ParentWindow.Hide();
            // Errors from focusing the main window are ignored, since the sub-window is already
            // hidden by then.
            try
            {
                AdminMainGrid.ParentWindow.Focus();
            }
            catch { }
        }

        private void Btn_OK_Click(object sender, RoutedEventArgs e)
        {
            if (CheckInput())
            {
                // Flags are raised only after a successful check; InviteAdvChanged makes Init read
                // the saved array next time instead of PageSetting.
                AdminMainGrid.SystemSetting.ChatSetting.InviteAdvChanged = true;
                AdminMainGrid.SystemSetting.ChatSetting.SettingChanged = true;
                this.ParentWindow.Hide();
                try
                {
                    AdminMainGrid.ParentWindow.Focus();
                }
                catch { }
            }
        }

        private void Btn_SetDefault_Click(object sender, RoutedEventArgs e)
        {
            // Both flags are set before the null check, so even when defaults are missing and an
            // error shows, the settings count as changed while the array keeps its old values.
            AdminMainGrid.SystemSetting.ChatSetting.InviteAdvChanged = true;
            AdminMainGrid.SystemSetting.ChatSetting.SettingChanged = true;
            if (LCUser.DefaultPageSetting != null)
            {
                // Only the text boxes change here; these defaults reach InviteAdvSetting once OK
                // passes CheckInput.
                Tb_MarginTop.Text = LCUser.DefaultPageSetting.RequestPictureTop.Value.ToString();
                Tb_MarginLeft.Text = LCUser.DefaultPageSetting.RequestPictureLeft.Value.ToString();
                Tb_ImageWidth.Text = LCUser.DefaultPageSetting.RequestPictureWidth.Value.ToString();
                Tb_Imageheight.Text = LCUser.DefaultPageSetting.RequestPictureHeight.Value.ToString();
            }
            else
            {
                AdminMainGrid.ShowAlertBox(GetDynamicString("A_AdvInviteSetting_LoadDefError"), GetDynamicString("A_AdvInviteSetting_LoadDefErrorDesc"), AlertType.ErrorBox);
            }
        }

        /// <summary>
        /// 为转语言而特地建的函数
        /// </summary>
        public void InitLanguage()
        {
            LCUserLanguage.InitLanguageBySetting(this);
        }

        /// <summary>
        /// 语言改变
        /// </summary>
        public void RefreshForLanguage()
        {
            // Repeats the same language setup the constructor performs, so a language switch
            // reapplies it to this control.
            InitLanguage();
        }

        /// <summary>
        /// 通过key 获取当前语言的内容
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private string GetDynamicString(string key)
        {
            return LCUserLanguage.GetDynamicString(key);
        }
    }
}
