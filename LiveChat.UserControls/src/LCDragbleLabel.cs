/*
 * A visitor's entry in the agent console's waiting list (waitlist) and chatting list (chatlist):
 * face icon, visitor name and unread count on a coloured back, with a popup of the visitor's
 * details. The face icon's file name tells the console's sort its state (_wait: waiting, _40: shown
 * in a cell, plain: hidden, _gray: ended). A click accepts a waiting request or brings the chat's
 * cell into view. Built in code.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using LiveChat.Entities;

namespace LiveChat.UserControls
{
    public class LCDragbleLabel : UserControl
    {
        public Guid ChatSessionId;
        public ChatSuit ChatSuit;
        public TestVisitor visitor;
        public Image Img_faceicon = new Image();
        public Popup VisitorInfoPop = new Popup();
        public string iconfullname = "";
        public string iconprefname = "";
        public bool IsChatStarted = false;

        private LCServiceMainGrid_New maingrid;
        private Border bd_label = new Border();
        private TextBlock tb_name = new TextBlock();
        private TextBlock tb_unread = new TextBlock();
        private TextBlock tb_info = new TextBlock();

        public LCDragbleLabel(LCServiceMainGrid_New maingrid, TestVisitor visitor, ChatSuit chatsuit, string iconprefname)
        {
            this.maingrid = maingrid;
            this.visitor = visitor;
            this.ChatSuit = chatsuit;
            this.ChatSessionId = chatsuit.ChatSessionID;
            this.iconprefname = iconprefname;
            this.iconfullname = iconprefname + "_40.jpg";
            chatsuit.IconfullName = iconfullname;

            Img_faceicon.Width = 32;
            Img_faceicon.Height = 32;
            Img_faceicon.Margin = new Thickness(2);
            tb_name.VerticalAlignment = VerticalAlignment.Center;
            tb_name.Margin = new Thickness(4, 0, 4, 0);
            tb_unread.VerticalAlignment = VerticalAlignment.Center;
            tb_unread.Foreground = Brushes.Red;
            StackPanel panel = new StackPanel();
            panel.Orientation = Orientation.Horizontal;
            panel.Children.Add(Img_faceicon);
            panel.Children.Add(tb_name);
            panel.Children.Add(tb_unread);
            bd_label.BorderThickness = new Thickness(1);
            bd_label.Margin = new Thickness(1);
            bd_label.Child = panel;
            this.Content = bd_label;

            Border infoborder = new Border();
            infoborder.Background = Brushes.White;
            infoborder.BorderBrush = Brushes.Gray;
            infoborder.BorderThickness = new Thickness(1);
            infoborder.Padding = new Thickness(4);
            infoborder.Child = tb_info;
            VisitorInfoPop.Child = infoborder;
            VisitorInfoPop.PlacementTarget = this;
            VisitorInfoPop.Placement = PlacementMode.Left;

            SetFaceIcon("_wait.jpg");
            UpdateColor(chatsuit.Color);
            RemoveHighlightBorder();
            RefreshVisitorName();

            this.MouseLeftButtonUp += new MouseButtonEventHandler(LCDragbleLabel_MouseLeftButtonUp);
            this.MouseEnter += new MouseEventHandler(LCDragbleLabel_MouseEnter);
            this.MouseLeave += new MouseEventHandler(LCDragbleLabel_MouseLeave);
            VisitorInfoPop.MouseEnter += new MouseEventHandler(VisitorInfoPop_MouseEnter);
            VisitorInfoPop.MouseLeave += new MouseEventHandler(LCDragbleLabel_MouseLeave);
        }

        public string Text
        {
            get { return tb_name.Text; }
        }

        private void LCDragbleLabel_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ShowChatCell();
        }

        private void LCDragbleLabel_MouseEnter(object sender, MouseEventArgs e)
        {
            maingrid.HideOtherVisitorInfoPop(this);
            maingrid.ShowVisitorInfoPop(0);
        }

        private void VisitorInfoPop_MouseEnter(object sender, MouseEventArgs e)
        {
            maingrid.ShowVisitorInfoPop(1);
        }

        private void LCDragbleLabel_MouseLeave(object sender, MouseEventArgs e)
        {
            if (!this.IsMouseOver && !VisitorInfoPop.IsMouseOver)
            {
                HidePop();
            }
        }

        /// <summary>
        /// 接受等待中的请求，或显示聊天窗口
        /// </summary>
        public void ShowChatCell()
        {
            ClearUnreadCount();
            if (!IsChatStarted)
            {
                maingrid.AcceptChatRequest(visitor.VisitorId);
                return;
            }
            if (maingrid.IndependentCellDict.ContainsKey(ChatSessionId))
            {
                maingrid.SwitchToVisitorChat(visitor.VisitorId);
                return;
            }
            maingrid.ShowChatListGrid();
            maingrid.UpdateChatWindowsLayout(visitor, ChatSessionId, maingrid.cellwindowscount + 1);
        }

        public void RefreshVisitorName()
        {
            tb_name.Text = string.IsNullOrEmpty(visitor.VisitorName) ? maingrid.GetDynamicString("Role_Visitor") + "[" + visitor.IP + "]" : visitor.VisitorName;
            tb_info.Text = tb_name.Text + "\r\n" + visitor.IP + "\r\n" + visitor.Location + "\r\n" + visitor.Url;
        }

        public void ShowPop()
        {
            VisitorInfoPop.IsOpen = true;
        }

        public void HidePop()
        {
            VisitorInfoPop.IsOpen = false;
        }

        public void ShowPrompting()
        {
            tb_name.Foreground = Brushes.OrangeRed;
        }

        public void ShowUnreadCount()
        {
            ChatSuit.UnReadCount++;
            tb_unread.Text = "(" + ChatSuit.UnReadCount + ")";
        }

        public void ClearUnreadCount()
        {
            ChatSuit.UnReadCount = 0;
            tb_unread.Text = "";
            tb_name.Foreground = Brushes.Black;
        }

        public void EndChat()
        {
            tb_name.Foreground = Brushes.Gray;
        }

        public void GrayFaceIcon(bool islarge)
        {
            SetFaceIcon(islarge ? "_40_gray.jpg" : "_gray.jpg");
        }

        /// <summary>
        /// 设置头像底色，分到颜色即表示在宫格中显示
        /// </summary>
        public void UpdateColor(string color)
        {
            if (color == "waitcolor")
            {
                bd_label.Background = Brushes.LightYellow;
                return;
            }
            try
            {
                bd_label.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString(color));
            }
            catch
            {
                bd_label.Background = Brushes.LightGray;
            }
            if (color != "gray")
            {
                SetFaceIcon("_40.jpg");
            }
        }

        public void UpdateAppearance(ChatSuit chatsuit)
        {
            ChatSuit = chatsuit;
            UpdateColor(chatsuit.Color);
        }

        public void GetHighLightBorder()
        {
            bd_label.BorderBrush = new SolidColorBrush(Color.FromRgb(249, 215, 122));
        }

        public void RemoveHighlightBorder()
        {
            bd_label.BorderBrush = Brushes.Transparent;
        }

        public void SetCurrentAppearance(string color)
        {
            tb_name.FontWeight = FontWeights.Bold;
        }

        public void RemoveCurrentAppearance()
        {
            tb_name.FontWeight = FontWeights.Normal;
        }

        private void SetFaceIcon(string suffix)
        {
            try
            {
                Img_faceicon.Source = new BitmapImage(new Uri("/LiveChat.UserControls;component/Images/" + iconprefname + suffix, UriKind.Relative));
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "LCDragbleLabel.SetFaceIcon");
            }
        }
    }
}
