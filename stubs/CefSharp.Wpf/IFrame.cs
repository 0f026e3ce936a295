// Stand-in for the CefSharp browser engine, which no registry serves here: a frame of a page.
namespace CefSharp
{
    public interface IFrame
    {
        bool IsMain { get; }
        string Url { get; }
    }
}
