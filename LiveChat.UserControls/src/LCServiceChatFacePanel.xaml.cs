using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace LiveChat.UserControls
{
    /// <summary>
    /// 表情面板: 点击表情 (Images/faceNN.png) 插入到编辑框
    /// </summary>
    public partial class LCServiceChatFacePanel : UserControl
    {
        public LCServiceMainGrid_New maingrid;
        public RichEditor Editor;

        private const int FaceCount = 12;

        public LCServiceChatFacePanel()
        {
            InitializeComponent();
            for (int i = 1; i <= FaceCount; i++)
            {
                string facename = "face" + i.ToString("00");
                Image face = new Image();
                face.Width = 24;
                face.Height = 24;
                face.Margin = new Thickness(2);
                face.Cursor = Cursors.Hand;
                face.Tag = facename;
                face.Source = new BitmapImage(new Uri("pack://application:,,,/LiveChat.UserControls;component/Images/" + facename + ".png", UriKind.RelativeOrAbsolute));
                face.MouseLeftButtonUp += new MouseButtonEventHandler(Face_MouseLeftButtonUp);
                WP_Faces.Children.Add(face);
            }
        }

        private void Face_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (maingrid == null || Editor == null)
            {
                return;
            }
            maingrid.GetFace((Image)sender, Editor);
            Popup pop = this.Parent as Popup;
            if (pop != null)
            {
                pop.IsOpen = false;
                maingrid.ResetFaceToggleButton(pop.PlacementTarget as LCChatToolBar);
            }
            Editor.Focus();
        }
    }
}
