/*
 * Hosts a dialog panel for creating or editing a knowledge-base directory whose title has three
 * language variants, each in its own text box, with a combo box choosing which box is visible. The
 * caller passes ParentWindow to the constructor. Before calling Init, it sets adminMainGrid,
 * DirectoryId and, for an edit, MyDataRow. Init fills the boxes from the row or clears them, then
 * resets the change flag. OK or Enter validates the titles, builds a KnowledgeClass and hands it
 * to adminMainGrid to save; success hides the host window, while failure shows an alert chosen
 * from the returned code.
 */
using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using LiveChat.CustomControls;
using LiveChat.Entities;

namespace LiveChat.UserControls
{
    public partial class LCAdminAddKnowledgeDir : UserControl
    {
        #region Property
        /// <summary>
        /// Sub-window hosting this control; it is hidden after a successful save or a cancel and
        /// owns every alert shown here.
        /// </summary>
        public LCAdminSubWindow ParentWindow;
        /// <summary>
        /// Supplies saving, alerts and localized strings; it must be assigned before Submit,
        /// CheckInput or Cancel run, since they dereference it without a check.
        /// </summary>
        public LCAdminMainGrid adminMainGrid;
        /// <summary>
        /// Set by any edit to a title box and cleared at the end of Init; Cancel asks for
        /// confirmation only while it is true.
        /// </summary>
        private Boolean IsChanged;
        /// <summary>
        /// Copied into the saved entity as its parent directory; only the caller assigns it.
        /// </summary>
        public int DirectoryId;
        /// <summary>
        /// A value of zero or less makes Init treat the form as a new directory; the value is also
        /// copied into the entity.
        /// </summary>
        public int MyId;
        public KnowledgeClass MyEntity;
        /// <summary>
        /// Source row for an edit; its KTitle column holds all three language titles in one string.
        /// </summary>
        public DataRow MyDataRow;
        #endregion

        public LCAdminAddKnowledgeDir(LCAdminSubWindow parwindow)
        {
            this.InitLanguage();
            InitializeComponent();

            this.ParentWindow = parwindow;

            // Handlers are attached after InitializeComponent so the text boxes exist.
            this.Tb_Title.TextChanged += new TextChangedEventHandler(TextChanged);
            this.Tb_Title_CHT.TextChanged += new TextChangedEventHandler(TextChanged);
            this.Tb_Title_EN.TextChanged += new TextChangedEventHandler(TextChanged);
        }

        public void Init(int id)
        {
            this.InitLanguage();

            this.MyId = id;

            if (this.MyId > 0)
            {
                this.BindData();
            }
            else
            {
                this.MyDataRow = null;
                this.ClearInput();
            }

            // Reset last because the Text assignments in BindData and ClearInput can raise
            // TextChanged, which would otherwise flag the form as edited before the user types.
            this.IsChanged = false;
        }

        private void BindData()
        {
            try
            {
                // Index 0 makes the SelectionChanged handler show the first title box.
                this.Cb_Language_Knowledge.SelectedIndex = 0;

                // Parts 0, 1 and 2 of KTitle go to the three boxes, the same order Submit passes
                // them to AssembleLanguageString2. If MyDataRow is null, the exception is logged
                // and the boxes keep their text.
                this.Tb_Title.Text = CommonClass.GetLanguageString(this.MyDataRow["KTitle"].ToString(), 0);
                this.Tb_Title_CHT.Text = CommonClass.GetLanguageString(this.MyDataRow["KTitle"].ToString(), 1);
                this.Tb_Title_EN.Text = CommonClass.GetLanguageString(this.MyDataRow["KTitle"].ToString(), 2);
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "BindData()");
            }
        }

