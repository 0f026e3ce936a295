// Stand-in for the CefSharp browser engine, which no registry serves here: one browser of a control.
namespace CefSharp
{
    public interface IBrowser
    {
        IBrowserHost GetHost();
    }
}
