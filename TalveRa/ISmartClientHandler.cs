using System;

namespace TalveRa
{
    // Interface for TalveRa Application
    public interface ISmartClientHandler
    {
        void OnStatusChange(string status); // can't send enum in JS
        void OnNotificationBadgeChange(int unreadMessages);
        void OnNotificationShow(string title, string message, string tag, string afterClick);
        // This happens when visit the app is pushed to foreground and notifications are cleared
        void OnNotificationClose(string[] tags); // array of tags inside of CEF and sent to OnNotificationShow
        // send messages to log, visible in PM report
        void OnLog(string msg);
        // setClipboard function
        void OnCopyToClipboard(string text);
        // Display login form for ValroVel user
        void OnLoginForm();
        void OnAgentLogin(string login, string appUrl); // called after login
        // Chat activity notification
        void OnConnectionEvent(string type, string license, string agent, UInt64 timestamp, string message);
        void OnDebug(string msg);
        void OnReloadApp();
    }
}
