// Stand-in for the CefSharp browser engine, which no registry serves here: a key event sent to the page.
namespace CefSharp
{
    public class KeyEvent
    {
        public int WindowsKeyCode { get; set; }
        public KeyEventType Type { get; set; }
    }
}
