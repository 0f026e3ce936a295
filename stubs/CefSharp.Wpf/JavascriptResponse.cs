// Stand-in for the CefSharp browser engine, which no registry serves here: the result of a script run in the page.
namespace CefSharp
{
    public class JavascriptResponse
    {
        public bool Success { get; set; }
        public object Result { get; set; }
        public string Message { get; set; }
    }
}
