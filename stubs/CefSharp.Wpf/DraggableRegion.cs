// Stand-in for the CefSharp browser engine, which no registry serves here: handed to the drag handler as a parameter type only.
namespace CefSharp
{
    public class DraggableRegion
    {
    }
}
