// Stand-in for the CefSharp browser engine, which no registry serves here: the engine's start and stop.
// It records the settings, which the browser control reads.
namespace CefSharp
{
    public static class Cef
    {
        internal static CefSettings Settings { get; private set; }

        public static bool IsInitialized { get; private set; }

        public static bool Initialize(CefSettings settings)
        {
            Settings = settings;
            IsInitialized = true;
            return true;
        }

        public static void Shutdown()
        {
            IsInitialized = false;
        }
    }
}
