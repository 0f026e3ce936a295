/*
 * Shows the knowledge directory tree and lets the user pick a target directory for moving the
 * knowledge entries whose ids arrive as a '|'-separated string. The constructor stores the owning
 * main grid, the host window, the id string and a DataTable describing those entries, then Init
 * asks the main grid to load the tree and BindTree builds nested TreeViewItems under the root
 * item. Each directory item gets either a normal or a disabled header template, and a disabled
 * item cannot be chosen. On OK the entries are split into two comma lists by their KType and sent
 * in a single move message, after which the host window is hidden.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using LiveChat.CustomControls;
using LiveChat.Entities;

namespace LiveChat.UserControls
{
    /// <summary>
    /// LCAdminMoveKnowledge.xaml 的交互逻辑
    /// </summary>
    public partial class LCAdminMoveKnowledge : UserControl
    {
        public LCAdminMainGrid MainGrid;
        public LCAdminSubWindow ParentWindow;
        public bool IsDir;
        public DataTable dataTable = null;
        /// <summary>
        /// Compared with each directory id in BindTree: the matching item is disabled, and a value
        /// of 0 or less (the default 0) disables the root header.
        /// </summary>
        public int DirectoryPosition;// 知识库父节点
        /// <summary>
        /// With an empty id string, Split yields one empty entry that fails to parse, so OK sends a
        /// move message whose two lists are both empty.
        /// </summary>
        public LCAdminMoveKnowledge(LCAdminSubWindow parentwindow, LCAdminMainGrid adminmaingrid) : this(parentwindow, adminmaingrid, "", null) { }
        public LCAdminMoveKnowledge(LCAdminSubWindow parentwindow, LCAdminMainGrid adminmaingrid, string ids, DataTable dt)
        {
            InitLanguage();
            InitializeComponent();
            MainGrid = adminmaingrid;
            ParentWindow = parentwindow;
            // Expected in the form "12|7|30"; only the parts that parse as integers are used in
            // Btn_OK_Click.
            strIds = ids;
            dataTable = dt;
            Init();
        }

        public int MyId = -1;
        public int MyParentId = -1;

       
        public string strIds = "";

        /// <summary>
        /// Comma-separated directory ids; BindTree wraps this list and each id in commas, so id "1"
        /// does not match inside "12".
        /// </summary>
        public string MySelectedDirectoryList = "";
       
        /// <summary>
        /// Any non-empty value makes BindTree give the root item the disabled template.
        /// </summary>
        public string MySelectedItemList = "";

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init()
        {
            InitLanguage();
            // Clearing first keeps a repeated Init from duplicating directory items under the
            // root.
            TV_KnowledgeRoot.Items.Clear();
            // The tree is bound only when the main grid reports that loading succeeded; otherwise
            // an error alert appears and the tree stays empty.
            if (MainGrid.LC_GetKnowledgeTree())
            {
                BindTree();
            }
            else
            {
                MainGrid.ShowAlertBox(this.GetDynamicString("Error_Know_Move_Load"), this.GetDynamicString("Error_Know_Move_Load_Desc"), AlertType.Error);
            }
        }

        /// <summary>
        /// 绑定知识库
        /// </summary>
        private void BindTree()
        {
            if (this.MySelectedItemList.Length > 0 || this.DirectoryPosition <= 0)
            {
                TV_KnowledgeRoot.HeaderTemplate = this.FindResource("DataTemplate_DisabledItem") as DataTemplate;
            }
            else
            {
                TV_KnowledgeRoot.HeaderTemplate = this.FindResource("DataTemplate_Item") as DataTemplate;
            }
            // A parent id of 0 selects the top-level rows, which are the rows whose ParentId is
            // null.
            BindTree(TV_KnowledgeRoot, 0);
           
        }
      

        private void BindTree(TreeViewItem collection, int parentid)
        {
            try
            {
                DataRow[] drArray;
                if (parentid == 0)
                {
                    drArray = LCUser.KnowledgeDirectoryList.Tables[0].Select("ParentId is null", "DirectoryName asc");
                }
                else
                {
                    // Children are found by matching ParentId with the integer id turned into
                    // text, and siblings are sorted by DirectoryName ascending.
                    drArray = LCUser.KnowledgeDirectoryList.Tables[0].Select("ParentId ='" + parentid + "'", "DirectoryName asc");
                }

                foreach (DataRow dr in drArray)
                {
                    TreeViewItem item = new TreeViewItem();
                    item.Header = LCUser.GetLanguageStringForRead(dr["DirectoryName"].ToString());
                    // The "DIR_" prefix is four characters, so Substring(4) below recovers the id:
                    // "DIR_15" gives "15".
                    item.Name = "DIR_" + dr["DirectoryId"].ToString();
                    // GetSelectedID parses this Tag to get the chosen directory id.
                    item.Tag = dr["DirectoryId"].ToString();
                    item.ToolTip = LCUser.GetLanguageStringForRead(dr["DirectoryName"].ToString());
                    item.HeaderTemplate = this.FindResource("DataTemplate_DisabledItem") as DataTemplate;



                    // By operator precedence an item is disabled when its id is in
                    // MySelectedDirectoryList, or it is DirectoryPosition itself, or it is nested
                    // under a disabled parent that is not DirectoryPosition. With
                    // DirectoryPosition 5, directory 5 is disabled but its children stay enabled.
                    if (("," + this.MySelectedDirectoryList + ",").IndexOf("," + item.Name.Substring(4) + ",") > -1 ||
                        (parentid > 0 && collection != null && item.Name.Substring(4) != this.DirectoryPosition.ToString() &&
                        (collection.HeaderTemplate == this.FindResource("DataTemplate_DisabledItem") as DataTemplate && parentid != this.DirectoryPosition)
                        || (item.Name.Substring(4) == this.DirectoryPosition.ToString())))
                    {
                        item.HeaderTemplate = this.FindResource("DataTemplate_DisabledItem") as DataTemplate;
                    }
                    else
                    {
                        item.HeaderTemplate = this.FindResource("DataTemplate_Item") as DataTemplate;
                    }





                    // Recursion runs after this item's template is set, because its children test
                    // the parent's template to decide whether they are disabled.
                    BindTree(item, Convert.ToInt32(dr["DirectoryId"]));

                    item.IsExpanded = true;
                    collection.Items.Add(item);
                }
            }
            catch (Exception e)
            {
            }
        }



        /// <summary>
        /// 取得选中的TreeViewItem标签的值
        /// </summary>
        /// <returns></returns>
        private int GetSelectedID()
        {
            if (TV_Knowledge.SelectedItem == null)
            {
                return -1;
            }
            TreeViewItem item = TV_Knowledge.SelectedItem as TreeViewItem;
           

            // The templates are compared by reference with the shared resource, so a disabled pick
            // shows a warning and yields -1 instead of an id.
            if (item.HeaderTemplate == this.FindResource("DataTemplate_DisabledItem") as DataTemplate)
            {
                MainGrid.ShowAlertBox(this.GetDynamicString("Error_Know_Move_ErrorDir"), this.GetDynamicString("Error_Know_Move_ErrorDir_Desc"), AlertType.Warning);
                return -1;
            }

            int itemid = -1;
            if (Int32.TryParse(item.Tag.ToString(), out itemid))
            {
                return itemid;
            }
            return -1;
        }

        private void Btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            MainGrid.ParentWindow.Focus();
            ParentWindow.Hide();
        }

        /// <summary>
        /// 点击选择确定按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Btn_OK_Click(object sender, RoutedEventArgs e)
        {
            int selectdirid = GetSelectedID();
            // GetSelectedID returns -1 both for no selection and for a disabled pick, so nothing
            // is sent in either case.
            if (selectdirid >= 0)
            {
                string[] arrStrIds = strIds.Split(new char[] { '|' });

                if (arrStrIds != null && arrStrIds.Length > 0)
                {
                    string strKId = "", strDId = "";

                    for (int j = 0; j < arrStrIds.Length; j++)
                    {
                        int itemid;
                        if (!Int32.TryParse(arrStrIds[j].ToString().Trim(), out itemid)) continue;
                        if (itemid > 0 && dataTable != null && dataTable.Rows.Count > 0)
                        {
                            DataRow[] drs = dataTable.Select("KId='" + itemid.ToString() + "'");
                            if (drs.Length != 0)
                            {
                                // KType "0" marks a directory, and it is skipped when it is the
                                // target itself. With ids "4|9", where 4 has KType 0 and 9 has
                                // KType 1, and target 4, the lists become "" and "9,".
                                int kitemType = Convert.ToString(drs[0]["KType"]) == "0" ? 0 : 1;

                                if (kitemType == 0)//移动目录
                                {
                                    if (itemid != selectdirid)
                                        strKId += itemid.ToString() + ",";
                                }
                                else
                                {
                                    strDId += itemid.ToString() + ",";
                                }
                            }
                        }
                    }
                    // TrimEnd removes the trailing comma, so "4,7," is sent as "4,7".
                    LCUser.Send(MessageClass.Get_MoveKnowledgeMessage(LCUser.CompanyId, LCUser.AutoUserId, selectdirid, strKId.TrimEnd(','), strDId.TrimEnd(',')));
                    ParentWindow.Hide();
                    MainGrid.ParentWindow.Focus();
                }
            }
        }


        /// <summary>
        /// 初始化语言
        /// </summary>
        public void InitLanguage()
        {
            //开始遍历此窗口中所有控件
            LCUserLanguage.InitLanguageBySetting(this);
        }

        /// <summary>
        /// 刷新用户语言（用户设置里调用，用于非当前操作人员刷新界面语言）
        /// </summary>
        public void RefreshForLanguage()
        {
            // Rebuilds from the directory list already loaded, without calling LC_GetKnowledgeTree
            // again.
            TV_KnowledgeRoot.Items.Clear();
            InitLanguage();
            BindTree();
        }

        private string GetDynamicString(string key)
        {
            return LCUserLanguage.GetDynamicString(key);
        }

     
    }
}
