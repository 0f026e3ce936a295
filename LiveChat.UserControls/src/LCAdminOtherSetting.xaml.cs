/*
 * Shows the logged-in company's details and the knowledge-check setting, and keeps a changed flag
 * that is mirrored to AdminMainGrid.SystemSetting whenever both are set. Filling the fields from
 * LCUser is arranged so it does not set the flag. Later edits to the name, contact or email boxes,
 * a non-empty password entry or a new knowledge-check choice set it to true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using LiveChat.CustomControls;
using LiveChat.Entities;

namespace LiveChat.UserControls
{
    /// <summary>
    /// LCAdminOtherSetting.xaml 的交互逻辑
    /// </summary>
    public partial class LCAdminOtherSetting : UserControl
    {
        public bool SettingChanged
        {
            get { return m_settingChanged; }
            set { m_settingChanged = value; SetChangeStatus(value); }
        }

        private bool m_settingChanged = false;
        public LCAdminMainGrid AdminMainGrid;
        public LCAdminOtherSetting()
        {
            InitializeComponent();
            // Init runs before BindEvent so that loading text into the boxes cannot fire
            // TextChanged and mark the panel as changed.
            Init();
            BindEvent();
        }

        public void Init()
        {
            SetChangeStatus(false);
            BindData();
        }

        private void BindEvent()
        {
            // Only these three boxes are watched; the company ID and the localized name and
            // contact boxes never set the flag.
            this.Tb_CompanyName.TextChanged += TextChanged;
            this.Tb_Contact.TextChanged += TextChanged;
            this.Tb_Email.TextChanged += TextChanged;
        }


        private void SetChangeStatus(bool ischange)
        {
            // The local flag is stored first; until AdminMainGrid is assigned after construction,
            // only this flag is updated.
            m_settingChanged = ischange;
            try
            {
                if (AdminMainGrid != null && AdminMainGrid.SystemSetting != null)
                {
                    AdminMainGrid.SystemSetting.SetChangeStatus(ischange);
                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "Init");
            }
        }

        private void TextChanged(object sender, TextChangedEventArgs e)
        {
            SetChangeStatus(true);
        }

        private void Cb_Language_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetChangeStatus(true);
        }

        private void Tb_OldPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Empty passwords are ignored so that Clear() in BindData does not mark the panel as
            // changed.
            if (!string.IsNullOrEmpty(Tb_OldPassword.Password))
            {
                SetChangeStatus(true);
            }
        }

        private void Tb_NewPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(Tb_NewPassword.Password))
            {
                SetChangeStatus(true);
            }
        }

        private void Tb_NewPasswordConfirm_PasswordChanged(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrEmpty(Tb_NewPasswordConfirm.Password))
            {
                SetChangeStatus(true);
            }
        }

        private void cb_KnowledgeCheck_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SetChangeStatus(true);
            // Stops the routed SelectionChanged event from reaching ancestor elements that also
            // listen for it.
            e.Handled = true;
        }

        void BindData()
        {
            // The handler is detached while SelectedIndex is set, otherwise loading would mark a
            // change; the index is 0 when knowledge verification is enabled and 1 otherwise.
            cb_KnowledgeCheck.SelectionChanged -= new System.Windows.Controls.SelectionChangedEventHandler(this.cb_KnowledgeCheck_SelectionChanged);
            cb_KnowledgeCheck.SelectedIndex = 1;
            if (LCUser.Setting.EnableKnowledgeVerify)
            {
                cb_KnowledgeCheck.SelectedIndex = 0;
            }
            cb_KnowledgeCheck.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.cb_KnowledgeCheck_SelectionChanged);
            
            Tb_OldPassword.Clear();
            Tb_NewPassword.Clear();
            Tb_NewPasswordConfirm.Clear();
            Tb_CompanyID.Text = LCUser.CompanyEntity.CompanyId.ToString();
            Tb_CompanyName.Text = LCUser.CompanyEntity.CompanyName;
            Tb_Contact.Text = LCUser.CompanyEntity.ContactName;
            Tb_Email.Text = LCUser.CompanyEntity.ContactEmail;
        }
    }
}
