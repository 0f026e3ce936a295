/*
 * Holds the shared string constants for the app's identity, its app and queue server addresses,
 * and the agent status texts. It also holds the names used to bridge the host window and the
 * page's script: a format that registers receive callbacks, callback names paired with their
 * parameter names by suffix, outgoing call names under a send namespace, and connection event
 * names.
 */
namespace TalveRa
{
    class Constants
    {
        public const string PublisherName = "ValroVel";
        public const string ProductName = "ValroVel";

        public const string AppId = "YOUR_APP_ID";

        public const string DefaultAppUrl = "https://my.agentapp.example/";
        public const string StagingAppUrl = "https://my.staging.agentapp.example/";
        public const string LabsAppUrl = "https://my.labs.agentapp.example/";

        public const string StagingQueueUrl = "https://queue.agentapp.example/";
        public const string LabsQueueUrl = "https://queue.labs.agentapp.example/";

        /// <summary>
        /// The three status texts are compared and sent as plain strings, so the spelling and
        /// spacing must stay exactly as written.
        /// </summary>
        public const string StatusAvailableValue = "accepting chats";
        public const string StatusAwayValue = "not accepting chats";
        public const string StatusOfflineValue = "offline";

        public const string WebScriptObjectName = "SmartClientExternal";
        /// <summary>
        /// Placeholder {0} is the script object name, {1} the callback name and {2} the parameter
        /// name; doubled braces become literal braces. For example, formatting with
        /// WebScriptObjectName, CallbackStatusChange and CallbackParamsStatusChange gives
        /// "window.App.SmartClient.receive.onStatusChange(function(status) {
        /// window.SmartClientExternal.onStatusChange(status);})".
        /// </summary>
        public const string RegisterCallbackFormat = "window.App.SmartClient.receive.{1}(function({2}) {{ window.{0}.{1}({2});}})";
        public const string CallbackNotificationBadgeChange = "onNotificationBadgeChange";
        public const string CallbackNotificationShow = "onNotificationShow_string";
        public const string CallbackNotificationClose = "onNotificationClose_string";
        public const string CallbackStatusChange = "onStatusChange";
        public const string CallbackLog = "onLog";
        public const string CallbackCopyToClipboard = "onCopyToClipboard";
        public const string CallbackLoginForm = "onLoginFormDisplayed";
        public const string CallbackAgentLogin = "onAgentLogin_string";
        public const string CallbackConnectionEvent = "onConnectionEvent_string";

        /// <summary>
        /// Each CallbackParams constant pairs with the Callback constant of the same suffix and
        /// fills placeholder {2} of RegisterCallbackFormat, so renaming one side means renaming its
        /// partner too.
        /// </summary>
        public const string CallbackParamsNotificationBadgeChange = "unread_messages";
        public const string CallbackParamsNotificationShow = "notification";
        public const string CallbackParamsNotificationClose = "tags";
        public const string CallbackParamsStatusChange = "status";
        public const string CallbackParamsLog = "message";
        public const string CallbackParamsCopyToClipboard = "text";
        public const string CallbackParamsLoginForm = "";
        public const string CallbackParamsAgentLogin = "agent_info";
        public const string CallbackParamsConnectionEvent = "event";

        /// <summary>
        /// The Call constants below are names under this send namespace, which is the opposite
        /// direction from the receive callbacks above.
        /// </summary>
        public const string OutgoingCallNamespace = "App.SmartClient.send";
        public const string CallNotificationClick = "onNotificationClick_string";
        public const string CallStatusChange = "onStatusChange";
        public const string CallSetIdle = "onIdle";
        public const string CallWindowFocus = "onWindowFocus";
        public const string CallWindowBlur = "onWindowBlur";
        public const string callCheckCallbacks = "onCheckCallbacks";
        public const string callCheckCallbacksList = "onCheckCallbacksList";
        public const string CallEnableAdditionalLogs = "enableAdditionalLogs";

        /// <summary>
        /// These event names appear in the payloads that come through CallbackConnectionEvent.
        /// </summary>
        public const string EventConnectionLost = "connectionLost";
        public const string EventConnectionRestored = "connectionRestored";
        public const string EventChangeTransport = "changeTransport";
    }
}
