/*
 * Drives a form that creates or edits one knowledge item: three per-language title and content
 * boxes, a visibility choice and a keyword tag list are filled, validated and handed to the admin
 * grid as a KnowledgeClass for saving. The caller passes ParentWindow to the constructor, must
 * assign adminMainGrid and DirectoryId, and for editing MyDataRow, then calls Init with the item
 * id. Only one language's pair of boxes is visible at a time, switched by the language combo box,
 * yet all three versions are read and checked on submit. Keywords live as templated Label children
 * of SP_Keywords and are joined with commas only at submit time. IsChanged tracks user edits so
 * Cancel can ask before discarding them.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;
using LiveChat.CustomControls;
using LiveChat.Entities;

namespace LiveChat.UserControls
{
    public partial class LCAdminAddKnowledgeItem : UserControl
    {
        #region	Variable

        private bool isBindControls = false;
        /// <summary>
        /// 父窗口，一般被装载的Window。用于显示提示MessageBox
        /// </summary>
        public LCAdminSubWindow ParentWindow = null;
        /// <summary>
        /// 大Grid，用于调用主窗口消息显示MessageBox
        /// </summary>
        public LCAdminMainGrid adminMainGrid = null;
        /// <summary>
        /// 项目所属目录，0表示根目录
        /// </summary>
        public int DirectoryId = -1;
        /// <summary>
        /// 知识库的ID号，值为0表示为添加模式
        /// </summary>
        public int KnowledgeId = 0;
        /// <summary>
        /// 知识库的所有输入值
        /// </summary>
        public DataRow MyDataRow = null;
        /// <summary>
        /// 用于保存知识库所有输入值的实体类
        /// </summary>
        public KnowledgeClass MyEntity = null;
        /// <summary>
        /// Set by any text, radio or keyword edit; BindData and ClearInput reset it as their last
        /// step because their own assignments fire the same handlers.
        /// </summary>
        private bool IsChanged = false;
        /// <summary>
        /// Running counter used to build keyword label names; reset whenever the form is loaded or
        /// cleared.
        /// </summary>
        public int keywordcount = 0;
        #endregion

        #region Function

        /// <summary>
        /// 初始化加载界面数据
        /// </summary>
        public LCAdminAddKnowledgeItem(LCAdminSubWindow parentwindow)
        {
            InitLanguage();

            InitializeComponent();

            ParentWindow = parentwindow;
            // All six title and content boxes and both radio buttons feed the same flag, so an
            // edit in a hidden language version still counts as a change.
            Tb_Title.TextChanged += new TextChangedEventHandler(TextChanged);
            Tb_Title_CHT.TextChanged += new TextChangedEventHandler(TextChanged);
            Tb_Title_EN.TextChanged += new TextChangedEventHandler(TextChanged);
            Rtb_Content.TextChanged += new TextChangedEventHandler(TextChanged);
            Rtb_Content_CHT.TextChanged += new TextChangedEventHandler(TextChanged);
            Rtb_Content_EN.TextChanged += new TextChangedEventHandler(TextChanged);
            Rb_External.Checked += new RoutedEventHandler(Checked);
            Rb_Internal.Checked += new RoutedEventHandler(Checked);
        }

        private void Checked(object sender, RoutedEventArgs e)
        {
            IsChanged = true;
        }

        private void TextChanged(object sender, TextChangedEventArgs e)
        {
            IsChanged = true;
        }

        /// <summary>
        /// 初始化界面数据
        /// </summary>
        public void Init(int id)
        {
            InitLanguage();

            KnowledgeId = id;

            // Any non-positive id, for example -1, takes add mode and drops a previously loaded
            // row; a positive id needs MyDataRow already set by the caller.
            if (KnowledgeId <= 0)	//用这个判断，不要用==0
            {
                MyDataRow = null;
                ClearInput();
            }
            else
            {
                BindData();
            }
        }

        /// <summary>
        /// 从实体中绑定数据到界面显示上
        /// </summary>
        private void BindData()
        {
            try
            {
                // If another language was selected, this switches the visible boxes back to the
                // first version, so a loaded item always opens on it.
                Cb_Language_Knowledge.SelectedIndex = 0;

                // Indexes 0, 1 and 2 pick the versions in the same order as the combo box items
                // and as the three arguments to AssembleLanguageString2 in SubmitData.
                Tb_Title.Text = CommonClass.GetLanguageString( MyDataRow["KTitle"].ToString(), 0 );
                Tb_Title_CHT.Text = CommonClass.GetLanguageString( MyDataRow["KTitle"].ToString(), 1 );
                Tb_Title_EN.Text = CommonClass.GetLanguageString( MyDataRow["KTitle"].ToString(), 2 );

                Rtb_Content.Text = CommonClass.GetLanguageString( MyDataRow["KContent"].ToString(), 0 );
                Rtb_Content_CHT.Text = CommonClass.GetLanguageString( MyDataRow["KContent"].ToString(), 1 );
                Rtb_Content_EN.Text = CommonClass.GetLanguageString( MyDataRow["KContent"].ToString(), 2 );

                // Both buttons are set explicitly; each Checked event marks the form dirty until
                // the reset below.
                bool isPrivate = Convert.ToBoolean(MyDataRow["KIsPrivate"]);
                Rb_External.IsChecked = !isPrivate;
                Rb_Internal.IsChecked = isPrivate;

                Tb_KeyWords.Text = "";
                SP_Keywords.Children.Clear();
                keywordcount = 0;

                // The stored keywords are one comma-separated string, e.g. "price,refund" becomes
                // labels named LB_Keywords1 and LB_Keywords2; unlike AddKeywords, no trimming,
                // length or duplicate check happens here.
                string str = MyDataRow["KKeyWord"].ToString();
                if (!string.IsNullOrEmpty(str))
                {
                    String[] keywordlist = str.Split(',');
                    foreach (string s in keywordlist)
                    {
                        keywordcount++;
                        Label item = new Label();
                        item.Content = s;
                        item.Name = "LB_Keywords"+ keywordcount.ToString();
                        // The template's image raises Image_MouseLeftButtonUp, which is how each
                        // tag removes itself.
                        item.Template = FindResource("LabelControlTemplate1") as ControlTemplate;
                        SP_Keywords.Children.Add(item);
                    }
                }

                // Reset last, since every assignment above fires TextChanged or Checked.
                IsChanged = false;
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing column or a null MyDataRow, is only logged and
                // leaves the form partly filled.
                UserErrorLog.Log(ex, "BindData");
            }
        }

        /// <summary>
        /// 清空输入
        /// </summary>
        private void ClearInput()
        {
            try
            {
                keywordcount = 0;

                Cb_Language_Knowledge.SelectedIndex = 0;

                Tb_Title.Text = "";
                Tb_Title_CHT.Text = "";
                Tb_Title_EN.Text = "";

                Rtb_Content.Text = "";
                Rtb_Content_CHT.Text = "";
                Rtb_Content_EN.Text = "";

                // Only the external button is set; sharing a group name, checking it clears the
                // internal one.
                Rb_External.IsChecked = true;

                Tb_KeyWords.Text = "";
                SP_Keywords.Children.Clear();

                IsChanged = false;
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "ClearInput");
            }
        }

        /// <summary>
        /// 添加知识库关键字
        /// </summary>
        private void AddKeywords()
        {
            // Blank or whitespace-only input shows a prompt and keeps focus in the box.
            if (Tb_KeyWords.Text.Trim() == "")
            {
                adminMainGrid.ShowAlertBox(ParentWindow, GetDynamicString("A_KeywordsInput"), GetDynamicString("A_KeywordsInput"), AlertType.Information);
                Tb_KeyWords.Focus();
                return;
            }
            // The whole trimmed entry, separators included, must match LCRegex.KeywordOnly before
            // it is split.
            if (!Regex.IsMatch(Tb_KeyWords.Text.Trim(), LCRegex.KeywordOnly))
            {
                adminMainGrid.ShowAlertBox(ParentWindow, GetDynamicString("Error_KnowKeywordFormat"), GetDynamicString("Error_KnowKeywordFormat_Desc"), AlertType.Information);
                Tb_KeyWords.Focus();
                return;
            }

            string str = Tb_KeyWords.Text.Trim();

            // Splitting on space, comma and semicolon lets several keywords be added at once;
            // adjacent separators yield empty pieces, which are skipped below.
            string[] keywordlist = str.Split(new char[] { ' ', ',', ';' });

            string strInList = "";
            string strTooLong = "";
            foreach (string s in keywordlist)
            {
                if (s == "")
                {
                    continue;
                }
                // A piece shorter than 2 characters or rejected by CheckStrTooLong with a limit of
                // 20 is collected for the warning instead of being added.
                if (CommonClass.CheckStrTooLong(s.Trim(), 20) || s.Trim().Length<2)
                {
                    strTooLong += "\r\n\t" + s.Trim() + ",";
                    continue;
                }
                bool isRepeat = false;
                if (SP_Keywords.Children.Count > 0)
                {
                    // Comparison is exact and case-sensitive against existing labels, and since
                    // new labels are added as the loop runs, a word repeated within one entry is
                    // caught too. For example "abc, abc x" splits into abc, an empty piece, abc
                    // and x: the first abc is added, the empty piece skipped, the second abc
                    // reported as already present and x reported as too short.
                    foreach (UIElement ui in SP_Keywords.Children)
                    {
                        if (ui.GetType() == typeof(Label))
                        {
                            Label item = ui as Label;
                            if (item.Content.ToString() == s.Trim())
                            {
                                isRepeat = true;
                                strInList += "\r\n\t" + s.Trim() + ",";
                                break;
                            }
                        }
                    }
                }
                if (!isRepeat)
                {
                    keywordcount++;
                    Label item = new Label();
                    item.Content = s.Trim();
                    item.Name = "LB_Keywords"+ keywordcount.ToString();
                    item.Template = FindResource("LabelControlTemplate1") as ControlTemplate;
                    SP_Keywords.Children.Add(item);
                }
            }

            {
                // Each collected list looks like "\r\n\tabc,\r\n\tdef,"; its trailing comma is cut
                // off and both lists are joined under their headings into a single alert.
                string strMessage = "";
                if (strInList.Length > 0)
                {
                    strInList = strInList.Substring(0, strInList.Length - 1);
                    strMessage += adminMainGrid.GetDynamicString("A_KeywordsHas") + strInList.Trim();
                }
                if (strTooLong.Length > 0)
                {
                    strTooLong = adminMainGrid.GetDynamicString("A_KeywordsTooLong") + strTooLong.Substring(0, strTooLong.Length - 1);
                    strMessage += (strMessage.Length > 0 ? "\r\n" : "") + strTooLong;
                }
                if (strMessage.Length > 0)
                {
                    adminMainGrid.ShowAlertBox(ParentWindow, GetDynamicString("Error_KnowKeywordAdd"), strMessage, AlertType.Information);
                }
                // The box is cleared and the form marked changed even when every piece was
                // rejected.
                Tb_KeyWords.Text = "";
                Tb_KeyWords.Focus();
                IsChanged = true;
            }
        }

        /// <summary>
        /// 移除知识库关键字
        /// </summary>
        private void RemoveKeywords( Label item)
        {
            try
            {
                // Label names already given are not renumbered when a tag is removed.
                SP_Keywords.Children.Remove(item);
                keywordcount--;
                IsChanged = true;
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "RemoveKeywords");
            }
        }

        /// <summary>
        /// 提交到主窗口处理保存
        /// </summary>
        private void SubmitData()
        {
            // Keywords are read back from the labels rather than from MyDataRow, so adds and
            // removals made in the form are what gets saved; e.g. labels a and bc give "a,bc".
            string strKeywordTotal = "";
            string sOverLengthTip = string.Format(LCUserLanguage.GetDynamicString("A_Toolongofx"), 200);
            if (SP_Keywords.Children.Count > 0)
            {
                foreach (UIElement ui in SP_Keywords.Children)
                {
                    if (ui.GetType() == typeof(Label))
                    {
                        strKeywordTotal += ((Label)ui).Content + ",";
                    }
                }
            }
            if (strKeywordTotal.Length > 0)
            {
                strKeywordTotal = strKeywordTotal.Substring(0, strKeywordTotal.Length - 1);
            }

            // Titles and contents are validated before the joined keyword string is checked with
            // CheckStrTooLong at 200, so a title error is always reported first.
            if (CheckInput())
            {
                if (CommonClass.CheckStrTooLong(strKeywordTotal, 200))
                {
                    adminMainGrid.ShowAlertBox(ParentWindow, LCUserLanguage.GetDynamicString("A_Keyword") + LCUserLanguage.GetDynamicString("A_TooLong"), LCUserLanguage.GetDynamicString("A_Keyword") + ":\r\n\r\n" + strKeywordTotal + "\r\n\r\n" + adminMainGrid.GetDynamicString("Error_KnowKeywordOverLen_Desc"), AlertType.Warning);
                    Tb_KeyWords.Focus();
                    return;
                }

                MyEntity = new KnowledgeClass();
                MyEntity.MyId = KnowledgeId;
                // Each field is combined from all three trimmed language boxes, visible or not, in
                // Simplified, Traditional, English order.
                MyEntity.Title = CommonClass.AssembleLanguageString2(Tb_Title.Text.Trim(), Tb_Title_CHT.Text.Trim(), Tb_Title_EN.Text.Trim());
                MyEntity.Content = CommonClass.AssembleLanguageString2(Rtb_Content.Text.Trim(), Rtb_Content_CHT.Text.Trim(), Rtb_Content_EN.Text.Trim());
                MyEntity.DirectoryId = this.DirectoryId;
                MyEntity.IsDirectory = false;
                // Internal checked means private, mirroring BindData, which reads KIsPrivate into
                // the same button.
                MyEntity.IsPrivate = (bool)Rb_Internal.IsChecked;
                MyEntity.KeyWord = strKeywordTotal;

                String errCode;
                String errDesc;
                bool isSucceed = adminMainGrid.LC_SaveKnowledgeOperation(MyEntity, out errCode, out errDesc);
                if (isSucceed)
                {
                    // The window is only hidden; this control keeps its values until the next
                    // Init.
                    ParentWindow.Hide();
                }
                else
                {
                    // Known error codes get specific alerts naming the title or directory id; any
                    // other code is shown as is under a generic failure message.
                    switch (errCode)
                    {
                        case "REPEATNAME":
                            adminMainGrid.ShowAlertBox(ParentWindow, LCUserLanguage.GetDynamicString("A_KnowManage_RepeatnameItem"), LCUserLanguage.GetDynamicString("A_itemTitle") + ":\r\n\r\n" + MyEntity.Title + "\r\n\r\n" + adminMainGrid.GetDynamicString("A_KnowManage_RepeatnameItem_Desc"), AlertType.Warning);
                            break;
                        case "DIRNOTEXIST":
                            adminMainGrid.ShowAlertBox(ParentWindow, LCUserLanguage.GetDynamicString("A_KnowManage_DirNotExist"), LCUserLanguage.GetDynamicString("A_TargetDirID") + ":\r\n\r\n" + DirectoryId.ToString() + "\r\n\r\n" + adminMainGrid.GetDynamicString("A_KnowManage_DirNotExist_Desc"), AlertType.Warning);
                            break;
                        case "ITEMNOTEXIST":
                            adminMainGrid.ShowAlertBox(ParentWindow, LCUserLanguage.GetDynamicString("A_KnowManage_ItemNotExist"), LCUserLanguage.GetDynamicString("A_itemTitle") + ":\r\n\r\n" + MyEntity.Title + "\r\n\r\n" + adminMainGrid.GetDynamicString("A_KnowManage_ItemNotExist_Desc"), AlertType.Warning);
                            break;
                        default:
                            adminMainGrid.ShowAlertBox(ParentWindow, LCUserLanguage.GetDynamicString("A_SaveKitemFail"), LCUserLanguage.GetDynamicString("A_SaveKitemErr") + ":\r\n\r\n" + errCode, AlertType.Warning);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// 取消
        /// </summary>
        private void Cancel()
        {
            // A confirm dialog appears only after an edit since the last load or clear; choosing
            // Cancel in it leaves the window open.
            if (IsChanged)
            {
                if (adminMainGrid.ShowConfirmBox(ParentWindow, LCUserLanguage.GetDynamicString("A_UnSaveData"), LCUserLanguage.GetDynamicString("A_UnSaveData"), TaskDialogIcon.Warning, TaskDialogButton.OKCancel) == TaskDialogResult.OK)
                {
                    this.ParentWindow.Hide();
                    this.ParentWindow.Focus();
                }
            }
            else
            {
                ParentWindow.Hide();
                ParentWindow.Focus();
            }
        }
        #endregion

        #region UIControlEvent

        private void Btn_KeyWords_Click(object sender, RoutedEventArgs e)
        {
            AddKeywords();
        }

        /// <summary>
        /// 移除关键字标签
        /// </summary>
        private void Image_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Image item = sender as Image;
            // The clicked image sits inside LabelControlTemplate1, so its templated parent is the
            // keyword label to remove.
            Label lb = item.TemplatedParent as Label;
            this.RemoveKeywords(lb);
        }

        private void Btn_OK_Click(object sender, RoutedEventArgs e)
        {
            SubmitData();
        }

        private void Btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            Cancel();
        }

        private void Cb_Language_Knowledge_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Hiding all six boxes first means exactly one title and one content box are
                // visible afterward.
                Tb_Title.Visibility = System.Windows.Visibility.Hidden;
                Tb_Title_CHT.Visibility = System.Windows.Visibility.Hidden;
                Tb_Title_EN.Visibility = System.Windows.Visibility.Hidden;
                Rtb_Content.Visibility = System.Windows.Visibility.Hidden;
                Rtb_Content_CHT.Visibility = System.Windows.Visibility.Hidden;
                Rtb_Content_EN.Visibility = System.Windows.Visibility.Hidden;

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
                    // Index 2 and any other value fall through to English.
                    default:
                        Tb_Title_EN.Visibility = System.Windows.Visibility.Visible;
                        Rtb_Content_EN.Visibility = System.Windows.Visibility.Visible;
                        break;
                }

            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "Cb_Language_Knowledge_SelectionChanged");
            }
        }

        /// <summary>
        /// 检查输入限制及重要数据合法性
        /// </summary>
        /// <returns></returns>
        private bool CheckInput()
        {
            // At least one language version of the title must be non-blank.
            if (Tb_Title.Text.Trim() == "" && Tb_Title_CHT.Text.Trim() == "" && Tb_Title_EN.Text.Trim() == "")
            {
                adminMainGrid.ShowAlertBox(ParentWindow, adminMainGrid.GetDynamicString("Error_KnowTitleDifVersion"), adminMainGrid.GetDynamicString("Error_KnowTitleDifVersion_Desc"), AlertType.Warning);
                // Switching the combo box makes the offending box visible first, since a hidden
                // element cannot take keyboard focus.
                Cb_Language_Knowledge.SelectedIndex = 0;
                Tb_Title.Focus();
                return false;
            }
            // Each non-blank version is checked with CheckStrTooLong at 100 for titles and 2000
            // for contents; checks run in order and the first failure returns false.
            if (Tb_Title.Text.Trim() != "" && CommonClass.CheckStrTooLong(Tb_Title.Text.Trim(), 100))
            {
                adminMainGrid.ShowAlertBox(ParentWindow, adminMainGrid.GetDynamicString("Error_KnowTitleOverLen"), adminMainGrid.GetDynamicString("Error_KnowTitleOverLen_Desc"), AlertType.Warning);
                Cb_Language_Knowledge.SelectedIndex = 0;
                Tb_Title.Focus();
                return false;
            }
            if (Tb_Title_CHT.Text.Trim() != "" && CommonClass.CheckStrTooLong(Tb_Title_CHT.Text.Trim(), 100))
            {
                adminMainGrid.ShowAlertBox(ParentWindow, adminMainGrid.GetDynamicString("Error_KnowTitleOverLen"), adminMainGrid.GetDynamicString("Error_KnowTitleOverLen_Desc"), AlertType.Warning);
                Cb_Language_Knowledge.SelectedIndex = 1;
                Tb_Title_CHT.Focus();
                return false;
            }
            if (Tb_Title_EN.Text.Trim() != "" && CommonClass.CheckStrTooLong(Tb_Title_EN.Text.Trim(), 100))
            {
                adminMainGrid.ShowAlertBox(ParentWindow, adminMainGrid.GetDynamicString("Error_KnowTitleOverLen"), adminMainGrid.GetDynamicString("Error_KnowTitleOverLen_Desc"), AlertType.Warning);
                Cb_Language_Knowledge.SelectedIndex = 2;
                Tb_Title_EN.Focus();
                return false;
            }

            // Content rules repeat the title rules and are reached only once every title passes.
            if (Rtb_Content.Text.Trim() == "" && Rtb_Content_CHT.Text.Trim() == "" && Rtb_Content_EN.Text.Trim() == "")
            {
                adminMainGrid.ShowAlertBox(ParentWindow,adminMainGrid.GetDynamicString("Error_KnowContentDifVersion"), adminMainGrid.GetDynamicString("Error_KnowContentDifVersion_Desc"), AlertType.Warning);
                Cb_Language_Knowledge.SelectedIndex = 0;
                Rtb_Content.Focus();
                return false;
            }
            if (Rtb_Content.Text.Trim() != "" && CommonClass.CheckStrTooLong(Rtb_Content.Text.Trim(), 2000))
            {
                adminMainGrid.ShowAlertBox(ParentWindow, adminMainGrid.GetDynamicString("Error_KnowContentOverLen"), adminMainGrid.GetDynamicString("Error_KnowContentOverLen_Desc"), AlertType.Warning);
                Cb_Language_Knowledge.SelectedIndex = 0;
                Rtb_Content.Focus();
                return false;
            }
            if (Rtb_Content_CHT.Text.Trim() != "" && CommonClass.CheckStrTooLong(Rtb_Content_CHT.Text.Trim(), 2000))
            {
                adminMainGrid.ShowAlertBox(ParentWindow, adminMainGrid.GetDynamicString("Error_KnowContentOverLen"), adminMainGrid.GetDynamicString("Error_KnowContentOverLen_Desc"), AlertType.Warning);
                Cb_Language_Knowledge.SelectedIndex = 1;
                Rtb_Content_CHT.Focus();
                return false;
            }
            if (Rtb_Content_EN.Text.Trim() != "" && CommonClass.CheckStrTooLong(Rtb_Content_EN.Text.Trim(), 2000))
            {
                adminMainGrid.ShowAlertBox(ParentWindow, adminMainGrid.GetDynamicString("Error_KnowContentOverLen"), adminMainGrid.GetDynamicString("Error_KnowContentOverLen_Desc"), AlertType.Warning);
                Cb_Language_Knowledge.SelectedIndex = 2;
                Rtb_Content_EN.Focus();
                return false;
            }

            return true;
        }

        /// <summary>
        /// 需要额外刷新界面语言的， 请实现该功能
        /// </summary>
        public void RefreshForLanguage()
        {
            InitLanguage();
        }

        /// <summary>
        /// 初始化语言设置
        /// </summary>
        public void InitLanguage()
        {
            LCUserLanguage.InitLanguageBySetting(this);
        }

        /// <summary>
        /// 获取动态语言(Window中能使用,WindowBase/LCAdminWindowBase中不要使用)
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetDynamicString(string key)
        {
            return LCUserLanguage.GetDynamicString(key);
        }
        #endregion UIControlEvent

        private void Tb_KeyWords_KeyUp(object sender, KeyEventArgs e)
        {
            // Return adds the typed keywords just as the Add button does.
            if (e.Key == Key.Return)
            {
                AddKeywords();
            }
        }
    }
}
