// Stand-in for the CefSharp browser engine, which no registry serves here: how a navigation was started.
namespace CefSharp
{
    public enum TransitionType
    {
        LinkClicked
    }
}
