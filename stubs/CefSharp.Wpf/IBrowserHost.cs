// Stand-in for the CefSharp browser engine, which no registry serves here: the host that takes a browser's input.
namespace CefSharp
{
    public interface IBrowserHost
    {
        void SendKeyEvent(KeyEvent keyEvent);
    }
}
