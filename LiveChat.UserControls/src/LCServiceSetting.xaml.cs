using System;
using System.Data;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using LiveChat.Entities;
using LiveChat.ToolKit;

namespace LiveChat.UserControls
{
    /// <summary>
    /// 客服的个人设置: 提示 (Prompting.dat)、联机设置 (Setting.dat) 与热键 (Hotkey.dat), 存在用户目录下
    /// </summary>
    public partial class LCServiceSetting : UserControl
    {
        public LCServiceMainGrid_New ServiceMainGrid;

        public LCServiceSetting()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 显示当前设置
        /// </summary>
        public void InitData()
        {
            RefreshLangOfGridView();
            Chk_AutoAcceptRequest.IsChecked = GetSetting("AutoAcceptRequest") == "1";
            Chk_IgnoreVisitor.IsChecked = GetSetting("IgnoreVisitor") == "1";
            Chk_PromUnreplyMessageCount.IsChecked = GetSetting("PromUnreplyMessageCount") == "1";
            Chk_AllowAutoStatus.IsChecked = GetSetting("AllowAutoStatus") == "1";
            Tb_IdleMinutes.Text = GetSetting("IdleMinutes");
            if (LCUser.HotketData != null && LCUser.HotketData.Tables.Count > 0 && LCUser.HotketData.Tables[0].Rows.Count > 0)
            {
                DataRow hotkey = LCUser.HotketData.Tables[0].Rows[0];
                Chk_GetMessageByDefault.IsChecked = Convert.ToBoolean(hotkey["GetMessageByDefault"]);
                Tb_GetMessageKey.Text = hotkey["GetMessageKey"].ToString();
                Rb_SendCtrlEnter.IsChecked = hotkey["SendMessage"].ToString() == "CTRL + ENTER";
                Rb_SendEnter.IsChecked = !Rb_SendCtrlEnter.IsChecked;
            }
        }

        /// <summary>
        /// 重新绑定提示列表
        /// </summary>
        public void RefreshLangOfGridView()
        {
            LV_Prompting.DataContext = null;
            if (LCUser.PromptingData != null && LCUser.PromptingData.Tables.Contains("Prompting"))
            {
                LV_Prompting.DataContext = LCUser.PromptingData.Tables["Prompting"].DefaultView;
            }
        }

        /// <summary>
        /// 选中提示行的事件不再冒泡到主界面的选项卡, 否则本页被重新装载
        /// </summary>
        private void LV_Prompting_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            e.Handled = true;
        }

        private string GetSetting(string name)
        {
            if (LCUser.SettingData == null || LCUser.SettingData.Tables.Count == 0)
            {
                return "";
            }
            DataRow[] rows = LCUser.SettingData.Tables[0].Select("Name='" + name + "'");
            return rows.Length > 0 ? rows[0]["Value"].ToString() : "";
        }

        private void SetSetting(string name, string value)
        {
            DataRow[] rows = LCUser.SettingData.Tables[0].Select("Name='" + name + "'");
            if (rows.Length > 0)
            {
                rows[0]["Value"] = value;
            }
            else
            {
                LCUser.SettingData.Tables[0].Rows.Add(new object[] { name, value });
            }
        }

        private void Btn_Save_Click(object sender, RoutedEventArgs e)
        {
            int idleminutes;
            if (!int.TryParse(Tb_IdleMinutes.Text.Trim(), out idleminutes) || idleminutes <= 0)
            {
                Tb_IdleMinutes.Focus();
                return;
            }
            string dir = GetFileAbsoluteUrl(SpecialSymbolTranslater.Translate(LCUser.UserId));
            try
            {
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                if (LCUser.SettingData != null && LCUser.SettingData.Tables.Count > 0)
                {
                    SetSetting("AutoAcceptRequest", Chk_AutoAcceptRequest.IsChecked == true ? "1" : "0");
                    SetSetting("IgnoreVisitor", Chk_IgnoreVisitor.IsChecked == true ? "1" : "0");
                    SetSetting("PromUnreplyMessageCount", Chk_PromUnreplyMessageCount.IsChecked == true ? "1" : "0");
                    SetSetting("AllowAutoStatus", Chk_AllowAutoStatus.IsChecked == true ? "1" : "0");
                    SetSetting("IdleMinutes", idleminutes.ToString());
                    LCUser.SettingData.WriteXml(dir + "\\Setting.dat", XmlWriteMode.WriteSchema);
                    LCUser.SettingDataChange = true;
                }
                if (LCUser.PromptingData != null)
                {
                    LCUser.PromptingData.WriteXml(dir + "\\Prompting.dat", XmlWriteMode.WriteSchema);
                }
                if (LCUser.HotketData != null && LCUser.HotketData.Tables.Count > 0 && LCUser.HotketData.Tables[0].Rows.Count > 0)
                {
                    DataRow hotkey = LCUser.HotketData.Tables[0].Rows[0];
                    hotkey["GetMessageByDefault"] = Chk_GetMessageByDefault.IsChecked == true;
                    hotkey["GetMessageKey"] = Tb_GetMessageKey.Text.Trim().ToUpper();
                    // 发送热键同拆分按钮一样由主界面应用, 重新注册热键并存入 Hotkey.dat
                    ServiceMainGrid.SetSendHotKey(Rb_SendCtrlEnter.IsChecked == true ? 0 : 1, this);
                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "LCServiceSetting.Btn_Save_Click");
            }
        }

        private string GetFileAbsoluteUrl(string file)
        {
            string result = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
            result = result.Substring(0, result.LastIndexOf("\\"));
            return result + "\\" + file;
        }
    }
}
