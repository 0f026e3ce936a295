/*
 * Collects a new knowledge entry in a WPF control. The folder is picked from a menu tree built
 * recursively from the "dir" table of LCUser.ServiceKnowledgeDataSet. Three title boxes and three
 * content boxes share two grid cells, and the language combo box decides which pair is visible.
 * Keywords are held as templated Label chips in SP_Keywords. The constructor hooks every editable
 * field to IsChanged and then runs Init, which shows the folder path, clears input and builds the
 * tree. OK runs the validations, builds a KnowledgeClass and passes it to
 * serviceMainGrid.LC_SubmitKnowledge; ProcessResult then hides ParentWindow or shows an alert for
 * the error code.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using LiveChat.CustomControls;
using LiveChat.Entities;

namespace LiveChat.UserControls
{
    /// <summary>
    /// LCServiceSubmitKnowledge.xaml 的交互逻辑
    /// </summary>
    public partial class LCServiceSubmitKnowledge : UserControl
    {
        bool isBindControls = false;

        /// <summary>
        /// Host grid used for every alert and confirm box and as the submit target. It is assigned
        /// in the constructor before Init, because BindTree and ShowDirectoryById may already raise
        /// alerts.
        /// </summary>
        public LCServiceMainGrid_New serviceMainGrid;

        /// <summary>
        /// Owner of the dialogs. It is hidden, not closed, on success or cancel, so the same
        /// control can be refilled through Init.
        /// </summary>
        public LCServiceChildWindow ParentWindow;

        /// <summary>
        /// Running counter used only to build the Name of each keyword chip. It goes up on add and
        /// down on remove, and is reset by ClearInput and BindData.
        /// </summary>
        public int keywordcount = 0;

        /// <summary>
        /// Copied into MyEntity.MyId on submit; nothing in this class assigns it, so it keeps its
        /// default of 0.
        /// </summary>
        private int KnowledgeId;

        /// <summary>
        /// Folder the entry is filed under. -1 means none chosen, and SubmitData refuses any value
        /// of 0 or below.
        /// </summary>
        public int DirectoryId = -1;

        /// <summary>
        /// Row read by BindData through its KTitle, KContent, KIsPrivate and KKeyWord columns; Init
        /// resets it to null.
        /// </summary>
        public DataRow MyDataRow;

        /// <summary>
        /// Entity built by the last successful pass through SubmitData.
        /// </summary>
        public KnowledgeClass MyEntity;

        /// <summary>
        /// Dirty flag that decides whether Cancel asks for confirmation. Programmatic fills set it
        /// through the same events, so ClearInput and BindData reset it last.
        /// </summary>
        private bool IsChanged = false;

        public LCServiceSubmitKnowledge(LCServiceChildWindow parentwindow,LCServiceMainGrid_New mainGrid,int dirId)
        {
            LCUserLanguage.InitLanguageBySetting(this);

            InitializeComponent();

            DirectoryId = dirId;

            ParentWindow = parentwindow;
            serviceMainGrid = mainGrid;

            // Handlers are attached before Init runs, so ClearInput's own assignments raise them
            // too; that is why ClearInput clears IsChanged at its end.
            Tb_Title.TextChanged += new TextChangedEventHandler(TextChanged);
            Tb_Title_CHT.TextChanged += new TextChangedEventHandler(TextChanged);
            Tb_Title_EN.TextChanged += new TextChangedEventHandler(TextChanged);
            Rtb_Content.TextChanged += new TextChangedEventHandler(TextChanged);
            Rtb_Content_CHT.TextChanged += new TextChangedEventHandler(TextChanged);
            Rtb_Content_EN.TextChanged += new TextChangedEventHandler(TextChanged);
            Rb_External.Checked += new RoutedEventHandler(Checked);
            Rb_Internal.Checked += new RoutedEventHandler(Checked);
            
            Init(DirectoryId);
        }

        private void Checked(object sender,RoutedEventArgs e)
        {
            IsChanged = true;
        }

        private void TextChanged(object sender, TextChangedEventArgs e)
        {
            IsChanged = true;
        }

        //初始化方法
        public void Init(int id)
        {
            LCUserLanguage.InitLanguageBySetting(this);
            // Sets the field and shows the path text first; the menu tree is rebuilt afterwards by
            // BindDirectory.
            SetDir(id);
            MyDataRow = null;
            ClearInput();
            BindDirectory();
        }

        //初始化方法
        private void SetDir(int id)
        {
            // Also called from a menu click, so the field that SubmitData reads and the displayed
            // path always change together.
            DirectoryId = id;
            ShowDirectoryById(DirectoryId);
        }

        //初始化目录树
        private void BindDirectory()
        {
            // Clearing first keeps repeated Init calls from stacking duplicate top-level menu
            // entries.
            Btn_SelectDirectory.Items.Clear();
            BindTree();
        }

        //初始化目录树
        private void BindTree()
        {
            // The recursive overload reads Tables["dir"] without checks, so this guard alerts and
            // leaves the menu empty when the dataset, the "dir" table or its rows are missing.
            if (LCUser.ServiceKnowledgeDataSet == null || LCUser.ServiceKnowledgeDataSet.Tables.Count == 0 || !LCUser.ServiceKnowledgeDataSet.Tables.Contains("dir") || LCUser.ServiceKnowledgeDataSet.Tables["dir"].Rows.Count == 0)
            {
                serviceMainGrid.ShowAlertBox(ParentWindow, GetDynamicString("Error_SubmitKnow_NoDir"), GetDynamicString("Error_SubmitKnow_NoDir_Desc"), AlertType.Middle);
                return;
            }
            BindTree(null, 0);
        }

        //初始化目录树

        private void BindTree(MenuItem collection, int parentid)
        {
            // parentid 0 selects the root rows, whose ParentId is null. Any other value selects
            // its children, and each level is sorted by DirectoryName. Example: root 5 with child
            // 9 puts 5 on the button and 9 inside 5's submenu.
            DataRow[] drs;
            if (parentid == 0)
            {
                drs = LCUser.ServiceKnowledgeDataSet.Tables["dir"].Select("ParentId is null", "DirectoryName asc");
            }
            else
            {
                drs = LCUser.ServiceKnowledgeDataSet.Tables["dir"].Select("ParentId ='" + parentid + "'", "DirectoryName asc");
            }

            foreach (DataRow dr in drs)
            {
                MenuItem node = new MenuItem();
                node.Name = "DIR_" + dr["DirectoryId"].ToString();
                node.FontSize = 12;
                node.FontFamily = new FontFamily("微软雅黑");
                // A single underscore in a MenuItem header marks an access key in WPF, so
                // underscores are doubled to show literally.
                node.Header = LCUser.GetLanguageStringForRead(dr["DirectoryName"].ToString()).Replace("_", "__");
                // The id is kept as a string and parsed back in node_PreviewMouseDown.
                node.Tag = dr["DirectoryId"].ToString();
                // Every node gets the handler, including nodes with children, so a parent folder
                // can be chosen as well.
                node.PreviewMouseDown+=new MouseButtonEventHandler(node_PreviewMouseDown);
                if (collection == null)
                {               
                    Btn_SelectDirectory.Items.Add(node);
                }   
                else
                {
                    collection.Items.Add(node);
                }
                // Depth-first recursion; the nested items are added to this node before the loop
                // moves to its next sibling.
                BindTree(node, Convert.ToInt32(dr["DirectoryId"]));
            }
        }

        void node_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            MenuItem mnu = sender as MenuItem;
            if (mnu != null)
            {
                int dirId = 0;
                // A Tag that does not parse leaves the current folder unchanged.
                if (int.TryParse(mnu.Tag.ToString(), out dirId))
                {
                    SetDir(dirId);
                }
            }
        }

        //初始化目录列表
        private void ShowDirectoryById(int dirid)
        {
            // This check looks at the first table of the dataset; the "dir" table is checked
            // separately below, with its own alert.
            if (LCUser.ServiceKnowledgeDataSet == null || LCUser.ServiceKnowledgeDataSet.Tables.Count == 0 || LCUser.ServiceKnowledgeDataSet.Tables[0].Rows.Count == 0)
            {
                serviceMainGrid.ShowAlertBox(ParentWindow, GetDynamicString("Error_SubmitKnow_NoData"), GetDynamicString("Error_SubmitKnow_NoData_Desc"), AlertType.Middle);
                return;
            }
            if (LCUser.ServiceKnowledgeDataSet.Tables.Contains("dir"))
            {
                Tb_Directory.Text = GetDirectoryString(dirid, "");
            }
            else
            {
                serviceMainGrid.ShowAlertBox(ParentWindow, GetDynamicString("Error_SubmitKnow_NoDir"), GetDynamicString("Error_SubmitKnow_NoDir_Desc"), AlertType.Middle);
            }             
        }

        /// <summary>
        /// Builds the path from the leaf upward by prepending each ancestor's name, then the root
        /// label once ParentId no longer parses. Example: folder 9 "B" under 5 "A" gives root label
        /// + split + "A" + " " + split + "B". An unknown id at any level returns "", which drops
        /// the part already built.
        /// </summary>
        private string GetDirectoryString(int dirId, string dirString)
        {
            DataRow[] dirs = LCUser.ServiceKnowledgeDataSet.Tables["dir"].Select("DirectoryId='" + dirId.ToString() + "'");
            if (dirs == null || dirs.Length == 0)
            {
                return "";
            }
            if (dirString == "")
            {
                dirString = LCUser.GetLanguageStringForRead(dirs[0]["DirectoryName"].ToString());
            }
            else
            {
                // The tail built so far is passed through GetLanguageStringForRead again at each
                // level up.
                dirString = LCUser.GetLanguageStringForRead(dirs[0]["DirectoryName"].ToString()) + " " + GetDynamicString("S_SubmitKnow_RootSplit") + LCUser.GetLanguageStringForRead(dirString);
            }
            int parentid = 0;
            if (int.TryParse(dirs[0]["ParentId"].ToString(), out parentid))
            {
                dirString = GetDirectoryString(parentid, dirString);
            }
            else
            {
                dirString = GetDynamicString("S_SubmitKnow_Root") + " " + GetDynamicString("S_SubmitKnow_RootSplit") + dirString;
            }
            return dirString;
        }

        //绑定数据
        private void BindData()
        {
            // Resetting to index 0 shows the simplified Chinese pair. Slots 0, 1 and 2 of the
            // combined KTitle and KContent strings fill the simplified, traditional and English
            // boxes.
            Cb_Language_Knowledge.SelectedIndex = 0;
            Tb_Title.Text = CommonClass.GetLanguageString(MyDataRow["KTitle"].ToString(), 0);
            Tb_Title_CHT.Text = CommonClass.GetLanguageString(MyDataRow["KTitle"].ToString(), 1);
            Tb_Title_EN.Text = CommonClass.GetLanguageString(MyDataRow["KTitle"].ToString(), 2);
            Rtb_Content.Text = CommonClass.GetLanguageString(MyDataRow["KContent"].ToString(), 0);
            Rtb_Content_CHT.Text = CommonClass.GetLanguageString(MyDataRow["KContent"].ToString(), 1);
            Rtb_Content_EN.Text = CommonClass.GetLanguageString(MyDataRow["KContent"].ToString(), 2);
            // KIsPrivate true means internal, which matches SubmitData setting IsPrivate from
            // Rb_Internal.
            bool IsPrivate = Convert.ToBoolean(MyDataRow["KIsPrivate"]);
            Rb_External.IsChecked = !IsPrivate;
            Rb_Internal.IsChecked = IsPrivate;
            
            Tb_KeyWords.Text = "";
            SP_Keywords.Children.Clear();
            keywordcount = 0;
            string keywords = MyDataRow["KKeyWord"].ToString();

            if (!string.IsNullOrEmpty(keywords))
            {
                // Commas separate the keywords, the same separator SubmitData uses when it joins
                // the chips.
                string[] keyword = keywords.Split(',');
                foreach (string word in keyword)
                {
                    keywordcount++;
                    Label l = new Label();
                    l.Content = word;
                    l.Name = "LB_Keywords" + keywordcount.ToString();
                    l.FontWeight = FontWeights.Normal;
                    l.Foreground = new SolidColorBrush(Color.FromRgb(83, 83, 83));
                    l.FontSize = 12;
                    // The template adds the small image whose click runs Image_MouseLeftButtonUp
                    // to remove this chip.
                    l.Template = this.FindResource("LabelControlTemplate1") as ControlTemplate;
                    SP_Keywords.Children.Add(l);
                }
            }

            // Setting Text and IsChecked above raised the change handlers, so the flag is cleared
            // only after the fill is done.
            IsChanged = false;
        }

        //清空界面
        private void ClearInput()
        {
            keywordcount = 0;
            // A change of index runs the SelectionChanged handler, which makes the simplified
            // Chinese pair visible again.
            Cb_Language_Knowledge.SelectedIndex = 0;
            Tb_Title.Text = "";
            Tb_Title_CHT.Text = "";
            Tb_Title_EN.Text = "";
            Rtb_Content.Text = "";
            Rtb_Content_CHT.Text = "";
            Rtb_Content_EN.Text = "";
            // The radio group leaves Rb_Internal unchecked, and Checked sets IsChanged, which the
            // last line clears.
            Rb_External.IsChecked = true;
            Tb_KeyWords.Text = "";
            SP_Keywords.Children.Clear();

            IsChanged = false;
        }

        //添加关键字
        private void AddKeywords()
        {
            if (Tb_KeyWords.Text.Trim() == "")
            {
                serviceMainGrid.ShowAlertBox(ParentWindow, GetDynamicString("Error_SubmitKnow_KeywordsNeed"), GetDynamicString("Error_SubmitKnow_KeywordsNeed_Desc"), AlertType.Middle);
                Tb_KeyWords.Focus();
                return;
            }

            // The whole trimmed input must match LCRegex.KeywordOnly before it is split; a failure
            // rejects every word in it.
            if (!System.Text.RegularExpressions.Regex.IsMatch(Tb_KeyWords.Text.Trim(), LCRegex.KeywordOnly))
            {
                serviceMainGrid.ShowAlertBox(ParentWindow, GetDynamicString("Error_KnowKeywordFormat"), GetDynamicString("Error_KnowKeywordFormat_Desc"), AlertType.Middle);
                Tb_KeyWords.Focus();
                return;
            }
            string keyword = Tb_KeyWords.Text.Trim();
            // Space, comma and semicolon all separate words. Runs of separators yield empty
            // strings, which the loop skips.
            string[] keywords = keyword.Split(new char[] { ' ', ',', ';' });
            string keywordshas = "";
            string keywordslonger = "";

            foreach (string word in keywords)
            {
                if (word == "") continue;

                // A word is rejected if it is shorter than 2 characters or if CheckStrTooLong with
                // 20 reports it; it is collected for the report and the others still go on.
                if (CommonClass.CheckStrTooLong(word.Trim(), 20) || word.Trim().Length < 2)
                {
                    keywordslonger = keywordslonger + "\r\n\t" + word.Trim() + ",";
                    continue;
                }

                bool IsHas = false;
                if (SP_Keywords.Children.Count > 0)
                {
                    // Matches exact, case-sensitive chip text. Words added earlier in the same
                    // batch are already chips, so "ab ab" adds one chip and reports the second as
                    // existing.
                    foreach (UIElement item in SP_Keywords.Children)
                    {
                        if (item.GetType() == typeof(Label))
                        {
                            Label l = item as Label;
                            if (l.Content.ToString() == word.Trim())
                            {
                                IsHas = true;
                                keywordshas = keywordshas + "\r\n\t" + word.Trim() + ",";
                                break;
                            }
                        }
                    }          
                }
                if (!IsHas)
                {
                    keywordcount++;
                    Label l = new Label();
                    l.Content = word.Trim();
                    l.Name = "LB_Keywords" + keywordcount.ToString();
                    l.FontWeight = FontWeights.Normal;
                    l.Foreground = new SolidColorBrush(Color.FromRgb(83, 83, 83));
                    l.FontSize = 12;
                    l.Template = this.FindResource("LabelControlTemplate1") as ControlTemplate;
                    SP_Keywords.Children.Add(l);
                }
            }

            // Each list entry was built as newline, tab, word and comma; the last comma is cut.
            // Trim then drops the leading newline of the existing list, while the too-long list
            // keeps its line breaks. Example: "a,abc,abc" with no chips gives the existing header
            // + "abc", a newline, then the too-long header + "\r\n\ta".
            string Error = "";
            if (keywordshas.Length > 0)
            {
                keywordshas = keywordshas.Substring(0, keywordshas.Length - 1);
                Error = Error + GetDynamicString("A_KeywordsHas") + keywordshas.Trim();
            }
            if (keywordslonger.Length > 0)
            {
                keywordslonger = GetDynamicString("A_KeywordsTooLong") + keywordslonger.Substring(0, keywordslonger.Length - 1);
                Error = Error + (Error.Length > 0 ? "\r\n" : "") + keywordslonger;
            }
            if (Error.Length > 0)
            {
                serviceMainGrid.ShowAlertBox(ParentWindow, GetDynamicString("Error_KnowKeywordAdd"), Error, AlertType.Middle);
            }

            // The box is cleared even when some words were rejected; accepted words stay as chips.
            Tb_KeyWords.Text = "";
            Tb_KeyWords.Focus();

            IsChanged = true;
        }

        //删除关键字
        private void RemoveKeywords(Label item)
        {
            
                // The chip comes from the image's TemplatedParent, so it is always a child of
                // SP_Keywords.
                SP_Keywords.Children.Remove(item);
                keywordcount--;

            IsChanged = true;
        }

        /// <summary>
        /// 添加帮助文档
        /// </summary>
        private void SubmitData()
        {
            // Checks run in order: folder chosen, CheckInput on titles and content, joined keyword
            // length within 200, then the refresh button must be enabled. Only then is the entity
            // built.
            if (DirectoryId <= 0)
            {
                serviceMainGrid.ShowAlertBox(ParentWindow, GetDynamicString("S_SubmitKnow_NeedPath"), GetDynamicString("S_SubmitKnow_NeedPath_Desc"), AlertType.Middle);
                Tb_Directory.Focus();
                return;
            }
            string keywords = "";
            // Chips are joined in display order. Example: "abc" and "de" give "abc,de," and then
            // "abc,de" once the last comma is cut.
            if (SP_Keywords.Children.Count > 0)
            {
                foreach (UIElement item in SP_Keywords.Children)
                {
                    if (item.GetType() == typeof(Label))
                    {
                        keywords = keywords + ((Label)item).Content + ",";
                    }
                }
              
            }
            if (keywords.Length > 0)
            {
                keywords = keywords.Substring(0, keywords.Length - 1);
            }
            if (CheckInput())
            {
                if (CommonClass.CheckStrTooLong(keywords, 200))
                {
                    serviceMainGrid.ShowAlertBox(ParentWindow, GetDynamicString("Error_SubmitKnow_UpMaxLenth"), GetDynamicString("Error_SubmitKnow_UpMaxLenth_Desc"), AlertType.Middle);
                    Tb_KeyWords.Focus();
                    return;
                }
                // While the knowledge view's Btn_Refresh is disabled, nothing is submitted and the
                // Prompt_KnowledgeDownloading alert is shown instead.
                if (!serviceMainGrid.serviceKnowledge.Btn_Refresh.IsEnabled)
                {
                    serviceMainGrid.ShowAlertBox(ParentWindow, GetDynamicString("Prompt_KnowledgeDownloading"), GetDynamicString("Prompt_KnowledgeDownloading_Desc"), AlertType.Middle);
                    return;
                }
                MyEntity = new KnowledgeClass();

                MyEntity.MyId = this.KnowledgeId;
                // Trimmed texts go in simplified, traditional, English order, the same slot order
                // that BindData reads back with indexes 0, 1 and 2.
                MyEntity.Title = CommonClass.AssembleLanguageString2(Tb_Title.Text.Trim(), Tb_Title_CHT.Text.Trim(), Tb_Title_EN.Text.Trim());
                MyEntity.Content = CommonClass.AssembleLanguageString2(Rtb_Content.Text.Trim(), Rtb_Content_CHT.Text.Trim(), Rtb_Content_EN.Text.Trim());
                MyEntity.DirectoryId = DirectoryId;
                MyEntity.IsDirectory = false;
                // IsChecked is a bool?; the cast relies on the radio button not being three-state,
                // so it is always true or false here.
                MyEntity.IsPrivate = (bool)Rb_Internal.IsChecked;
                MyEntity.KeyWord = keywords;

                // This method neither hides the window nor clears input; ProcessResult handles the
                // outcome.
                serviceMainGrid.LC_SubmitKnowledge(MyEntity);
            }
        }

        //结果处理
        public void ProcessResult(bool result, string error, string operation)
        {
            // On success the window is only hidden; the fields stay filled until Init clears them.
            if (result)
            {
                this.ParentWindow.Hide();
            }
            else
            {
                switch (error)
                {
                    case "REPEATNAME":
                        serviceMainGrid.ShowAlertBox(ParentWindow, GetDynamicString("A_KnowManage_RepeatnameItem"), GetDynamicString("A_KnowManage_RepeatnameItem_Desc"), AlertType.Middle); 
                        break;
                    case "DIRNOTEXIST":
                        serviceMainGrid.ShowAlertBox(ParentWindow, GetDynamicString("A_KnowManage_DirNotExist"), GetDynamicString("A_KnowManage_DirNotExist_Desc"), AlertType.Middle); 
                        break;
                    case "ITEMNOTEXIST":
                        serviceMainGrid.ShowAlertBox(ParentWindow, GetDynamicString("A_KnowManage_ItemNotExist"), GetDynamicString("A_KnowManage_ItemNotExist_Desc"), AlertType.Middle); 
                        break;
                    default:
                        // Any other code shows a generic alert, with the error and operation
                        // passed as format arguments to its description string.
                        serviceMainGrid.ShowAlertBox(ParentWindow, GetDynamicString("Error_SubmitKnow_Save"), string.Format(GetDynamicString("Error_SubmitKnow_Save_Desc"), error, operation), AlertType.Middle); 
                        break;
                }
            }
        }

        //取消操作
        private void Cancel()
        {
            // Without changes the window hides at once. With changes it hides only on OK, and
            // Cancel in the dialog leaves all input as it is.
            if (IsChanged)
            {
                TaskDialogResult result = serviceMainGrid.ShowConfirmBox(this.ParentWindow, GetDynamicString("S_SubmitKnow_CancelConfirm"), GetDynamicString("S_SubmitKnow_CancelConfirm"), TaskDialogIcon.Info, TaskDialogButton.OKCancel);

                if (result == TaskDialogResult.OK)
                {
                    ParentWindow.Hide();
                }
            }
            else
            {
                ParentWindow.Hide();
            }

        }

        #region UI事件

        private void Btn_KeyWords_Click(object sender, RoutedEventArgs e)
        {
            AddKeywords();
        }

        #endregion

        #region 界面操作
       
        private void Image_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Image img = sender as Image;
            // The image lives inside LabelControlTemplate1, so its TemplatedParent is the chip
            // Label it removes.
            Label l = img.TemplatedParent as Label;
            RemoveKeywords(l); 
        }

        private void Btn_OK_Click(object sender, RoutedEventArgs e)
        {
            SubmitData();
        }

        private void Btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            Cancel();
        }

        #endregion

        private void Cb_Language_Knowledge_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // All six boxes are hidden first, then one pair is shown. Hidden keeps the boxes in
            // the shared cells, so text typed in one language survives a switch to another.
            Tb_Title.Visibility = System.Windows.Visibility.Hidden;
            Tb_Title_CHT.Visibility = System.Windows.Visibility.Hidden;
            Tb_Title_EN.Visibility = System.Windows.Visibility.Hidden;
            Rtb_Content.Visibility = System.Windows.Visibility.Hidden;
            Rtb_Content_CHT.Visibility = System.Windows.Visibility.Hidden;
            Rtb_Content_EN.Visibility = System.Windows.Visibility.Hidden;

            // Any index other than 0 or 1 shows English.
            switch (Cb_Language_Knowledge.SelectedIndex)
            {
                case 0:
                    Tb_Title.Visibility = System.Windows.Visibility.Visible;
                    Rtb_Content.Visibility = System.Windows.Visibility.Visible;
                    break;
                case 1:
                    Tb_Title_CHT.Visibility = System.Windows.Visibility.Visible;
                    Rtb_Content_CHT.Visibility = System.Windows.Visibility.Visible;
                    break;
                default:
                    Tb_Title_EN.Visibility = System.Windows.Visibility.Visible;
                    Rtb_Content_EN.Visibility = System.Windows.Visibility.Visible;
                    break;
            }
        }

        private bool CheckInput()
        {
            // At least one of the three titles must be non-empty; the check sends the user to the
            // simplified Chinese box.
            if (Tb_Title.Text.Trim() == "" && Tb_Title_CHT.Text.Trim() == "" && Tb_Title_EN.Text.Trim() == "")
            {
                serviceMainGrid.ShowAlertBox(ParentWindow, GetDynamicString("Error_KnowTitleDifVersion"), GetDynamicString("Error_KnowTitleDifVersion_Desc"), AlertType.Middle);
                // The language is switched before Focus because SelectionChanged makes the target
                // box visible, and a Hidden box cannot take focus. Example: a 120-character
                // English title alone passes the empty check, fails the English length check, and
                // moves to index 2.
                Cb_Language_Knowledge.SelectedIndex = 0;
                Tb_Title.Focus();
                return false;
            }
            // Only non-empty titles are length-checked against 100, so blank languages are
            // allowed.
            if (Tb_Title.Text.Trim() != "" && CommonClass.CheckStrTooLong(Tb_Title.Text.Trim(), 100))
            {
                serviceMainGrid.ShowAlertBox(ParentWindow, GetDynamicString("Error_KnowTitleOverLen"), GetDynamicString("Error_KnowTitleOverLen_Desc"), AlertType.Middle);
                Cb_Language_Knowledge.SelectedIndex = 0;
                Tb_Title.Focus();
                return false;
            }
            if (Tb_Title_CHT.Text.Trim() != "" && CommonClass.CheckStrTooLong(Tb_Title_CHT.Text.Trim(), 100))
            {
                serviceMainGrid.ShowAlertBox(ParentWindow, GetDynamicString("Error_KnowTitleOverLen"), GetDynamicString("Error_KnowTitleOverLen_Desc"), AlertType.Middle);
                Cb_Language_Knowledge.SelectedIndex = 1;
                Tb_Title_CHT.Focus();
                return false;
            }
            if (Tb_Title_EN.Text.Trim() != "" && CommonClass.CheckStrTooLong(Tb_Title_EN.Text.Trim(), 100))
            {
                serviceMainGrid.ShowAlertBox(ParentWindow, GetDynamicString("Error_KnowTitleOverLen"), GetDynamicString("Error_KnowTitleOverLen_Desc"), AlertType.Middle);
                Cb_Language_Knowledge.SelectedIndex = 2;
                Tb_Title_EN.Focus();
                return false;
            }
            // Content follows the same rules as the titles, with a limit of 2000 for each
            // non-empty language.
            if (Rtb_Content.Text.Trim() == "" && Rtb_Content_CHT.Text.Trim() == "" && Rtb_Content_EN.Text.Trim() == "")
            {
                serviceMainGrid.ShowAlertBox(ParentWindow, GetDynamicString("Error_KnowContentDifVersion"), GetDynamicString("Error_KnowContentDifVersion_Desc"), AlertType.Middle);
                Cb_Language_Knowledge.SelectedIndex = 0;
                Rtb_Content.Focus();
                return false;
            }
            if (Rtb_Content.Text.Trim() != "" && CommonClass.CheckStrTooLong(Rtb_Content.Text.Trim(), 2000))
            {
                serviceMainGrid.ShowAlertBox(ParentWindow, GetDynamicString("Error_KnowContentOverLen"), GetDynamicString("Error_KnowContentOverLen_Desc"), AlertType.Middle);
                Cb_Language_Knowledge.SelectedIndex = 0;
                Rtb_Content.Focus();
                return false;
            }
            if (Rtb_Content_CHT.Text.Trim() != "" && CommonClass.CheckStrTooLong(Rtb_Content_CHT.Text.Trim(), 2000))
            {
                serviceMainGrid.ShowAlertBox(ParentWindow, GetDynamicString("Error_KnowContentOverLen"), GetDynamicString("Error_KnowContentOverLen_Desc"), AlertType.Middle);
                Cb_Language_Knowledge.SelectedIndex = 1;
                Rtb_Content_CHT.Focus();
                return false;
            }
            if (Rtb_Content_EN.Text.Trim() != "" && CommonClass.CheckStrTooLong(Rtb_Content_EN.Text.Trim(), 2000))
            {
                serviceMainGrid.ShowAlertBox(ParentWindow, GetDynamicString("Error_KnowContentOverLen"), GetDynamicString("Error_KnowContentOverLen_Desc"), AlertType.Middle);
                Cb_Language_Knowledge.SelectedIndex = 2;
                Rtb_Content_EN.Focus();
                return false;
            }
            return true;
        }

        private string GetDynamicString(string key)
        {
            return LCUserLanguage.GetDynamicString(key);
        }

        /// <summary>
        /// Folder names and the root label depend on the language, so the tree and the path text
        /// are rebuilt. This goes through BindTree(), so a missing or empty table raises the same
        /// alert as Init.
        /// </summary>
        public void RefreshForLanguage()
        {
            LCUserLanguage.InitLanguageBySetting(this);
            Btn_SelectDirectory.Items.Clear();
            BindTree();
            ShowDirectoryById(DirectoryId);
        }
    }
}
