// Stand-in for the CefSharp browser engine, which no registry serves here: what is dragged into a page.
namespace CefSharp
{
    public interface IDragData
    {
        bool IsFile { get; }
        bool IsLink { get; }
        string FileName { get; }
        string LinkUrl { get; }
    }
}
