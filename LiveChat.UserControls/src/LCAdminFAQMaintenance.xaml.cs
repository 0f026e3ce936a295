using System;
using System.Data;
using System.Data.SqlClient;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using LiveChat.CustomControls;
using LiveChat.Entities;
namespace LiveChat.UserControls
{
	/// <summary>
	/// LCAdminFAQMaintenance.xaml 的交互逻辑
	/// </summary>
	public partial class LCAdminFAQMaintenance : UserControl
	{
		private DataSet KnowledgeData;
		private LCAdminMainGrid adminMainGrid;
		public LCAdminSubWindow ParentWindow;

		public LCAdminFAQMaintenance(LCAdminSubWindow parentwindow, LCAdminMainGrid adminMG)
		{
			InitLanguage();
			InitializeComponent();
			ParentWindow = parentwindow;
			adminMainGrid = adminMG;
			Init();
		}

		public void Init()
		{
			InitLanguage();
			InitTreeView();
		}

		private void InitTreeView()
		{
			try
			{
				if (adminMainGrid.LC_GetKnowledgeTree())
				{
					SetInitValue();
				}
				else
				{
					adminMainGrid.ShowAlertBox(ParentWindow, adminMainGrid.GetDynamicString("A_GetDirFail"),
											   adminMainGrid.GetDynamicString("A_GetDirFail"), AlertType.Error);
				}
			}
			catch (Exception ex)
			{
				UserErrorLog.Log(ex, "InitTreeView");
			}
		}

		private void SetInitValue()
		{
			try
			{
				Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, (ThreadStart)(() =>
				{
					KnowledgeData = adminMainGrid.LC_GetKnowledgeData(LCUser.CompanyId, LCUser.AutoUserId,-1, true,
						DateTime.MinValue, DateTime.MaxValue, "", "",0,0);
					TV_Faq.Items.Clear();
					TV_Knowledge.Items.Clear();
					TV_Faq.Visibility = Visibility.Visible;
					TV_Knowledge.Visibility = Visibility.Visible;

					BindTree(true, TV_Faq, 0);
					BindTree(false, TV_Knowledge, 0);
				}));
			}
			catch (System.Exception ex)
			{
				UserErrorLog.Log(ex, "SetInitValue");
			}
		}

		//绑定判断是哪个TreeView
		private void BindTree(bool isFAQ, TreeViewItem collection, int parentid)
		{
			try
			{
				if (LCUser.KnowledgeDirectoryList == null || LCUser.KnowledgeDirectoryList.Tables.Count == 0 ||
					LCUser.KnowledgeDirectoryList.Tables[0].Rows.Count == 0)
				{
					if (parentid > 0)
					{
						collection.Items.Clear();
					}
					return;
				}
				DataRow[] drs;
				if (parentid == 0)
				{
					drs = LCUser.KnowledgeDirectoryList.Tables[0].Select("ParentId is null", "DirectoryName asc");
				}
				else
				{
					drs = LCUser.KnowledgeDirectoryList.Tables[0].Select("ParentId ='" + parentid + "'",
																		 "DirectoryName asc");
				}
				foreach (var dataRow in drs)
				{
					var childNode = new TreeViewItem
						{
							Name = "DIR_" + dataRow["DirectoryId"],
							Header = LCUser.GetLanguageStringForRead(dataRow["DirectoryName"].ToString()),
							Tag = dataRow["DirectoryId"].ToString(),
							ToolTip = LCUser.GetLanguageStringForRead(dataRow["DirectoryName"].ToString()),
							HeaderTemplate = FindResource("DataTemplate_Dir") as DataTemplate,
						};
					BindTree(isFAQ, childNode, Convert.ToInt32(dataRow["DirectoryId"]));
					childNode.IsExpanded = true;
					collection.Items.Add(childNode);
				}
				if (KnowledgeData != null && KnowledgeData.Tables.Count > 0 && KnowledgeData.Tables[0].Rows.Count > 0)
				{
					var rows =
						KnowledgeData.Tables[0].Select("DirectoryId='" + parentid + "' and IsPrivate='" + (!isFAQ) +
													   "'",
													   "[Title] asc");
					foreach (var dataRow in rows)
					{
						var childNode = new TreeViewItem
											{
												Name = "ITEM_" + dataRow["KnowledgeId"],
												Header = LCUser.GetLanguageStringForRead(dataRow["Title"].ToString().Trim()),
												Tag = dataRow["KnowledgeId"].ToString()
											};
						var text = new TextBlock
							{
								FontFamily = new FontFamily("微软雅黑"),
								MaxWidth = 400,
								MaxHeight = 400,
								TextWrapping = TextWrapping.Wrap,
								Text = LCUser.GetLanguageStringForRead(dataRow["Content"].ToString().Trim())
							};
						childNode.ToolTip = text;
						childNode.HeaderTemplate = FindResource("DataTemplate_Item") as DataTemplate;
						collection.Items.Add(childNode);
					}
				}
				if (collection.HasItems)
				{
					var isItemVisible = false;
					foreach (TreeViewItem treeViewItem in collection.Items)
					{
						if (treeViewItem.Visibility != Visibility.Collapsed)
						{
							isItemVisible = true;
							break;
						}
					}
					if (!isItemVisible)
					{
						collection.Visibility = Visibility.Collapsed;
					}
				}
				else
				{
					collection.Visibility = Visibility.Collapsed;
				}
			}
			catch (System.Exception ex)
			{
				UserErrorLog.Log(ex, "BindTree");
			}
		}

