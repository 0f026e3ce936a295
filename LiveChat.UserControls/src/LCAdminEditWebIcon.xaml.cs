/*
 * Lets the user pick the picture for one web icon slot from a grid of tiles. The tiles are the
 * current page-setting pictures (tags CUR0 to CUR2), the defaults (DEF0 to DEF2), and one extra
 * tile holding either a browsed file or the picture being edited. The constructor adds the system
 * tiles and counts them in SystemWebIconCount, and that count places the extra tile, which Init or
 * Init(int) adds and Btn_Browse_Click replaces. Clicking a tile copies its image and tag into
 * Img_Current and moves the marker Img_CurrentIcontag onto it. OK turns Img_Current into bytes and
 * hands them, with the tag and CurEditType, to the page-select or chat setting, then hides the
 * host window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using LiveChat.CustomControls;
using LiveChat.Entities;
using System.IO;

namespace LiveChat.UserControls
{
    public partial class LCAdminEditWebIcon : UserControl
    {
        public LCAdminMainGrid AdminMainGrid;
        public LCAdminSubWindow ParentWindow;
        /// <summary>
        /// Incremented only for pictures that are not null, so a missing picture leaves no empty
        /// cell; the extra tile's row and column are computed from its final value.
        /// </summary>
        public int SystemWebIconCount; // record how many system icons are shown
        /// <summary>
        /// Selects the setting slot being edited: 0 goes to PageSelectSetting, any other value to
        /// ChatSetting, and it also picks which current picture SetNewIconPosition(int) shows.
        /// </summary>
        private int m_CurEditType;
        public int CurEditType { set { m_CurEditType = value; } get { return m_CurEditType; } }

        // record web icon position, and the customed icon position
        private Border CurrentWebIconBorder, CustomedWebIcon;
        /// <summary>
        /// When not null it must be an Image, because SetNewIconPosition(int) casts it; its Tag
        /// decides whether an existing tile is selected or a new extra tile is built from it.
        /// </summary>
        public object CurEditPicture;

        #region Constructors
        /// <summary>
        /// For test only!!!
        /// </summary>
        /// <param name="parentwindow"></param>
        public LCAdminEditWebIcon(LCAdminSubWindow parentwindow)
            : this(parentwindow, null, 0)
        { }

        /// <summary>
        /// The system tiles are inserted here, before any Init call, so SystemWebIconCount is
        /// settled by the time the extra tile is placed.
        /// </summary>
        public LCAdminEditWebIcon(LCAdminSubWindow parentwindow, LCAdminMainGrid m_AdminMainGrid, int edittype)
        {
            InitLanguage();
            InitializeComponent();

            // set local variables
            this.ParentWindow = parentwindow;
            this.AdminMainGrid = m_AdminMainGrid;

            // bind the system icons
            BindSystemIcon();
            // set the currentediticonposition
            m_CurEditType = edittype;
        }


        // call this method in adminmainwindow when the button EditWebIcon is clicked and the iframe is put as the user control
        public void Init()
        {
            this.InitLanguage();
            SetNewIconPosition(m_CurEditType);
        }


        /// <summary>
        /// Replaces the stored edit type before rebuilding the extra tile, so the same window can
        /// be pointed at another slot.
        /// </summary>
        public void Init(int edittype)
        {
            this.InitLanguage();
            m_CurEditType = edittype;
            SetNewIconPosition(m_CurEditType);
        }


        #endregion

        #region Methods
        private void BindSystemIcon()
        {
            //link icon ,chat icon ,passvisitor icon
            InsertPicture("CUR0", LCUser.PageSetting.LinkIcon);
            InsertPicture("CUR1", LCUser.PageSetting.ChatPicture);
            InsertPicture("CUR2", LCUser.PageSetting.RequestPicture);

            // default setting
            InsertPicture("DEF0", LCUser.DefaultPageSetting.LinkIcon);
            InsertPicture("DEF1", LCUser.DefaultPageSetting.ChatPicture);
            InsertPicture("DEF2", LCUser.DefaultPageSetting.RequestPicture);
        }

        /// <summary>
        /// Builds a 125 by 125 bordered tile for one picture and places it in a three-column grid
        /// by the running count. Null buffers return before the count changes.
        /// </summary>
        private void InsertPicture(string tag, byte[] buffer)
        {
            try
            {
                if (buffer == null)
                    return;
                SystemWebIconCount++;
                Border newborder = new Border();
                Image newimage = new Image();

                newborder.Tag = tag;
                newborder.Width = 125;
                newborder.Height = 125;
                newborder.BorderThickness = new Thickness(1, 1, 1, 1);
                newborder.Margin = new Thickness(2, 4, 2, 4);
                newborder.BorderBrush = new SolidColorBrush(Color.FromRgb(204, 218, 232));
                newborder.Background = new SolidColorBrush(Colors.White);

                newimage.Margin = new Thickness(3, 3, 3, 3);
                // so that the image is shown totally
                newimage.Stretch = Stretch.Uniform;
                newimage.StretchDirection = StretchDirection.DownOnly;
                newimage.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                newimage.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                newimage.Tag = tag;
                newborder.Child = newimage;

                int row = 0;
                if (SystemWebIconCount > 3)
                {
                    // Only counts above 3 get a row other than 0; count 4 gives 4/3 plus 1, row 2,
                    // and count 6 gives 6/3 plus 0, row 2.
                    row = SystemWebIconCount / 3 + (SystemWebIconCount % 3 > 0 ? 1 : 0);
                }
                // Count 1 gives column 0, count 2 column 1, and count 3, or any multiple of 3,
                // column 2.
                int col = SystemWebIconCount % 3 == 0 ? 2 : (SystemWebIconCount + 3) % 3 - 1;
                // A row definition is added only when the row is not yet defined and the tile does
                // not sit in the last column.
                if (row >= Grid_IconBox.RowDefinitions.Count && col < 2)
                {
                    Grid_IconBox.RowDefinitions.Add(new RowDefinition() { Height = new GridLength() });
                }
                newborder.SetValue(Grid.RowProperty, row);
                newborder.SetValue(Grid.ColumnProperty, col);
                newborder.MouseEnter +=
                    new System.Windows.Input.MouseEventHandler(newborder_MouseEnter);
                newborder.MouseLeave +=
                    new System.Windows.Input.MouseEventHandler(newborder_MouseLeave);
                newborder.MouseLeftButtonDown +=
                    new System.Windows.Input.MouseButtonEventHandler(
                        newborder_MouseLeftButtonDown);
                Grid_IconBox.Children.Add(newborder);
                // The picture is bound after the tile is already in the grid; a bad buffer leaves
                // an empty tile, since BindPicture logs its own failure.
                BindPicture(newimage, buffer);
            }
            catch (Exception ex) { UserErrorLog.Log(ex, "InsertPicture"); }
        }

        /// <summary>
        /// Get the active Webicon path(In the form of the absolute path of the app)
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        private string GetFileAbsoluteUrl(string file)
        {
            // Takes the full path of the running executable, cuts it at the last backslash to get
            // its folder, and appends the file name.
            string Path = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
            Path = Path.Substring(0, Path.LastIndexOf("\\"));
            return Path + "\\" + file;
        }

        /// <summary>
        /// For test only
        /// </summary>
        private void Test()
        {
        }

        /// <summary>
        /// Get the byte array from the file stream.
        /// </summary>
        /// <param name="fileStrm"></param>
        private byte[] BitmapImageToByteArray1(FileStream fileStrm)
        {
            // Rewinds the stream and reads its whole length in one call; the length is cast to
            // int. An empty stream returns null, and any failure shows an error alert and returns
            // null.
            byte[] binary = null;
            try
            {
                Stream stream = fileStrm;
                if (stream != null && stream.Length > 0L)
                {
                    // add position to 0
                    stream.Position = 0L;
                    System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);
                    binary = reader.ReadBytes((int)stream.Length);
                }
            }
            catch (Exception ex)
            {
                // save error log 
                AdminMainGrid.ShowAlertBox(this.ParentWindow, "LCAdminEditWebIcon"
                    , "BitmapImageToByteArray1", AdminMainGrid.GetDynamicString("A_ProcessErr"), AdminMainGrid.GetDynamicString("A_ProcessErr"), ex, AlertType.Error);
            }
            return binary;
        }

        private byte[] BitmapImageToByteArray(BitmapImage bmp)
        {
            byte[] binary = null;
            try
            {
                // StreamSource is only set for images loaded from a stream, as BindPicture does,
                // so this hands back the original bytes; an image loaded from a URI has no stream
                // and yields null.
                Stream stream = bmp.StreamSource;
                if (stream != null && stream.Length > 0L)
                {
                    // add position to 0
                    stream.Position = 0L;
                    System.IO.BinaryReader reader = new System.IO.BinaryReader(stream);
                    binary = reader.ReadBytes((int)stream.Length);
                }
            }
            catch
            { }
            // Any read failure is swallowed and gives null.
            return binary;
        }
        private BitmapImage ByteArrayToBitmapImage(byte[] byteArray)
        {
            // Any decoding failure returns null instead of throwing.
            BitmapImage bmp = null;
            try
            {
                bmp = new BitmapImage();
                bmp.BeginInit();
                bmp.StreamSource = new MemoryStream(byteArray);
                bmp.EndInit();
            }
            catch
            {
                bmp = null;
            }
            return bmp;
        }

        /// <summary>
        /// Save the corresponding picture buffer.
        /// </summary>
        private void SubmitData()
        {
            try
            {
                if (Img_Current != null)
                {
                    string PicTag = "";
                    byte[] PicBytes;
                    // A BitmapImage whose string form does not start with file: is read back from
                    // its stream and keeps its tile's tag. Any other source is treated as a picked
                    // local file.
                    if (Img_Current.Source.GetType() == typeof(BitmapImage) && !Img_Current.Source.ToString().StartsWith("file:"))
                    {
                        BitmapImage bmp = Img_Current.Source as BitmapImage;
                        PicTag = Img_Current.Tag.ToString();
                        PicBytes = BitmapImageToByteArray(bmp);
                    }
                    else
                    {
                        // the Img_Current.Source.ToString() should be like file://D:/tempdownload/webicon1.png
                        // need to remove "file:///"
                        string filepath = Img_Current.Source.ToString().Replace("file:///", "");
                        FileStream fs = new FileStream(filepath, FileMode.Open, FileAccess.Read);
                        PicBytes = BitmapImageToByteArray1(fs);
                        // The picked picture is re-bound from the bytes just read and tagged
                        // Customed, so Img_Current no longer depends on the file, which is closed
                        // next.
                        PicTag = "Customed";
                        Img_Current.Tag = PicTag;
                        BindPicture(Img_Current, PicBytes);
                        fs.Close();
                        fs.Dispose();
                    }
                    // Type 0 is saved through PageSelectSetting and every other type through
                    // ChatSetting; both receive the same type, bytes and tag.
                    if (m_CurEditType.ToString() == "0")
                    {
                        AdminMainGrid.SystemSetting.PageSelectSetting.SetImage(m_CurEditType, PicBytes, PicTag);
                    }
                    else
                    {
                        AdminMainGrid.SystemSetting.ChatSetting.SetImage(m_CurEditType, PicBytes, PicTag);
                    }
                    // After saving, the host window is hidden, not closed, so its controls stay in
                    // place for the next Init.
                    this.ParentWindow.Hide();
                }
                else
                {
                    // give an error box!
                    AdminMainGrid.ShowAlertBox(this.ParentWindow, AdminMainGrid.GetDynamicString("A_ProcessErr"),
                        AdminMainGrid.GetDynamicString("A_ProcessErrInfo"), AlertType.Error);
                    return;
                }
            }
            catch (Exception ex)
            {
                // Failures, including a file that cannot be opened, are only logged; the window
                // stays visible and nothing is saved.
                UserErrorLog.Log(ex, "SubmitData()");
            }
        }

        private void Cancel()
        {
            // Nothing is saved; focus returns to the main admin window before this one is hidden.
            this.AdminMainGrid.ParentWindow.Focus();
            this.ParentWindow.Hide();
        }

        #endregion

        #region Button Clicked Event
        private void Btn_Browse_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Microsoft.Win32.OpenFileDialog openfiledialog1 = new Microsoft.Win32.OpenFileDialog();
                // Any file type may be chosen; a cancelled dialog leaves FileName empty, so
                // nothing changes.
                openfiledialog1.Multiselect = false;
                openfiledialog1.ShowDialog();
                if (!string.IsNullOrEmpty(openfiledialog1.FileName))
                {
                    // the valid imagepath
                    SetNewIconPosition(openfiledialog1.FileName);
                }
            }
            catch (Exception ex)
            {
                AdminMainGrid.ShowAlertBox(this.ParentWindow, "LCAdminEditWebIcon"
                    , "Btn_Browse_Click", AdminMainGrid.GetDynamicString("A_ProcessErr"), AdminMainGrid.GetDynamicString("A_ProcessErr"), ex, AlertType.Error);
            }
        }
        #endregion

        #region Functions
        /// <summary>
        /// Find the border with given tag of border
        /// </summary>
        /// <param name="tag"></param>
        /// <returns></returns>
        private object GetByTag(string tag)
        {
            // Returns the first Border child whose Tag text equals the given tag; non-Border
            // children such as the marker image are skipped, and no match gives null.
            if (Grid_IconBox.Children == null)
            {
                return null;
            }
            foreach (UIElement child in Grid_IconBox.Children)
            {
                if (child.GetType() == typeof(Border))
                {
                    if (((Border)child).Tag.ToString() == tag)
                    {
                    return child;
                    }
                    else continue;
                }
                else continue;
            }
            return null;
        }


        /// <summary>
        /// Bind the given picture with the the ImageBytes.
        /// </summary>
        /// <param name="img">Specify which image control do you want to bind</param>
        /// <param name="bytes">Specify the image which from bytes</param>
        private void BindPicture(Image img, byte[] bytes)
        {
            try
            {
                // Null bytes clear the image instead of leaving an old picture shown.
                if (bytes == null)
                {
                    img.Source = null;
                    return;
                }
                MemoryStream ms = new MemoryStream(bytes);
                BitmapImage bmp = new BitmapImage();
                bmp.BeginInit();
                // The memory stream stays as the image's StreamSource, which is what
                // BitmapImageToByteArray later reads back when the picture is saved.
                bmp.StreamSource = ms;
                bmp.EndInit();
                img.Source = bmp;
                bmp = null;
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "BindPicture()");
            }
        }

        /// <summary>
        /// Set a new logo widget.
        /// </summary>
        /// <param name="filepath"></param>
        ///  
        private void SetNewIconPosition(string filepath)
        {
            try
            {
                // first create a border and an image to be added to the grid
                Border newborder = new Border();
                Image newimage = new Image();

                // The image is loaded from the path before the size check, so an unreadable file
                // ends in the catch and is only logged.
                BitmapImage img = new BitmapImage(new Uri(filepath, UriKind.Absolute));
                FileInfo fInfo = new FileInfo(filepath);
                // Files over 500 * 1024 = 512000 bytes are refused with a warning, and the grid is
                // left unchanged.
                if (fInfo != null && fInfo.Length > 500 * 1024)
                {
                    AdminMainGrid.ShowAlertBox(this.ParentWindow, AdminMainGrid.GetDynamicString("A_FileUpLimit"), AdminMainGrid.GetDynamicString("A_FileUpLimitInfo"), AlertType.Warning);
                    return;
                }

                newborder.Tag = "Customed";
                newimage.Width = 150;
                newimage.Height = 150;
                // so that the image is shown totally
                newimage.Stretch = Stretch.Uniform;
                newimage.StretchDirection = StretchDirection.DownOnly;
                newimage.Source = img;
                // specify a tag as "Customed" for the BitmapImageToByteArray function
                // to test whether the image is uploaded or system existed.
                newimage.Tag = "Customed";
                newborder.Child = newimage;

                // The extra tile takes the slot after the system tiles; with 6 system tiles, 7/3
                // plus 1 gives row 3 and 7 % 3 - 1 gives column 0.
                int row = (SystemWebIconCount + 1) / 3 + 1;
                int col;
                // A negative result means the next slot falls in the last column; for example,
                // with 5 system tiles 6 % 3 - 1 is -1, so column 2 is used.
                if ((SystemWebIconCount + 1) % 3 - 1 >= 0)
                {
                    col = (SystemWebIconCount + 1) % 3 - 1;
                }
                else
                {
                    col = col = 2;
                }
                if (row >= Grid_IconBox.RowDefinitions.Count && col < 2)
                {
                    Grid_IconBox.RowDefinitions.Add(new RowDefinition() { Height = new GridLength() });
                }
                newborder.SetValue(Grid.RowProperty, row);
                newborder.SetValue(Grid.ColumnProperty, col);

                newborder.MouseEnter +=
                    new System.Windows.Input.MouseEventHandler(newborder_MouseEnter);
                newborder.MouseLeave +=
                    new System.Windows.Input.MouseEventHandler(newborder_MouseLeave);
                newborder.MouseLeftButtonDown +=
                    new System.Windows.Input.MouseButtonEventHandler(
                        newborder_MouseLeftButtonDown);

                // remove the old icon if exists
                if (CustomedWebIcon != null && Grid_IconBox.Children.Contains(CustomedWebIcon))
                {
                    // remove the old icon
                    Grid_IconBox.Children.Remove(CustomedWebIcon);
                }
                // add it to the grid
                Grid_IconBox.Children.Add(newborder);
                CustomedWebIcon = newborder;
                // change the 'current style'
                SetCurrentIcon(newborder);
            }
            catch (Exception ex) { UserErrorLog.Log(ex, "SetNewIconPosition"); }
        }



        /// <summary>
        /// set a new logo widget.
        /// </summary>
        /// <param name="type"></param>
        ///  
        private void SetNewIconPosition(int type)
        {
            try
            {
                // remove the old icon if exists
                if (CustomedWebIcon != null && Grid_IconBox.Children.Contains(CustomedWebIcon))
                {
                    // remove the old icon
                    Grid_IconBox.Children.Remove(CustomedWebIcon);
                }
                // first create a border and an image to be added to the grid
                Border newborder = new Border();
                Image newimage = new Image();

                newborder.Tag = "Customed";
                newimage.Width = 150;
                newimage.Height = 150;
                // so that the image is shown totally
                newimage.Stretch = Stretch.Uniform;
                newimage.StretchDirection = StretchDirection.DownOnly;
                newborder.Child = newimage;


                // Without a picture to edit, the tile shows the current page-setting picture for
                // the type and takes the tag CUR plus the type. Type 3 shows ProcessPicture, which
                // has no system tile, and any other type leaves the image empty.
                if (CurEditPicture == null)
                {
                    // system setting
                    newborder.Tag = "CUR" + type.ToString();// this is get from "BitmapImageToByteArray(param)"
                    newimage.Tag = "CUR" + type.ToString();
                    switch (type)
                    {
                        case 0:
                            BindPicture(newimage, LCUser.PageSetting.LinkIcon);
                            break;
                        case 1:
                            BindPicture(newimage, LCUser.PageSetting.ChatPicture);
                            break;
                        case 2:
                            BindPicture(newimage, LCUser.PageSetting.RequestPicture);
                            break;
                        case 3:
                            BindPicture(newimage, LCUser.PageSetting.ProcessPicture);
                            break;
                    }
                }
                else
                {
                    Image img = (Image)CurEditPicture;
                    if (img.Tag != null)
                    {
                        object fresh_old;
                        // If a tile with the same tag already exists, such as CUR1 or DEF0, that
                        // tile is selected and no extra tile is added; the old extra tile was
                        // already removed above.
                        fresh_old = GetByTag(img.Tag.ToString());
                        if (fresh_old != null)
                        {
                            SetCurrentIcon((Border)fresh_old);
                            return;
                        }
                        newimage.Source = ((Image)CurEditPicture).Source;
                        newimage.Tag = ((Image)CurEditPicture).Tag;
                    }
                    else
                    {
                        // A picture without a tag is treated as a custom one.
                        newimage.Tag = "Customed";
                        newimage.Source = img.Source;
                    }
                }
                // The tile joins the grid before its row and column are set; the position is
                // computed as in the string overload.
                Grid_IconBox.Children.Add(newborder);

                int row = (SystemWebIconCount + 1) / 3 + 1;
                int col;
                if ((SystemWebIconCount + 1) % 3 - 1 >= 0)
                {
                    col = (SystemWebIconCount + 1) % 3 - 1;
                }
                else
                {
                    col = col = 2;
                }
                if (row >= Grid_IconBox.RowDefinitions.Count && col < 2)
                {
                    Grid_IconBox.RowDefinitions.Add(new RowDefinition() { Height = new GridLength() });
                }
                newborder.SetValue(Grid.RowProperty, row);
                newborder.SetValue(Grid.ColumnProperty, col);

                newborder.MouseEnter +=
                    new System.Windows.Input.MouseEventHandler(newborder_MouseEnter);
                newborder.MouseLeave +=
                    new System.Windows.Input.MouseEventHandler(newborder_MouseLeave);
                newborder.MouseLeftButtonDown +=
                    new System.Windows.Input.MouseButtonEventHandler(
                        newborder_MouseLeftButtonDown);

                CustomedWebIcon = newborder;
                // change the 'current style'
                SetCurrentIcon(newborder);
            }
            catch (Exception ex) { UserErrorLog.Log(ex, "SetNewIconPosition(int)"); }
        }

        #endregion



        /// <summary>
        /// Mouse left button click affect on the border
        /// </summary>
        /// <param name="newcurrentborder"></param>
        private void SetCurrentIcon(Border newcurrentborder)
        {
            try
            {
                #region Update the drawn current border
                // Removing and re-adding the marker makes it the last child, so it draws above the
                // tile that shares its cell.
                Grid_IconBox.Children.Remove(Img_CurrentIcontag);
                Grid_IconBox.Children.Add(Img_CurrentIcontag);
                Img_CurrentIcontag.SetValue(Grid.RowProperty, newcurrentborder.GetValue(Grid.RowProperty));
                Img_CurrentIcontag.SetValue(Grid.ColumnProperty, newcurrentborder.GetValue(Grid.ColumnProperty));
                #endregion

                // The selected tile's source and tag become Img_Current's; that tag is what
                // SubmitData later saves as the picture tag.
                Img_Current.Source = (newcurrentborder.Child as Image).Source;

                Img_Current.Tag = (newcurrentborder.Child as Image).Tag;

            }
            catch (Exception ex) { UserErrorLog.Log(ex, "SetCurrentIcon"); }
        }

        #region Mouse Events Handling
        private void newborder_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            SetCurrentIcon(sender as Border);
        }
        private void newborder_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }
        /// <summary>
        /// Hover only changes the background: AliceBlue on enter, White on leave.
        /// </summary>
        private void newborder_MouseLeave(object sender, MouseEventArgs e)
        {
            (sender as Border).Background = new SolidColorBrush(Colors.White);
        }
        private void newborder_MouseEnter(object sender, MouseEventArgs e)
        {
            (sender as Border).Background = new SolidColorBrush(Colors.AliceBlue);
        }

        private void Btn_OK_Click(object sender, RoutedEventArgs e)
        {
            SubmitData();
        }

        private void Btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            Cancel();
        }
        /// <summary>
        /// Selects the released border in the same way as a mouse-down on a generated tile.
        /// </summary>
        private void border_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            SetCurrentIcon(sender as Border);
        }
        #endregion

        #region Language Settings
        public void InitLanguage()
        {
            LCUserLanguage.InitLanguageBySetting(this);
        }

        public string GetDynamicString(string key)
        {
            // Looks up localized text for the key through LCUserLanguage.
            return LCUserLanguage.GetDynamicString(key);
        }
        #endregion



    }//end class
}//end namespace
