/*
 * Shows a visitor's details in a popped-out chat view and borrows the chat log, edit area and
 * visitor info popup from other controls by moving them into its own LayoutRoot. Init copies the
 * visitor's fields into dependency properties, looks up a telephone number from the visitor card
 * when an email is known, computes the stay time, moves the borrowed controls and starts a
 * one-second refresh timer. Each tick recomputes all fields from the same Visitor object on the
 * dispatcher. Loaded and Unloaded start and stop that timer, so refreshing pauses while the
 * control is out of the visual tree.
 */
using System;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Collections.Generic;
using LiveChat.CustomControls;
using LiveChat.Entities;



namespace LiveChat.UserControls
{
    public partial class LCPopChatWindowMainGrid : UserControl
    {
        private DateTime dtCreate = new DateTime();
        /// <summary>
        /// Each visitor field is a string dependency property defaulting to empty, so bound
        /// elements update whenever Init or setNewTime assigns it; the stay-time property is
        /// registered as "VisitorStayTime", matching its wrapper rather than its field name.
        /// </summary>
        public static DependencyProperty VisitorNameTextProperty = DependencyProperty.Register("VisitorNameText", typeof(string), typeof(LCPopChatWindowMainGrid), new FrameworkPropertyMetadata(string.Empty));
        public static DependencyProperty VisitorLocationTextProperty = DependencyProperty.Register("VisitorLocationText", typeof(string), typeof(LCPopChatWindowMainGrid), new FrameworkPropertyMetadata(string.Empty));
        public static DependencyProperty VisitorEmailTextProperty = DependencyProperty.Register("VisitorEmailText", typeof(string), typeof(LCPopChatWindowMainGrid), new FrameworkPropertyMetadata(string.Empty));
        public static DependencyProperty VisitorStayTimeTextProperty = DependencyProperty.Register("VisitorStayTime", typeof(string), typeof(LCPopChatWindowMainGrid), new FrameworkPropertyMetadata(string.Empty));
        public static DependencyProperty VisitorIPTextProperty = DependencyProperty.Register("VisitorIPText", typeof(string), typeof(LCPopChatWindowMainGrid), new FrameworkPropertyMetadata(string.Empty));
        public static DependencyProperty VisitorTelTextProperty = DependencyProperty.Register("VisitorTelText", typeof(string), typeof(LCPopChatWindowMainGrid), new FrameworkPropertyMetadata(string.Empty));
        public static DependencyProperty KeyWordProperty = DependencyProperty.Register("KeyWord", typeof(string), typeof(LCPopChatWindowMainGrid), new FrameworkPropertyMetadata(String.Empty));
        public LCChatToolBar ChatToolBar;
        public LCServiceMainGrid_New ServiceMainGrid;
        public LCCellChatWinDow ParentCell;
        public TestVisitor Visitor;
        public TestVisitor LastVisitor;
        /// <summary>
        /// The parent cell's chat log box after it has been moved into this control.
        /// </summary>
        public RichEditor _ChatLogBox;

        /// <summary>
        /// Each pattern captures in group 1 the digits just before ".png" and a quote inside an
        /// image tag, upper-case IMG for the first and lower-case img for the second as written;
        /// for example &lt;img src="face/12.png" /&gt; gives 12.
        /// </summary>
        public string RegexModel_IE = "<IMG(?!<IMG).*?(\\d+)\\.png['\"].*?\\s*?/?>", RegexModel_FF = "<img(?!<img).*?(\\d+)\\.png['\"].*?\\s*?/?>";
        private TestVisitorCard VisitorCardEntity;
        public Popup _VisitorInfoPop;
        public Grid _EditGrid;
        /// <summary>
        /// Drives the once-per-second refresh; it is recreated on each Init.
        /// </summary>
        private System.Timers.Timer sysTimeRefresh;

