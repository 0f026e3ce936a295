/*
 * Captures the primary screen by pressing and releasing Print Screen, then reads the clipboard
 * bitmap at context-idle dispatcher priority. That bitmap is redrawn at primary-screen size as
 * 24-bit RGB, saved as BMP into a memory stream, loaded into the public BitmapImage and handed to
 * a new CroppingCanvas.
 */
using LiveChat.UserControls;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Media.Imaging;

namespace VELTARIX.WPF.ScreenCropping
{
    public class ScreenCropper
    {
        /// <summary>
        /// Filled only inside the deferred callback, so it remains uninitialized until that
        /// callback runs after the constructor returns.
        /// </summary>
        public BitmapImage bi = new BitmapImage();

        private Size ScreenSize
        {
            get { return Screen.PrimaryScreen.Bounds.Size; }
        }

        public ScreenCropper(CroppingCanvas screencropper, LCServiceMainGrid_New ServiceMainGrid, LCPopChatWindow popwin)
        {
            SCKeyboard.Press(System.Windows.Input.Key.Snapshot);
            SCKeyboard.Release(System.Windows.Input.Key.Snapshot);
            // Deferring to ContextIdle lets queued work, including handling of the key press, run
            // before the clipboard is read.
            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, new System.Threading.ThreadStart(delegate
            {
                var imgData = System.Windows.Forms.Clipboard.GetDataObject();
                if (imgData.GetDataPresent(System.Windows.Forms.DataFormats.Bitmap, true))
                {
                    var bitmap = imgData.GetData(System.Windows.Forms.DataFormats.Bitmap, true) as System.Drawing.Bitmap;
                    Bitmap myBitmap = new Bitmap(ScreenSize.Width, ScreenSize.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                    System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(myBitmap);
                    Rectangle r = new Rectangle(0, 0, ScreenSize.Width, ScreenSize.Height);
                    // Copies the top-left screen-sized region pixel for pixel; on a 1920x1080
                    // screen that is columns 0 to 1919 and rows 0 to 1079.
                    g.DrawImage(bitmap, r, 0, 0, ScreenSize.Width, ScreenSize.Height, GraphicsUnit.Pixel);
                    g.Dispose();
                    bitmap.Dispose();
                    bi.BeginInit();
                    System.IO.MemoryStream memoryStream2 = new System.IO.MemoryStream();
                    myBitmap.Save(memoryStream2, System.Drawing.Imaging.ImageFormat.Bmp);
                    myBitmap.Dispose();
                    // Save leaves the position at the end, so the stream is rewound before
                    // BitmapImage reads it.
                    memoryStream2.Seek(0, System.IO.SeekOrigin.Begin);
                    bi.StreamSource = memoryStream2;
                    bi.EndInit();

                    screencropper = new CroppingCanvas(bi, ServiceMainGrid, popwin);
                }
            }));

        }
    }
}
