/*
 * DoEvents runs pending dispatcher work synchronously by pushing a nested frame that a
 * Background-priority callback closes, so every higher-priority queued item runs first.
 */
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;

namespace LiveChat.UserControls
{
	public class WpfApplication : System.Windows.Application
	{
		private static DispatcherOperationCallback exitFrameCallback = new DispatcherOperationCallback(ExitFrame);

		public static void DoEvents()
		{
			DispatcherFrame frame = new DispatcherFrame();
			DispatcherOperation op = Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, exitFrameCallback, frame);
			Dispatcher.PushFrame(frame);
			// The frame can end before the callback has run; aborting stops it from running later.
			if (op.Status != DispatcherOperationStatus.Completed)
			{
				op.Abort();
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
