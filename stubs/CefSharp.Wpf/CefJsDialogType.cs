// Stand-in for the CefSharp browser engine, which no registry serves here: the kind of a page's script dialog.
namespace CefSharp
{
    public enum CefJsDialogType
    {
        Alert,
        Confirm,
        Prompt
    }
}
