using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace LiveChat.CustomControls
{
    /// <summary>
    /// The base of every window of the client and the updater: a window with its own frame
    /// (Themes/Generic.xaml, or the style for the window's type in the dictionary that
    /// GetResourceDictionaryFileName names). The title bar shows the buttons that the Layout
    /// asks for; the window's code puts its main grid into contentborder.
    /// </summary>
    public class CustomWindow : Window
    {
        public Border contentborder;
        public TextBlock subwintitletext;
        public Label WindowTitle;
        public Button button_accept;
        public Button button_reject;
        protected TextBlock LoadingText;
        protected FrameworkElement TitleBar;
        protected Button OptionsButton;
        protected Button MinimizeButton;
        protected Button MaximizeButton;
        protected Button CloseButton;

        private Layout layout = Layout.Default;
        private bool allowResize = true;
        private ResourceDictionary frameDictionary;

        static CustomWindow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CustomWindow), new FrameworkPropertyMetadata(typeof(CustomWindow)));
        }

        public CustomWindow()
        {
            WindowStyle = WindowStyle.None;
            LoadFrameDictionary();
            // A window type whose frame dictionary has no style of its own gets the CustomWindow frame.
            if (TryFindResource(GetType()) == null && TryFindResource(DefaultStyleKey) == null)
            {
                Style = TryFindResource(typeof(CustomWindow)) as Style;
            }
            StateChanged += delegate { LoadFrameDictionary(); };
        }

        public Layout Layout
        {
            get { return layout; }
            set
            {
                layout = value;
                ApplyLayout();
            }
        }

        public bool AllowResize
        {
            get { return allowResize; }
            set
            {
                allowResize = value;
                ResizeMode = value ? ResizeMode.CanResize : ResizeMode.NoResize;
                ApplyLayout();
            }
        }

        /// <summary>
        /// A main window asks before it closes (OnConformClose); other windows hide (OnHide).
        /// </summary>
        public bool IsMainWindow { get; set; }

        /// <summary>
        /// Closing the logon window ends the program.
        /// </summary>
        public bool IsLoginWindow { get; set; }

        /// <summary>
        /// A title that the window sets anew when the language changes.
        /// </summary>
        public string WindowTitle_Dyn
        {
            get { return Title; }
            set { Title = value; }
        }

        public string GetDynamicString(string key)
        {
            return LCUserLanguage.GetDynamicString(key);
        }

        /// <summary>
        /// The pack URI of a resource dictionary that holds this window's frame style, or null.
        /// </summary>
        public virtual string GetResourceDictionaryFileName(WindowState state)
        {
            return null;
        }

        /// <summary>
        /// Called after the title bar's close button hid a window that is not a main window.
        /// </summary>
        public virtual void OnHide()
        {
        }

        /// <summary>
        /// Called when the window has been closed.
        /// </summary>
        public virtual void OnClose()
        {
        }

        /// <summary>
        /// Called by the title bar's options button.
        /// </summary>
        public virtual void OnDisplayOptions()
        {
        }

        /// <summary>
        /// Called by the title bar's close button of a main window: closes it, and ends the
        /// program for the logon window.
        /// </summary>
        public virtual void OnConformClose()
        {
            if (IsLoginWindow && Application.Current != null)
            {
                Application.Current.Shutdown();
                return;
            }
            Close();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            contentborder = GetTemplateChild("contentborder") as Border;
            subwintitletext = GetTemplateChild("subwintitletext") as TextBlock;
            WindowTitle = GetTemplateChild("WindowTitle") as Label;
            button_accept = GetTemplateChild("button_accept") as Button;
            button_reject = GetTemplateChild("button_reject") as Button;
            LoadingText = GetTemplateChild("LoadingText") as TextBlock;
            TitleBar = GetTemplateChild("PART_TitleBar") as FrameworkElement;
            OptionsButton = GetTemplateChild("PART_Options") as Button;
            MinimizeButton = GetTemplateChild("PART_Minimize") as Button;
            MaximizeButton = GetTemplateChild("PART_Maximize") as Button;
            CloseButton = GetTemplateChild("PART_Close") as Button;
            if (TitleBar != null)
            {
                TitleBar.MouseLeftButtonDown += TitleBar_MouseLeftButtonDown;
            }
            if (OptionsButton != null)
            {
                OptionsButton.Click += delegate { OnDisplayOptions(); };
            }
            if (MinimizeButton != null)
            {
                MinimizeButton.Click += delegate { WindowState = WindowState.Minimized; };
            }
            if (MaximizeButton != null)
            {
                MaximizeButton.Click += delegate { ToggleMaximized(); };
            }
            if (CloseButton != null)
            {
                CloseButton.Click += CloseButton_Click;
            }
            ApplyLayout();
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            OnClose();
        }

        /// <summary>
        /// Shows the frame parts that the Layout asks for.
        /// </summary>
        protected virtual void ApplyLayout()
        {
            bool loading = layout == Layout.Loading || layout == Layout.RCLoading;
            bool titleBar = !loading && layout != Layout.MainGridOnlyUserControlGrid;
            bool mainWindow = layout == Layout.Default || layout == Layout.Normal || layout == Layout.Vertical;
            SetVisible(TitleBar, titleBar);
            SetVisible(LoadingText, loading);
            SetVisible(OptionsButton, mainWindow);
            SetVisible(MinimizeButton, mainWindow || layout == Layout.Simple || layout == Layout.MinimumClose
                || layout == Layout.LCUpdateWindow || layout == Layout.RCLogonWindow || layout == Layout.OfficeButton);
            SetVisible(MaximizeButton, allowResize && (mainWindow || layout == Layout.Simple || layout == Layout.SingleContent
                || layout == Layout.Top_Resizable || layout == Layout.Y_posTitle___Above__DockFull
                || layout == Layout.LCAdminSubWindow || layout == Layout.LCMonitorSubWindow));
            SetVisible(CloseButton, !loading);
            bool acceptReject = layout == Layout.Style4 || layout == Layout.LCChatTransferNotifyWindow;
            SetVisible(button_accept, acceptReject);
            SetVisible(button_reject, acceptReject);
        }

        protected static void SetVisible(UIElement element, bool visible)
        {
            if (element != null)
            {
                element.Visibility = visible ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        private void LoadFrameDictionary()
        {
            string name = GetResourceDictionaryFileName(WindowState);
            if (name == null || (frameDictionary != null && frameDictionary.Source != null && frameDictionary.Source.OriginalString == name))
            {
                return;
            }
            try
            {
                ResourceDictionary dictionary = new ResourceDictionary();
                dictionary.Source = new Uri(name, UriKind.RelativeOrAbsolute);
                if (frameDictionary != null)
                {
                    Resources.MergedDictionaries.Remove(frameDictionary);
                }
                Resources.MergedDictionaries.Add(dictionary);
                frameDictionary = dictionary;
            }
            catch (Exception ex)
            {
                LiveChat.Entities.UserErrorLog.Log(ex, "CustomWindow.LoadFrameDictionary " + name);
            }
        }

        private void ToggleMaximized()
        {
            if (allowResize)
            {
                WindowState = WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized;
            }
        }

        private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                ToggleMaximized();
            }
            else if (e.ButtonState == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            if (IsMainWindow)
            {
                OnConformClose();
            }
            else
            {
                Hide();
                OnHide();
            }
        }
    }
}
