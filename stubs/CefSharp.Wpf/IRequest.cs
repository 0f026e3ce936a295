// Stand-in for the CefSharp browser engine, which no registry serves here: a request of a page.
using System.Collections.Specialized;

namespace CefSharp
{
    public interface IRequest
    {
        string Url { get; }
        string Method { get; }
        TransitionType TransitionType { get; }
        NameValueCollection Headers { get; }
    }
}
