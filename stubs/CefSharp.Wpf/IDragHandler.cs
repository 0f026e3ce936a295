// Stand-in for the CefSharp browser engine, which no registry serves here: the drag-and-drop handler.
using System.Collections.Generic;

namespace CefSharp
{
    public interface IDragHandler
    {
        bool OnDragEnter(IWebBrowser browserControl, IBrowser browser, IDragData dragData, DragOperationsMask mask);
        void OnDraggableRegionsChanged(IWebBrowser browserControl, IBrowser browser, IList<DraggableRegion> regions);
    }
}
