// Stand-in for the CefSharp browser engine, which no registry serves here: handed to the handlers as a parameter type only.
namespace CefSharp
{
    public enum CefTerminationStatus
    {
    }
}
