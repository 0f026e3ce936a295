/*
 * Logs each drag that enters a browser, recording whether it carries a file or a link along with
 * the file name or link URL. Returning true from OnDragEnter tells CEF to cancel the drag, so
 * nothing dragged in is dropped onto the page.
 */
using CefSharp;
using System.Collections.Generic;
using System.Windows;

namespace TalveRa
{
    class DragHandler : IDragHandler
    {
        public bool OnDragEnter(IWebBrowser browserControl, IBrowser browser, IDragData dragData, DragOperationsMask mask)
        {
            // Drag data that is neither a file nor a link leaves both the type and the url empty
            // in the log line.
            string dataType = "";
            if (dragData.IsFile)
            {
                dataType = "file";
            }
            else if (dragData.IsLink)
            {
                dataType = "link";
            }
            string url = "";
            if (dragData.IsFile)
            {
                url = dragData.FileName;
            }
            else if (dragData.IsLink)
            {
                url = dragData.LinkUrl;
            }
            string info = $"browser: {browserControl.GetHashCode()}, data type: {dataType}, url: {url}, mask: {mask}";
            Logger.LogInfo("DragHandler.OnDragEnter - {0}", info);
            return true;
        }

        public void OnDraggableRegionsChanged(IWebBrowser browserControl, IBrowser browser, IList<DraggableRegion> regions)
        {
        }
    }
}
