using System;
using System.Data;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using LiveChat.CustomControls;
using LiveChat.Entities;

namespace LiveChat.UserControls
{
    /// <summary>
    /// 客服的知识库: 公司知识库 (从服务器下载, 存为 Knowledge_公司Id.xml) 与个人常用词;
    /// 双击知识条目把内容插入到当前的编辑框
    /// </summary>
    public partial class LCServiceKnowledgeBase : UserControl
    {
        private LCServiceMainGrid_New maingrid;
        private LCServiceKnowledgeItemsPanel GeneralWordsPanel;
        private LCServiceSubWindow chatSubWindow;

        public Window ParentWindow;
        public event DefaultEvent OnRefreshLang;

        /// <summary>
        /// 知识库窗口所靠的独立聊天窗口; 为空时插入到主界面的编辑框
        /// </summary>
        public LCServiceSubWindow ChatSubWindow
        {
            get { return chatSubWindow; }
            set
            {
                chatSubWindow = value;
                GeneralWordsPanel.ChatToolBar = CurrentChatToolBar;
            }
        }

        private LCChatToolBar CurrentChatToolBar
        {
            get
            {
                LCPopChatWindow pop = chatSubWindow != null ? chatSubWindow.mg as LCPopChatWindow : null;
                return pop != null ? pop.ChatToolBar1 : maingrid.Chattoolbar;
            }
        }

        public LCServiceKnowledgeBase(LCServiceMainGrid_New maingrid, int tabIndex)
        {
            InitializeComponent();
            LCUserLanguage.InitLanguageBySetting(this);
            this.maingrid = maingrid;
            GeneralWordsPanel = new LCServiceKnowledgeItemsPanel();
            GeneralWordsPanel.maingrid = maingrid;
            GeneralWordsPanel.ChatToolBar = CurrentChatToolBar;
            Bd_GeneralWords.Child = GeneralWordsPanel;
            MainTabcontrol.SelectedIndex = tabIndex;

            string file = KnowledgeFileName;
            if (LCUser.ServiceKnowledgeDataSet == null && File.Exists(file))
            {
                try
                {
                    LCUser.ServiceKnowledgeDataSet = Serializer.ConvertFileToObject(file, typeof(DataSet)) as DataSet;
                }
                catch (Exception ex)
                {
                    UserErrorLog.Log(ex, "LCServiceKnowledgeBase");
                }
            }
            if (LCUser.ServiceKnowledgeDataSet == null)
            {
                SendDownload();
            }
            BindKnowledge();
            InitGeneralWords();
        }

        private string KnowledgeFileName
        {
            get
            {
                string result = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
                result = result.Substring(0, result.LastIndexOf("\\"));
                return result + "\\Knowledge_" + LCUser.CompanyId.ToString() + ".xml";
            }
        }

        /// <summary>
        /// 向服务器请求下载知识库
        /// </summary>
        public void SendDownload()
        {
            Btn_Refresh.IsEnabled = false;
            maingrid.SendGetKnowledge();
        }

        /// <summary>
        /// 知识库下载结果: 成功时 MyMessage 为知识库文件的URL (绝对或相对于WebRoot), 文件内容为 DataSet XML
        /// </summary>
        public void ProcessResult(DefaultEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                Btn_Refresh.IsEnabled = true;
                if (!e.IsSuccess || string.IsNullOrEmpty(e.MyMessage))
                {
                    return;
                }
                try
                {
                    new WebClient().DownloadFile(new Uri(new Uri(LCUser.WebRoot), e.MyMessage), KnowledgeFileName);
                    LCUser.ServiceKnowledgeDataSet = Serializer.ConvertFileToObject(KnowledgeFileName, typeof(DataSet)) as DataSet;
                }
                catch (Exception ex)
                {
                    UserErrorLog.Log(ex, "LCServiceKnowledgeBase.ProcessResult");
                }
                BindKnowledge();
            }));
        }

        /// <summary>
        /// 重新装载常用词
        /// </summary>
        public void InitGeneralWords()
        {
            GeneralWordsPanel.blnBindData = true;
            GeneralWordsPanel.BindData();
        }

        public void RefreshForLanguage()
        {
            LCUserLanguage.InitLanguageBySetting(this);
            BindKnowledge();
            if (OnRefreshLang != null)
            {
                OnRefreshLang(this, new DefaultEventArgs());
            }
        }

        private void BindKnowledge()
        {
            TV_Knowledge.Items.Clear();
            Tb_Content.Clear();
            DataSet ds = LCUser.ServiceKnowledgeDataSet;
            if (ds == null || !ds.Tables.Contains("dir"))
            {
                return;
            }
            BindDirectory(TV_Knowledge.Items, ds.Tables["dir"].Select("ParentId is null", "DirectoryName asc"));
        }

        private void BindDirectory(ItemCollection items, DataRow[] dirs)
        {
            DataSet ds = LCUser.ServiceKnowledgeDataSet;
            foreach (DataRow dir in dirs)
            {
                TreeViewItem node = new TreeViewItem();
                node.Header = LCUser.GetLanguageStringForRead(dir["DirectoryName"].ToString());
                items.Add(node);
                string dirid = dir["DirectoryId"].ToString();
                BindDirectory(node.Items, ds.Tables["dir"].Select("ParentId ='" + dirid + "'", "DirectoryName asc"));
                if (ds.Tables.Contains("item") && ds.Tables["item"].Columns.Contains("DirectoryId"))
                {
                    foreach (DataRow item in ds.Tables["item"].Select("DirectoryId ='" + dirid + "'", "Title asc"))
                    {
                        TreeViewItem leaf = new TreeViewItem();
                        leaf.Header = LCUser.GetLanguageStringForRead(item["Title"].ToString());
                        leaf.Tag = item;
                        node.Items.Add(leaf);
                    }
                }
            }
        }

        private void TV_Knowledge_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            TreeViewItem node = TV_Knowledge.SelectedItem as TreeViewItem;
            DataRow item = node != null ? node.Tag as DataRow : null;
            Tb_Content.Text = item != null ? LCUser.GetLanguageStringForRead(item["Content"].ToString()) : "";
        }

        private void TV_Knowledge_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            TreeViewItem node = TV_Knowledge.SelectedItem as TreeViewItem;
            DataRow item = node != null ? node.Tag as DataRow : null;
            if (item == null)
            {
                return;
            }
            LCPopChatWindow pop = chatSubWindow != null ? chatSubWindow.mg as LCPopChatWindow : null;
            maingrid.InsertKnowledgeToMessageBox(LCUser.GetLanguageStringForRead(item["Title"].ToString()),
                LCUser.GetLanguageStringForRead(item["Content"].ToString()), pop != null ? pop.Rtb_EditZone : maingrid.Rtb_EditZone);
            e.Handled = true;
        }

        private void Btn_Refresh_Click(object sender, RoutedEventArgs e)
        {
            SendDownload();
        }
    }
}
