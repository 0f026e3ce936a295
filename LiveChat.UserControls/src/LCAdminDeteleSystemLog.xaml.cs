/*
 * Offers a choice of how to delete system log entries: either the rows selected in the log list,
 * or everything older than a chosen age. The admin main grid carries out the deletion. The
 * constructor stores three things: the sub window that hosts this control, the main grid that
 * deletes, and the log view to refresh. On confirmation, Btn_ConformDel_Click builds a style code
 * and an argument string and passes them to LC_DeleteSystemLog. It then reruns the log view's
 * search or show-all handler, as isSearch says, and closes the host window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using LiveChat.CustomControls;
using LiveChat.Entities;

namespace LiveChat.UserControls
{
    public partial class LCAdminDeteleSystemLog : UserControl
    {
        public LCAdminMainGrid adminMainGrid;
        public LCAdminSubWindow ParentWindow;
        public LCAdminSystemLog adminSystemLog;
        /// <summary>
        /// Chooses which log view handler reruns after a deletion: true reruns the search, false
        /// shows all entries.
        /// </summary>
        public bool isSearch = true;

        #region Constructors
        public LCAdminDeteleSystemLog(LCAdminSubWindow parentWin, LCAdminMainGrid adminmg, LCAdminSystemLog systemLog, bool IsSearch)
        {
            InitLanguage();
            InitializeComponent();

            // Set the local variables
            ParentWindow = parentWin;
            this.adminMainGrid = adminmg;
            adminSystemLog = systemLog;
            isSearch = IsSearch;
        }
        #endregion

        #region Methods
        // init
        public void Init()
        {
        }
        #endregion

        #region Button Click Events
        private void Btn_ConformDel_Click(object sender, RoutedEventArgs e)
        {
            // Index 0 of Cb_DeleteCondition counts as no condition chosen and only raises a
            // warning; any other index goes on to the yes/no confirmation.
            if (Cb_DeleteCondition.SelectedIndex != 0)
            {
                // confirmbox
                if (adminMainGrid.ShowConfirmBox(ParentWindow, adminMainGrid.GetDynamicString("A_IsDeleteLog"), adminMainGrid.GetDynamicString("A_IsDeleteLog"),
                    TaskDialogIcon.LiveChat, TaskDialogButton.YesNo) == TaskDialogResult.Yes)
                {
                    int DeleteStyle;
                    string DeleteErlierOrSelected;
                    int ConditionSelIndex = 0;
                    DateTime Deletedate = DateTime.Now;
                    // Style 1 goes with a list of selected row ids and style 0 with a date. For
                    // example, index 3 sets a date 30 days before now, and index 7 sets a date one
                    // day ahead of now.
                    switch (Cb_DeleteCondition.SelectedIndex)
                    {
                        case 0:
                            DeleteStyle = 1;
                            break;
                        case 1:
                            DeleteStyle = 1;
                            break;
                        case 2:
                            DeleteStyle = 0;
                            Deletedate = DateTime.Now.AddDays(-7);
                            break;
                        case 3:
                            DeleteStyle = 0;
                            Deletedate = DateTime.Now.AddDays(-30);
                            break;
                        case 4:
                            DeleteStyle = 0;
                            Deletedate = DateTime.Now.AddDays(-90);
                            break;
                        case 5:
                            DeleteStyle = 0;
                            Deletedate = DateTime.Now.AddDays(-183);
                            break;
                        case 6:
                            DeleteStyle = 0;
                            Deletedate = DateTime.Now.AddDays(-365);
                            break;
                        case 7:
                            DeleteStyle = 0;
                            Deletedate = DateTime.Now.AddDays(1);
                            break;
                        default:
                            DeleteStyle = 0;
                            break;
                    }
                    if (Cb_DeleteCondition.SelectedIndex == 1)
                    {
                        // The ref argument comes back holding a count from the log list; zero or
                        // less means nothing is selected, so a warning appears and the window
                        // stays open for another try.
                        DeleteErlierOrSelected = adminMainGrid.SystemLog.GetSelectedRowsId(ref ConditionSelIndex);
                        if (ConditionSelIndex <= 0)
                        {
                            //selected none record
                            adminMainGrid.ShowAlertBox(ParentWindow, adminMainGrid.GetDynamicString("A_Log_SelectNeedDeleteRec"), adminMainGrid.GetDynamicString("A_Log_SelectNeedDeleteRec"), AlertType.Warning);
                            this.Cb_DeleteCondition.Focus();
                            return;
                        }
                    }
                    else
                    {
                        // Only the calendar date is kept, with the time set to midnight, and it is
                        // formatted by the current culture; so index 2 chosen at any hour of a day
                        // gives the date seven days back at 00:00.
                        DeleteErlierOrSelected = Deletedate.Date.ToString();
                    }
                    // An empty argument skips the deletion, but the list is still refreshed and
                    // the window is still closed below.
                    if (!String.IsNullOrEmpty(DeleteErlierOrSelected))
                    {
                        adminMainGrid.LC_DeleteSystemLog(DeleteStyle, DeleteErlierOrSelected);
                    }
                    if (isSearch)
                    {
                        adminSystemLog.Btn_Search_Click(sender, e);
                    }
                    else
                    {
                        adminSystemLog.Btn_ShowAll_Click(sender, e);
                    }
                    // Focus goes back to the main admin window before the host sub window closes.
                    this.adminMainGrid.ParentWindow.Focus();
                    ParentWindow.Close();
                    return;
                }
                else
                {//see no
                    return;
                }
            }
            else//unselect item
            {
                adminMainGrid.ShowAlertBox(ParentWindow, adminMainGrid.GetDynamicString("A_Log_UnSelectOperate"), adminMainGrid.GetDynamicString("A_Log_UnSelectOperate"), AlertType.Warning);
                this.Cb_DeleteCondition.Focus();
                return;
            }
        }
        #endregion

        #region Languages
        public void InitLanguage()
        {
            LCUserLanguage.InitLanguageBySetting(this);
        }
        public void RefreshForLanguage() { InitLanguage(); }
        #endregion

        #region Control Events
        private void Cb_DeleteCondition_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
        #endregion
    }
}