		private void Cancel()
		{
			adminMainGrid.KnowledgeBase.Refresh();
			ParentWindow.Close();
		}

		private void Btn_CancelInternal_Click(object sender, RoutedEventArgs e)
		{
			Cancel();
		}

		private void Btn_SetInternal_Click(object sender, RoutedEventArgs e)
		{
			MoveKnowledges(TV_Faq, true, TV_Knowledge);
		}

		private void MoveKnowledges(TreeViewItem TV_Move, bool blnMove, TreeViewItem TV_MoveTo)
		{
			try
			{
				string AllItem = "";
				string str = "";
				if (TV_Move != null && TV_Move.Items.Count > 0)
				{
					for (int i = 0; i < TV_Move.Items.Count; i++)
					{
						if (TV_Move.Items[i] is TreeViewItem treeViewitem)
						{
							if (treeViewitem.Name.StartsWith("DIR_"))
							{
								str = GetTreeViewItem(i, treeViewitem);
								if (str.Trim('|') != "")
								{
									AllItem += str;
								}
							}
							else
							{
								var leafcheck = GetFrameworkElementByName<CheckBox>(treeViewitem);
								if (leafcheck != null)
								{
									if ((bool)leafcheck.IsChecked && treeViewitem.Tag.ToString() != "")
									{
										AllItem = AllItem + treeViewitem.Tag + "|";
									}
								}
							}
						}
					}
				}
				if (AllItem.Trim('|') != "")
				{
					//确认修改
					if (
                        adminMainGrid.ShowConfirmBox(ParentWindow, GetDynamicString("A_FAQMaintenance_Confirm"), GetDynamicString("A_FAQMaintenance_Confirm"), 
                        TaskDialogIcon.Warning, TaskDialogButton.OKCancel) !=TaskDialogResult.OK)
					{
						return;
					}
					AllItem = AllItem.TrimEnd('|');
					var arrItem = AllItem.Split('|');
					var errorstr = "";
					if (arrItem != null && arrItem.Length > 0)
					{
						for (int i = 0; i < arrItem.Length; i++)
						{
							var errorItem = "";
							if (arrItem[i].ToString().Trim() != "")
							{
								if (!adminMainGrid.LC_UpdateKnowledge(int.Parse(arrItem[i].ToString().Trim()), blnMove, out errorItem))
								{
									errorstr = errorstr + arrItem[i].ToString().Trim() + ",";
								}
							}
						}
					}
					//刷新树
					TV_MoveTo.Visibility = Visibility.Visible;
					InitTreeView();
					if (errorstr.Trim(',') != "")
					{
						adminMainGrid.ShowAlertBox(ParentWindow, string.Format(GetDynamicString("A_FAQMaintenance_Error"), errorstr),
						string.Format(GetDynamicString("A_FAQMaintenance_Error"), errorstr), AlertType.Error);
					}
					else
					{
						//修改mainframe.knowledgebase 重新刷新绑定
						adminMainGrid.KnowledgeBase.Refresh();
						if (tabControl1.SelectedIndex == 0)
						{
							tabControl1.SelectedIndex = 1;
						}
						else
						{
							tabControl1.SelectedIndex = 0;
						}
					}
				}
				else
				{
					adminMainGrid.ShowAlertBox(ParentWindow, GetDynamicString("A_FAQMaintenance_MustSelect"),
						GetDynamicString("A_FAQMaintenance_MustSelect"), AlertType.Error);
				}
			}
			catch (System.Exception ex)
			{
				UserErrorLog.Log(ex, "MoveKnowledges");
			}
		}

