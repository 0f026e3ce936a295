// Stand-in for the CefSharp browser engine, which no registry serves here: why a load failed.
namespace CefSharp
{
    public enum CefErrorCode
    {
        Failed
    }
}
