/*
 * Shows a list of group names as image items in a panel, and hides whichever host window owns it
 * when OK is clicked. Each constructor keeps one parent window, splits the text into names and
 * calls ShowGroups. ShowGroups empties GroupItemDict and then CreateItems builds one LCImageItem
 * per non-empty name, keying it in the dictionary and appending it to SP_ContentPanel.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using LiveChat.Entities;
using System.Windows.Threading;
using MessageBox = System.Windows.MessageBox;

namespace LiveChat.UserControls
{
    /// <summary>
    /// LCServiceViewGroupInfo.xaml 的交互逻辑
    /// </summary>
    public partial class LCServiceViewGroupInfo : UserControl
    {
        /// <summary>
        /// Set only by the constructor taking an LCServiceSubWindow; the other constructor leaves
        /// it null.
        /// </summary>
        public LCServiceSubWindow ParentWindow;
        public LCServiceChildWindow _ParentWindow;
        public LCServiceMainGrid_New MaingGrid;
        public Dictionary<string, LCImageItem> GroupItemDict = new Dictionary<string, LCImageItem>();
        public string[] GroupNames;

        public LCServiceViewGroupInfo(LCServiceSubWindow parentwindow, LCServiceMainGrid_New maingrid, string textcontent)
        {
            InitializeComponent();
            ParentWindow = parentwindow;
            this.MaingGrid = maingrid;
            // StringSplitOptions.None keeps empty pieces, so "A|groupnameflag||groupnameflag|"
            // gives "A", "", ""; CreateItems skips the empty ones.
            GroupNames = textcontent.Split(new string[] {"|groupnameflag|" }, StringSplitOptions.None);
            ShowGroups();
        }
        public LCServiceViewGroupInfo(LCServiceChildWindow parentwindow, LCServiceMainGrid_New maingrid, string textcontent)
        {
            InitializeComponent();
            _ParentWindow = parentwindow;
            this.MaingGrid = maingrid;
            GroupNames = textcontent.Split(new string[] {"|groupnameflag|" }, StringSplitOptions.None);
            ShowGroups();
        }
        public void ShowGroups()
        {
            GroupItemDict.Clear();
            CreateItems();
        }
        private void CreateItems()
        {
            foreach (string GroupName in GroupNames)
            {
                if (!string.IsNullOrEmpty(GroupName))
                {
                    LCImageItem item = new LCImageItem(GroupName);
                    // A repeated name makes Dictionary.Add throw before that item reaches the
                    // panel.
                    GroupItemDict.Add(GroupName, item);
                    SP_ContentPanel.Children.Add(item);
                }
            }
        }
        private void Btn_OK_Click(object sender, RoutedEventArgs e)
        {
            // ParentWindow is checked first; with neither parent set the click does nothing.
            if (ParentWindow != null)
                ParentWindow.Hide();
            else if (_ParentWindow != null)
                _ParentWindow.Hide();
        }
    }
}
