using System.Windows;

namespace LiveChat.UserControls
{
    /// <summary>
    /// App
    /// </summary>
    public partial class App : Application
    {
    }
}
