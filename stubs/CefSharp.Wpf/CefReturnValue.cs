// Stand-in for the CefSharp browser engine, which no registry serves here: a resource handler's answer.
namespace CefSharp
{
    public enum CefReturnValue
    {
        Continue
    }
}
