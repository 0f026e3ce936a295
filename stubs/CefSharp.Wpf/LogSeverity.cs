// Stand-in for the CefSharp browser engine, which no registry serves here: the engine's log level.
namespace CefSharp
{
    public enum LogSeverity
    {
        Info
    }
}
