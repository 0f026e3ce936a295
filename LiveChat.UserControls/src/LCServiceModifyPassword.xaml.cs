/*
 * Lets an agent change their password inside a sub-window. Typing in any of the three boxes sets
 * Modify_Password and enables OK. OK runs SubmitData, which stops if every box is blank, and
 * otherwise calls ChangePassword to validate through CheckInput and send the request through
 * LCUser. A successful submit and Cancel both hide ParentWindow, while Cancel and a sent change
 * also clear the boxes and reset the flag and button. All texts and alerts go through
 * ServiceMaingGrid, so it must be set before any handler runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Text.RegularExpressions;
using LiveChat.Entities;
using LiveChat.ToolKit;

namespace LiveChat.UserControls
{
    /// <summary>
    /// LCServiceModifyPassword.xaml 的交互逻辑
    /// </summary>
    public partial class LCServiceModifyPassword : UserControl
    {
        public LCServiceSubWindow ParentWindow;
        public LCServiceMainGrid_New ServiceMaingGrid;
        /// <summary>
        /// Set by the first change in any box and cleared on reset, after a send, or on a
        /// confirmation mismatch. While it is false, ChangePassword sends nothing and reports
        /// success.
        /// </summary>
        private bool Modify_Password = false;
        public LCServiceModifyPassword(LCServiceSubWindow parentwindow, LCServiceMainGrid_New maingrid)
        {
            InitializeComponent();
            this.ParentWindow = parentwindow;
            this.ServiceMaingGrid = maingrid;

        }
        private string GetDynamicString(string key)
        {
            return ServiceMaingGrid.GetDynamicString(key);
        }

        private void SubmitData()
        {
            // Stops only when all three boxes are blank; a single filled box goes on to
            // validation.
            if (IsPasswordEmpty())
            {
                return;
            }

            // On a false result the window stays open so the agent can correct the input after the
            // alert.
            if (ChangePassword())
            {
                ParentWindow.Hide();
            }
        }

        private void Cancel()
        {
            Reset();
            ParentWindow.Hide();
        }

        private void Reset()
        {
            Pw_OldPassword.Clear();
            Pw_NewPassword.Clear();
            Pw_NewPasswordConfirm.Clear();
            Btn_OK.IsEnabled = false;
            Modify_Password = false;
        }

        private bool IsPasswordEmpty()
        {
            // Because of &&, this is true only when all three are blank after trimming. For
            // example, old "abc123" with both new boxes blank gives false.
            return string.IsNullOrEmpty(Pw_OldPassword.Password.Trim()) && string.IsNullOrEmpty(Pw_NewPassword.Password.Trim()) && string.IsNullOrEmpty(Pw_NewPasswordConfirm.Password.Trim());
        }

        private bool ChangePassword()
        {
            if (Modify_Password)
            {
                        if (!CheckInput())
                        {
                            return false;
                        }
                        // Both values are trimmed and lowercased before sending, so " Abc123 "
                        // goes out as "abc123". The new password is passed first and the old one
                        // second.
                        ChangePasswordResult result = LiveChatChangePassword(Pw_NewPassword.Password.Trim().ToLower(), Pw_OldPassword.Password.Trim().ToLower());

                        // NotMatched and Error each show their own warning and return false,
                        // keeping the window open.
                        if (result == ChangePasswordResult.NotMatched)
                    {
                        ServiceMaingGrid.ShowAlertBox(GetDynamicString("A_PassWordErr"), GetDynamicString("A_PassWordErr_Desc"), AlertType.Warning);
                        return false;
                }
                else if (result == ChangePasswordResult.Error)
                {
                    
                    ServiceMaingGrid.ShowAlertBox(GetDynamicString("Error_OldPassword"), GetDynamicString("Error_OldPassword_Desc"), AlertType.Warning);
                    return false;
                }

                // Clears the form after a send the same way Reset does.
                Pw_OldPassword.Clear();
                Pw_NewPassword.Clear();
                Pw_NewPasswordConfirm.Clear();
                Btn_OK.IsEnabled = false;
                Modify_Password = false;
            }

            // When nothing was typed since the last reset, no request is sent and true comes back,
            // so SubmitData simply hides the window.
            return true;
        }

        private bool CheckInput()
        {
            ValidatorCollection validatorsOldPwd = new ValidatorCollection();
            // Both values are checked after lowercasing, so any mix of 6 to 14 letters or digits
            // passes. For example, "Abc123" passes, while "abc12" (5 characters) and "abc_123"
            // fail.
            validatorsOldPwd.Add(new RegexValidator(Pw_OldPassword.Password.Trim().ToLower(), @"^[a-zA-Z0-9]{6,14}$"));
            validatorsOldPwd.Add(new RegexValidator(Pw_NewPassword.Password.Trim().ToLower(), @"^[a-zA-Z0-9]{6,14}$"));
            validatorsOldPwd.Validate();
            // If either value fails, one shared warning appears and focus moves to the
            // old-password box.
            if (!validatorsOldPwd.IsValid)
            {
                ServiceMaingGrid.ShowAlertBox(GetDynamicString("A_PassWordErr"), GetDynamicString("A_PassWordErr_Desc"), AlertType.Warning);
                Pw_OldPassword.Focus();
                return false;
            }
            // Compared after trimming and lowercasing, so "Abc123" and "abc123 " count as equal.
            // On a mismatch both new boxes are emptied and the flag is cleared, so the agent must
            // type again to re-enable OK.
            if (Pw_NewPassword.Password.Trim().ToLower() == "" || Pw_NewPasswordConfirm.Password.Trim().ToLower() == "" || Pw_NewPassword.Password.Trim().ToLower() != Pw_NewPasswordConfirm.Password.Trim().ToLower())
            {
                ServiceMaingGrid.ShowAlertBox(GetDynamicString("A_PassWordConfirm"), GetDynamicString("A_PassWordConfirm"), AlertType.Warning);
                Pw_NewPassword.Clear();
                Pw_NewPasswordConfirm.Clear();
                Btn_OK.IsEnabled = false;
                Modify_Password = false;
                Pw_NewPassword.Focus();
                return false;
            }

                return true;
        }

        /// <summary>
        /// Sends the update message with the company and user ids held by LCUser and returns
        /// Succeed as soon as Send returns. Any exception shows an error alert carrying the
        /// exception and returns Failed, so the result only reflects whether sending threw.
        /// </summary>
        public ChangePasswordResult LiveChatChangePassword(string newPassword, string oldPassword)
        {
            try
            {
                LCUser.Send(MessageClass.Get_UpdatePassMessage(LCUser.CompanyId, LCUser.AutoUserId, oldPassword, newPassword));
                Modify_Password = false;
                return ChangePasswordResult.Succeed;
            }
            catch (Exception ex)
            {
                ServiceMaingGrid.ShowAlertBox(@"LCServiceModifyPassword", @"LiveChatChangePassword", GetDynamicString("M_ChangePasswordFailed"), GetDynamicString("M_ChangePasswordFailed_Description"), ex, AlertType.Error);
                return ChangePasswordResult.Failed ;
            }
        }

        /// <summary>
        /// Checks only when an old password was entered. Both new boxes must be filled and equal
        /// ignoring case, without trimming, and the raw confirmation must match the pattern before
        /// any lowercasing.
        /// </summary>
        private bool CheckLangAndPassInput()
        {
            if (Pw_OldPassword.Password.Trim() != "")
            {
                if (Pw_NewPassword.Password.Trim() == "" || Pw_NewPasswordConfirm.Password.Trim() == "" || Pw_NewPasswordConfirm.Password.ToLower() != Pw_NewPassword.Password.ToLower())
                {
                    ServiceMaingGrid.ShowAlertBox(GetDynamicString("ExceptionTitle_ConfirmPassword"), GetDynamicString("ExceptionDescription_ConfirmPassword"), AlertType.Warning);
                    return false;
                }
                string patternPwd = @"^[a-zA-Z0-9]{6,14}$";
                if (!Regex.IsMatch(Pw_NewPasswordConfirm.Password, patternPwd))
                {
                    ServiceMaingGrid.ShowAlertBox(GetDynamicString("A_PassWordErr"), GetDynamicString("A_PassWordErr_Desc"), AlertType.Warning);
                    return false;
                }
            }

            return true;
        }

        private void Btn_OK_Click(object sender, RoutedEventArgs e)
        {
            SubmitData();
        }

        private void Btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            Cancel();
        }

        /// <summary>
        /// All three handlers behave the same: the first change after a reset marks the form
        /// modified and enables OK, and later changes do nothing.
        /// </summary>
        private void Pw_OldPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (!Modify_Password)
            {
                Modify_Password = true;
                Btn_OK.IsEnabled = true;
            }
        }

        private void Pw_NewPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (!Modify_Password)
            {
                Modify_Password = true;
                Btn_OK.IsEnabled = true;
            }
        }

        private void Pw_NewPasswordConfirm_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (!Modify_Password)
            {
                Modify_Password = true;
                Btn_OK.IsEnabled = true;
            }
        }
    }
}
