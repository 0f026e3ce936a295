// Stand-in for the CefSharp browser engine, which no registry serves here: the answer to a request question.
using System;

namespace CefSharp
{
    public interface IRequestCallback : IDisposable
    {
        bool IsDisposed { get; }
        void Continue(bool allow);
    }
}
