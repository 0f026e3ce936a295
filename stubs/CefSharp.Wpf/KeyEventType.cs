// Stand-in for the CefSharp browser engine, which no registry serves here: the kind of a key event sent to the page.
namespace CefSharp
{
    public enum KeyEventType
    {
        Char
    }
}
