// Stand-in for the CefSharp browser engine, which no registry serves here: a browser control as the handlers receive it.
namespace CefSharp
{
    public interface IWebBrowser
    {
    }
}
