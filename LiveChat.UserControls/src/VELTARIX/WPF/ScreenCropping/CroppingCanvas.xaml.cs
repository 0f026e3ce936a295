/*
 * Runs a full-screen, topmost capture window over a screen bitmap. The user marks a region on a
 * SelectionCanvas, and when that selection completes, the cropped Grid moves to a DragCanvas where
 * it can be moved or resized. An SCMask adorner on Rc_imageborder has its RectInterior kept equal
 * to the selection by the CroppingImage and Adjust handlers. The DragCanvas context menu or a
 * double-click crops bmpSource with System.Drawing. Sending writes a PNG to the temp folder and
 * raises OnSelectedUploadFile, whose built-in handler passes the file to ServiceMainGrid, while
 * Save as writes a JPEG to a path the user chooses.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using LiveChat.Entities;
using System.IO;
using System.Drawing;
using LiveChat.UserControls;
namespace VELTARIX.WPF.ScreenCropping
{
    /// <summary>
    /// CroppingCanvas.xaml 的交互逻辑
    /// </summary>
    public partial class CroppingCanvas : Window
    {
        #region 取文件临时名

        private string FileNamePrefix = "TempImg_";
        private string fixedTempName = "temp";
        /// <summary>
        /// Delete-pass count handed to CleanUp; see SaveCroppedImage for how it cycles.
        /// </summary>
        private long fixedTempIdx = 1;
        /// <summary>
        /// Never changed here, so the 1/zoomFactor terms in SaveCroppedImage equal 1.
        /// </summary>
        private double zoomFactor = 1;
        /// <summary>
        /// GUID of the last PNG written by SaveCroppedImage; it is used as that file's name and
        /// passed on as DefaultEventArgs.MyGuid.
        /// </summary>
        private Guid currentFileId = Guid.Empty;
        #endregion
        private System.Windows.Media.Imaging.BitmapImage bmpSource;
        private System.Windows.Controls.Image img;
        private SelectionCanvas SelectionCanvas;
        private DragCanvas DragCanvas;
        private System.Windows.Controls.Grid CroppedArea;
        double CroppedAreaLeft;
        double CroppedAreaTop;
        private System.Windows.Controls.ContextMenu cmDragCanvas;
        private System.Windows.RoutedEventHandler cmDragCanvasRoutedEventHandler;
        private SCMask CroppingAdorner;
        private System.Windows.Controls.Grid rubberBand;
        double rubberBandLeft;
        double rubberBandTop;
        /// <summary>
        /// Temp folder path plus GUID and .png after a successful send crop; SentPic hands this
        /// path on.
        /// </summary>
        private string tempFileName;
        public LCServiceMainGrid_New ServiceMainGrid;
        /// <summary>
        /// 弹出聊天窗口
        /// </summary>
        public LCPopChatWindow PopWin;
        /// <summary>
        /// Backing delegate for OnSelectedUploadFile; SentPic invokes it.
        /// </summary>
        private DefaultEvent ew;

        /// <summary>
        /// 构造Windows截屏窗口
        /// </summary>
        /// <param name="ServiceMainGrid">聊天主界面</param>
        /// <param name="popwin">弹出聊天窗口</param>
        public CroppingCanvas(BitmapImage bi, LCServiceMainGrid_New ServiceMainGrid, LCPopChatWindow popwin)
        {
            this.InitializeComponent();
            this.SelectionCanvas = new SelectionCanvas();
            this.SelectionCanvas.CropImage += new System.Windows.RoutedEventHandler(this.selectCanvForImg_CropImage);
            this.SelectionCanvas.CroppingImage += new System.Windows.RoutedEventHandler(this.selectCanvForImg_CroppingImage);

            this.DragCanvas = new DragCanvas();
            this.DragCanvas.Adjust += new System.Windows.RoutedEventHandler(this.CropCanvasGrid_Adjust);

            // The window is shown before the adorner layer is fetched, so Rc_imageborder is
            // already in the window's visual tree when GetAdornerLayer looks for it; setting
            // BmpSource also puts the SelectionCanvas into that border.
            this.Show();
            this.Topmost = true;
            this.BmpSource = bi;
            this.Cursor = System.Windows.Input.Cursors.Cross;
            AdornerLayer aly = AdornerLayer.GetAdornerLayer(Rc_imageborder);
            // The mask starts with an 80×80 interior at (80, 80) until the first selection
            // replaces it.
            CroppingAdorner = new SCMask(Rc_imageborder, new Rect(80, 80, 80, 80));
            aly.Add(CroppingAdorner);
            this.ServiceMainGrid = ServiceMainGrid;
            // The window subscribes its own routing handler first, so every raised send reaches
            // ServiceMainGrid before any handler added through OnSelectedUploadFile.
            ew += new DefaultEvent(this.CroppingCanvas_OnSelectedUploadFile);
            this.PopWin = popwin;
        }

        public event DefaultEvent OnSelectedUploadFile
        {
            add { ew = (DefaultEvent)Delegate.Combine(ew, value); }
            remove { ew = (DefaultEvent)Delegate.Remove(ew, value); }
        }
        #region inner event
        private void selectCanvForImg_CroppingImage(object sender, RoutedEventArgs e)
        {
            // Once a crop has been handed to DragCanvas, the resized thumb's Posname picks which
            // edges move. A moved top or left edge is placed at the area's Margin plus
            // DragCanvas.InitPoint; for example, Margin.Top 10 and InitPoint.Y 200 give an
            // interior top of 210. Edges not being dragged keep the interior's current Left or
            // Top.
            if (this.DragCanvas.CroppedArea != null)
            {
                switch ((sender as SelectionCanvas).curCropThumb.Posname)
                {
                    case "Top":
                        {
                            CroppingAdorner.SC_Mask.RectInterior =
                                new Rect(CroppingAdorner.SC_Mask.RectInterior.Left
                                    , this.DragCanvas.CroppedArea.Margin.Top+this.DragCanvas.InitPoint.Y
                                    , this.DragCanvas.CroppedArea.Width
                                    , this.DragCanvas.CroppedArea.Height);
                            break;
                        }
                    case "Left":
                        {
                            CroppingAdorner.SC_Mask.RectInterior =
                                new Rect(this.DragCanvas.CroppedArea.Margin.Left+this.DragCanvas.InitPoint.X
                                    , CroppingAdorner.SC_Mask.RectInterior.Top
                                    , this.DragCanvas.CroppedArea.Width
                                    , this.DragCanvas.CroppedArea.Height);
                            break;
                        }
                    case "TopLeft":
                        {
                            CroppingAdorner.SC_Mask.RectInterior =
                                new Rect(this.DragCanvas.CroppedArea.Margin.Left+this.DragCanvas.InitPoint.X
                                , this.DragCanvas.CroppedArea.Margin.Top+this.DragCanvas.InitPoint.Y
                                , this.DragCanvas.CroppedArea.Width
                                , this.DragCanvas.CroppedArea.Height);
                            break;
                        }
                    case "TopRight":
                        {
                            CroppingAdorner.SC_Mask.RectInterior =
                                new Rect(CroppingAdorner.SC_Mask.RectInterior.Left
                                , this.DragCanvas.CroppedArea.Margin.Top+this.DragCanvas.InitPoint.Y
                                , this.DragCanvas.CroppedArea.Width
                                , this.DragCanvas.CroppedArea.Height);
                            break;
                        }
                    case "Right":
                        {
                            // Right and Bottom change one size only, keeping the interior's other
                            // dimension.
                            CroppingAdorner.SC_Mask.RectInterior =
                                new Rect(CroppingAdorner.SC_Mask.RectInterior.Left
                                    , CroppingAdorner.SC_Mask.RectInterior.Top
                                    , this.DragCanvas.CroppedArea.Width
                                    , CroppingAdorner.SC_Mask.RectInterior.Height);
                            break;
                        }
                    case "Bottom":
                        {
                            CroppingAdorner.SC_Mask.RectInterior =
                                new Rect(CroppingAdorner.SC_Mask.RectInterior.Left
                                    , CroppingAdorner.SC_Mask.RectInterior.Top
                                    , CroppingAdorner.SC_Mask.RectInterior.Width
                                    , this.DragCanvas.CroppedArea.Height);
                            break;
                        }
                    case "BottomLeft":
                        {
                            CroppingAdorner.SC_Mask.RectInterior =
                                new Rect(this.DragCanvas.CroppedArea.Margin.Left+this.DragCanvas.InitPoint.X
                                    , CroppingAdorner.SC_Mask.RectInterior.Top
                                    , this.DragCanvas.CroppedArea.Width
                                    , this.DragCanvas.CroppedArea.Height);
                            break;
                        }
                    case "BottomRight":
                        {
                            CroppingAdorner.SC_Mask.RectInterior =
                                new Rect(CroppingAdorner.SC_Mask.RectInterior.Left
                                    , CroppingAdorner.SC_Mask.RectInterior.Top
                                    , this.DragCanvas.CroppedArea.Width
                                    , this.DragCanvas.CroppedArea.Height);
                            break;
                        }
                }
            }
            else if (this.SelectionCanvas.CroppedArea != null)
            {
                // Before any crop, the mask follows the area being drawn on SelectionCanvas, using
                // its Canvas.Left and Top.
                CroppingAdorner.SC_Mask.RectInterior = new Rect(
                    Canvas.GetLeft(this.SelectionCanvas.CroppedArea), Canvas.GetTop(this.SelectionCanvas.CroppedArea),
                    this.SelectionCanvas.CroppedArea.Width, this.SelectionCanvas.CroppedArea.Height);
            }
        }
        private void CropCanvasGrid_Adjust(object sender, RoutedEventArgs e)
        {
            // Only an element whose exact type is Grid updates the mask; GetType equality excludes
            // subclasses.
            if (this.DragCanvas.DraggedTarget != null && this.DragCanvas.DraggedTarget.GetType() == typeof(Grid))
            {
                CroppingAdorner.SC_Mask.RectInterior
                    = new Rect(Canvas.GetLeft(this.DragCanvas.DraggedTarget)
                        , Canvas.GetTop(this.DragCanvas.DraggedTarget)
                        , (this.DragCanvas.DraggedTarget as Grid).Width
                        , (this.DragCanvas.DraggedTarget as Grid).Height);
            }
        }

        public BitmapImage BmpSource
        {
            get
            {
                return bmpSource;
            }
            set
            {
                // Setting the image rebuilds the Image element and resets the selection surface,
                // dropping any earlier selection.
                bmpSource = value;
                CreateImageSource();
                InitSelectionCanvas();
            }
        }
        private void CreateImageSource()
        {
            if (bmpSource != null)
            {
                // A new Image element is made on every call because a WPF element can have only
                // one parent; InitDragCanvas relies on this to show the picture in DragCanvas
                // while the old Image stays in SelectionCanvas.
                this.img = new System.Windows.Controls.Image();
                this.img.Source = bmpSource;
            }
        }
        /// <summary>
        /// SelectionCanvas is the drawing area where user can select a region as
        /// the cropped area.
        /// </summary>
        private void InitSelectionCanvas()
        {
            CreateImageSource();
            // The canvas takes the bitmap's size in device-independent units, so selection
            // coordinates are measured against the image at that size.
            this.SelectionCanvas.Width = bmpSource.Width;
            this.SelectionCanvas.Height = bmpSource.Height;
            // After clearing, the Image is child 0; selectCanvForImg_CropImage casts child 1 to
            // Grid, so the selection must be the next child added.
            this.SelectionCanvas.Children.Clear();
            this.SelectionCanvas.Children.Add(img);
            this.Rc_imageborder.Child = this.SelectionCanvas;
        }
        /// <summary>
        /// DragCanvas is used to adjust the position of cropped area in the image
        /// after cropping
        /// </summary>
        private void InitDragCanvas()
        {
            this.DragCanvas.Width = bmpSource.Width;
            this.DragCanvas.Height = bmpSource.Height;
            CreateImageSource();
            CreateContextMenu();
            // The Grid must leave SelectionCanvas before joining DragCanvas, since adding a
            // UIElement that already has a parent panel throws.
            this.SelectionCanvas.Children.Remove(CroppedArea);
            this.DragCanvas.CroppedArea = CroppedArea;
            this.DragCanvas.Children.Clear();
            this.DragCanvas.Children.Add(img);
            this.DragCanvas.Children.Add(CroppedArea);
            this.Rc_imageborder.Child = this.DragCanvas;
            // The mask is reset to the area's placement on the new canvas so it matches what
            // DragCanvas now shows.
            CroppingAdorner.SC_Mask.RectInterior =
                        new Rect(Canvas.GetLeft(CroppedArea), Canvas.GetTop(CroppedArea), CroppedArea.Width, CroppedArea.Height);
        }

        private void CreateContextMenu()
        {
            this.SelectionCanvas.ContextMenu = null;
            this.cmDragCanvas = new System.Windows.Controls.ContextMenu();
            System.Windows.Controls.MenuItem sendScreenShotMenuItem = new System.Windows.Controls.MenuItem();
            sendScreenShotMenuItem.Header = "发送";
            sendScreenShotMenuItem.FontFamily = new System.Windows.Media.FontFamily("Tahoma");
            sendScreenShotMenuItem.FontSize = 12;
            System.Windows.Controls.MenuItem cancelScreenShotMenuItem = new System.Windows.Controls.MenuItem();
            cancelScreenShotMenuItem.Header = "退出截屏";
            cancelScreenShotMenuItem.FontFamily = new System.Windows.Media.FontFamily("Tahoma");
            cancelScreenShotMenuItem.FontSize = 12;

            System.Windows.Controls.MenuItem screenShotMenuItem = new System.Windows.Controls.MenuItem();
            screenShotMenuItem.FontFamily = new System.Windows.Media.FontFamily("Tahoma");
            screenShotMenuItem.FontSize = 12;
            screenShotMenuItem.Header = "另存为";

            // MenuOnClick_DragCanvas dispatches on these Header strings, so any change to a header
            // must be made in its switch as well.
            this.cmDragCanvas.Items.Add(sendScreenShotMenuItem);
            this.cmDragCanvas.Items.Add(screenShotMenuItem);
            this.cmDragCanvas.Items.Add(cancelScreenShotMenuItem);
            this.cmDragCanvasRoutedEventHandler = new System.Windows.RoutedEventHandler(this.MenuOnClick_DragCanvas);

            // One handler on the menu catches the Click events that bubble up from all three
            // items.
            this.cmDragCanvas.AddHandler(System.Windows.Controls.MenuItem.ClickEvent, this.cmDragCanvasRoutedEventHandler);
            this.DragCanvas.ContextMenu = this.cmDragCanvas;
        }

        /// <summary>
        /// save cropped area as a .png file to the temp folder
        /// </summary>
        private void SaveCroppedImage()
        {
            // Clears any image still shown in popUpImage before cropping.
            if (this.popUpImage.Source != null)
            {
                this.popUpImage.Source = null;
            }
            try
            {
                rubberBandLeft = Canvas.GetLeft(CroppedArea);
                rubberBandTop = Canvas.GetTop(CroppedArea);

                // The crop is redrawn from the encoded stream behind bmpSource, so it needs a
                // BitmapImage loaded from StreamSource. A zero-size selection makes new Bitmap(0,
                // 0) throw; that failure, like any other here, is only logged, leaving
                // tempFileName as it was.
                using (Bitmap fullImg = new Bitmap(bmpSource.StreamSource))
                {
                    using (Bitmap bmp = new Bitmap((int)CroppedArea.Width, (int)CroppedArea.Height))
                    {
                        RectangleF destRect = new System.Drawing.RectangleF(0, 0, bmp.Width, bmp.Height);
                        // The resolution ratio maps canvas units to source pixels. If bmp reports
                        // 96 DPI and fullImg 144 DPI, widthFactor is 1/(96/144) = 1.5, so a
                        // 100-wide area at left 20 reads source pixels 30 to 180 into a
                        // 100-pixel-wide result.
                        float widthFactor = 1 / (bmp.HorizontalResolution / fullImg.HorizontalResolution);
                        float heightFactor = 1 / (bmp.VerticalResolution / fullImg.VerticalResolution);
                        float zoomFactorH = 1 / (float)zoomFactor;
                        float zoomFactorV = 1 / (float)zoomFactor;
                        RectangleF sourceRect = new System.Drawing.RectangleF(widthFactor * (float)rubberBandLeft* zoomFactorH
                            , heightFactor * (float)rubberBandTop* zoomFactorV
                            , widthFactor * (float)CroppedArea.Width * zoomFactorH
                            , heightFactor * (float)CroppedArea.Height * zoomFactorV);
                        using (Graphics graph = Graphics.FromImage(bmp))
                        {
                            graph.DrawImage(fullImg, destRect, sourceRect, System.Drawing.GraphicsUnit.Pixel);
                        }
                        this.tempFileName = System.IO.Path.GetTempPath();
                        // The index becomes 0 after 3 and otherwise grows by one, so starting from
                        // 1 successive sends give 2, 3, 0, 1, 2 and so on; CleanUp runs that many
                        // delete passes, none when it is 0.
                        if (fixedTempIdx > 2)
                        {
                            fixedTempIdx = 0;
                        }
                        else
                        {
                            fixedTempIdx++;
                        }
                        // A fresh GUID names each PNG, so each send writes a new file in the temp
                        // folder rather than overwriting the previous one.
                        currentFileId = Guid.NewGuid();
                        CleanUp(tempFileName, fixedTempName, fixedTempIdx);
                        this.tempFileName = tempFileName + currentFileId.ToString() + ".png";
                        bmp.Save(this.tempFileName, System.Drawing.Imaging.ImageFormat.Png);
                    }
                }
            }
            catch (Exception ex)
            {
                LiveChat.Entities.ErrorLoger.Log(ex, "截屏出错！可能用户只截了一个点！");
                this.tempFileName = null;
            }
        }
        /// <summary>
        /// 删除临时目录中当前文件标识对应的截图文件
        /// </summary>
        /// <param name="tempPath">临时目录</param>
        public void CleanUp(string tempPath,string fixedTempName,long CurrentFixedTempIdx)
        {
            // Each pass deletes the file named by tempPath, currentFileId and .png. File.Delete
            // does nothing when the file is absent, and any error, such as a locked file, is
            // swallowed.
            try
            {
                string path = "";
                for (int i = 0; i < CurrentFixedTempIdx; i++)
                {
                    path = tempPath + currentFileId.ToString() + ".png";
                    File.Delete(path);
                }
            }
            catch(Exception){ }
        }

        private void CroppingCanvas_OnSelectedUploadFile(object sender, LiveChat.Entities.DefaultEventArgs e)
        {
            // Without a popup chat, the file goes to the main chat; with one, it goes to the
            // popup's Cell through the same ServiceMainGrid. Without ServiceMainGrid, or when the
            // popup has no Cell, nothing is sent.
            if (this.PopWin == null && this.ServiceMainGrid != null)
            {
                this.ServiceMainGrid.SendFile(e);
            }
            else
            {
                if (this.ServiceMainGrid != null && this.PopWin.Cell != null)
                {
                    this.ServiceMainGrid.SendFile(e, PopWin.Cell);
                }
            }
        }

        private void SentPic(string filename)
        {
            // A null name, for example when no crop has succeeded yet, is only logged and no event
            // is raised.
            if (string.IsNullOrEmpty(filename))
            {
                ErrorLoger.Log("file name is null or empty!", "Class: CroppingCavans \r\n  Method: SentPic");
            }
            else
            {
                if (ew != null)
                {
                    DefaultEventArgs e=new DefaultEventArgs(filename);
                    // MyGuid carries the same GUID as the PNG file name, and MyId marks the upload
                    // as a screen capture.
                    e.MyGuid = currentFileId;
                    e.MyId= (int)EnumDefaultFileNameToUpload.ScreenCatch;
                    ew(this, e);
                }
            }
        }
        #endregion
        #region Ui Connect event
        private void MenuOnClick_DragCanvas(object sender, RoutedEventArgs args)
        {
            System.Windows.Controls.MenuItem menuItem = args.Source as System.Windows.Controls.MenuItem;
            switch (menuItem.Header.ToString())
            {
                // The PNG is written before the window closes, and the send is raised after Close,
                // so the chat receives the file once the capture window is gone.
                case "发送":
                    {
                        SaveCroppedImage();
                        Close();
                        SentPic(tempFileName);
                        break;
                    }
                case "退出截屏":
                    {
                        this.Close();
                        break;
                    }
                case "另存为":
                    {
                        // SaveAsPicture closes the window itself on success; the Close here also
                        // ends the capture if the dialog was cancelled or failed.
                        SaveAsPicture();
                        Close();
                        break;
                    }
            }
        }
        private void selectCanvForImg_CropImage(object sender, System.Windows.RoutedEventArgs e)
        {
            // Runs when the selection completes. The drawn Grid is taken as child 1, and the
            // thumb, position and start-point state is copied to DragCanvas before the surfaces
            // swap, so later resizing continues from this selection.
            this.CroppedArea = (System.Windows.Controls.Grid)this.SelectionCanvas.Children[1];
            this.DragCanvas.rc_setthumbs = this.SelectionCanvas.rc_setthumbs;
            this.DragCanvas.newleft = this.SelectionCanvas.newleft;
            this.DragCanvas.newtop = this.SelectionCanvas.newtop;
            this.DragCanvas.InitPoint =new System.Windows.Point(this.SelectionCanvas.InitPoint.X, this.SelectionCanvas.InitPoint.Y);
            this.InitDragCanvas();
        }
        private void SaveAsPicture()
        {
            SaveFileDialog sf = new SaveFileDialog();
            sf.AddExtension = true;
            sf.CheckPathExists = false;
            sf.CheckFileExists = false;
            sf.CreatePrompt = false;
            sf.Title = "Save as Picture";
            // The default name joins the prefix with the current file time and a .jpg extension.
            sf.DefaultExt = "jpg";

            sf.FileName = FileNamePrefix + DateTime.Now.ToFileTime().ToString() + ".jpg";

            try
            {
                if (sf.ShowDialog() == true)
                {
                    if (sf.FileName != "")
                    {
                        CroppedAreaLeft = Canvas.GetLeft(CroppedArea);
                        CroppedAreaTop = Canvas.GetTop(CroppedArea);

                        using (Bitmap fullImg = new Bitmap(bmpSource.StreamSource))
                        {
                            using (Bitmap bmp = new Bitmap((int)CroppedArea.Width, (int)CroppedArea.Height))
                            {
                                RectangleF destRect = new System.Drawing.RectangleF(0, 0, bmp.Width, bmp.Height);
                                float widthFactor = 1 / (bmp.HorizontalResolution / fullImg.HorizontalResolution);
                                float heightFactor = 1 / (bmp.VerticalResolution / fullImg.VerticalResolution);
                                // Unlike the send path, no zoom term is applied; the resolution
                                // ratio alone maps canvas units to source pixels.
                                float zoomFactorH = 1;
                                float zoomFactorV = 1;
                                RectangleF sourceRect = new System.Drawing.RectangleF(widthFactor * (float)CroppedAreaLeft * zoomFactorH
                                    , heightFactor * (float)CroppedAreaTop * zoomFactorV
                                    , widthFactor * (float)CroppedArea.Width * zoomFactorH
                                    , heightFactor * (float)CroppedArea.Height * zoomFactorV);
                                using (Graphics graph = Graphics.FromImage(bmp))
                                {
                                    graph.DrawImage(fullImg, destRect, sourceRect, System.Drawing.GraphicsUnit.Pixel);
                                }
                                // The file is always JPEG-encoded, whatever extension the user
                                // typed; errors from here show a generic message and keep the
                                // window open.
                                bmp.Save(sf.FileName, System.Drawing.Imaging.ImageFormat.Jpeg);
                                this.Close();
                            }
                        }
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("A file name is required!");
                    }
                }
            }
            catch (Exception)
            {
                System.Windows.MessageBox.Show("Error occured!");
            }
        }
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Any key ends the capture; if closing throws, the whole process exits with code
                // 0.
                this.Close();
            }
            catch
            {
                System.Environment.Exit(0);
            }
        }

        private void Window_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {

        }
        private void Window_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The preview event fires before child elements handle the double-click, so a
            // double-click anywhere sends the selection the same way as the Send menu item.
            SaveCroppedImage();

            this.Close();
            SentPic(tempFileName);
        }
        #endregion
    }
}
