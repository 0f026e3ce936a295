// Stand-in for the CefSharp browser engine, which no registry serves here: a download of a page.
namespace CefSharp
{
    public class DownloadItem
    {
        public int Id { get; set; }
        public string Url { get; set; }
        public string SuggestedFileName { get; set; }
        public string MimeType { get; set; }
        public bool IsCancelled { get; set; }
        public bool IsComplete { get; set; }
        public string FullPath { get; set; }
    }
}
