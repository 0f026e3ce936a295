// Stand-in for the CefSharp browser engine, which no registry serves here: the answer to a sign-in question.
using System;

namespace CefSharp
{
    public interface IAuthCallback : IDisposable
    {
        bool IsDisposed { get; }
    }
}
