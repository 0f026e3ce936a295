/*
 * Fills a help page with the signed-in company's id and name, a localized version label repeated
 * on three labels, and update notes read from a text file next to the running executable. Init
 * must be called after construction to fill the page. RefreshForLanguage redoes the version labels
 * and update notes after a language change. Mouse handlers open the local help file or web pages.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using LiveChat.Entities;
using LiveChat.CustomControls;
using System.IO;

namespace LiveChat.UserControls
{
    public partial class LCAdminHelpPage : UserControl
    {
        public LCAdminHelpPage()
        {
            InitializeComponent();
        }

        public void Init()
        {
            if (LCUser.CompanyEntity != null)
            {
                Lb_CompanyId.Content = LCUser.CompanyEntity.CompanyId.ToString();
                // Underscores are doubled because a WPF Label treats a single underscore as an
                // access-key marker and hides it, so "A_B" is set as "A__B" to display as "A_B".
                Lb_CompanyName.Content = LCUser.CompanyEntity.CompanyName.Replace("_", "__");
            }

            Lb_Version.Content = GetDynamicResource("A_Help_Version") + LCUser.Version;
            Lb_Version1.Content = GetDynamicResource("A_Help_Version") + LCUser.Version;
            Lb_Version2.Content = GetDynamicResource("A_Help_Version") + LCUser.Version;

            getUpdateInfo();

        }

        public void RefreshForLanguage()
        {
            Lb_Version.Content = GetDynamicResource("A_Help_Version") + LCUser.Version;
            Lb_Version1.Content = GetDynamicResource("A_Help_Version") + LCUser.Version;
            Lb_Version2.Content = GetDynamicResource("A_Help_Version") + LCUser.Version;

            getUpdateInfo();
        }


        private void getUpdateInfo()
        {
            try
            {
                // Any failure here, such as a missing or unreadable file, is logged and leaves the
                // text box unchanged.
                string str = File.ReadAllText(GetFileAbsoluteUrl("update.txt"));
                Tb_UpdateInfo.Text = CommonClass.GetLanguageStringForCustom(str, LCUser.ClientLanugage, "--------------------\r\n");
            }
            catch (System.Exception ex)
            {
                UserErrorLog.Log(ex, "getUpdateInfo()");
            }
        }

        public string GetFileAbsoluteUrl(string file)
        {
            string tempPath = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
            // Cuts the path at its last backslash, so "C:\App\chat.exe" becomes "C:\App" and the
            // file name is appended to that. With no backslash, LastIndexOf returns -1 and
            // Substring throws.
            tempPath = tempPath.Substring(0, tempPath.LastIndexOf("\\"));
            return tempPath + "\\" + file;
        }

        private string GetDynamicResource(string key)
        {
            return LCUserLanguage.GetDynamicString(key);
        }

        private void UserManual_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ShowHelp();
        }

        private void ProductPage_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            OpenLink("http://www.vendor.example/livechat?from=livechat2010");
        }

        private void OnlineInfo_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            OpenLink("http://www.vendor.example/livechat?from=livechat2010");
        }

        private void Clink_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            OpenLink("http://www.vendor.example/servercenter/?from=livechat2010");
        }

        private void OpenLink(string url)
        {
            try
            {
                // A launch failure is shown to the user in a message box instead of being thrown.
                Process.Start("Iexplore.exe", url);
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }


        private void ShowHelp()
        {
            try
            {
                string helpFile = GetFileAbsoluteUrl("Help.CHM");
                // When the help file is absent, nothing happens and no message is shown.
                if (System.IO.File.Exists(helpFile))
                {
                    Process.Start(helpFile);
                }

            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void tabControl1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Marks the routed SelectionChanged event handled so it stops bubbling to handlers on
            // ancestor elements.
            e.Handled = true;
        }
    }
}
