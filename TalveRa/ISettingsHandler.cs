namespace TalveRa
{
    // Interface for General Settings in Smart Application
    public interface ISettingsHandler
    {
        void OnShowTicketWindow(System.Windows.Window parent);
    }
}
