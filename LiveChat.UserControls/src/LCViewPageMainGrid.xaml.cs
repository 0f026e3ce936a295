/*
 * Shows the visitors who are on the site in a list bound to a DataTable view, with a side
 * navigator that has a domestic section (index 0) and an overseas section (index 1) of region
 * items, each showing a visitor count and headed by an "All" item. The parameterless
 * BindChinaVisitorView updates the display and stay-time columns, applies VisitorFilter, rebinds
 * the list, restores the selection, and then queues the rebuild of the region items on the
 * dispatcher. The overload that takes a province only rewrites VisitorFilter, so the new filter
 * takes effect on the next parameterless bind. Menu and double-click actions get the selected
 * visitor through GetCurrentId and pass the work to serviceMainGrid. RegionItemDict and the two
 * region panels are shared state and must change together.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using LiveChat.CustomControls;
using LiveChat.Entities;

namespace LiveChat.UserControls
{
	/// <summary>
	/// LCViewPageMainGrid.xaml 的交互逻辑
	/// </summary>
	public partial class LCViewPageMainGrid : UserControl
	{
		private static List<FrameworkElement> MyTList = new List<FrameworkElement>();

		/// <summary>
		/// Owning grid that handles location lookups, alerts, chat actions and visitor info. Most
		/// methods use it without a null check, so it must be assigned before RefreshForLanguage or
		/// any menu action runs.
		/// </summary>
		public LCServiceMainGrid_New serviceMainGrid;
		/// <summary>
		/// Region items keyed "CV_" or "OV_" plus ReplaceKey(region name), plus the fixed keys
		/// "AllCV" and "AllOV". It is kept in step with the children of SP_ChinaVisitor and
		/// SP_OverseasVisitor, and BindInitItem reads it to find the All items.
		/// </summary>
		Dictionary<string, LCRegionListItem> RegionItemDict = new Dictionary<string, LCRegionListItem>();
		private bool IsGridBindingChanged;

		/// <summary>
		/// DataTable filter expression used both for Select and for DefaultView.RowFilter. The
		/// default shows domestic visitors who are not offline; BindChinaVisitorView(string)
		/// replaces it.
		/// </summary>
		string VisitorFilter = "VisitorChina=True and VisitorStatus <> '" + VisitorStatus.Offline.ToString() + "'";
		/// <summary>
		/// Merged language dictionary, loaded once by LoadLanguage and reused afterwards.
		/// </summary>
		ResourceDictionary langRd = null;
		int i;

		/// <summary>
		/// Last non-null selection of List_China, kept so it can be selected again after the
		/// DataContext is reset during rebinding.
		/// </summary>
		object List_China_CurItem;
		/// <summary>
		/// Cached result of GetIgnoreVisitorSetting; it is recomputed only while
		/// LCUser.SettingDataChange is set.
		/// </summary>
		bool m_IgnoreVisitorSetting = false;

		/// <summary>
		/// 初始化新访客界面
		/// </summary>
		public LCViewPageMainGrid()
		{
			this.InitializeComponent();
			OutlookBarNavigatorVisitors.IsButtonSplitterVisible = false;
		}

		/// <summary>
		/// 获取Dynamic.xaml里的字符串
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		private string GetDynamicString(string key)
		{
			return LCUserLanguage.GetDynamicString(key);
		}

		/// <summary>
		/// 刷新语言
		/// </summary>
		public void RefreshForLanguage()
		{
			// The dictionary and both panels are cleared together so the category builders create
			// new items, including the All items whose captions come from GetDynamicString in the
			// new language. Category keys are re-resolved before the bind because the bind reads
			// those counts to build the items.
			RegionItemDict.Clear();
			this.SP_ChinaVisitor.Children.Clear();
			this.SP_OverseasVisitor.Children.Clear();

			//刷新分类语言
			RefreshCategoryLanguage();
			//刷新访客位置
			RefreshVisitorLocation();
			//重新绑定界面
			BindChinaVisitorView();
		}

		/// <summary>
		/// 刷新访客位置
		/// </summary>
		private void RefreshVisitorLocation()
		{
			try {
				// For each row, resolves the stored location string to a province and city, writes
				// them into the row, and updates the matching visitor's LocationNew text.
				if (LCUser.ServiceVisitorViewPageTable != null) {
					// 获取访客数据中的所有访客IP
					int count = LCUser.ServiceVisitorViewPageTable.Rows.Count;
					for (int i = 0; i < count; i++) {
						DataRow row = LCUser.ServiceVisitorViewPageTable.Rows[i];
						// 获取并存储访客省市信息
						Location info = serviceMainGrid.GetProvinceCity(row["VisitorLocation"].ToString());
						// A null lookup result leaves the province and city columns unchanged.
						if (info != null) {
							row["VisitorProvince"] = info.Province;
							row["VisitorCity"] = info.City;
						}
						// 修改城市信息
						try {
							TestVisitor visitor = LCUser.FindVisitorById(new Guid(row["VisitorId"].ToString()));
							if (visitor != null) {
								// The city comes first and is left out when it is empty or equals
								// the province. City "A" with province "B" gives "A,B"; city "B"
								// with province "B" gives "B".
								visitor.LocationNew = (!string.IsNullOrEmpty(info.City) && info.City != info.Province ? info.City + "," : "") + (!string.IsNullOrEmpty(info.Province) ? info.Province : "");
							}
						} catch { }
					}
				}
			}
			catch (Exception ex) {
				UserErrorLog.Log(ex, "RefreshVisitorLocation");
			}
		}

		/// <summary>
		/// Rebuilds both count dictionaries with keys re-resolved through GetProvinceCity, so the
		/// region names follow the current language. Keys classified as China are kept only in the
		/// domestic dictionary, and the rest only in the overseas one.
		/// </summary>
		private void RefreshCategoryLanguage()
		{
			try {
				//分离中国访客分类
				if (LCUser.ChinaVisitorCount != null && LCUser.ChinaVisitorCount.Count > 0) {
					Dictionary<string, int> _ChinaVisitorCount = new Dictionary<string, int>();
					foreach (string key in LCUser.ChinaVisitorCount.Keys) {
						Location info = this.serviceMainGrid.GetProvinceCity(key);
						if (info.IsChina) {
							// If two keys resolve to the same province, Add throws. The outer
							// catch then logs it, the old dictionary stays in place, and the
							// overseas pass is skipped.
							_ChinaVisitorCount.Add(info.Province, LCUser.ChinaVisitorCount[key]);
						}
					}
					LCUser.ChinaVisitorCount = _ChinaVisitorCount;
				}

				//分类国外访客分类
				if (LCUser.OverseasVisitorCount != null && LCUser.OverseasVisitorCount.Count > 0) {
					Dictionary<string, int> _OverseasVisitorCount = new Dictionary<string, int>();
					foreach (string key in LCUser.OverseasVisitorCount.Keys) {
						Location info = this.serviceMainGrid.GetProvinceCity(key);
						if (!info.IsChina) {
							_OverseasVisitorCount.Add(info.Province, LCUser.OverseasVisitorCount[key]);
						}
					}
					LCUser.OverseasVisitorCount = _OverseasVisitorCount;
				}
			}
			catch (Exception ex) {
				UserErrorLog.Log(ex, "RefreshCategoryLanguage");
			}
		}

		#region 右键菜单事件
		#region 邀请/发邀请/发起会话/加入黑名单/查看资料

		/// <summary>
		/// 右键 邀请
		/// </summary>
		private void Invite()
		{
			// Refuses the invite when the concurrent-chat limit blocks new chats, and shows a
			// warning instead.
			if (!serviceMainGrid.CheckAllowStartChat()) {
				serviceMainGrid.ShowAlertBox(GetDynamicString("Exception_InviteOverMaxConn"), GetDynamicString("Exception_InviteOverMaxConn_Desc"), AlertType.Warning);
				return;
			}

			Guid vid = GetCurrentId();
			if (vid != Guid.Empty) {
				// An empty text sends the standard invitation rather than a custom one.
				SendCustomInvite(vid, "");
			}
		}

		/// <summary>
		/// 右键 自定义邀请
		/// </summary>
		private void CustomInvite()
		{
			try {
				if (!serviceMainGrid.CheckAllowStartChat()) {
					serviceMainGrid.ShowAlertBox(GetDynamicString("Exception_InviteOverMaxConn"), GetDynamicString("Exception_InviteOverMaxConn_Desc"), AlertType.Warning);
					return;
				}

				Guid vid = GetCurrentId();
				if (vid != Guid.Empty) {
					// The visitor id is kept in a text box inside the popup, and
					// Btn_CustomInvite_Click reads it back when the user sends the invite.
					Pop_CustomInvite.IsOpen = true;
					CustomInvite_VisitorId.Text = vid.ToString();
				}
			}
			catch (Exception ex) {
				serviceMainGrid.ShowAlertBox("LCViewPageMainGrid", "CustomInvite", GetDynamicString("Exception_CustomInvite"), GetDynamicString("Exception_CustomInvite_Desc"), ex, AlertType.Critical);
			}
		}

		/// <summary>
		/// 发送自定义邀请
		/// </summary>
		/// <param name="vid"></param>
		/// <param name="text"></param>
		private void SendCustomInvite(Guid vid, string text)
		{
			try {
				if (vid != Guid.Empty) {
					// Builds the invite message for this company, this agent and this visitor,
					// then sends it over the user's connection.
					string data = Entities.MessageClass.GetSendInviteMessage(LCUser.CompanyId, LCUser.AutoUserId, vid, text);
					LCUser.Send(data);
				}
			}
			catch (Exception ex) {
				serviceMainGrid.ShowAlertBox("LCViewPageMainGrid", "SendCustomInvite", GetDynamicString("Exception_CustomInvite"), GetDynamicString("Exception_CustomInvite_Desc"), ex, AlertType.Critical);
			}
		}

		/// <summary>
		/// 右键 发起会话
		/// </summary>
		private void StartChat()
		{
			try {
				Guid visitorId = GetCurrentId();
				if (visitorId != Guid.Empty) {
					// The chat request is accepted before the view switches to that visitor's
					// chat.
					serviceMainGrid.AcceptChatRequest(visitorId);
					serviceMainGrid.SwitchToVisitorChat(visitorId);
				}
			}
			catch (Exception ex) {
				serviceMainGrid.ShowAlertBox("LCViewPageMainGrid", "StartChat", GetDynamicString("Exception_OpenChat"), GetDynamicString("Exception_OpenChat_Desc"), ex, AlertType.Critical);
			}
		}

		/// <summary>
		/// 转接会话
		/// </summary>
		private void TransferChat()
		{
		}

		/// <summary>
		/// 右键 加入黑名单
		/// </summary>
		private void AddToBlacklist()
		{
			try {
				Guid vid = GetCurrentId();
				if (vid != Guid.Empty) {
					serviceMainGrid.AddToBlackList(vid);
				}
			}
			catch (Exception ex) {
				serviceMainGrid.ShowAlertBox("LCViewPageMainGrid", "AddToBlacklist", GetDynamicString("Exception_AddBlacklist"), GetDynamicString("Exception_AddBlacklist_Desc"), ex, AlertType.Critical);
			}
		}

		/// <summary>
		/// 右键 查看资料
		/// </summary>
		private void ShowInformation()
		{
			try {
				Guid vid = GetCurrentId();
				if (vid != Guid.Empty) {
					TestVisitor visitor = LCUser.FindVisitorById(vid);
					serviceMainGrid.ShowVisitorInfo(0, visitor);
				}
			}
			catch (Exception ex) {
				serviceMainGrid.ShowAlertBox("LCViewPageMainGrid", "ShowInformation", GetDynamicString("Exception_ViewVisitorInfo"), GetDynamicString("Exception_ViewVisitorInfo_Desc"), ex, AlertType.Critical);
			}
		}

		/// <summary>
		/// 获取当前编号
		/// </summary>
		/// <returns></returns>
		private Guid GetCurrentId()
		{
			try {
				// Returns Guid.Empty when nothing is selected, when the selected row has no
				// generated container, or when its VisitorID column is null or cannot be parsed as
				// a Guid.
				int index = this.List_China.SelectedIndex;
				if (index > -1) {
					ListViewItem row = this.List_China.ItemContainerGenerator.ContainerFromIndex(index) as ListViewItem;
					if (row != null) {
						DataRowView rv = row.Content as DataRowView;
						Guid vid = new Guid();
						try {
							if (rv["VisitorID"] != null) {
								vid = new Guid(rv["VisitorID"].ToString());
								return vid;
							}
							return Guid.Empty;
						}
						catch (Exception) {
							return Guid.Empty;
						}
					}
				}
				else {
					return Guid.Empty;
				}
			}
			catch (Exception ex) {
				UserErrorLog.Log(ex, "GetCurrentId()");
			}
			return Guid.Empty;
		}

		#endregion

		#region 刷新语言

		/// <summary>
		/// 刷新语言
		/// </summary>
		public void LoadLanguage()
		{
			try {
				// The load runs only while langRd is null. A failed load leaves it null, so the
				// next call tries again.
				if (langRd == null) {
					//语言处理
					CultureInfo cul = System.Globalization.CultureInfo.CurrentCulture;
					try {
						// The resource path is built from the culture name; for "zh-CN" it is
						// "/LiveChat.CustomControls;component/Langs/zh-CN.xaml". Load failures are
						// swallowed here.
						langRd = Application.LoadComponent(new Uri("/LiveChat.CustomControls;component/Langs/" + cul.Name + ".xaml", UriKind.Relative)) as ResourceDictionary;
					}
					catch { }

					if (langRd != null) {
						// Existing merged dictionaries are removed so only the loaded language
						// dictionary stays merged.
						if (this.Resources.MergedDictionaries.Count > 0) {
							this.Resources.MergedDictionaries.Clear();
						}
						this.Resources.MergedDictionaries.Add(langRd);
					}
				}
			}
			catch (Exception ex) {
				serviceMainGrid.ShowAlertBox("LCViewPageMainGrid", "LoadLanguage", "初始化语言失败！", "初始化语言失败，请重试。", ex, AlertType.Critical);
			}
		}

		#endregion

		#region 访客显示平台

		/// <summary>
		/// 获取屏蔽访客设置
		/// </summary>
		/// <returns></returns>
		private bool GetIgnoreVisitorSetting()
		{
			try {
				// The setting is true when the "Setting" table has a row with Name 'IgnoreVisitor'
				// and Value '1'. The change flag is cleared only when setting data exists, so
				// without data the value is recomputed, and the prompt refreshed, on every call.
				if (LCUser.SettingDataChange) {
					m_IgnoreVisitorSetting = false;
					if (LCUser.SettingData != null && LCUser.SettingData.Tables.Count > 0) {
						DataTable SettingTable = LCUser.SettingData.Tables["Setting"];
						DataRow[] rows = SettingTable.Select("Name='IgnoreVisitor' and Value='1'");
						if (rows != null && rows.Length > 0) {
							m_IgnoreVisitorSetting = true;
						}
						LCUser.SettingDataChange = false;
					}
					RefreshFilterPrompt(m_IgnoreVisitorSetting);
				}
				return m_IgnoreVisitorSetting;
			}
			catch (Exception ex) {
				UserErrorLog.Log(ex, "GetIgnoreVisitorSetting");
				return false;
			}
		}

		/// <summary>
		/// 绑定国内访客
		/// </summary>
		public void BindChinaVisitorView()
		{
			try {
				// When visitors are ignored the bind stops here, and the list keeps the null
				// DataContext that RefreshFilterPrompt set.
				if (GetIgnoreVisitorSetting()) {
					return;
				}

				if (this.List_China.SelectedItem != null) {
					List_China_CurItem = this.List_China.SelectedItem;
				}

				DateTime now = LCUser.curWinSystemDateTime;
				if (LCUser.ServiceVisitorViewPageTable != null) {
					// 获取访客数据中的所有访客IP
					lock (LCUser.ServiceVisitorViewPageTable) {
						// The lock on the table covers the row updates and the rebind together,
						// against any other code that locks the same table.
						DataRow[] rows = LCUser.ServiceVisitorViewPageTable.Select(VisitorFilter);
						int count = rows.Length;
						for (int i = 0; i < count; i++) {
							DataRow row = rows[i];
							// Rows whose VisitorID is not a Guid, or that fail to update, are
							// skipped silently.
							try {
								// 获取并存储访客IP
								Guid vid = (Guid) row["VisitorID"];
								TestVisitor visitor = LCUser.FindVisitorById(vid);
								if (visitor != null) {
									// Display text is the IP alone, or "IP(Name)" when the visitor
									// has a name.
									string displayText = string.IsNullOrEmpty(visitor.VisitorName) ? visitor.IP : visitor.IP + "(" + visitor.VisitorName + ")";
									row["VisitorDisp"] = displayText;
									if (visitor.Status != VisitorStatus.Offline) {
										TimeSpan interval = LCUser.curWinSystemDateTime - visitor.CreateTime;
										// Hours are total hours and do not wrap at 24, so an
										// interval of 26h 5m 9s shows as "26:05:09". A zero or
										// negative interval shows "00:00:00".
										string staytime = interval.Ticks > 0 ? ((long)interval.TotalHours).ToString("00") + ":" + interval.Minutes.ToString("00") + ":" + interval.Seconds.ToString("00") : "00:00:00";
										row["VisitorStayTime"] = staytime;
									}
								}
							} catch { }
						}

						// The DataContext is cleared before it is set again so the binding
						// refreshes even though the same DefaultView object is assigned.
						LCUser.ServiceVisitorViewPageTable.DefaultView.RowFilter = VisitorFilter;
						//绑定国内访客
						this.List_China.DataContext = null;
						this.List_China.DataContext = LCUser.ServiceVisitorViewPageTable.DefaultView;
					}

					// Selects the remembered item again, because the rebind drops the current
					// selection.
					if (List_China_CurItem != null) {
						this.List_China.SelectedItem = List_China_CurItem;
					}

					//显示访客分类
					DisplayVisitorCategory();
				}
			}
			catch (Exception e) {
				UserErrorLog.Log(e, "BindChinaVisitorView()");
			}
		}

		/// <summary>
		/// 绑定国内访客
		/// </summary>
		public void BindChinaVisitorView(string province)
		{
			try {
				if (LCUser.ServiceVisitorViewPageTable != null) {
					// Passing -1 as the status clears the visitor-specific menu state;
					// ShowInformation is disabled because the status is negative.
					RefreshMenu(0, -1);
					// Single quotes are doubled so the name is a valid filter literal; "a'b"
					// becomes "a''b".
					string filterProvince = province == null ? null : province.Replace("'", "''");
					// Section 0 builds a domestic filter and any other section an overseas filter.
					// The localized "All" caption drops the province condition. The list is not
					// rebound here.
					if (this.OutlookBarNavigatorVisitors.SelectedSectionIndex == 0) {
						if (province != GetDynamicString("M_All")) {
							VisitorFilter = "VisitorProvince='" + filterProvince + "' and VisitorChina=True and VisitorStatus <> '" + VisitorStatus.Offline.ToString() + "'";
						} else {
							VisitorFilter = "VisitorChina=True and VisitorStatus <> '" + VisitorStatus.Offline.ToString() + "'";
						}
					}
					else {
						if (province != GetDynamicString("M_All")) {
							VisitorFilter = "VisitorProvince='" + filterProvince + "' and VisitorChina=False and VisitorStatus <> '" + VisitorStatus.Offline.ToString() + "'";
						} else {
							VisitorFilter = "VisitorChina=False and VisitorStatus <> '" + VisitorStatus.Offline.ToString() + "'";
						}
					}
				}
			}
			catch (Exception e) {
				serviceMainGrid.ShowAlertBox("LCViewPageMainGrid", "BindChinaVisitorView(string province)", "显示访客列表失败！", "显示访客列表失败，请重试。", e, AlertType.Critical);
			}
		}

		/// <summary>
		/// 刷新界面
		/// </summary>
		public void RefreshCOntrol()
		{
			// Gives every region item in the visible section the unselected look (narrow marker,
			// gradient background, normal weight). BindInitItem then makes the All item bold.
			try {
				if (this.OutlookBarNavigatorVisitors.SelectedSectionIndex == 0) {
					foreach (UIElement child in this.SP_ChinaVisitor.Children) {
						if (child.GetType() == typeof(LCRegionListItem)) {
							(child as LCRegionListItem).bg_currentitem.Width = 24;
							(child as LCRegionListItem).bd_nocurrent.Background = GetLinearBg();
							(child as LCRegionListItem).Tb_Title.FontWeight = FontWeights.Normal;
						}
					}
				} 
				else {
					foreach (UIElement child in this.SP_OverseasVisitor.Children) {
						if (child.GetType() == typeof(LCRegionListItem)) {
							(child as LCRegionListItem).bg_currentitem.Width = 24;
							(child as LCRegionListItem).bd_nocurrent.Background = GetLinearBg();
							(child as LCRegionListItem).Tb_Title.FontWeight = FontWeights.Normal;
						}
					}
				}
			}
			catch (Exception e) {
				serviceMainGrid.ShowAlertBox("LCViewPageMainGrid", "RefreshCOntrol", "显示访客列表失败！", "显示访客列表失败，请重试。", e, AlertType.Critical);
			}
		}

		/// <summary>
		/// 背景色
		/// </summary>
		/// <returns></returns>
		public LinearGradientBrush GetLinearBg()
		{
			// Builds a new brush on each call, running from grey at offset 0 to white at 0.85.
			GradientStopCollection gsc = new GradientStopCollection();
			GradientStop gs1 = new GradientStop(Color.FromRgb(219, 219, 219), 0.0);
			GradientStop gs2 = new GradientStop(Color.FromRgb(255, 255, 255), 0.85);
			Point startPoint = new Point(1.007, 0.99);
			Point endPoint = new Point(0, 0.02);
			gsc.Add(gs1); gsc.Add(gs2);
			// The constructor takes the start point first, so the gradient runs from (0, 0.02) to
			// (1.007, 0.99) despite the variable names.
			return new LinearGradientBrush(gsc, endPoint, startPoint);
		}

		#region 寻找指定类型的子元素

		/// <summary>
		/// 获取指定类型的子元素
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="referenceElement"></param>
		/// <returns></returns>
		private static T GetFrameworkElementByName<T>(FrameworkElement referenceElement) where T : FrameworkElement
		{
			// Depth-first search for the first descendant whose exact type is T; subclasses do not
			// match. Returns null when there is none.
			FrameworkElement child = null;
			for (int i = 0; i < VisualTreeHelper.GetChildrenCount(referenceElement);  i++) {
				child = VisualTreeHelper.GetChild(referenceElement, i) as FrameworkElement;
				if (child != null && child.GetType() == typeof(T)) {
					break;
				}
				else if (child != null) {
					child = GetFrameworkElementByName<T>(child);
					if (child != null && child.GetType() == typeof(T)) {
						break;
					}
				}
			}
			return child as T;
		}

		/// <summary>
		/// 获取所有指定类型的子元素
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="referenceElement"></param>
		/// <returns></returns>
		private static void GetFrameworkElementByName1<T>(FrameworkElement referenceElement, List<FrameworkElement> TemplateList) where T : FrameworkElement
		{
			// Adds every descendant of exact type T to TemplateList. It does not search inside an
			// element once that element matches.
			FrameworkElement child = null;
			for (int i = 0; i < VisualTreeHelper.GetChildrenCount(referenceElement); i++) {
				child = VisualTreeHelper.GetChild(referenceElement, i) as FrameworkElement;
				if (child != null && child.GetType() == typeof(T)) {
					TemplateList.Add(child);
				} else if (child != null) {
					GetFrameworkElementByName1<T>(child, TemplateList);
				}
			}
		}

		#endregion

		private static bool FindBorderAndListViewItem(DependencyObject elementUnderCursor, ListView listVw, out Border border, out ListViewItem lvItem)
		{
			border = null;
			lvItem = null;

			// Walks up the visual parents from the element under the cursor and stops at listVw,
			// so the element must lie inside that list. Only a Border named "bdrIdx" is kept, and
			// the last ListViewItem met on the way up is returned.
			for (DependencyObject parent = elementUnderCursor; parent != listVw; parent = VisualTreeHelper.GetParent(parent)) {
				if (border == null && parent is Border) {
					border = parent as Border;
					if (border.Name != "bdrIdx") {
						border = null;
					}
				}
				else if (parent is ListViewItem) {
					lvItem = parent as ListViewItem;
				}
			}
			return lvItem != null;
		}

		#endregion

		#region Visitor Event
		/// <summary>
		/// 选项卡切换事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OutlookBarNavigatorVisitors_SelectedSectionChanged(object sender, RoutedPropertyChangedEventArgs<OutlookSection> e)
		{
			// A section switch resets the filter and highlight to that section's All item. Marking
			// the event handled stops it from reaching outer handlers.
			BindInitItem();
			e.Handled = true;
		}

		/// <summary>
		/// 绑定国内访客列表
		/// </summary>
		private void BindInitItem()
		{
			try {
				// Disables visitor-specific menu items, sets the filter to All for the current
				// section, and clears the region highlights, in that order.
				RefreshMenu(0, -1);
				BindChinaVisitorView(GetDynamicString("M_All"));
				RefreshCOntrol();

				if (this.OutlookBarNavigatorVisitors.SelectedSectionIndex == 0) {
					LCRegionListItem AllCV = null;
					// The All items may not exist yet, because the category builders run later at
					// ContextIdle priority.
					if (RegionItemDict.ContainsKey("AllCV")) {
						AllCV = RegionItemDict["AllCV"];
					}
					if (AllCV != null) {
						AllCV.Tb_Title.FontWeight = FontWeights.Bold;
						AllCV.Select();
					}
				} else {
					LCRegionListItem AllOV = null;
					if (RegionItemDict.ContainsKey("AllOV")) {
						AllOV = RegionItemDict["AllOV"];
					}
					if (AllOV != null) {
						AllOV.Tb_Title.FontWeight = FontWeights.Bold;
						AllOV.Select();
					}
				}
			}
			catch (Exception ex) {
				this.serviceMainGrid.ShowAlertBox("LCViewPageMainGrid", "tabControl1_SelectionChanged", GetDynamicString("Error_InitControl"), GetDynamicString("Error_InitControl_Desc"), ex, AlertType.Critical);
			}
		}

		/// <summary>
		/// 收缩访客导航栏宽度
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OutlookBarNavigatorVisitors_Collapsed(object sender, RoutedEventArgs e)
		{
			// Collapsed navigator width; Expanded sets it back to 170.
			this.LeftColumn.Width = new GridLength(40);
		}

		/// <summary>
		/// 扩展访客导航栏宽度
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OutlookBarNavigatorVisitors_Expanded(object sender, RoutedEventArgs e)
		{
			this.LeftColumn.Width = new GridLength(170);
		}

		/// <summary>
		/// 显示切换事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void tabControl1_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{

		}
		#endregion

		#region 大菜单栏的"邀请","发送邀请","发起会话","加入黑名单","查看资料"
		/// <summary>
		/// Toolbar buttons call the same actions as the context menu.
		/// </summary>
		private void VMenu_Invite_Click(object sender, RoutedEventArgs e)
		{
			Invite();
		}

		private void VMenu_CustomInvite_Click(object sender, RoutedEventArgs e)
		{
			CustomInvite();
		}

		private void VMenu_StartChat_Click(object sender, RoutedEventArgs e)
		{
			StartChat();
		}

		private void VMenu_TransferChat_Click(object sender, RoutedEventArgs e)
		{
			TransferChat();
		}

		private void VMenu_AddToBlacklist_Click(object sender, RoutedEventArgs e)
		{
			AddToBlacklist();
		}

		private void VMenu_ShowInformation_Click(object sender, RoutedEventArgs e)
		{
			ShowInformation();
		}

		#endregion
		#endregion

		#region Category

		/// <summary>
		/// 显示访客分类
		/// </summary>
		private void DisplayVisitorCategory()
		{
			// Both builders only queue work at ContextIdle, so the panels update after the current
			// binding work has finished.
			Category_China();
			Category_Overseas();
		}

		/// <summary>
		/// 替换Key
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		private string ReplaceKey(string key)
		{
			// Removes spaces, apostrophes, dots and parentheses so the region name can be used in
			// an element Name; "St. John's (X)" becomes "StJohnsX". Other characters are kept, and
			// names that reduce to the same key share one dictionary entry.
			return key.Replace(" ", "").Replace("'", "").Replace(".", "").Replace("(", "").Replace(")", "");
		}

		/// <summary>
		/// 国外RadioButton
		/// </summary>
		private void Category_Overseas()
		{
			// Runs on the dispatcher at ContextIdle. For each overseas region it updates or
			// creates an item when the count is positive and removes the item when the count is
			// zero, adding every count into the All total. Only keys still in the dictionary are
			// visited, so an item is removed only when its key remains with a count of zero.
			this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, (ThreadStart)delegate()
			{
				try {
					int _AllCount = 0;
					if (LCUser.OverseasVisitorCount != null && LCUser.OverseasVisitorCount.Count > 0) {
						foreach (string key in LCUser.OverseasVisitorCount.Keys) {
							string _Key = ReplaceKey(key);

							int _count = LCUser.OverseasVisitorCount[key];

							_AllCount += _count;

							string typename = "OV_" + _Key;
							LCRegionListItem item = null;
							//add OV regionlist
							if (_count > 0) {
								// An existing item keeps its place in the panel; only its count
								// changes and Init runs again.
								if (RegionItemDict.ContainsKey(typename)) {
									object obj = RegionItemDict[typename];
									if (obj.GetType() == typeof(LCRegionListItem)) {
										item = obj as LCRegionListItem;
										item.CategoryCount = _count;
										item.Init();
									}
								} else {
									item = new LCRegionListItem(this);
									item.Name = typename;
									item.CategoryName = key;
									item.CategoryCount = LCUser.OverseasVisitorCount[key];
									item.Init();
									// New region items are appended after the existing children.
									SP_OverseasVisitor.Children.Add(item);
									SP_OverseasVisitor.UpdateLayout();

									if (!RegionItemDict.ContainsKey(typename)) {
										RegionItemDict.Add(typename, item);
									}
								}
							} else {
								if (RegionItemDict.ContainsKey(typename)) {
									object obj = RegionItemDict[typename];
									if (obj.GetType() == typeof(LCRegionListItem)) {
										item = obj as LCRegionListItem;
										SP_OverseasVisitor.Children.Remove(item);
										SP_OverseasVisitor.UpdateLayout();
										RegionItemDict.Remove(typename);
									}
								}
							}
						}
					}

					//add allOV
					string AllOV = "AllOV";
					// The All item shows the sum of all overseas counts; for counts 3, 0 and 2 it
					// shows 5.
					LCRegionListItem item1 = null;
					if (RegionItemDict.ContainsKey(AllOV)) {
						object obj = RegionItemDict[AllOV];
						if (obj.GetType() == typeof(LCRegionListItem)) {
							item1 = obj as LCRegionListItem;
							item1.CategoryCount = _AllCount;
							item1.Init();
						}
					} else {
						item1 = new LCRegionListItem(this);
						item1.Name = AllOV;
						item1.CategoryName = GetDynamicString("M_All");
						item1.CategoryCount = _AllCount;
						// The new All item starts selected. Unlike the domestic All item, it is
						// not made bold here; BindInitItem does that when it finds the item.
						item1.Select();
						item1.Init();
						// Inserting at index 0 keeps All first, even though region items were
						// appended earlier in the same pass.
						SP_OverseasVisitor.Children.Insert(0, item1);
						SP_OverseasVisitor.UpdateLayout();
						if (!RegionItemDict.ContainsKey(AllOV)) {
							RegionItemDict.Add(AllOV, item1);
						}
					}
				}
				catch (Exception ex) {
					serviceMainGrid.ShowAlertBox("LCViewPageMainGrid", "Category_Overseas", "系统发生错误！", "系统发生错误，请重试。", ex, AlertType.Critical);
				}
			});
		}

		/// <summary>
		/// 国内RadioButton
		/// </summary>
		private void Category_China()
		{
			// Same steps as Category_Overseas, using the "CV_" prefix, ChinaVisitorCount and
			// SP_ChinaVisitor, and the new All item is made bold as soon as it is created.
			this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, (ThreadStart)delegate()
			{
				try {
					int _AllCount = 0;
					if (LCUser.ChinaVisitorCount != null && LCUser.ChinaVisitorCount.Count > 0) {
						foreach (string key in LCUser.ChinaVisitorCount.Keys) {
							string _Key = ReplaceKey(key);

							int _count = LCUser.ChinaVisitorCount[key];
							
							_AllCount += _count;

							string typename = "CV_" + _Key;
							LCRegionListItem item = null;
							//add CV regionlist
							if (_count > 0) {
								if (RegionItemDict.ContainsKey(typename)) {
									object obj = RegionItemDict[typename];
									if (obj.GetType() == typeof(LCRegionListItem)) {
										item = obj as LCRegionListItem;
										item.CategoryCount = _count;
										item.Init();
									}
								} else {
									item = new LCRegionListItem(this);
									item.Name = typename;
									item.CategoryName = key;
									item.CategoryCount = LCUser.ChinaVisitorCount[key];
									item.Init();
									SP_ChinaVisitor.Children.Add(item);
									SP_ChinaVisitor.UpdateLayout();

									if (!RegionItemDict.ContainsKey(typename)) {
										RegionItemDict.Add(typename, item);
									}
								}
							} else {
								if (RegionItemDict.ContainsKey(typename)) {
									object obj = RegionItemDict[typename];
									if (obj.GetType() == typeof(LCRegionListItem)) {
										item = obj as LCRegionListItem;
										SP_ChinaVisitor.Children.Remove(item);
										SP_ChinaVisitor.UpdateLayout();
										RegionItemDict.Remove(typename);
									}
								}
							}
						}
					}

					//add allCV
					string AllCV = "AllCV";
					LCRegionListItem item1 = null;
					if (RegionItemDict.ContainsKey(AllCV)) {
						object obj = RegionItemDict[AllCV];
						if (obj.GetType() == typeof(LCRegionListItem)) {
							item1 = obj as LCRegionListItem;
							item1.CategoryCount = _AllCount;
							item1.Init();
						}
					} else {
						item1 = new LCRegionListItem(this);
						item1.Name = AllCV;
						item1.CategoryName = GetDynamicString("M_All");
						item1.CategoryCount = _AllCount;
						item1.Select();
						item1.Init();
						item1.Tb_Title.FontWeight = FontWeights.Bold;
						SP_ChinaVisitor.Children.Insert(0, item1);
						SP_ChinaVisitor.UpdateLayout();
						if (!RegionItemDict.ContainsKey(AllCV)) {
							RegionItemDict.Add(AllCV, item1);
						}
					}
				}
				catch (Exception ex) {
					serviceMainGrid.ShowAlertBox("LCViewPageMainGrid", "Category_China", "系统发生错误！", "系统发生错误，请重试。", ex, AlertType.Critical);
				}
			});
		}
		#endregion

		#region 右键大菜单弹出事件

		/// <summary>
		/// Reads the selected row's status and id, finds the agent serving that visitor, and
		/// enables the menu items to match. A null visitor counts as unowned (service id 0).
		/// </summary>
		private void List_China_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (this.List_China.SelectedItem != null) {
				DataRowView rv = this.List_China.SelectedItem as DataRowView;
				if (rv != null) {
					try {
						int s = Convert.ToInt32(rv["VisitorStatus"]);
						Guid vid = new Guid(rv["VisitorId"].ToString());

						TestVisitor vi = LCUser.VisitorDict_All[vid];
						RefreshMenu((vi == null) ? 0 : vi.ServiceUserId, s);
					}
					catch (Exception ex) {
						UserErrorLog.Log(ex, "List_China_MouseRightButtonUp");
					}
				}
			}
		}

		/// <summary>
		/// Runs at ContextIdle using the captured arguments. Invite and custom invite need an
		/// online agent and a visitor who is viewing a page or already invited. Start chat needs
		/// the visitor to be waiting or chatting with this agent. Blacklist needs a selected row
		/// and a visitor who is unowned or served by this agent and not offline. Show information
		/// needs any non-negative status.
		/// </summary>
		private void RefreshMenu(int serviceid, int sid)
		{
			this.Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, (ThreadStart)delegate()
			{
				try {
					if (this.VMenu_Invite != null) {
						this.VMenu_Invite.IsEnabled = LCUser.Status == UserStastus.OnLine && (sid == VisitorStatus.ViewPage || sid == VisitorStatus.Invited);
					}

					if (this.VMenu_CustomInvite != null) {
						this.VMenu_CustomInvite.IsEnabled = LCUser.Status == UserStastus.OnLine && (sid == VisitorStatus.ViewPage || sid == VisitorStatus.Invited);
					}

					if (this.VMenu_StartChat != null) {
						this.VMenu_StartChat.IsEnabled = LCUser.Status == UserStastus.OnLine && (serviceid == LCUser.AutoUserId && (sid == VisitorStatus.WaitChat || sid == VisitorStatus.Chating));
					}

					if (this.VMenu_AddToBlacklist != null) {
						this.VMenu_AddToBlacklist.IsEnabled = LCUser.Status == UserStastus.OnLine && (this.List_China != null && this.List_China.SelectedIndex > -1 && ((serviceid == 0 || serviceid == LCUser.AutoUserId) && sid != VisitorStatus.Offline));
					}

					if (this.VMenu_ShowInformation != null) {
						this.VMenu_ShowInformation.IsEnabled = (sid >= 0);
					}
				} catch (Exception ex) {
					UserErrorLog.Log(ex, string.Format("RefreshMenu {0}", sid));
				}
			});
		}

		#endregion Regin 右键大菜单弹出事件

		#region 自定义邀请 事件
		/// <summary>
		/// 发送邀请
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Btn_CustomInvite_Click(object sender, RoutedEventArgs e)
		{
			// An empty id means the popup was not opened through CustomInvite or a double click.
			if (CustomInvite_VisitorId.Text == "") {
				serviceMainGrid.ShowAlertBox("获取访客编号失败！", "获取访客编号失败，请重试。", AlertType.Error);
			}
			else {
				// The text must not be blank and must pass CheckStrTooLong with a limit of 100. On
				// failure the method returns early, so the popup stays open for the user to edit
				// the text.
				if (CustomInvite_Text.Text.Trim() == "" || CommonClass.CheckStrTooLong(CustomInvite_Text.Text.Trim(), 100)) {
					serviceMainGrid.ShowAlertBox(GetDynamicString("Exception_CustomInviteText"), GetDynamicString("Exception_CustomInviteText_Desc"), AlertType.Error);
					return;
				}

				try {
					Guid visitorId = new Guid(CustomInvite_VisitorId.Text);
					SendCustomInvite(visitorId, CustomInvite_Text.Text.Trim());
				}
				catch (Exception) {
					serviceMainGrid.ShowAlertBox("获取访客编号失败！", "获取访客编号失败，请重试。", AlertType.Error);
				}
			}

			// The popup closes after a send attempt and after an id error.
			Pop_CustomInvite.IsOpen = false;
		}

		/// <summary>
		/// 取消邀请
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Btn_Cancel_Click(object sender, RoutedEventArgs e)
		{
			Pop_CustomInvite.IsOpen = false;
		}
		#endregion

		/// <summary>
		/// 双击选择ListView的Item后自动切换区域区域
		/// </summary>
		/// <param name="visitorid"></param>
		public void SelectVisitor(Guid visitorid)
		{
			// 找到访客所在区域
			if (LCUser.ServiceVisitorViewPageTable != null) {
				// Finds the visitor's row by id, switches to the domestic or overseas section
				// according to VisitorChina, and asks the region item for that province to select
				// the visitor.
				DataRow[] rows = LCUser.ServiceVisitorViewPageTable.Select("VisitorId='" + visitorid.ToString() + "'");
				if (rows != null && rows.Length > 0) {
					try {
						bool isChina = Convert.ToBoolean(rows[0]["VisitorChina"]);
						string province = rows[0]["VisitorProvince"].ToString();
						string city = rows[0]["VisitorCity"].ToString();

						this.OutlookBarNavigatorVisitors.SelectedSectionIndex = isChina ? 0 : 1;
						StackPanel _stackPanel = isChina ? this.SP_ChinaVisitor : this.SP_OverseasVisitor;
						foreach (UIElement child in _stackPanel.Children) {
							// Matches on the region's displayed CategoryName against the stored
							// province and stops at the first match; nothing is selected when no
							// item matches.
							if (child.GetType() == typeof(LCRegionListItem) && ((LCRegionListItem)child).CategoryName == province) {
								((LCRegionListItem)child).Select(visitorid);
								break;
							}
						}
					}
					catch (Exception e) {
						serviceMainGrid.ShowAlertBox("LCViewPageMainGrid", "SelectVisitor", "系统发生错误！", "系统发生错误，请重试。", e, AlertType.Critical);
					}
				} else {
					serviceMainGrid.ShowAlertBox("没有找到指定的访客！", "没有找到指定的访客，请重新选择。", AlertType.Error);
					return;
				}
			} else {
				serviceMainGrid.ShowAlertBox("没有找到指定的访客！", "没有找到指定的访客，请重新选择。", AlertType.Error);
				return;
			}
		}

		/// <summary>
		/// ListView双击事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void HandleDoubleClick(object sender, RoutedEventArgs e)
		{
			Guid visitorId = GetCurrentId();
			if (visitorId != Guid.Empty) {
				TestVisitor visitor = LCUser.FindVisitorById(visitorId);
				if (visitor != null) {
					// A visitor viewing a page gets the standard invitation at once. An invited
					// visitor gets the custom-invite popup. A chat served by this agent is opened.
					// Every other status shows the visitor's info.
					if (visitor.Status == VisitorStatus.ViewPage) {
						//发送邀请
						SendCustomInvite(visitorId, "");
					}
					else if (visitor.Status == VisitorStatus.Invited) {
						//邀请处理中
						Pop_CustomInvite.IsOpen = true;
						CustomInvite_VisitorId.Text = visitorId.ToString();
					}
					else if (visitor.Status == VisitorStatus.Chating) {
						if (visitor.ServiceUserId == LCUser.AutoUserId) {
							StartChat();
						} else {
							this.serviceMainGrid.ShowVisitorInfo(0, visitor);
						}
					}
					else if (visitor.Status == VisitorStatus.Waiting) {
						this.serviceMainGrid.ShowVisitorInfo(0, visitor);
					}
					else {
						this.serviceMainGrid.ShowVisitorInfo(0, visitor);
					}
				}
			}
			e.Handled = true;
		}

		private void List_China_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Marking the event handled stops list selection changes from reaching parent
			// selectors.
			e.Handled = true;
		}

		/// <summary>
		/// When visitors are ignored, the list is emptied by clearing its DataContext and the
		/// prompt is shown. Otherwise the prompt is hidden (its layout space is kept), and the list
		/// fills again on the next BindChinaVisitorView.
		/// </summary>
		private void RefreshFilterPrompt(bool isignore)
		{
			if (isignore) {
				this.List_China.DataContext = null;
			}
			this.FilterPrompt.Visibility = isignore ? Visibility.Visible : Visibility.Hidden;
		}

		private void PART_HeaderGripper_DragCompleted(object sender, DragCompletedEventArgs e)
		{
		}
	}
}