		private string GetTreeViewItem(int index, TreeViewItem treeViewitem)
		{
			string AllItem = "";
			string str = "";
			if (treeViewitem != null)
			{
				if (treeViewitem.Name.StartsWith("DIR_"))
				{
					for (int i = 0; i < treeViewitem.Items.Count; i++)
					{
						var node = treeViewitem.Items[i] as TreeViewItem;
						if (node.Name.StartsWith("DIR_"))
						{
							str = GetTreeViewItem(i, node);
							if (str.Trim('|') != "")
							{
								AllItem += str;
							}
						}
						else
						{
							var leafcheck = GetFrameworkElementByName<CheckBox>(node);
							if (leafcheck != null)
							{
								if ((bool) leafcheck.IsChecked && node.Tag.ToString() != "")
								{
									AllItem = AllItem + node.Tag + "|";
								}
							}
						}
					}
				}
				else
				{
					var leafcheck = GetFrameworkElementByName<CheckBox>(treeViewitem);
					if (leafcheck != null)
					{
						if ((bool) leafcheck.IsChecked && treeViewitem.Tag.ToString() != "")
						{
							AllItem = AllItem + treeViewitem.Tag + "|";
						}
					}
				}
			}
			return AllItem;
		}

		private static T GetFrameworkElementByName<T>(FrameworkElement referenceElement) where T : FrameworkElement
		{
			try
			{
				FrameworkElement foundElement = null;
				for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(referenceElement); i++)
				{
					foundElement = System.Windows.Media.VisualTreeHelper.GetChild(referenceElement, i) as FrameworkElement;
					if (foundElement != null && foundElement.GetType() == typeof (T))
					{
						break;
					}
					if (foundElement != null)
					{
						foundElement = GetFrameworkElementByName<T>(foundElement);
						if (foundElement != null && foundElement.GetType() == typeof (T))
						{
							break;
						}
					}
				}
				return foundElement as T;
			}
			catch (System.Exception ex)
			{
				UserErrorLog.Log(ex, "GetFrameworkElementByName<T>");
			}
			return null;
		}

		private void Btn_CancelExternal_Click(object sender, RoutedEventArgs e)
		{
			Cancel();
		}

		private void Btn_SetExternal_Click(object sender, RoutedEventArgs e)
		{
			MoveKnowledges(TV_Knowledge, false, TV_Faq);
		}

		private void Leafcheck_Checked(object sender, RoutedEventArgs e)
		{
		}

		private void TV_External_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{

		}

		private void TV_Internal_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{

		}
		public void InitLanguage()
		{
			LCUserLanguage.InitLanguageBySetting(this);
		}

		public void RefreshForLanguage()
		{
			InitLanguage();
			InitTreeView();
		}

		private string GetDynamicString(string key)
		{
			return LCUserLanguage.GetDynamicString(key);
		}
	}
}