        private void ClearInput()
        {
            try
            {
                this.Tb_Title.Clear();
                this.Tb_Title_CHT.Clear();
                this.Tb_Title_EN.Clear();
                this.Cb_Language_Knowledge.SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "ClearInput()");
            }
        }
        #region Submit

        private void Submit()
        {
            if (this.CheckInput())
            {
                this.MyEntity = new KnowledgeClass();

                this.MyEntity.MyId = this.MyId;
                // Each title is trimmed before the three are combined into one stored string.
                this.MyEntity.Title = CommonClass.AssembleLanguageString2(Tb_Title.Text.Trim(), Tb_Title_CHT.Text.Trim(), Tb_Title_EN.Text.Trim());
                // A directory entry has no content or keywords, is never private, and always has
                // IsDirectory set.
                this.MyEntity.Content = "";

                this.MyEntity.DirectoryId = this.DirectoryId;
                this.MyEntity.IsDirectory = true;
                this.MyEntity.IsPrivate = false;
                this.MyEntity.KeyWord = "";

                String saveRes; string saveMsg;
                // On failure, saveRes carries a result code that picks the alert below.
                Boolean isSaveSuccess = adminMainGrid.LC_SaveKnowledgeOperation(this.MyEntity, out saveRes, out saveMsg);

                if (isSaveSuccess)
                {
                    ParentWindow.Hide();
                }
                else
                {
                    switch (saveRes)
                    {
                        case "REPEATNAME":
                            adminMainGrid.ShowAlertBox(this.ParentWindow, adminMainGrid.GetDynamicString("A_KnowManage_RepeatnameDir"), adminMainGrid.GetDynamicString("A_KnowManage_RepeatnameDir_Desc"), AlertType.Warn);
                            break;
                        // INVALIDDATA and DIRNOTEXIST show the same directory-not-found messages.
                        case "INVALIDDATA":
                            adminMainGrid.ShowAlertBox(this.ParentWindow, adminMainGrid.GetDynamicString("A_KnowManage_DirNotExist2"), adminMainGrid.GetDynamicString("A_KnowManage_DirNotExist2_Desc"), AlertType.Warn);
                            break;
                        case "DIRNOTEXIST":
                            adminMainGrid.ShowAlertBox(this.ParentWindow, adminMainGrid.GetDynamicString("A_KnowManage_DirNotExist2"), adminMainGrid.GetDynamicString("A_KnowManage_DirNotExist2_Desc"), AlertType.Warn);
                            break;
                        default:
                            // Any other code is appended to the description so it is visible to
                            // the user.
                            adminMainGrid.ShowAlertBox(this.ParentWindow, adminMainGrid.GetDynamicString("A_SavingDataErr"), adminMainGrid.GetDynamicString("A_ProcessDataErr") + saveRes, AlertType.Warn);
                            break;
                    }
                }
            }
        }

        private Boolean CheckInput()
        {
            // At least one language title is required; a box holding only spaces counts as empty
            // after Trim.
            if (this.Tb_Title.Text.Trim() == "" && this.Tb_Title_CHT.Text.Trim() == "" && this.Tb_Title_EN.Text.Trim() == "")
            {
                adminMainGrid.ShowAlertBox(this.ParentWindow, adminMainGrid.GetDynamicString("Error_KnowDirDifVersion"), adminMainGrid.GetDynamicString("Error_KnowDirDifVersion_Desc"), AlertType.Warn);
                Cb_Language_Knowledge.SelectedIndex = 0;
                this.Tb_Title.Focus();
                return false;
            }

            // Non-empty titles are checked against the limit of 50 in box order. The first failure
            // switches the combo to that box's index so it becomes visible before focusing. For
            // example, if only the EN title is too long, index 2 is selected and Tb_Title_EN gets
            // focus.
            if (this.Tb_Title.Text.Trim() != "" && CommonClass.CheckStrTooLong(this.Tb_Title.Text.Trim(), 50) == true)
            {
                adminMainGrid.ShowAlertBox(this.ParentWindow, adminMainGrid.GetDynamicString("Error_KnowDirOverLen"), adminMainGrid.GetDynamicString("Error_KnowDirOverLen_Desc"), AlertType.Warn);
                Cb_Language_Knowledge.SelectedIndex = 0;
                this.Tb_Title.Focus();
                return false;
            }
            if (this.Tb_Title_CHT.Text.Trim() != "" && CommonClass.CheckStrTooLong(this.Tb_Title_CHT.Text.Trim(), 50) == true)
            {
                adminMainGrid.ShowAlertBox(this.ParentWindow, adminMainGrid.GetDynamicString("Error_KnowDirOverLen"), adminMainGrid.GetDynamicString("Error_KnowDirOverLen_Desc"), AlertType.Warn);
                Cb_Language_Knowledge.SelectedIndex = 1;
                this.Tb_Title_CHT.Focus();
                return false;
            }

            if (this.Tb_Title_EN.Text.Trim() != "" && CommonClass.CheckStrTooLong(this.Tb_Title_EN.Text.Trim(), 50) == true)
            {
                adminMainGrid.ShowAlertBox(this.ParentWindow, adminMainGrid.GetDynamicString("Error_KnowDirOverLen"), adminMainGrid.GetDynamicString("Error_KnowDirOverLen_Desc"), AlertType.Warn);
                Cb_Language_Knowledge.SelectedIndex = 2;
                this.Tb_Title_EN.Focus();
                return false;
            }

            return true;
        }

        #endregion

        private void Cancel()
        {
            // Answering No leaves the window open with the edits kept.
            if (this.IsChanged)
            {
                if (adminMainGrid.ShowConfirmBox(this.ParentWindow, adminMainGrid.GetDynamicString("A_IsBanChange"), adminMainGrid.GetDynamicString("A_IsBanChange"), TaskDialogIcon.Warning, TaskDialogButton.YesNo) == TaskDialogResult.Yes)
                {
                    // The main admin window is focused before the sub-window is hidden.
                    adminMainGrid.ParentWindow.Focus();
                    ParentWindow.Hide();
                }
            }
            else
            {
                adminMainGrid.ParentWindow.Focus();
                ParentWindow.Hide();
            }
        }

        private void Cb_Language_Knowledge_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // All three boxes are hidden first so exactly one is visible afterwards.
                this.Tb_Title.Visibility = System.Windows.Visibility.Hidden;
                this.Tb_Title_CHT.Visibility = System.Windows.Visibility.Hidden;
                this.Tb_Title_EN.Visibility = System.Windows.Visibility.Hidden;

                switch (this.Cb_Language_Knowledge.SelectedIndex)
                {
                    case 0:
                        this.Tb_Title.Visibility = System.Windows.Visibility.Visible;
                        break;
                    case 1:
                        this.Tb_Title_CHT.Visibility = System.Windows.Visibility.Visible;
                        break;
                    // The default branch covers index 2 and also any other index, including -1
                    // when nothing is selected.
                    default:
                        this.Tb_Title_EN.Visibility = System.Windows.Visibility.Visible;
                        break;
                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "Cb_Language_Knowledge_SelectionChanged");
            }
        }

        private void TextChanged(object sender, TextChangedEventArgs e)
        {
            // Any text change in any of the three boxes marks the form as edited.
            this.IsChanged = true;
        }
        private void Btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            Cancel();
        }

        private void Btn_OK_Click(object sender, RoutedEventArgs e)
        {
            Submit();
        }

        public void RefreshForLanguage()
        {
            this.InitLanguage();
            // Re-reads the titles from MyDataRow, so it only has effect when a row is set; unlike
            // Init, it does not reset IsChanged.
            this.BindData();
        }

        public void InitLanguage()
        {
            LCUserLanguage.InitLanguageBySetting(this);
        }

        public String GetDynamicString(String key)
        {
            return LCUserLanguage.GetDynamicString(key);
        }

        /// <summary>
        /// Pressing Enter in any title box submits, just like clicking OK; validation failures
        /// leave the dialog open.
        /// </summary>
        private void Tb_Title_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.Submit();
            }
        }

        private void Tb_Title_CHT_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.Submit();
            }
        }

        private void Tb_Title_EN_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                this.Submit();
            }
        }
    }
}
