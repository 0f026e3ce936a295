/*
 * Shows and edits a per-user library of reusable phrases as a tree: directories under a root node,
 * and phrase items under a directory or directly under the root. BindData loads the phrase DataSet
 * from a GeneralWord.Dat file next to the executable, or creates that file, into the shared
 * LCUser.ServiceGeneralWords, then queues BindGeneralWords to rebuild the tree. Each node's Name
 * carries its kind and row id ("Dir_<id>" or "Item_<id>"). Its Tag holds the backing DataRow, or
 * the marker string "NewDirectory" or "NewItem" while the node is not yet saved. Context-menu
 * handlers add, edit, delete and send phrases; editing swaps in an edit header template, and the
 * submit handler validates the text, updates the DataSet and writes it back to the file. After a
 * save or delete, this panel and the phrase panels of independent chat windows are flagged to
 * rebind.
 */
using LiveChat.Entities;
using LiveChat.CustomControls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace LiveChat.UserControls
{
    /// <summary>
    /// LCServiceKnowledgeItemsPanel.xaml 的交互逻辑
    /// </summary>
    public partial class LCServiceKnowledgeItemsPanel : System.Windows.Controls.UserControl
    {
        #region Data

        /// <summary>
        /// Host grid that supplies localized strings, alert and confirm boxes, and the message
        /// editors. GetDynamicString and every error path dereference it, so it must be set before
        /// BindData or any handler runs.
        /// </summary>
        public LCServiceMainGrid_New maingrid;
        /// <summary>
        /// Used here only as the owner window of the delete confirmation box.
        /// </summary>
        public CustomWindow ParentWindow;
        /// <summary>
        /// Set by BindData on its first real run. Every later WriteXml in this panel targets this
        /// path, so BindData has to run before any edit or delete is saved.
        /// </summary>
        string GeneralWords_FileName = "";
        /// <summary>
        /// Backing field for the loader. BindData may replace it directly when it reads an existing
        /// file, which bypasses the lazy property.
        /// </summary>
        private GeneralWordsCO m_ServiceGeneralWordsCO;
        /// <summary>
        /// Creates an empty GeneralWordsCO on first read and returns the same instance afterwards.
        /// BindData uses it when no file exists, to get a default DataSet.
        /// </summary>
        public GeneralWordsCO ServiceGeneralWordsCO
        {
            get
            {
                if (m_ServiceGeneralWordsCO == null)
                {
                    m_ServiceGeneralWordsCO = new GeneralWordsCO();
                }
                return m_ServiceGeneralWordsCO;
            }
        }

        public bool IsMouseOverKnowledgeItemsPanel = false;
        /// <summary>
        /// One-shot gate for BindData. It starts true, BindData clears it after queuing a rebuild,
        /// and the delete and submit handlers set it back to true so the next BindData rebuilds the
        /// tree.
        /// </summary>
        public bool blnBindData = true;

        /// <summary>
        /// Owning chat toolbar. Its PopWin decides where SendGeneralWord inserts text, and it is
        /// passed to maingrid.ResetKnowledgeItemsToggleButton on the failure paths.
        /// </summary>
        public LCChatToolBar ChatToolBar;

        #endregion

        #region Public Methods

        public LCServiceKnowledgeItemsPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Looks up a localized string through maingrid. The default key is the generic error title
        /// used by most catch blocks in this class.
        /// </summary>
        private string GetDynamicString(string key = "Error_InitControl")
        {
            return maingrid.GetDynamicString(key);
        }

        /// <summary>
        /// 初始化控件数据
        /// </summary>
        public void BindData()
        {
            try
            {
                // While the gate is false the call does nothing, so repeated calls are cheap until
                // a delete or save reopens the gate.
                if (blnBindData == true)
                {
                    //Load生词/通用词数据
                    GeneralWords_FileName = GetFileAbsoluteUrl(CommonClass.SpecialSymbolTranslater(LCUser.UserId) + "\\GeneralWord.Dat");
                    //初始化生词/通用词数据
                    if ((LCUser.ServiceGeneralWords == null))
                    {
                        // The path is <executable folder>\<translated user id>\GeneralWord.Dat.
                        // The shared DataSet is only loaded here when it is still null, so a
                        // rebind after edits reuses the in-memory data and does not re-read the
                        // file.
                        if (System.IO.File.Exists(GeneralWords_FileName) == true)
                        {
                            // The file URL must be assigned before LoadWordData, and GetWordData
                            // is read only after loading. The resulting DataSet becomes the shared
                            // one.
                            m_ServiceGeneralWordsCO = new GeneralWordsCO();
                            m_ServiceGeneralWordsCO.GeneralWordFileUrl = GeneralWords_FileName;
                            m_ServiceGeneralWordsCO.LoadWordData();
                            LCUser.ServiceGeneralWords = m_ServiceGeneralWordsCO.GetWordData();
                        }
                        else
                        {
                            // No file yet: the per-user folder is created if needed, then a
                            // default DataSet from the lazily created loader is written out
                            // together with its schema, so the table structure is stored in the
                            // new file.
                            if (System.IO.Directory.Exists(GetFileAbsoluteUrl(CommonClass.SpecialSymbolTranslater(LCUser.UserId))) == false)
                            {
                                System.IO.Directory.CreateDirectory(GetFileAbsoluteUrl(CommonClass.SpecialSymbolTranslater(LCUser.UserId)));
                            }

                            LCUser.ServiceGeneralWords = ServiceGeneralWordsCO.GetWordData();
                            LCUser.ServiceGeneralWords.WriteXml(GeneralWords_FileName, System.Data.XmlWriteMode.WriteSchema);
                        }
                    }
                    //绑定知识库数据
                    BindGeneralWords();
                    // The flag is cleared only after the rebuild has been queued. If an exception
                    // is thrown earlier, it is logged, the flag stays true and the next call tries
                    // again.
                    blnBindData = false;
                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "BindData()");
            }
        }


        #endregion

        #region Private Methods

        #region 通用词

        //绑定通用词数据
        private void BindGeneralWords()
        {
            // The rebuild is queued on the UI dispatcher at ContextIdle priority, so it runs after
            // pending higher-priority work. Any exception inside the queued action is caught and
            // ignored.
            this.Dispatcher.BeginInvoke(((Action)(() =>
            {
                try
                {
                    //先清空原有数据
                    TV_GeneralWords_Root.Items.Clear();
                    // -1 denotes the root level: directories are listed only at this level,
                    // together with the words whose DirectoryId is '-1'.
                    BindGeneralWordsByDir(TV_GeneralWords_Root, -1);
                }
                catch { }
            }))
            , DispatcherPriority.ContextIdle);
        }

        //根据Dir绑定通用词
        private void BindGeneralWordsByDir(TreeViewItem treeview, int dir)
        {
            try
            {
                // A missing or table-less DataSet leaves the tree empty without any alert.
                if (LCUser.ServiceGeneralWords == null || LCUser.ServiceGeneralWords.Tables.Count == 0) { return; }
                //绑定目录
                if (LCUser.ServiceGeneralWords.Tables.Contains("GeneralWordDirectory") == true && dir < 0)
                {
                    // Directories are sorted by name. Each one becomes a Dir_<DirectoryId> node
                    // tagged with its row and is filled by a recursive call with its numeric id.
                    // Because the directory branch needs dir < 0, the recursion never lists
                    // directories again, so the tree is at most two levels deep.
                    DataRow[] rows = LCUser.ServiceGeneralWords.Tables["GeneralWordDirectory"].Select("", "DirectoryName asc");
                    foreach (DataRow row in rows)
                    {
                        string dirid = row["DirectoryId"].ToString();
                        TreeViewItem item = TreeViewAddItem(treeview, "Dir_" + dirid, CutTitle(row["DirectoryName"].ToString()), row,
                            "", "DataTemplate_KnowledgeDir");
                        // int.Parse throws for a non-numeric DirectoryId. The catch below then
                        // resets the toggle button and shows the init-error alert.
                        BindGeneralWordsByDir(item, int.Parse(dirid));
                    }
                }
                //绑定内容
                if (LCUser.ServiceGeneralWords.Tables.Contains("GeneralWord") == true)
                {
                    DataRow[] rows;
                    // Words are filtered by DirectoryId compared as a string literal and listed
                    // newest first by WordId descending. For example, dir 3 gives the filter
                    // "DirectoryId='3'".
                    if (dir < 0)
                        rows = LCUser.ServiceGeneralWords.Tables["GeneralWord"].Select("DirectoryId='-1'", "WordId DESC");
                    else
                        rows = LCUser.ServiceGeneralWords.Tables["GeneralWord"].Select("DirectoryId='" + dir.ToString() + "'", "WordId DESC");
                    foreach (DataRow row in rows)
                    {
                        // The header is truncated by CutTitle, while the full WordName becomes the
                        // tooltip. SendGeneralWord reads its text from that tooltip, so the
                        // tooltip, not the header, is the send source.
                        TreeViewItem item = TreeViewAddItem(treeview, "Item_" + row["WordId"].ToString(), CutTitle(row["WordName"].ToString()), row, row["WordName"].ToString(), "DataTemplate_KnowledgeItem");
                        // Double-clicking a word sends the currently selected word.
                        item.MouseDoubleClick += GeneralWordsItem_MouseDoubleClick;
                    }
                }
            }
            catch (Exception ex)
            {
                // Failure paths in this panel generally pair this reset with an alert. The submit
                // and cancel handlers show the alert without the reset.
                maingrid.ResetKnowledgeItemsToggleButton(false, ChatToolBar);
                maingrid.ShowAlertBox(GetDynamicString("Error_InitControl"), GetDynamicString("Error_InitControl_Desc"), AlertType.Error);
            }
        }

        #region 通用词操作

        private void GeneralWordsItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            SendGeneralWord();
        }

        //TreeView鼠标事件
        private void TV_GeneralWords_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Only an exact TreeViewItem source is handled. Focusing a TreeViewItem selects it in
            // WPF, so a right-clicked node becomes the selection, and SelectedItemChanged sets the
            // menu state before the context menu acts on it.
            if (e.Source.GetType() == typeof(TreeViewItem))
            {
                ((TreeViewItem)e.Source).IsExpanded = true;
                ((TreeViewItem)e.Source).Focus();
            }
        }

        //选择菜单
        private void TV_GeneralWords_SelectedItemChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<Object> e)
        {
            try
            {
                // Leaving a node ends its editing. A node still tagged with a New marker is
                // removed from its parent, so selecting elsewhere discards an unsaved addition. A
                // saved node goes back to its display template with a re-truncated header.
                if (e.OldValue != null)
                {
                    TreeViewItem oldtreeview = (TreeViewItem)e.OldValue;
                    if (oldtreeview.Name.StartsWith("Dir_") == true)
                    {
                        if (oldtreeview.Tag != null && oldtreeview.Tag.ToString() == "NewDirectory")
                        {
                            TreeViewItem parent = oldtreeview.Parent as TreeViewItem;
                            if (parent != null)
                            {
                                parent.Items.Remove(oldtreeview);
                            }
                        }
                        else
                        {
                            // Edit mode shows the full name, so it is cut again here. For example,
                            // a 30-character name becomes its first 25 characters plus "...".
                            oldtreeview.Header = CutTitle(oldtreeview.Header.ToString());
                            oldtreeview.HeaderTemplate = this.FindResource("DataTemplate_KnowledgeDir") as DataTemplate;
                        }
                    }
                    if (oldtreeview.Name.StartsWith("Item_") == true)
                    {
                        if (oldtreeview.Tag != null && oldtreeview.Tag.ToString() == "NewItem")
                        {
                            TreeViewItem parent = oldtreeview.Parent as TreeViewItem;
                            if (parent != null)
                            {
                                parent.Items.Remove(oldtreeview);
                            }
                        }
                        else
                        {
                            oldtreeview.Header = CutTitle(oldtreeview.Header.ToString());
                            oldtreeview.HeaderTemplate = this.FindResource("DataTemplate_KnowledgeItem") as DataTemplate;
                        }
                    }
                }
                TreeViewItem newtreeview = e.NewValue as TreeViewItem;
                // Menu entries are enabled by position. For a directory, entries 2 and 3 are on,
                // entry 4 is on only when the directory has no children, and entries 1 and 5 are
                // off. For a word, entries 3 to 5 are on. For the node whose name ends in _Root,
                // entries 1 and 2 are on. Unsaved nodes named Dir_NewDir or Item_NewDir match the
                // same prefixes as saved ones.
                if (newtreeview != null)
                {
                    if (newtreeview.Name.StartsWith("Dir_") == true)
                    {
                        ResetGeneralWordsMenu(false, true, true, !newtreeview.HasItems, false);
                    }
                    if (newtreeview.Name.StartsWith("Item_") == true)
                    {
                        ResetGeneralWordsMenu(false, false, true, true, true);
                    }
                    if (newtreeview.Name.EndsWith("_Root") == true)
                    {
                        ResetGeneralWordsMenu(true, true, false, false, false);
                    }
                }
            }
            catch (Exception ex)
            {
                maingrid.ResetKnowledgeItemsToggleButton(false, ChatToolBar);
                maingrid.ShowAlertBox(GetDynamicString(), GetDynamicString("Error_InitControl_Desc"), AlertType.Error);
            }
        }

        //重置TreeView菜单
        private void ResetGeneralWordsMenu(bool item1, bool item2, bool item3, bool item4, bool item5)
        {
            ((MenuItem)Menu_GeneralWords.Items[0]).IsEnabled = item1;
            ((MenuItem)Menu_GeneralWords.Items[1]).IsEnabled = item2;
            ((MenuItem)Menu_GeneralWords.Items[2]).IsEnabled = item3;
            ((MenuItem)Menu_GeneralWords.Items[3]).IsEnabled = item4;
            ((MenuItem)Menu_GeneralWords.Items[4]).IsEnabled = item5;
        }

        //新建目录
        private void Menu_GeneralWords_AddDir_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A selection is required, but the new directory is always attached to the root
                // node. It gets the placeholder name Dir_NewDir, the Tag "NewDirectory" and the
                // edit template, so the user types its name in place and Submit assigns the real
                // id.
                if (TV_GeneralWords.SelectedItem != null)
                {
                    TreeViewItem treeViewItem = (TreeViewItem)TV_GeneralWords.SelectedItem;
                    TreeViewItem newitem = AddToDir(TV_GeneralWords_Root, "Dir_NewDir", GetDynamicString("S_KnowledgeForm_NewDir"),
                        "NewDirectory", "", "DataTemplate_KnowledgeDir_Edit");
                    if (newitem != null)
                    {
                        // UpdateLayout forces the edit template to be applied, so its TextBox
                        // exists in the visual tree before the search. Without it the search could
                        // return null and the box would not get focus.
                        newitem.UpdateLayout();
                        newitem.Focus();
                        TextBox tb = this.GetFrameworkElementByName<TextBox>(newitem);
                        if (tb != null)
                        {
                            tb.Focus();
                        }
                    }
                    else
                    {
                        // AddToDir returns null only when no directory or root ancestor can be
                        // found for the target.
                        maingrid.ResetKnowledgeItemsToggleButton(false, ChatToolBar);
                        maingrid.ShowAlertBox(GetDynamicString("Error_KnowledgeForm_AddItem"), GetDynamicString("Error_KnowledgeForm_AddItem_Desc"), AlertType.Warning);
                    }
                }
            }
            catch (Exception ex)
            {
                maingrid.ResetKnowledgeItemsToggleButton(false, ChatToolBar);
                maingrid.ShowAlertBox(GetDynamicString(), GetDynamicString("Error_InitControl_Desc"), AlertType.Error);
            }
        }

        //新建内容
        private void Menu_GeneralWords_AddItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (TV_GeneralWords.SelectedItem != null)
                {
                    // Through AddToDir, the new word goes into the selected directory or the root.
                    // When a word is selected, it goes into that word's enclosing directory found
                    // by GetDir.
                    TreeViewItem oldItem = (TreeViewItem)TV_GeneralWords.SelectedItem;
                    TreeViewItem newitem = AddToDir(oldItem, "Item_NewDir", GetDynamicString("S_KnowledgeForm_NewItem"),
                        "NewItem", "", "DataTemplate_KnowledgeItem_Edit");
                    if (newitem != null)
                    {
                        // New nodes are not built by BindGeneralWordsByDir, so the double-click
                        // send handler has to be attached here.
                        newitem.MouseDoubleClick += GeneralWordsItem_MouseDoubleClick;
                        newitem.UpdateLayout();
                        newitem.Focus();
                        TextBox tb = this.GetFrameworkElementByName<TextBox>(newitem);
                        if (tb != null)
                        {
                            tb.Focus();
                        }
                    }
                    else
                    {
                        maingrid.ResetKnowledgeItemsToggleButton(false, ChatToolBar);
                        maingrid.ShowAlertBox(GetDynamicString("Error_KnowledgeForm_AddItem"), GetDynamicString("Error_KnowledgeForm_AddItem_Desc"), AlertType.Warning);
                    }
                }
            }
            catch (Exception ex)
            {
                maingrid.ResetKnowledgeItemsToggleButton(false, ChatToolBar);
                maingrid.ShowAlertBox(GetDynamicString(), GetDynamicString("Error_InitControl_Desc"), AlertType.Error);
            }
        }

        //编辑
        private void Menu_GeneralWords_Edit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (TV_GeneralWords.SelectedItem != null)
                {
                    // The edit template shows the full trimmed name taken from the row, because
                    // the display header may be truncated. A node whose Tag is still a marker
                    // string has no row, so its header is left as it is.
                    TreeViewItem treeView = (TreeViewItem)TV_GeneralWords.SelectedItem;
                    if (treeView.Name.StartsWith("Item_") == true)
                    {
                        treeView.HeaderTemplate = this.FindResource("DataTemplate_KnowledgeItem_Edit") as DataTemplate;
                        DataRow row = treeView.Tag as DataRow;
                        if (row != null)
                        {
                            treeView.Header = row["WordName"].ToString().Trim();
                        }
                    }
                    else if (treeView.Name.StartsWith("Dir_") == true)
                    {
                        treeView.HeaderTemplate = this.FindResource("DataTemplate_KnowledgeDir_Edit") as DataTemplate;
                        DataRow row = treeView.Tag as DataRow;
                        if (row != null)
                        {
                            treeView.Header = row["DirectoryName"].ToString().Trim();
                        }
                    }
                    // The layout is applied first so the edit template's TextBox can be found and
                    // focused.
                    treeView.UpdateLayout();
                    TextBox tb = this.GetFrameworkElementByName<TextBox>(treeView);
                    if (tb != null)
                    {
                        tb.Focus();
                    }
                }
            }
            catch (Exception ex)
            {
                maingrid.ResetKnowledgeItemsToggleButton(false, ChatToolBar);
                maingrid.ShowAlertBox(GetDynamicString(), GetDynamicString("Error_InitControl_Desc"), AlertType.Error);
            }
        }

        //删除
        private void Menu_GeneralWords_Delete_Click(object sender, RoutedEventArgs e)
        {
            if (TV_GeneralWords.SelectedItem != null)
            {
                // The same localized key is used for both the title and the message. Nothing
                // happens unless the answer is Yes.
                if (maingrid.ShowConfirmBox(ParentWindow, GetDynamicString("A_IsToDelete"), GetDynamicString("A_IsToDelete"),
                   TaskDialogIcon.Exit, TaskDialogButton.YesNo) == TaskDialogResult.Yes)
                {
                    TreeViewItem treeView = (TreeViewItem)TV_GeneralWords.SelectedItem;
                    // GeneralRemoveItem may refuse, for a non-empty directory or the root, and
                    // show a warning. The refresh below still runs in that case.
                    GeneralRemoveItem(treeView);

                    //行内置顶生词重新加载
                    if (maingrid.serviceKnowledge != null)
                    {
                        // The lists that depend on the shared DataSet are refreshed.
                        // serviceKnowledge re-initializes its phrases, and maingrid's
                        // KnowledgeItemsPanel is flagged so its next BindData rebuilds. All of
                        // this runs only when serviceKnowledge exists.
                        maingrid.serviceKnowledge.InitGeneralWords();
                        maingrid.KnowledgeItemsPanel.blnBindData = true;

                        //重置独立聊天界面生词列表
                        foreach (LCServiceSubWindow cell in maingrid.IndependentCellDict.Values)
                        {
                            // Only independent windows hosting an LCPopChatWindow with a toolbar
                            // and a phrase panel are flagged. Other cells are skipped.
                            if (cell.mg != null && cell.mg.GetType() == typeof(LCPopChatWindow)
                                && ((LCPopChatWindow)cell.mg).ChatToolBar1 != null
                                && ((LCPopChatWindow)cell.mg).ChatToolBar1.Panel_GeneralWords != null)
                            {
                                ((LCPopChatWindow)cell.mg).ChatToolBar1.Panel_GeneralWords.blnBindData = true;
                            }
                        }
                    }
                }
            }
        }

        //发送常用词
        private void Menu_GeneralWords_Send_Click(object sender, RoutedEventArgs e)
        {
            SendGeneralWord();
        }

        //发送常用词
        private void SendGeneralWord()
        {
            try
            {
                // Only Item_ nodes with a parent and a tooltip are sent. The text comes from the
                // tooltip TextBlock, which holds the full phrase, rather than from the possibly
                // truncated header. An empty text sends nothing.
                if (TV_GeneralWords.SelectedItem != null)
                {
                    TreeViewItem treeView = (TreeViewItem)TV_GeneralWords.SelectedItem;
                    if (treeView.Name.StartsWith("Item_") == true && treeView.Parent != null)
                    {
                        if (treeView.ToolTip != null)
                        {
                            TextBlock tb = treeView.ToolTip as TextBlock;
                            if (string.IsNullOrEmpty(tb.Text) == false)
                            {
                                //生词插入内容时，需要判断是否为独立聊天窗口，因为在独立聊天窗口中用户生词点击了发送之后，
                                //内容会被插入到聊天区域右侧的编辑区域，而不是独立的聊天窗口，因此需要先判断聊天窗口是否
                                //为独立聊天窗口，然后再操作
                                #region 插入生词到消息区
                                if (ChatToolBar.PopWin == null)//主窗口，插入到编辑区域的生词消息区
                                {
                                    // With no PopWin, the phrase goes into the main window's edit
                                    // zone. Otherwise it goes into the independent window cell's
                                    // editor. In both cases the first argument is an empty string.
                                    maingrid.InsertKnowledgeToMessageBox("", tb.Text, maingrid.Rtb_EditZone);
                                }
                                else//独立窗口，插入到独立聊天窗口的生词消息区
                                {
                                    maingrid.InsertKnowledgeToMessageBox("", tb.Text, ChatToolBar.PopWin.Cell.Editor);
                                }
                                #endregion
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures here are only logged; no alert is shown to the user.
                ErrorLoger.Log(ex, "Class: LCServiceKnowledgeBase \r\n Method: SendGeneralWord() \r\n ");
            }
        }

        //删除目录或回答
        private void GeneralRemoveItem(TreeViewItem item)
        {
            try
            {
                // A node with child nodes is refused with a warning, which also prevents deleting
                // a directory that still lists words.
                if (item.HasItems == true)
                {
                    maingrid.ResetKnowledgeItemsToggleButton(false, ChatToolBar);
                    maingrid.ShowAlertBox(GetDynamicString("Error_KnowledgeForm_HasChild"), GetDynamicString("Error_KnowledgeForm_HasChild_Desc"), AlertType.Warning);
                    return;
                }
                // Only Dir_ and Item_ nodes under a TreeViewItem are removed. Such a node whose
                // parent is another kind returns without action. The root, other names and
                // parentless nodes fall through to the cannot-delete warning.
                if (item.Name.StartsWith("Dir_") || item.Name.StartsWith("Item_"))
                {
                    if (item.Parent != null)
                    {
                        if (item.Parent.GetType() == typeof(TreeViewItem))
                        {
                            //程序监测
                            if (item.Tag != null && item.Tag.GetType() == typeof(DataRow))
                            {
                                if (item.Name.StartsWith("Dir_"))
                                {
                                    DataRow row = item.Tag as DataRow;
                                    // Column 0 of the row is the id. The view sorted on
                                    // DirectoryId lets Find locate the row by key, and a -1 result
                                    // skips the delete. AcceptChanges commits the removal before
                                    // the whole DataSet is written back to the file.
                                    int id = int.Parse(row[0].ToString());
                                    DataView dv = new DataView(LCUser.ServiceGeneralWords.Tables["GeneralWordDirectory"], string.Empty, "DirectoryId", DataViewRowState.CurrentRows);
                                    int index = dv.Find(id);
                                    if (index != -1)
                                    {
                                        dv.Delete(index);
                                    }
                                    LCUser.ServiceGeneralWords.Tables["GeneralWordDirectory"].AcceptChanges();
                                    LCUser.ServiceGeneralWords.WriteXml(GeneralWords_FileName);
                                }
                                else
                                {
                                    DataRow row = item.Tag as DataRow;
                                    // The word is deleted in the same way as a directory, using a
                                    // view keyed on WordId in the GeneralWord table.
                                    int id = int.Parse(row[0].ToString());
                                    DataView dv = new DataView(LCUser.ServiceGeneralWords.Tables["GeneralWord"], string.Empty, "WordId", DataViewRowState.CurrentRows);
                                    int index = dv.Find(id);
                                    if (index != -1)
                                    {
                                        dv.Delete(index);
                                    }
                                    LCUser.ServiceGeneralWords.Tables["GeneralWord"].AcceptChanges();
                                    LCUser.ServiceGeneralWords.WriteXml(GeneralWords_FileName);
                                }
                            }
                            // The tree node is removed even when no matching row was found, so the
                            // tree and the table can differ only in that the table keeps nothing
                            // extra.
                            TreeViewItem parent = (TreeViewItem)(item.Parent);
                            //Remove
                            parent.Items.Remove(item);
                            return;
                        }
                        return;
                    }
                }
                maingrid.ResetKnowledgeItemsToggleButton(false, ChatToolBar);
                maingrid.ShowAlertBox(GetDynamicString("Error_KnowledgeForm_CannotDel"), GetDynamicString("Error_KnowledgeForm_CannotDel_Desc"), AlertType.Warning);
            }
            catch (Exception ex)
            {
                maingrid.ResetKnowledgeItemsToggleButton(false, ChatToolBar);
                maingrid.ShowAlertBox(GetDynamicString(), GetDynamicString("Error_InitControl_Desc"), AlertType.Error);
            }
        }

        //指定菜单下添加新菜单
        private TreeViewItem AddToDir(TreeViewItem item, string name, string header, object tag, string tooltip, string headertemplate)
        {
            TreeViewItem newTreeItem = null;
            // A directory or the root receives the new node directly. For any other node, GetDir
            // climbs to the enclosing directory; for example, a new item requested on Item_12
            // inside Dir_3 is added under Dir_3.
            if (item.Name.StartsWith("Dir_") || item.Name.EndsWith("_Root"))
            {
                newTreeItem = TreeViewAddItem(item, name, header, tag, tooltip, headertemplate);
            }
            else
            {
                TreeViewItem treeViewDir = GetDir(item);
                if (treeViewDir != null)
                {
                    newTreeItem = TreeViewAddItem(treeViewDir, name, header, tag, tooltip, headertemplate);
                }
            }
            return newTreeItem;
        }

        //获取当前菜单的父菜单：如果父项为目录则返回父菜单，否则继续上级查询，直到根节点
        private TreeViewItem GetDir(TreeViewItem item)
        {
            // Walks up the Parent chain and returns the first directory or root node. It returns
            // null when a parent is not a TreeViewItem, such as the TreeView itself, before a
            // match is found.
            if (item == null) { return null; }
            if (item.Name.StartsWith("Dir_") || item.Name.EndsWith("_Root"))
            {
                return item;
            }
            else if (item.Parent != null)
            {
                return GetDir(item.Parent as TreeViewItem);
            }
            return null;
        }

        //TreeView的Items排序
        private void TreeViewSort(TreeViewItem item)
        {
            // Sorts by TabIndex first, which TreeViewAddItem sets to 0 for directories and 1 for
            // words, so directories come first. It then sorts by Name as a string, so "Dir_10"
            // sorts before "Dir_9".
            item.Items.SortDescriptions.Clear();
            //先按照目录或内容排序，目录靠前，然后按照名称排序
            item.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("TabIndex",
                System.ComponentModel.ListSortDirection.Ascending));
            item.Items.SortDescriptions.Add(new System.ComponentModel.SortDescription("Name",
                System.ComponentModel.ListSortDirection.Ascending));
        }

        //在可视树中按类型寻找子元素
        private T GetFrameworkElementByName<T>(FrameworkElement referenceElement) where T : FrameworkElement
        {
            // Depth-first search of the visual tree that returns the first element whose exact
            // runtime type is T; subclasses of T do not match. It returns null when nothing
            // matches, because a failed recursion leaves child null.
            FrameworkElement child = null;
            Int32 childrenCount = VisualTreeHelper.GetChildrenCount(referenceElement);
            for (int i = 0; i < childrenCount; i++)
            {
                child = VisualTreeHelper.GetChild(referenceElement, i) as FrameworkElement;
                if (child != null && child.GetType() == typeof(T))
                {
                    break;
                }
                else if (child != null)
                {
                    child = GetFrameworkElementByName<T>(child);
                    if (child != null && child.GetType() == typeof(T))
                    {
                        break;
                    }
                }
            }
            return child as T;
        }

        /// <summary>
        /// Same depth-first search, but an element must also have the given Name. A recursive call
        /// yields only a matching element or null, so the type check after it is enough.
        /// </summary>
        private T GetFrameworkElementByName<T>(FrameworkElement referenceElement, string name) where T : FrameworkElement
        {
            FrameworkElement child = null;
            Int32 childrenCount = VisualTreeHelper.GetChildrenCount(referenceElement);
            for (int i = 0; i < childrenCount; i++)
            {
                child = VisualTreeHelper.GetChild(referenceElement, i) as FrameworkElement;
                if (child != null && child.GetType() == typeof(T) && child.Name == name)
                {
                    break;
                }
                else if (child != null)
                {
                    child = GetFrameworkElementByName<T>(child, name);
                    if (child != null && child.GetType() == typeof(T))
                    {
                        break;
                    }
                }
            }
            return child as T;
        }

        //添加菜单项
        private TreeViewItem TreeViewAddItem(object targetItem, string newItemName, string newItemHeader, object newItemTag, string newItemToolTip, string newItemHeaderTemplate)
        {
            // TabIndex is 0 for Dir_ names and 1 otherwise, which is what TreeViewSort orders by.
            TreeViewItem newItem = new TreeViewItem();
            newItem.Name = newItemName;
            newItem.Header = newItemHeader;
            newItem.Tag = newItemTag;
            if (newItemName.StartsWith("Dir_") == true)
            {
                newItem.TabIndex = 0;
            }
            else
            {
                newItem.TabIndex = 1;
            }
            // A tooltip is built only for non-empty text: a wrapped, 300-pixel-wide gray
            // TextBlock. SendGeneralWord later reads its Text, so it must stay a TextBlock.
            if (newItemToolTip != "")
            {
                TextBlock tb = new TextBlock();
                tb.Foreground = new SolidColorBrush(Color.FromRgb(101, 101, 101));
                tb.FontFamily = new System.Windows.Media.FontFamily("微软雅黑");
                tb.FontSize = 12;
                tb.FontWeight = FontWeights.Normal;
                tb.Padding = new Thickness(2, 2, 2, 2);
                tb.MaxWidth = 300;
                tb.TextWrapping = TextWrapping.Wrap;
                tb.Text = newItemToolTip;
                newItem.ToolTip = tb;
            }
            // FindResource throws when the template key is missing. The target must be a TreeView
            // or a TreeViewItem, and any other type fails the cast.
            newItem.HeaderTemplate = this.FindResource(newItemHeaderTemplate) as DataTemplate;
            if (targetItem.GetType() == typeof(System.Windows.Controls.TreeView))
            {
                ((System.Windows.Controls.TreeView)targetItem).Items.Add(newItem);
            }
            else
            {
                ((TreeViewItem)targetItem).Items.Add(newItem);
            }
            return newItem;
        }

        //获取绝对文件路径
        private string GetFileAbsoluteUrl(string file)
        {
            // Returns the folder of the running executable joined with the relative name. For
            // example, "<dir>\\app.exe" with "a\\b.Dat" gives "<dir>\\a\\b.Dat".
            string path = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
            path = path.Substring(0, path.LastIndexOf("\\"));
            return path + "\\" + file;
        }

        private string CutTitle(string title)
        {
            // Names longer than 25 characters become their first 25 characters plus "...", 28 in
            // total. Names of 25 or fewer are unchanged. Only display headers are cut; rows and
            // tooltips keep the full text.
            title = title.Length > 25 ? title.Substring(0, 25) + "..." : title;
            return title;
        }

        #endregion

        #region TreeView编辑操作

        //编辑框确认按钮
        private void TreeViewItemEdit_Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // If the shared DataSet is missing, BindData is tried first. It only reloads when
                // blnBindData is still true.
                if (LCUser.ServiceGeneralWords == null || LCUser.ServiceGeneralWords.Tables.Count == 0)
                {
                    BindData();
                }
                if (TV_GeneralWords.SelectedItem != null)
                {
                    TreeViewItem treeView = (TreeViewItem)TV_GeneralWords.SelectedItem;
                    string value = "";
                    // The typed text comes from the first TextBox in the node's edit template.
                    // Finding none means the node is not in edit mode, and an info alert is shown.
                    TextBox tb = this.GetFrameworkElementByName<TextBox>(treeView);
                    if (tb != null)
                    {
                        value = tb.Text.Trim();
                    }
                    else
                    {
                        maingrid.ShowAlertBox(GetDynamicString(), GetDynamicString("Error_InitControl_Desc"), AlertType.Info);
                        return;
                    }
                    // A blank name is rejected and focus returns to the box.
                    if (value.Trim() == "")
                    {
                        maingrid.ShowAlertBox(GetDynamicString("Error_NotNull"), GetDynamicString("Error_NotNull_Desc"), AlertType.Warning);
                        tb.Focus();
                        return;
                    }
                    #region 编辑回答 treeView.Name.StartsWith("Item_")
                    if (treeView.Name.StartsWith("Item_") == true)
                    {
                        // Word text is limited by CommonClass.CheckStrTooLong with a limit of
                        // 2000. Directory names use a limit of 100 further down.
                        if (value != "" && CommonClass.CheckStrTooLong(value.Trim(), 2000) == true)
                        {
                            maingrid.ShowAlertBox(GetDynamicString("A_KnowledgeItem_TooLong"), GetDynamicString("A_KnowledgeItem_TooLong"), AlertType.Warning);
                            tb.Focus();
                            return;
                        }
                        // The directory id comes from column 0 of the parent node's row. When the
                        // parent has no Tag, dir stays -1, which matches the DirectoryId of
                        // root-level words.
                        int dir = -1;
                        //获取dirid
                        if (treeView.Parent != null && treeView.Parent.GetType() == typeof(TreeViewItem) && ((TreeViewItem)treeView.Parent).Tag != null)
                        {
                            DataRow drParent = ((TreeViewItem)(treeView.Parent)).Tag as DataRow;
                            int.TryParse(drParent[0].ToString(), out dir);
                        }
                        if (treeView.Tag == null)
                        {
                            return;
                        }
                        #region 常用词新建
                        // Unsaved word: a view filtered to the same directory and sorted by
                        // WordName lets Find reject an exact duplicate name within that directory
                        // only.
                        if (treeView.Tag.ToString() == "NewItem")
                        {
                            DataView dv = new DataView(LCUser.ServiceGeneralWords.Tables["GeneralWord"],
                                "DirectoryId=" + dir.ToString(), "WordName", DataViewRowState.CurrentRows);
                            int index = dv.Find(value);
                            if (index == -1)
                            {
                                // Column 0 of the row is read after Rows.Add as the new WordId.
                                // The node is then renamed Item_<id> and tagged with the row, so
                                // later edits and deletes treat it as saved.
                                DataRow dr = LCUser.ServiceGeneralWords.Tables["GeneralWord"].NewRow();
                                dr["WordName"] = value.Trim();
                                dr["DirectoryId"] = dir;
                                LCUser.ServiceGeneralWords.Tables["GeneralWord"].Rows.Add(dr);
                                LCUser.ServiceGeneralWords.WriteXml(GeneralWords_FileName);
                                treeView.Tag = dr;
                                treeView.Name = "Item_" + dr[0].ToString();
                            }
                            else
                            {
                                maingrid.ShowAlertBox(GetDynamicString("Error_KnowledgeForm_ExistItem"), GetDynamicString("Error_KnowledgeForm_ExistItem_Desc"), AlertType.Warning);
                                tb.Focus();
                                //不能创建
                                return;
                            }
                        }
                        #endregion
                        #region 常用词编辑
                        else
                        {
                            // Saved word: the row is located by WordId. The Select rejects the
                            // text when another word in the same directory already has that name.
                            // Single quotes are doubled for the filter, so it's becomes 'it''s'.
                            DataRow row = treeView.Tag as DataRow;
                            int id = int.Parse(row[0].ToString());
                            DataView dv = new DataView(LCUser.ServiceGeneralWords.Tables["GeneralWord"], string.Empty, "WordId", DataViewRowState.CurrentRows);
                            int index = dv.Find(id);
                            if (index != -1)
                            {
                                DataRow[] drarray = LCUser.ServiceGeneralWords.Tables["GeneralWord"].Select("WordId <> " + id + " and WordName='" + value.Replace("'", "''") + "' and DirectoryId='" + dir.ToString() + "'");
                                if (drarray != null && drarray.Length > 0)
                                {
                                    maingrid.ShowAlertBox(GetDynamicString("Error_KnowledgeForm_ExistItem"), GetDynamicString("Error_KnowledgeForm_ExistItem_Desc"), AlertType.Warning);
                                    tb.Focus();
                                    return;
                                }
                                // The name is updated in place, committed and saved, and the Tag
                                // is refreshed to the row.
                                dv[index].Row["WordName"] = value.Trim();
                                LCUser.ServiceGeneralWords.Tables["GeneralWord"].AcceptChanges();
                                LCUser.ServiceGeneralWords.WriteXml(GeneralWords_FileName);
                                treeView.Tag = dv[index].Row;
                            }
                            else
                            {
                                maingrid.ShowAlertBox(GetDynamicString("Error_KnowledgeForm_NotExistItem"), GetDynamicString("Error_KnowledgeForm_NotExistItem_Desc"), AlertType.Warning);
                                return;
                            }
                        }
                        #endregion

                        // The tooltip is rebuilt with the new full text, with the same styling as
                        // in TreeViewAddItem, because SendGeneralWord sends the tooltip text.
                        TextBlock tb2 = new TextBlock();
                        tb2.Foreground = new SolidColorBrush(Color.FromRgb(101, 101, 101));
                        tb2.FontFamily = new System.Windows.Media.FontFamily("微软雅黑");
                        tb2.FontSize = 12;
                        tb2.FontWeight = FontWeights.Normal;
                        tb2.Padding = new Thickness(2, 2, 2, 2);
                        tb2.MaxWidth = 300;
                        tb2.TextWrapping = TextWrapping.Wrap;
                        tb2.Text = value;
                        treeView.ToolTip = tb2;
                        treeView.HeaderTemplate = this.FindResource("DataTemplate_KnowledgeItem") as DataTemplate;
                    }
                    #endregion

                    #region 编辑目录
                    else
                    {
                        // Every node that is not Item_ reaches here, including the unsaved
                        // Dir_NewDir.
                        if (value != "" && CommonClass.CheckStrTooLong(value, 100) == true)
                        {
                            maingrid.ShowAlertBox(GetDynamicString("A_Knowledge_TooLong"), GetDynamicString("A_Knowledge_TooLong"), AlertType.Warning);
                            tb.Focus();
                            return;
                        }
                        #region 常用词新建
                        if (treeView.Tag.ToString() == "NewDirectory")
                        {
                            // Directory names must be unique across all directories, compared
                            // case-insensitively through ToLower on column 1. For example,
                            // "Greetings" is rejected when "greetings" exists.
                            if (LCUser.ServiceGeneralWords.Tables["GeneralWordDirectory"].Rows.Count > 0)
                            {
                                foreach (DataRow database in LCUser.ServiceGeneralWords.Tables["GeneralWordDirectory"].Rows)
                                {
                                    if (database[1].ToString().ToLower() == value.ToLower())
                                    {
                                        maingrid.ShowAlertBox(GetDynamicString("Error_KnowledgeForm_ExistDir"), GetDynamicString("Error_KnowledgeForm_ExistDir_Desc"), AlertType.Warning);
                                        return;
                                    }
                                }
                            }
                            // Column 1 holds the name and column 0 is read back as the new id. The
                            // node becomes Dir_<id> and takes the row as its Tag.
                            DataRow dr = LCUser.ServiceGeneralWords.Tables["GeneralWordDirectory"].NewRow();
                            dr[1] = value;
                            LCUser.ServiceGeneralWords.Tables["GeneralWordDirectory"].Rows.Add(dr);
                            LCUser.ServiceGeneralWords.AcceptChanges();
                            LCUser.ServiceGeneralWords.WriteXml(GeneralWords_FileName);
                            treeView.Tag = dr;
                            treeView.Name = "Dir_" + dr[0].ToString();
                        }
                        #endregion
                        #region 常用词编辑
                        else
                        {
                            // Rename: the duplicate check skips the directory's own id, so keeping
                            // the same name with different case is allowed.
                            DataRow row = treeView.Tag as DataRow;
                            int id = int.Parse(row[0].ToString());
                            if (LCUser.ServiceGeneralWords.Tables["GeneralWordDirectory"].Rows.Count > 0)
                            {
                                foreach (DataRow database in LCUser.ServiceGeneralWords.Tables["GeneralWordDirectory"].Rows)
                                {
                                    if (database[1].ToString().ToLower() == value.ToLower() && database[0].ToString() != id.ToString())
                                    {
                                        maingrid.ShowAlertBox(GetDynamicString("Error_KnowledgeForm_ExistItem"), GetDynamicString("Error_KnowledgeForm_ExistItem_Desc"), AlertType.Warning);
                                        return;
                                    }
                                }
                            }
                            // Rows.Find requires the GeneralWordDirectory table to have a primary
                            // key.
                            DataRow drChange = LCUser.ServiceGeneralWords.Tables["GeneralWordDirectory"].Rows.Find(id);
                            drChange[1] = value;
                            LCUser.ServiceGeneralWords.AcceptChanges();
                            LCUser.ServiceGeneralWords.WriteXml(GeneralWords_FileName);
                            treeView.Tag = drChange;
                        }
                        #endregion
                        treeView.HeaderTemplate = this.FindResource("DataTemplate_KnowledgeDir") as DataTemplate;
                    }
                    #endregion

                    // Both branches end by showing the saved value truncated for display.
                    treeView.Header = CutTitle(value);
                }

                //行内置顶生词重新加载
                if (maingrid.serviceKnowledge != null)
                {
                    // Same refresh as after a delete. Validation failures return earlier and never
                    // reach it; it runs after a save, or when nothing was selected.
                    maingrid.serviceKnowledge.InitGeneralWords();
                    maingrid.KnowledgeItemsPanel.blnBindData = true;

                    //重置独立聊天界面生词列表
                    foreach (LCServiceSubWindow cell in maingrid.IndependentCellDict.Values)
                    {
                        if (cell.mg != null && cell.mg.GetType() == typeof(LCPopChatWindow)
                            && ((LCPopChatWindow)cell.mg).ChatToolBar1 != null
                            && ((LCPopChatWindow)cell.mg).ChatToolBar1.Panel_GeneralWords != null)
                        {
                            ((LCPopChatWindow)cell.mg).ChatToolBar1.Panel_GeneralWords.blnBindData = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                maingrid.ShowAlertBox(GetDynamicString(), GetDynamicString("Error_InitControl_Desc"), AlertType.Error);
            }
        }

        //编辑框取消按钮
        private void TreeViewItemEdit_Cancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // An unsaved node is removed through GeneralRemoveItem. Its Tag is a string, so
                // the DataSet is untouched.
                if (TV_GeneralWords.SelectedItem != null)
                {
                    TreeViewItem treeView = (TreeViewItem)TV_GeneralWords.SelectedItem;
                    if (treeView.Tag != null)
                    {
                        if (treeView.Tag.ToString() == "NewDirectory" || treeView.Tag.ToString() == "NewItem")
                        {
                            GeneralRemoveItem(treeView);
                            return;
                        }
                    }
                    // A saved node keeps its current header, which is the full name set by Edit.
                    // Here that header is only truncated again and the display template is
                    // restored, so typed changes are dropped.
                    if (treeView.Name.StartsWith("Item_") == true)
                    {
                        treeView.Header = CutTitle(treeView.Header.ToString().Trim());
                        treeView.HeaderTemplate = this.FindResource("DataTemplate_KnowledgeItem") as DataTemplate;
                    }
                    else
                    {
                        treeView.Header = CutTitle(treeView.Header.ToString().Trim());
                        treeView.HeaderTemplate = this.FindResource("DataTemplate_KnowledgeDir") as DataTemplate;
                    }
                }
            }
            catch (Exception ex)
            {
                maingrid.ShowAlertBox(GetDynamicString(), GetDynamicString("Error_InitControl_Desc"), AlertType.Error);
            }
        }

        #endregion

        #endregion
        #endregion
    }
}
