/*
 * Keeps the update window invisible until a half-second timer finds its content border ready, then
 * builds the update grid on the UI thread and makes the window visible. Each timer tick stops the
 * timer and restarts it unless it hands off to UpdateFrameLayout. Closing asks for confirmation
 * while the update is unfinished, then stops it.
 */
using System;
using System.Windows.Controls;
using System.Timers;
using System.Threading;
using System.Windows;
using LiveChat.CustomControls;

namespace LiveChat.Update
{
	/// <summary>
	/// UpdateWindow.xaml 的交互逻辑
	/// </summary>
	public partial class UpdateWindow:CustomWindow
	{
		private Skin skin;
        private System.Timers.Timer ts;
        public LCUpdateMainGrid mg;
		public UpdateWindow()
		{
			InitializeComponent();		
			InitializeSkins();
			AllowResize = false;
			IsMainWindow = true;

			// The window stays transparent until UpdateFrameLayout has placed the grid and sets
			// the opacity to 1.
			this.Opacity = 0;
			this.Layout = LiveChat.CustomControls.Layout.LCUpdateWindow;
			this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;

            ts = new System.Timers.Timer();
            ts.Interval = 500;
            ts.Elapsed += new System.Timers.ElapsedEventHandler(ts_Elapsed);
            ts.Start();
		}
		private void InitializeSkins()
		{
			skin = new AppDomainAssemblySkin("Aero", new System.Reflection.AssemblyName("PresentationFramework.Aero, Version=3.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35"));
			skin.Load();
		}

		private bool isBindControls;

		private void UpdateFrameLayout()
		{
			// ContextIdle defers the work until the dispatcher is idle, and the null check keeps a
			// second queued call from replacing the grid.
			this.Dispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.ContextIdle,
				new ThreadStart(
				delegate
				{
					if (contentborder.Child == null)
					{
						contentborder.Child = new LCUpdateMainGrid(this);
                        mg = contentborder.Child as LCUpdateMainGrid;

						this.Opacity = 1;
						isBindControls = true;
						if (ts != null)
						{
							ts.Stop();
						}
					}
					else
					{
						if (ts != null)
						{
							ts.Stop();
						}
					}
				}
				)
			);
		}

		private void ts_Elapsed(object sender, ElapsedEventArgs e)
		{
			// Stopping first keeps ticks from overlapping while this one decides what to do.
			ts.Stop();
			try
			{
				if (contentborder != null && !isBindControls)
				{
					new Thread(
						new ThreadStart(
							delegate
							{
								UpdateFrameLayout();
							}
							)
						).Start();
				}
				else
				{
					ts.Start();
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
				ts.Start();
			}
		}

        /// <summary>
        /// 确认关闭窗口
        /// </summary>
        public override void OnConformClose()
        {
            if (ConfirmQuit())
            {
                Environment.Exit(0);
            }
        }

        private void CustomWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!ConfirmQuit())
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// This flag guards against re-entry: while the confirmation box is open, another close
        /// request returns false instead of opening a second box.
        /// </summary>
        private bool onConfirm = false;
        private bool ConfirmQuit()
        {
            if (onConfirm) return false;

            if (mg!=null && !mg.isFinished)
            {
                onConfirm = true;
                if(MessageBox.Show(LCUserLanguage.GetDynamicString("Confirm_Quit"), "", MessageBoxButton.OKCancel) != MessageBoxResult.OK)
                {
                    onConfirm = false;
                    return false;
                }
                onConfirm = false;

                // After the user confirms, the running update is stopped before the caller exits
                // or lets the window close.
                mg.StopUpdate();
            }
            return true;
        }
	}
}
