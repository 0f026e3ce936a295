// Stand-in for the CefSharp browser engine, which no registry serves here: the browser behind the control. There is no page, so key events go nowhere.
namespace CefSharp
{
    internal class Browser : IBrowser, IBrowserHost
    {
        public IBrowserHost GetHost()
        {
            return this;
        }

        public void SendKeyEvent(KeyEvent keyEvent)
        {
        }
    }
}
