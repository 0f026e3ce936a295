// Stand-in for the CefSharp browser engine, which no registry serves here: the control of a running download.
using System;

namespace CefSharp
{
    public interface IDownloadItemCallback : IDisposable
    {
        bool IsDisposed { get; }
    }
}
