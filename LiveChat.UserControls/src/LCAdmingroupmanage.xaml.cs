using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Threading;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using System.Collections.Generic;

using LiveChat.CustomControls;
using LiveChat.Entities;

namespace LiveChat.UserControls
{
    /// <summary>
    /// LCAdminGroupManage.xaml 的交互逻辑
    /// </summary>
    public partial class LCAdminGroupManage : UserControl
    {
        #region 变量声明

        private bool IsGridBindingChanged = false;
        /// <summary>
        /// 用于保存添加(编辑)坐席组参数的窗口
        /// </summary>
        public LCAdminSubWindow AddGroupWindow = null;

        public LCMessageBoxWindow MessageBoxWindow = null;
        public LCAdminMainGrid AdminMainGrid;

        private DataTable Temp_bindData;
        #endregion

        public LCAdminGroupManage(LCAdminMainGrid adminmg)
        {
            InitializeComponent();
            AdminMainGrid = adminmg;
        }

        public void RefreshForLanguage()
        {
            BindData(Temp_bindData);
            if (AddGroupWindow != null && PresentationSource.FromVisual(AddGroupWindow) != null
                && !PresentationSource.FromVisual(AddGroupWindow).IsDisposed && AddGroupWindow.mg != null)
            {
                AddGroupWindow.Title = AddGroupWindow.Operate == OperationType.AdminAddGroup ? AdminMainGrid.GetDynamicString("A_AddGroup") : AdminMainGrid.GetDynamicString("A_EditGroup");
                AddGroupWindow.subwintitletext.Text = AddGroupWindow.Title;
                (AddGroupWindow.mg as LCAdminAddGroup).RefreshForLanguage();
            }
        }

