/*
 * Lets an admin edit a group's greeting and signature in three language slots, reading from and
 * writing back to the LCAdminAddGroup control held in the add-group window's content border. Init
 * splits each stored combined string into three text boxes with GetLanguageString at indexes 0, 1
 * and 2. SubmitData runs CheckInput, then rejoins the boxes with AssembleLanguageString in the
 * same order, stores the results and hides the parent window. Cb_Language_Group shows one greeting
 * and signature pair at a time. Cancel hides the window without writing anything back, and Init
 * overwrites the boxes the next time it runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using LiveChat.CustomControls;
using LiveChat.Entities;

namespace LiveChat.UserControls
{
    public partial class LCAdminEmailTemplate : UserControl
    {
        /// <summary>
        /// Hosting sub-window, which is hidden on OK or Cancel; it is also the route, through
        /// AdminMainGrid.GroupManage, to the add-group control that owns Greeting and Sign.
        /// </summary>
        public LCAdminSubWindow ParentWindow;
        public LCAdminEmailTemplate(LCAdminSubWindow parentwindow)
        {
            // Language setup runs again in Init and in RefreshForLanguage, so the text set here is
            // refreshed later.
            InitLanguage();
            InitializeComponent();
            ParentWindow = parentwindow;
        }

        /// <summary>
        /// Call this before the dialog is shown. The cast throws if the border's child is another
        /// kind of control, and a null child fails when Greeting is read.
        /// </summary>
        public void Init()
        {
            InitLanguage();
            var safeString = ((LCAdminAddGroup)ParentWindow.AdminMainGrid.GroupManage.AddGroupWindow.contentborder.Child).Greeting;
            // Indexes 0, 1 and 2 follow the order of Cb_Language_Group's items and of the cases in
            // its SelectionChanged handler.
            Tb_Greeting.Text = CommonClass.GetLanguageString(safeString, 0);
            Tb_Greeting_CHT.Text = CommonClass.GetLanguageString(safeString, 1);
            Tb_Greeting_EN.Text = CommonClass.GetLanguageString(safeString, 2);

            var safeString2 = ((LCAdminAddGroup)ParentWindow.AdminMainGrid.GroupManage.AddGroupWindow.contentborder.Child).Sign;
            Rtb_Signature.Text = CommonClass.GetLanguageString(safeString2, 0);
            Rtb_Signature_CHT.Text = CommonClass.GetLanguageString(safeString2, 1);
            Rtb_Signature_EN.Text = CommonClass.GetLanguageString(safeString2, 2);
        }

        private void SubmitData()
        {
            try
            {
                // On a failed check nothing is written and the window stays open; CheckInput has
                // already shown the alert and moved focus.
                if (!CheckInput()) return;
                // Each box is trimmed before it is joined, while CheckInput tested the untrimmed
                // text. The argument order must match the indexes used by GetLanguageString in
                // Init.
                var defaultSafeString = CommonClass.AssembleLanguageString(Tb_Greeting.Text.Trim(), Tb_Greeting_CHT.Text.Trim(), Tb_Greeting_EN.Text.Trim());
                ((LCAdminAddGroup)ParentWindow.AdminMainGrid.GroupManage.AddGroupWindow.contentborder.Child).Greeting = defaultSafeString;
                var safeString = CommonClass.AssembleLanguageString(Rtb_Signature.Text.Trim(), Rtb_Signature_CHT.Text.Trim(), Rtb_Signature_EN.Text.Trim());
                ((LCAdminAddGroup)ParentWindow.AdminMainGrid.GroupManage.AddGroupWindow.contentborder.Child).Sign = safeString;
                // The window is hidden only after both values are stored; an exception in either
                // step skips this line and is only logged.
                ParentWindow.Hide();
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "SubmitData");
            }
        }

        /// <summary>
        /// Checks the six boxes in a fixed order, all greetings first and then all signatures, and
        /// stops at the first rejected box. The same message key is used for both the alert's title
        /// and its body.
        /// </summary>
        private bool CheckInput()
        {
            if (CommonClass.ContainInvalidTextForWeb(Tb_Greeting.Text))
            {
                ParentWindow.AdminMainGrid.ShowAlertBox(ParentWindow, GetDynamicString("A_AddGroup_Ex9"), GetDynamicString("A_AddGroup_Ex9"), AlertType.Error);
                // Changing SelectedIndex raises the SelectionChanged handler, which makes this box
                // visible; WPF only gives focus to a visible element, so the Focus call must come
                // after it.
                Cb_Language_Group.SelectedIndex = 0;
                Tb_Greeting.Focus();
                return false;
            }
            if (CommonClass.ContainInvalidTextForWeb(Tb_Greeting_CHT.Text))
            {
                ParentWindow.AdminMainGrid.ShowAlertBox(ParentWindow, GetDynamicString("A_AddGroup_Ex9"), GetDynamicString("A_AddGroup_Ex9"), AlertType.Error);
                Cb_Language_Group.SelectedIndex = 1;
                Tb_Greeting_CHT.Focus();

                return false;
            }
            if (CommonClass.ContainInvalidTextForWeb(Tb_Greeting_EN.Text))
            {
                ParentWindow.AdminMainGrid.ShowAlertBox(ParentWindow, GetDynamicString("A_AddGroup_Ex9"), GetDynamicString("A_AddGroup_Ex9"), AlertType.Error);
                Cb_Language_Group.SelectedIndex = 2;
                Tb_Greeting_EN.Focus();

                return false;
            }
            if (CommonClass.ContainInvalidTextForWeb(Rtb_Signature.Text))
            {
                ParentWindow.AdminMainGrid.ShowAlertBox(ParentWindow, GetDynamicString("A_AddGroup_Ex9"), GetDynamicString("A_AddGroup_Ex9"), AlertType.Error);
                Cb_Language_Group.SelectedIndex = 0;
                Rtb_Signature.Focus();

                return false;
            }
            if (CommonClass.ContainInvalidTextForWeb(Rtb_Signature_CHT.Text))
            {
                ParentWindow.AdminMainGrid.ShowAlertBox(ParentWindow, GetDynamicString("A_AddGroup_Ex9"), GetDynamicString("A_AddGroup_Ex9"), AlertType.Error);
                Cb_Language_Group.SelectedIndex = 1;
                Rtb_Signature_CHT.Focus();

                return false;
            }
            if (CommonClass.ContainInvalidTextForWeb(Rtb_Signature_EN.Text))
            {
                ParentWindow.AdminMainGrid.ShowAlertBox(ParentWindow, GetDynamicString("A_AddGroup_Ex9"), GetDynamicString("A_AddGroup_Ex9"), AlertType.Error);
                Cb_Language_Group.SelectedIndex = 2;
                Rtb_Signature_EN.Focus();

                return false;
            }
            return true;
        }

        /// <summary>
        /// The window is hidden first. A failure while focusing the add-group window is swallowed,
        /// so Cancel never throws from that step.
        /// </summary>
        private void Cancel()
        {
            ParentWindow.Hide();
            try
            {
                ParentWindow.AdminMainGrid.GroupManage.AddGroupWindow.Focus();
            }
            catch
            { }

        }

        private void Btn_OK_Click(object sender, RoutedEventArgs e)
        {
            SubmitData();
        }

        private void Btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            Cancel();
        }

        private void Cb_Language_Group_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only indexes 0 and 1 are matched; every other value, including -1 when nothing is
            // selected, shows the third-language boxes.
            switch (Cb_Language_Group.SelectedIndex)
            {
                case 0:
                    Tb_Greeting.Visibility = Visibility.Visible;
                    Tb_Greeting_CHT.Visibility = Visibility.Collapsed;
                    Tb_Greeting_EN.Visibility = Visibility.Collapsed;

                    Rtb_Signature.Visibility = Visibility.Visible;
                    Rtb_Signature_CHT.Visibility = Visibility.Collapsed;
                    Rtb_Signature_EN.Visibility = Visibility.Collapsed;
                    break;
                case 1:
                    Tb_Greeting.Visibility = Visibility.Collapsed;
                    Tb_Greeting_CHT.Visibility = Visibility.Visible;
                    Tb_Greeting_EN.Visibility = Visibility.Collapsed;

                    Rtb_Signature.Visibility = Visibility.Collapsed;
                    Rtb_Signature_CHT.Visibility = Visibility.Visible;
                    Rtb_Signature_EN.Visibility = Visibility.Collapsed;
                    break;
                default:
                    Tb_Greeting.Visibility = Visibility.Collapsed;
                    Tb_Greeting_CHT.Visibility = Visibility.Collapsed;
                    Tb_Greeting_EN.Visibility = Visibility.Visible;

                    Rtb_Signature.Visibility = Visibility.Collapsed;
                    Rtb_Signature_CHT.Visibility = Visibility.Collapsed;
                    Rtb_Signature_EN.Visibility = Visibility.Visible;
                    break;
            }
        }

        public void InitLanguage()
        {
            LCUserLanguage.InitLanguageBySetting(this);
        }
        /// <summary>
        /// Re-runs InitLanguage only; the text boxes keep their contents.
        /// </summary>
        public void RefreshForLanguage()
        {
            InitLanguage();
        }

        private string GetDynamicString(string key)
        {
            return LCUserLanguage.GetDynamicString(key);
        }
    }
}
