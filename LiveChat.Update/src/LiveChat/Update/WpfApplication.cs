/*
 * Provides DoEvents for WPF. It queues a Background-priority callback that ends a new dispatcher
 * frame, then pushes that frame, so queued work of higher priority runs before DoEvents returns.
 */
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace LiveChat.Update
{
    public class WpfApplication : Application
    {
        private static DispatcherOperationCallback exitFrameCallback = new DispatcherOperationCallback(ExitFrame);
        public static void DoEvents()
        {
            DispatcherFrame frame = new DispatcherFrame();
            DispatcherOperation dispatcherOperation = Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, exitFrameCallback, frame);
            Dispatcher.PushFrame(frame);
            // If the frame ended some other way, the still-pending callback is aborted so it does
            // not stay in the queue.
            if (dispatcherOperation.Status != DispatcherOperationStatus.Completed)
            {
                dispatcherOperation.Abort();
            }
        }
        private static object ExitFrame(object state)
        {
            DispatcherFrame frame = state as DispatcherFrame;
            frame.Continue = false;
            return null;
        }
    }
}
