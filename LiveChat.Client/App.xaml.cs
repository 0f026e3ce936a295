/*
 * Starts the client application, with the logon window opened as the first window.
 */
#pragma warning disable 1591

namespace LiveChat.Client {
    
    
    /// <summary>
    /// App
    /// </summary>
    public partial class App : System.Windows.Application {
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent() {
            
            this.StartupUri = new System.Uri("LogonWindow.xaml", System.UriKind.Relative);
        }
        
        /// <summary>
        /// Application Entry Point.
        /// </summary>
        [System.STAThreadAttribute()]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public static void Main() {
            // Main runs on an STA thread, and Run blocks until the application shuts down.
            LiveChat.Client.App app = new LiveChat.Client.App();
            app.InitializeComponent();
            app.Run();
        }
    }
}

#pragma warning restore 1591
