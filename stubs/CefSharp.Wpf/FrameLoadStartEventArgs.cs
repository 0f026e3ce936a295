// Stand-in for the CefSharp browser engine, which no registry serves here: a frame starts to load.
using System;

namespace CefSharp
{
    public class FrameLoadStartEventArgs : EventArgs
    {
        public FrameLoadStartEventArgs(IFrame frame, string url)
        {
            Frame = frame;
            Url = url;
        }

        public IFrame Frame { get; private set; }
        public string Url { get; private set; }
    }
}