        public string VisitorNameText
        {
            get { return (string)GetValue(VisitorNameTextProperty); }
            set { SetValue(VisitorNameTextProperty, value); }
        }
        public string VisitorLocationText
        {
            get { return (string)GetValue(VisitorLocationTextProperty); }
            set { SetValue(VisitorLocationTextProperty, value); }
        }
        public string VisitorEmailText
        {
            get { return (string)GetValue(VisitorEmailTextProperty); }
            set { SetValue(VisitorEmailTextProperty, value); }
        }
        public string VisitorStayTime
        {
            get { return (string)GetValue(VisitorStayTimeTextProperty); }
            set { SetValue(VisitorStayTimeTextProperty, value); }
        }
        public string VisitorIPText
        {
            get { return (string)GetValue(VisitorIPTextProperty); }
            set { SetValue(VisitorIPTextProperty, value); }
        }
        public string VisitorTelText
        {
            get { return (string)GetValue(VisitorTelTextProperty); }
            set { SetValue(VisitorTelTextProperty, value); }
        }
        public string KeyWord
        {
            get { return (string)GetValue(KeyWordProperty); }
            set { SetValue(KeyWordProperty, value); }
        }

        public LCPopChatWindowMainGrid(LCCellChatWinDow cell, LCServiceMainGrid_New servicemaingrid, TestVisitor visitor, TestVisitor lastvisitor)
        {
            this.InitializeComponent();
            // Loaded restarts the timer when the control is attached again, and Unloaded stops it
            // so no refresh work runs while detached.
            this.Loaded += (s, e) => { if (sysTimeRefresh != null) sysTimeRefresh.Start(); };
            this.Unloaded += (s, e) => { if (sysTimeRefresh != null) sysTimeRefresh.Stop(); };
            this.Init(cell, servicemaingrid, visitor, lastvisitor);
        }

        /// <summary>
        /// visitor must be non-null, because its Location is read before the later null checks.
        /// </summary>
        public void Init(LCCellChatWinDow cell, LCServiceMainGrid_New servicemaingrid, TestVisitor visitor, TestVisitor lastvisitor)
        {
            this.ServiceMainGrid = servicemaingrid;
            this.Visitor = visitor;
            this.LastVisitor = lastvisitor;
            this.ParentCell = cell;
            this.VisitorLocationText = visitor.Location;
            VisitorNameText = string.IsNullOrEmpty(visitor.VisitorName) ? ServiceMainGrid.GetDynamicString("Anonymous") : visitor.VisitorName;
            VisitorIPText = visitor.IP;
            VisitorEmailText = string.IsNullOrEmpty(visitor.VisitorEmail) ? "--" : visitor.VisitorEmail;

            string strTelNumber = "";
            if (visitor != null && !string.IsNullOrEmpty(visitor.VisitorEmail))
            {
                // The telephone number comes from the visitor card looked up by email; without an
                // email the field stays empty.
                VisitorCardEntity = servicemaingrid.LC_GetVisitorCard(visitor.VisitorEmail);
                strTelNumber = VisitorCardEntity.TelephoneNumber.ToString();

            }
            VisitorTelText = strTelNumber;
            if (visitor != null)
            {
                // Hours are not wrapped at 24: a visitor created 1 day, 2 hours, 5 minutes and 7
                // seconds ago shows "26:05:07", while a zero or negative span shows "00:00:00".
                TimeSpan ts = LCUser.curWinSystemDateTime - visitor.CreateTime;
                string strVisiteStayTime = ts.Ticks > 0 ? ((int)ts.TotalHours).ToString("00") + ":" + ts.Minutes.ToString("00") + ":" + ts.Seconds.ToString("00") : "00:00:00";
                VisitorStayTime = strVisiteStayTime;
            }
            this.GetRelativeControls();
            // Disposing the previous timer before creating a new one keeps a repeated Init from
            // leaving two timers refreshing.
            if (sysTimeRefresh != null) sysTimeRefresh.Dispose();
            sysTimeRefresh = new System.Timers.Timer();
            sysTimeRefresh.Interval = 1000d;
            sysTimeRefresh.Elapsed += new System.Timers.ElapsedEventHandler(sysTimeRefresh_Elapsed);
            sysTimeRefresh.Start();

        }

