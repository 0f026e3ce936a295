// Stand-in for the CefSharp browser engine, which no registry serves here: the engine's own context menu.
namespace CefSharp
{
    public interface IMenuModel
    {
        void Clear();
    }
}
