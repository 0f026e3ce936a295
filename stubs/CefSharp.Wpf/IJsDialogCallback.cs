// Stand-in for the CefSharp browser engine, which no registry serves here: the answer to a script dialog.
using System;

namespace CefSharp
{
    public interface IJsDialogCallback : IDisposable
    {
        bool IsDisposed { get; }
        void Continue(bool success);
        void Continue(bool success, string userInput);
    }
}
