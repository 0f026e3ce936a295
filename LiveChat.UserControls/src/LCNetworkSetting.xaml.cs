/*
 * Code-behind for a network settings panel inside a logon grid. The custom-proxy radio button
 * switches the proxy fields and test button on or off. Closing reports false to the grid through
 * Switch_NetworkSetting, while OK or Return in the server URL box reports true.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LiveChat.UserControls
{
    public partial class LCNetworkSetting : UserControl
    {
        /// <summary>
        /// Must be assigned by the owner before the panel is used; the close, OK and Return
        /// handlers call it without a null check.
        /// </summary>
        public LCLogonMainGrid MainGrid;
        public LCNetworkSetting()
        {
            InitializeComponent();
        }

        private void Rb_CustomProxy_Checked(object sender, RoutedEventArgs e)
        {
            Cb_ProxyType.IsEnabled = true;
            Tb_ProxyURL.IsEnabled = true;
            Tb_ProxyPort.IsEnabled = true;
            Tb_UserName.IsEnabled = true;
            Tb_Password.IsEnabled = true;
            Btn_TestProxy.IsEnabled = true;
        }

        /// <summary>
        /// Mirrors the Checked handler, so both must list the same controls for the panel to stay
        /// consistent.
        /// </summary>
        private void Rb_CustomProxy_Unchecked(object sender, RoutedEventArgs e)
        {
            Cb_ProxyType.IsEnabled = false;
            Tb_ProxyURL.IsEnabled = false;
            Tb_ProxyPort.IsEnabled = false;
            Tb_UserName.IsEnabled = false;
            Tb_Password.IsEnabled = false;
            Btn_TestProxy.IsEnabled = false;
        }

        private void Img_Close_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            MainGrid.Switch_NetworkSetting(false);
        }

        private void Btn_OK_Click(object sender, RoutedEventArgs e)
        {
            MainGrid.Switch_NetworkSetting(true);
        }

        private void Tb_ServerURL_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                MainGrid.Switch_NetworkSetting(true);
            }
        }


    }
}
