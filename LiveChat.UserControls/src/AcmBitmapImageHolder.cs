/*
 * Wraps an Image around a BitmapImage loaded from a URI and sizes the Image to the bitmap. The
 * constructor takes width and height from the bitmap, substituting 50 when a dimension reports
 * 1.0, then pins the minimum and maximum sizes to that value. When the download completes, the
 * handler copies the bitmap's size onto Width and Height, and a failed download shows an error box
 * with the exception.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace LiveChat.UserControls
{
    public class AcmBitmapImageHolder
    {
        public Image Image;
        public BitmapImage BitmapImage { get; set; }

        /// <summary>
        /// Creates a new Image when the caller does not supply one.
        /// </summary>
        public AcmBitmapImageHolder(Uri uriImgSource)
            : this(new Image(), uriImgSource)
        {

        }

        public AcmBitmapImageHolder(Image image, Uri uriImgSource)
        {
            Image = image;
            BitmapImage = new BitmapImage(uriImgSource);
            Image.Width = 1.0 == BitmapImage.Width ? 50 : BitmapImage.Width;
            Image.Height = 1.0 == BitmapImage.Height ? 50 : BitmapImage.Height;

            BitmapImage.DownloadCompleted += BitmapImage_DownloadCompleted;
            BitmapImage.DownloadFailed += BitmapImage_DownloadFailed;

            Image.Source = BitmapImage;

            Image.MaxHeight = Image.Height;
            Image.MinHeight = Image.Height;

            Image.MaxWidth = Image.Width;
            Image.MinWidth = Image.Width;
        }

        private void BitmapImage_DownloadCompleted(object sender, EventArgs e)
        {
            if (sender is BitmapImage)
            {
                Image.Width = BitmapImage.Width;
                Image.Height = BitmapImage.Height;

                Image.MaxHeight = Image.Height;
                Image.MinHeight = Image.Height;

                Image.MaxWidth = Image.Width;
                Image.MinWidth = Image.Width;
            }
        }

        private void BitmapImage_DownloadFailed(object sender, System.Windows.Media.ExceptionEventArgs e)
        {
            MessageBox.Show(Res.txtLoadPictureFailed + "\n\r" + e.ErrorException, Res.txtEditorName, MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
        }
    }
}
