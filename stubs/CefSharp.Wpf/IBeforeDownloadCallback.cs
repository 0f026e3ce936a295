// Stand-in for the CefSharp browser engine, which no registry serves here: the answer to a download question.
using System;

namespace CefSharp
{
    public interface IBeforeDownloadCallback : IDisposable
    {
        bool IsDisposed { get; }
        void Continue(string downloadPath, bool showDialog);
    }
}