        /// <summary>
        /// Lb_Info
        /// </summary>
        private void RefreshInfo()
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(() =>
            {
                string InfoContent = AdminMainGrid.GetDynamicString("A_CurrentUserCount");
                int CurrentUserCount = 0;

                if (LCUser.AdminGroupDataSet != null && LCUser.AdminGroupDataSet.Tables.Count > 0 && LCUser.AdminGroupDataSet.Tables[0].Rows.Count > 0)
                {
                    CurrentUserCount = LCUser.AdminGroupDataSet.Tables[0].Rows.Count;
                }

                Lb_Info.Content = string.Format(InfoContent, CurrentUserCount);

            }));
        }

        /// <summary>
        /// 绑定坐席数据
        /// </summary>
        public void BindData(DataTable dt)
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(() =>
            {
                try
                {
                    Temp_bindData = dt;

                    if (dt != null)
                    {
                        LV_Groups.SelectedIndex = -1;
                        LV_Groups.SelectedItem = null;

                        dt.DefaultView.Sort = "GroupName asc";
                        LV_Groups.DataContext = dt.DefaultView;
                        LV_Groups.UpdateLayout();
                        LV_Groups.Items.Refresh();
                        GetGridUIElement();
                    }
                    else
                    {
                        LV_Groups.SelectedIndex = -1;
                        LV_Groups.SelectedItem = null;

                        LV_Groups.DataContext = null;
                        LV_Groups.UpdateLayout();
                        LV_Groups.Items.Refresh();

                        GetGridUIElement();
                    }
                }
                catch (Exception ex)
                {
                    AdminMainGrid.ShowAlertBox("LCAdminGroupManage", "BindData", AdminMainGrid.GetDynamicString("A_Ex_ProcessErr1"), AdminMainGrid.GetDynamicString("A_Ex_ProcessErr2"), ex, AlertType.Error);
                }

                RefreshInfo();
                RefreshControl();
            }));
        }

        private int GetCurrentId()
        {
            try
            {
                int selectedID = -1;
                int focusID = -1;

                for (int i = 0; i < LV_Groups.Items.Count; i++)
                {
                    ListViewItem lvi = GetListViewItem(i, LV_Groups);
                    if (lvi != null)
                    {
                        int groupid = -1;
                        if (lvi.IsSelected)
                        {
                            DataRowView drv = lvi.Content as DataRowView;
                            if (int.TryParse(drv["GroupId"].ToString(), out groupid))
                            {
                                selectedID = groupid;
                            }
                        }

                        if (lvi.IsFocused)
                        {
                            focusID = groupid;
                        }
                    }
                }

                if (focusID > 0)
                {
                    return focusID;
                }

                return selectedID;

            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "DeleteGroup");
            }

            return -1;
        }

        private DataRow GetCurrentData()
        {
            return GetDataById(GetCurrentId());

        }

        private DataRow GetDataById(int id)
        {
            if (id > 0)
            {
                if (LCUser.AdminGroupDataSet != null && LCUser.AdminGroupDataSet.Tables.Count > 0 && LCUser.AdminGroupDataSet.Tables[0].Rows.Count > 0)
                {
                    DataRow[] adds = LCUser.AdminGroupDataSet.Tables[0].Select("GroupId='" + id.ToString() + "'");
                    if (adds != null && adds.Length > 0)
                    {
                        return adds[0];
                    }
                }
            }
            return null;
        }

        private static List<FrameworkElement> MyTList = new List<FrameworkElement>();
        public void GetGridUIElement()
        {
            MyTList.Clear();
            for (int i = 0; i < LV_Groups.Items.Count; i++)
            {
                ListViewItem ListItem = LV_Groups.ItemContainerGenerator.ContainerFromIndex(i) as ListViewItem;
                if (ListItem != null)
                {
                    GetFrameworkElementByName1<ContentPresenter>(ListItem, MyTList);
                }
            }
        }

        /// <summary>
        /// 更改状态的时候变更默认坐席组
        /// </summary>
        public void TickDefaultGroup()
        {
        }

        #region RefreshControl

        private void RefreshControl()
        {
            try
            {

                int currentid = GetCurrentId();

                Btn_ModifyGroup.IsEnabled = (currentid > 0);
                GroupMenu_Edit.IsEnabled = (currentid > 0);

                if (currentid > 0)
                {
                    DataRow curDr = GetDataById(currentid);
                    if (curDr != null)
                    {
                        Btn_SetDefault.IsEnabled = curDr["IsDefault"].ToString().ToLower() != "true";
                        GroupMenu_SetDefault.IsEnabled = curDr["IsDefault"].ToString().ToLower() != "true";

                        Btn_DeleteGroup.IsEnabled = curDr["IsDefault"].ToString().ToLower() != "true";
                        GroupMenu_Delete.IsEnabled = curDr["IsDefault"].ToString().ToLower() != "true";
                    }
                }
                else
                {
                    GroupMenu_SetDefault.IsEnabled = false;
                    Btn_SetDefault.IsEnabled = false;

                    GroupMenu_Delete.IsEnabled = false;
                    Btn_DeleteGroup.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "RefreshControl");
            }
        }

        #endregion

        public void AddGroup()
        {
            try
            {
                if (AddGroupWindow == null || PresentationSource.FromVisual(AddGroupWindow) == null || PresentationSource.FromVisual(AddGroupWindow).IsDisposed)
                {
                    AddGroupWindow = new LCAdminSubWindow(OperationType.AdminAddGroup, AdminMainGrid);
                    AddGroupWindow.OnUpdate += new DefaultEvent(AddGroupWindow_OnUpdate);
                    AddGroupWindow.Height = 550;
                    AddGroupWindow.Width = 555;
                    AddGroupWindow.WindowState = System.Windows.WindowState.Normal;
                    AddGroupWindow.ShowDialog();
                }
                else
                {
                    if (AddGroupWindow.IsVisible) return;
                    if (AdminMainGrid != null && AdminMainGrid.ParentWindow != null)
                    {
                        AddGroupWindow.Left = AdminMainGrid.ParentWindow.Left + (AdminMainGrid.ParentWindow.Width - AddGroupWindow.ActualWidth) / 2;
                        if (AddGroupWindow.Height < AdminMainGrid.ParentWindow.Height)
                        {
                            AddGroupWindow.Top = AdminMainGrid.ParentWindow.Top + (AdminMainGrid.ParentWindow.Height - AddGroupWindow.Height) / 2;
                        }
                        else
                        {
                            AddGroupWindow.Top = AdminMainGrid.ParentWindow.Top - (AddGroupWindow.Height - AdminMainGrid.ParentWindow.Height) / 2;
                        }
                    }
                    AddGroupWindow.Operate = OperationType.AdminAddGroup;
                    AddGroupWindow.WindowState = System.Windows.WindowState.Normal;
                    AddGroupWindow.Init(-1);
                    AddGroupWindow.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "AddGroup");
            }
        }

        public void EditGroup()
        {
            try
            {
                int currentid = GetCurrentId();

                if (currentid > 0)
                {

                    if (AddGroupWindow == null || PresentationSource.FromVisual(AddGroupWindow) == null || PresentationSource.FromVisual(AddGroupWindow).IsDisposed)
                    {
                        AddGroupWindow = new LCAdminSubWindow(OperationType.AdminEditGroup, AdminMainGrid, currentid);
                        AddGroupWindow.OnUpdate += new DefaultEvent(AddGroupWindow_OnUpdate);
                        AddGroupWindow.Height = 550;
                        AddGroupWindow.Width = 555;
                    }
                    else if (AddGroupWindow.IsVisible) return;
                    else
                    {
                        if (AddGroupWindow.Height < AdminMainGrid.ParentWindow.Height)
                        {
                            AddGroupWindow.Left = AdminMainGrid.ParentWindow.Left + (AdminMainGrid.ParentWindow.Width - AddGroupWindow.ActualWidth) / 2;

                            if (AddGroupWindow.Height < AdminMainGrid.ParentWindow.Height)
                            {
                                AddGroupWindow.Top = AdminMainGrid.ParentWindow.Top + (AdminMainGrid.ParentWindow.Height - AddGroupWindow.Height) / 2;
                            }
                            else
                            {
                                AddGroupWindow.Top = AdminMainGrid.ParentWindow.Top - (AddGroupWindow.Height - AdminMainGrid.ParentWindow.Height) / 2;
                            }
                        }

                        AddGroupWindow.Operate = OperationType.AdminEditGroup;
                        AddGroupWindow.Init(currentid);
                    }

                    AddGroupWindow.WindowState = System.Windows.WindowState.Normal;
                    AddGroupWindow.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "EditGroup");
            }
        }

        void AddGroupWindow_OnUpdate(object sender, DefaultEventArgs e)
        {
            AdminMainGrid.ShowAlertBox(AdminMainGrid.GetDynamicString("S_Str_OperationSucceed"), "", AlertType.Info);
        }

        public void DeleteGroup()
        {
            try
            {
                int intcount = 0;
                string selids = GetSelectedRowsId(ref intcount);
                string[] selectedid = selids.Split(new char[] { '|' });

                int currentid = 0;

                //存在要删除的非默认客服开始
                if (selids.Trim() != "" && selectedid != null && selectedid.Length > 0)
                {
                    string selgroupid = "";

                    for (int i = 0; i < selectedid.Length; i++)
                    {
                        currentid = int.Parse(selectedid[i].ToString().Trim());
                        if (currentid > 0)
                        {
                            DataRow currentData = GetDataById(currentid);
                            if (currentData != null && currentData["IsDefault"].ToString().ToLower() == "true")
                            {
                                selgroupid += currentData["GroupId"].ToString().Trim() + ",";
                                continue;
                            }
                        }
                    }

                    if (selgroupid.TrimEnd(new char[] { ',' }) != "")
                    {
                        AdminMainGrid.ShowAlertBox(
                            AdminMainGrid.GetDynamicString("A_NotArrowsDelete"),
                            AdminMainGrid.GetDynamicString("A_SetAndDelete"),
                            AlertType.Warning);
                        return;
                    }

                    if (AdminMainGrid.ShowConfirmBox(AdminMainGrid.ParentWindow,
                        AdminMainGrid.GetDynamicString("A_IsToDelete"),
                        AdminMainGrid.GetDynamicString("A_IsToDelete"),
                        TaskDialogIcon.Question, TaskDialogButton.YesNo) != TaskDialogResult.Yes)
                    {
                        return;
                    }
                    //存在要删除的非默认客服结束

                    //删除指定数据开始
                    for (int i = 0; i < selectedid.Length; i++)
                    {
                        currentid = int.Parse(selectedid[i].ToString().Trim());
                        if (currentid > 0)
                        {
                            DataRow ocurrentData = GetDataById(currentid);
                            if (ocurrentData != null)
                            {
                                AdminMainGrid.LC_DeleteGroup(currentid);
                            }
                        }
                    }
                    //删除指定数据结束
                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "DeleteGroup");
            }
        }

        private ListViewItem GetListViewItem(int index, ListView listView)
        {
            try
            {
                if (listView.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                    return null;

                return listView.ItemContainerGenerator.ContainerFromIndex(index) as ListViewItem;
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "GetListViewItem");
                return null;
            }

        }

        /// <summary>
        /// 获取列表选中项的ID
        /// </summary>
        /// <returns></returns>
        private string GetSelectedRowsId(ref int intCount)
        {
            try
            {
                intCount = 0;
                string selTempId = "";
                foreach (object selItem in LV_Groups.SelectedItems)
                {
                    DataRowView drv = selItem as DataRowView;
                    if (drv != null)
                    {
                        int currentid = 0;
                        if (int.TryParse(drv["GroupId"].ToString(), out currentid))
                        {
                            intCount++;
                            selTempId += currentid + "|";
                        }
                    }
                }

                return selTempId.TrimEnd(new char[] { '|' });

            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "GetSelectedRowsId");
            }

            return "";
        }

        public void SetDefaultGroup()
        {
            try
            {
                int currentid = GetCurrentId();

                if (currentid > 0)
                {
                    DataRow curData = GetDataById(currentid);

                    if (curData != null)
                    {
                        if (curData["IsDefault"].ToString().ToLower() == "true")
                        {
                            AdminMainGrid.ShowAlertBox(AdminMainGrid.GetDynamicString("A_IsGroupDefault"),
                                AdminMainGrid.GetDynamicString("A_Is_GroupOperate"), AlertType.Warning);
                        }
                        else
                        {
                            //调用设置默认坐席组API
                            LCUser.Send(MessageClass.Get_SetDefaultGroupMessage(LCUser.CompanyId, LCUser.AutoUserId, currentid));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "SetDefaultGroup");
            }
        }


        /// <summary>
        /// 获取第一个指定类型的子控件(通过递归方式)(为使用XAML资源记录形式使用)
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="referenceElement"></param>
        /// <returns></returns>
        static T GetFrameworkElementByName<T>(FrameworkElement referenceElement) where T : FrameworkElement
        {
            try
            {
                FrameworkElement child = null;
                for (Int32 i = 0; i < VisualTreeHelper.GetChildrenCount(referenceElement); i++)
                {
                    child = VisualTreeHelper.GetChild(referenceElement, i) as FrameworkElement;
                    if (child != null && child.GetType() == typeof(T))
                    {
                        break;
                    }
                    else if (child != null)
                    {
                        child = (FrameworkElement)GetFrameworkElementByName<T>(child);
                        if (child != null && child.GetType() == typeof(T))
                        {
                            break;
                        }
                    }
                }
                return child as T;
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "GetFrameworkElementByName<T>");
                return default(T);
            }
        }

        static void GetFrameworkElementByName1<T>(FrameworkElement referenceElement, List<FrameworkElement> TemplateList) where T : FrameworkElement
        {
            try
            {
                FrameworkElement child = null;
                for (Int32 i = 0; i < VisualTreeHelper.GetChildrenCount(referenceElement); i++)
                {
                    child = VisualTreeHelper.GetChild(referenceElement, i) as FrameworkElement;
                    if (child != null && child.GetType() == typeof(T))
                    {
                        TemplateList.Add(child);
                        continue;
                    }
                    else if (child != null)
                    {
                        GetFrameworkElementByName1<T>(child, TemplateList);
                    }
                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "GetFrameworkElementByName1<T>");
            }
        }

        private static bool FindBorderAndListViewItem(DependencyObject elementUnderCursor, ListView listVw, out Border border, out ListViewItem lvItem)
        {
            border = null;
            lvItem = null;

            try
            {
                for (DependencyObject element = elementUnderCursor; element != listVw; element = VisualTreeHelper.GetParent(element))
                {
                    if (border == null && element is Border)
                    {
                        border = element as Border;
                        if (border.Name != "bdrIdx")
                        {
                            border = null;
                        }
                    }
                    else if (element is ListViewItem)
                    {
                        lvItem = element as ListViewItem;
                    }
                }
                return (lvItem != null);
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "FindBorderAndListViewItem");
                return false;
            }
        }

        private void List1_Loaded(object sender, RoutedEventArgs e)
        {
            GetGridUIElement();
        }

        private void HandleDoubleClick(Object sender, RoutedEventArgs e)
        {
            try
            {
                Border border;
                ListViewItem lvItem;
                if (FindBorderAndListViewItem(e.OriginalSource as DependencyObject, LV_Groups, out border, out lvItem))
                {
                    ItemContainerGenerator icg = LV_Groups.ItemContainerGenerator;
                    int index = icg.IndexFromContainer(lvItem);
                    if (border != null)
                    {
                        int column = Grid.GetColumn(border);
                    }
                }

                //编辑点击事件
                int currentID = GetCurrentId();
                if (currentID > 0)
                {
                    EditGroup();
                }
            }
            catch (Exception ex) { UserErrorLog.Log(ex, "HandleDoubleClick"); }
        }




        private void Lb_Btn_Add_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void Lb_Btn_Add_MouseLeave(object sender, MouseEventArgs e)
        {
        }
        private void Lb_Btn_Modify_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void Lb_Btn_Modify_MouseLeave(object sender, MouseEventArgs e)
        {
        }
        private void Lb_Btn_Delete_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void Lb_Btn_Delete_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        private void Lb_Btn_SetDefault_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void Lb_Btn_SetDefault_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        private void Lb_Btn_Modify_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            EditGroup();
        }

        private void Lb_Btn_Delete_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            DeleteGroup();
        }

        private void Lb_Btn_SetDefault_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            SetDefaultGroup();
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            EditGroup();
        }


        private void MenuItem_Click_1(object sender, RoutedEventArgs e)
        {
            AddGroup();
        }



        private void Btn_SetDefault_Click(object sender, RoutedEventArgs e)
        {
            SetDefaultGroup();
        }



        private void Btn_ModifyGroup_Click(object sender, RoutedEventArgs e)
        {
            EditGroup();
        }



        private void Btn_DeleteGroup_Click(object sender, RoutedEventArgs e) { DeleteGroup(); }

        private void PART_HeaderGripper_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            foreach (GridViewColumn aa in GV_Groups.Columns)
            {
                if (aa.Width <= 40 && aa.Header.ToString() != "ID")
                {
                    aa.Width = 40;
                }
            }
        }

        private void LV_Groups_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {

        }

        private void MenuItem_Click_2(object sender, RoutedEventArgs e) { SetDefaultGroup(); }

        private void Chk_SetDefault_Checked(object sender, RoutedEventArgs e) { }

        private void Chk_SetDefault_Unchecked(object sender, RoutedEventArgs e) { }

        private void Btn_AddGroup_Click(object sender, RoutedEventArgs e)
        {
            AddGroup();
        }

        private void GroupMenu_Delete_Click(object sender, RoutedEventArgs e)
        {
            DeleteGroup();
        }

        private void LV_Groups_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RefreshControl();
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new ThreadStart(() =>
            {
                int recCount = 0;
                GetSelectedRowsId(ref recCount);

                Btn_ModifyGroup.IsEnabled = (recCount == 1);
            }));

            e.Handled = true;
        }

        private void LV_Groups_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

    }
}