        /// <summary>
        /// Elapsed runs off the UI thread, so this starts a thread that only queues setNewTime on
        /// the dispatcher; exceptions here are shown in a message box.
        /// </summary>
        private void sysTimeRefresh_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                if (ServiceMainGrid != null)
                {
                    ThreadStart newThread = delegate()
                    {
                        setNewTime();
                    };
                    new Thread(newThread).Start();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Runs at ContextIdle on the UI thread; because it re-reads the Visitor object each
        /// second, changes to that object appear within a second, and the visitor card is fetched
        /// again on every tick that has an email.
        /// </summary>
        private void setNewTime()
        {
            this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle, (ThreadStart)delegate()
                {
                    if (Visitor != null)
                    {
                        VisitorLocationText = Visitor.Location;
                        VisitorNameText = string.IsNullOrEmpty(Visitor.VisitorName) ? ServiceMainGrid.GetDynamicString("Anonymous") : Visitor.VisitorName;
                        VisitorIPText = Visitor.IP;
                        VisitorEmailText = string.IsNullOrEmpty(Visitor.VisitorEmail) ? "--" : Visitor.VisitorEmail;

                        string strTelNumber = "";
                        if (Visitor != null && !string.IsNullOrEmpty(Visitor.VisitorEmail))
                        {
                            VisitorCardEntity = ServiceMainGrid.LC_GetVisitorCard(Visitor.VisitorEmail);
                            strTelNumber = VisitorCardEntity.TelephoneNumber.ToString();
                        }
                        VisitorTelText = strTelNumber;
                        TimeSpan ts = LCUser.curWinSystemDateTime - Visitor.CreateTime;
                        string strVisiteStayTime = ts.Ticks > 0 ? ((int)ts.TotalHours).ToString("00") + ":" + ts.Minutes.ToString("00") + ":" + ts.Seconds.ToString("00") : "00:00:00";
                        VisitorStayTime = strVisiteStayTime;
                    }

                });
        }

        /// <summary>
        /// The three moves run in order; if one throws, the error is logged and the remaining
        /// controls are not moved.
        /// </summary>
        private void GetRelativeControls()
        {
            try
            {
                this.GetChatLogBox();
                this.GetEditZone();
                this.GetPopup();

            }
            catch (Exception ex)
            {
                UserErrorLog.Log(ex, "LCPopChatWindowMainGrid.xaml..cs 中：GetRelativeControls()方法！");
            }
        }

        /// <summary>
        /// A WPF element can have only one parent, so the chat log is removed from the parent
        /// cell's chatlogwindow before being added to row 1 here; the name is registered only when
        /// not already found, since registering a name twice throws.
        /// </summary>
        private void GetChatLogBox()
        {
            RichEditor chatlogbox = this.ParentCell.ChatLogBox;
            this.ParentCell.chatlogwindow.Children.Remove(chatlogbox);
            this.LayoutRoot.Children.Add(chatlogbox);
            chatlogbox.SetValue(Grid.RowProperty, 1);
            if (this.FindName("ChatLogBox") == null)
            {
                this.RegisterName("ChatLogBox", chatlogbox);
            }
            _ChatLogBox = chatlogbox;
        }

        /// <summary>
        /// The edit grid leaves the service main grid's LayoutRoot and sits in row 3 here until
        /// something moves it back.
        /// </summary>
        private void GetEditZone()
        {
            Grid editgrid = ServiceMainGrid.EditGrid;
            ServiceMainGrid.LayoutRoot.Children.Remove(editgrid);
            this.LayoutRoot.Children.Add(editgrid);
            editgrid.SetValue(Grid.RowProperty, 3);
            if (this.FindName("EditGrid") == null)
            {
                this.RegisterName("EditGrid", editgrid);
            }
            _EditGrid = editgrid;
        }

        /// <summary>
        /// The popup is taken from the same chatlogwindow and placed in row 1, alongside the chat
        /// log.
        /// </summary>
        private void GetPopup()
        {
            Popup pop = this.ParentCell.VisitorInfoPop;
            this.ParentCell.chatlogwindow.Children.Remove(pop);
            this.LayoutRoot.Children.Add(pop);
            pop.SetValue(Grid.RowProperty, 1);
            if (this.FindName("VisitorInfoPop") == null)
            {
                this.RegisterName("VisitorInfoPop", pop);
            }
            this._VisitorInfoPop = pop;
        }
    }
}
