// Stand-in for the CefSharp browser engine, which no registry serves here: the main frame of the browser control.
namespace CefSharp
{
    internal class LoadedFrame : IFrame
    {
        public LoadedFrame(string url)
        {
            Url = url;
        }

        public bool IsMain
        {
            get { return true; }
        }

        public string Url { get; private set; }
    }
}
