/*
 * Asks the user to accept or reject an incoming chat transfer, with a countdown that rejects
 * automatically when it runs out. The constructor starts a 100 ms polling timer that waits for the
 * templated content border, then fills the message, button and title texts and wires the buttons
 * once. Init starts a one-second countdown timer; callers must set serviceMainGrid and
 * ChatTransferArgs and call Init before the buttons, the countdown or OnHide can act, since those
 * paths use ts1 and the transfer ids. isRejectMessageSent records that an accept or reject has
 * gone out, so hiding the window does not send a second reply.
 */
using System;
using System.ServiceModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using LiveChat.CustomControls;
using LiveChat.Entities;
using System.Timers;
using System.Threading;

namespace LiveChat.UserControls
{
    public partial class LCChatTransferNoifyWindow : CustomWindow
    {
        /// <summary>
        /// Points the default style key at this type so the theme style keyed on it is applied.
        /// </summary>
        static LCChatTransferNoifyWindow()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(LCChatTransferNoifyWindow), new FrameworkPropertyMetadata(typeof(LCChatTransferNoifyWindow)));
        }


        /// <summary>
        /// Holds the session, visitor, group and auto user ids passed to every accept or reject
        /// call.
        /// </summary>
        public TransferEventArgs ChatTransferArgs { get; set; }
        /// <summary>
        /// Supplies localized button and title strings and sends the accept and reject messages.
        /// </summary>
        public LCServiceMainGrid_New serviceMainGrid;
        /// <summary>
        /// Becomes true once the named controls are found and the click handlers attached, which
        /// stops the polling and prevents the handlers being attached twice.
        /// </summary>
        bool isBindControls;
        TextBlock MessageContent;
        int TimerCount = 30;
        public string messagecontent;
        System.Timers.Timer ts;
        System.Timers.Timer ts1;
        public Label SubWinTitle;
        public TextBlock TimerText;
        /// <summary>
        /// Also set after an accept, so OnHide sends no reject once any reply has gone out.
        /// </summary>
        bool isRejectMessageSent;

        public LCChatTransferNoifyWindow(String messagecontent)
        {
            InitializeComponent();
            this.Layout = CustomControls.Layout.Style4;
            this.messagecontent = messagecontent;
            this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            this.Height = 150;
            this.Width = 350;

            // System.Timers.Timer raises Elapsed off the UI thread, so ts_Elapsed only queues work
            // onto the dispatcher.
            ts = new System.Timers.Timer();
            ts.Interval = 100;
            ts.Elapsed += new System.Timers.ElapsedEventHandler(ts_Elapsed);
            ts.Start();
        }

        public void Init()
        {
            this.AllowResize = false;

            TimerCount = 30;
            ts1 = new System.Timers.Timer();
            // Each tick stops this timer and restarts it only after the dispatcher has handled the
            // tick, so ticks never overlap.
            ts1.Interval = 1000;
            ts1.Elapsed += new ElapsedEventHandler(ts1_Elapsed);
            ts1.Start();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Picks up the countdown text block as soon as the template exists, so the first tick
            // can already show the count.
            if (TimerText == null && contentborder != null)
            {
                TimerText = contentborder.FindName("Lb_Timer") as TextBlock;
            }
        }

        void UpdateFrameLayout()
        {
            // ContextIdle defers the lookup until layout has run; isBindControls is checked again
            // inside because several ticks may queue this delegate before the first one binds.
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, (ThreadStart)delegate()
            {
                if (!isBindControls && this.contentborder.Child != null)
                {
                    MessageContent = this.contentborder.FindName("Lb_MessageContent") as TextBlock;
                    TimerText = this.contentborder.FindName("Lb_Timer") as TextBlock;
                    if (MessageContent != null)
                    {
                        MessageContent.Text = messagecontent;
                    }

                    if (this.button_accept != null)
                    {
                        button_accept.Content = serviceMainGrid.GetDynamicString("S_Button_accept");
                        this.button_accept.Click += new RoutedEventHandler(button_accept_Click);
                    }

                    if (this.button_reject != null)
                    {
                        button_reject.Content = serviceMainGrid.GetDynamicString("S_Button_reject");
                        this.button_reject.Click += new RoutedEventHandler(button_reject_Click);
                    }

                    if (SubWinTitle != null)
                    {
                        SubWinTitle.Content = serviceMainGrid.GetDynamicString("S_ChatTransfer_WinTitle");
                    }
                    isBindControls = true;
                    ts.Stop();
                }
            });
        }


        void button_reject_Click(object sender, RoutedEventArgs e)
        {
            this.RejectTransfer();
            this.Close();
        }

        /// <summary>
        /// Stops the countdown and sends a reject whose last argument is false, unlike the timeout
        /// reject that passes true.
        /// </summary>
        private void RejectTransfer()
        {
            ts1.Stop();
            this.button_reject.IsEnabled = false;
            serviceMainGrid.SendRejectTransfer(this.ChatTransferArgs.ChatSessionId, this.ChatTransferArgs.NewChatSessionId, ChatTransferArgs.VisitorId, ChatTransferArgs.AutoUserId, false);
            isRejectMessageSent = true;
            this.button_reject.IsEnabled = true;
        }

        void button_accept_Click(object sender, RoutedEventArgs e)
        {
            ts1.Stop();
            this.button_accept.IsEnabled = false;
            // If a reject already went out, no accept is sent, but the view still switches to the
            // visitor's chat.
            if (!isRejectMessageSent)
            {
                serviceMainGrid.SendAcceptTransfer(this.ChatTransferArgs.ChatSessionId, this.ChatTransferArgs.NewChatSessionId, this.ChatTransferArgs.VisitorId, this.ChatTransferArgs.GroupId, this.ChatTransferArgs.AutoUserId, LCUser.UserId);
                isRejectMessageSent = true;
            }


            serviceMainGrid.SwitchToVisitorChat(this.ChatTransferArgs.VisitorId);

            this.button_accept.IsEnabled = true;
            this.Close();

        }

        public override string GetResourceDictionaryFileName(WindowState state)
        {
            return @"/LiveChat.UserControls;component/Themes/resFrameStyleLCChatTransferNoifyWindow.xaml";
        }

        /// <summary>
        /// Starts a thread that merely queues UpdateFrameLayout on the dispatcher; exceptions
        /// raised here are logged rather than thrown.
        /// </summary>
        void ts_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                if (contentborder != null && !this.isBindControls)
                {
                    ThreadStart newThread = delegate()
                    {
                        UpdateFrameLayout();
                    };
                    new Thread(newThread).Start();
                }
            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "ts_Elapsed");
            }
        }

        /// <summary>
        /// Starting from 30, ticks display 30 down to 0 over 31 seconds; the tick that finds
        /// TimerCount at -1 sends the timeout reject and closes, about 32 seconds after Init.
        /// </summary>
        void ts1_Elapsed(object sender, ElapsedEventArgs e)
        {
            this.ts1.Stop();
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, (ThreadStart)delegate()
            {
                if (TimerCount >= 0)
                {
                    if (TimerText != null)
                    {
                        TimerText.Text = TimerCount.ToString();
                    }
                    else
                    {
                        // Until the text block is found, this tick shows nothing, though the count
                        // still decreases.
                        try
                        {
                            TimerText = this.contentborder.FindName("Lb_Timer") as TextBlock;
                        }
                        catch { }
                    }

                    TimerCount--;
                    ts1.Start();
                }
                else
                {
                    serviceMainGrid.SendRejectTransfer(this.ChatTransferArgs.ChatSessionId, this.ChatTransferArgs.NewChatSessionId, this.ChatTransferArgs.VisitorId, this.ChatTransferArgs.AutoUserId, true);
                    isRejectMessageSent = true;
                    button_accept.IsEnabled = false;
                    this.Close();
                    ts1.Stop();
                }
            });
        }

        private void CustomWindow_Closed(object sender, System.EventArgs e)
        {
            this.ts1.Stop();
        }

        private void CustomWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        /// <summary>
        /// Hiding counts as a refusal: a non-timeout reject is sent unless an accept or reject
        /// already went out, and the window then closes.
        /// </summary>
        public override void OnHide()
        {
            base.OnHide();
            this.ts1.Stop();
            if (!isRejectMessageSent)
            {
                serviceMainGrid.SendRejectTransfer(this.ChatTransferArgs.ChatSessionId, this.ChatTransferArgs.NewChatSessionId, ChatTransferArgs.VisitorId, ChatTransferArgs.AutoUserId, false);
            }
            this.Close();
        }

    }
}
