namespace LiveChat.Entities {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class SystemLogLanguageOperationResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal SystemLogLanguageOperationResources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("LiveChat.Entities.SystemLogLanguageOperationResources", typeof(SystemLogLanguageOperationResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string AddGroupSuccess {
            get {
                return ResourceManager.GetString("AddGroupSuccess", resourceCulture);
            }
        }
        
        internal static string AddKnowledgeDirectorySuccess {
            get {
                return ResourceManager.GetString("AddKnowledgeDirectorySuccess", resourceCulture);
            }
        }
        
        internal static string AddKnowledgeSuccess {
            get {
                return ResourceManager.GetString("AddKnowledgeSuccess", resourceCulture);
            }
        }
        
        internal static string AddUserSuccess {
            get {
                return ResourceManager.GetString("AddUserSuccess", resourceCulture);
            }
        }
        
        internal static string AddVisitorToBlacklist {
            get {
                return ResourceManager.GetString("AddVisitorToBlacklist", resourceCulture);
            }
        }
        
        internal static string BreakChatSession {
            get {
                return ResourceManager.GetString("BreakChatSession", resourceCulture);
            }
        }
        
        internal static string ChangePasswordFail {
            get {
                return ResourceManager.GetString("ChangePasswordFail", resourceCulture);
            }
        }
        
        internal static string ChangePasswordSuccess {
            get {
                return ResourceManager.GetString("ChangePasswordSuccess", resourceCulture);
            }
        }
        
        internal static string ChangLangSuccess {
            get {
                return ResourceManager.GetString("ChangLangSuccess", resourceCulture);
            }
        }
        
        internal static string ClearLog {
            get {
                return ResourceManager.GetString("ClearLog", resourceCulture);
            }
        }
        
        internal static string CustomInvite {
            get {
                return ResourceManager.GetString("CustomInvite", resourceCulture);
            }
        }
        
        internal static string DeleteGroupSuccess {
            get {
                return ResourceManager.GetString("DeleteGroupSuccess", resourceCulture);
            }
        }
        
        internal static string DeleteKnowledgeDirectorySuccess {
            get {
                return ResourceManager.GetString("DeleteKnowledgeDirectorySuccess", resourceCulture);
            }
        }
        
        internal static string DeleteKnowledgeSuccess {
            get {
                return ResourceManager.GetString("DeleteKnowledgeSuccess", resourceCulture);
            }
        }
        
        internal static string DeleteUserSuccess {
            get {
                return ResourceManager.GetString("DeleteUserSuccess", resourceCulture);
            }
        }
        
        internal static string DisabledByMonitor {
            get {
                return ResourceManager.GetString("DisabledByMonitor", resourceCulture);
            }
        }
        
        internal static string DisableUser {
            get {
                return ResourceManager.GetString("DisableUser", resourceCulture);
            }
        }
        
        internal static string EnableUser {
            get {
                return ResourceManager.GetString("EnableUser", resourceCulture);
            }
        }
        
        internal static string ExitByMonitor {
            get {
                return ResourceManager.GetString("ExitByMonitor", resourceCulture);
            }
        }
        
        internal static string ExitUser {
            get {
                return ResourceManager.GetString("ExitUser", resourceCulture);
            }
        }
        
        internal static string LogonFail {
            get {
                return ResourceManager.GetString("LogonFail", resourceCulture);
            }
        }
        
        internal static string LogonSuccess {
            get {
                return ResourceManager.GetString("LogonSuccess", resourceCulture);
            }
        }
        
        internal static string Logout {
            get {
                return ResourceManager.GetString("Logout", resourceCulture);
            }
        }
        
        internal static string MoveKnowledgeDirectorySuccess {
            get {
                return ResourceManager.GetString("MoveKnowledgeDirectorySuccess", resourceCulture);
            }
        }
        
        internal static string MoveKnowledgeSuccess {
            get {
                return ResourceManager.GetString("MoveKnowledgeSuccess", resourceCulture);
            }
        }
        
        internal static string NetworkBreak {
            get {
                return ResourceManager.GetString("NetworkBreak", resourceCulture);
            }
        }
        
        internal static string ParentId {
            get {
                return ResourceManager.GetString("ParentId", resourceCulture);
            }
        }
        
        internal static string RenameKnowledgeDirectorySuccess {
            get {
                return ResourceManager.GetString("RenameKnowledgeDirectorySuccess", resourceCulture);
            }
        }
        
        internal static string RenameKnowledgeSuccess {
            get {
                return ResourceManager.GetString("RenameKnowledgeSuccess", resourceCulture);
            }
        }
        
        internal static string ReplyOfflineMessageSuccess {
            get {
                return ResourceManager.GetString("ReplyOfflineMessageSuccess", resourceCulture);
            }
        }
        
        internal static string ServerBreak {
            get {
                return ResourceManager.GetString("ServerBreak", resourceCulture);
            }
        }
        
        internal static string SetBlacklistTimeoutDefault {
            get {
                return ResourceManager.GetString("SetBlacklistTimeoutDefault", resourceCulture);
            }
        }
        
        internal static string SetDefaultGroupSuccess {
            get {
                return ResourceManager.GetString("SetDefaultGroupSuccess", resourceCulture);
            }
        }
        
        internal static string SetFAQ {
            get {
                return ResourceManager.GetString("SetFAQ", resourceCulture);
            }
        }
        
        internal static string SetKnowledge {
            get {
                return ResourceManager.GetString("SetKnowledge", resourceCulture);
            }
        }
        
        internal static string SetPromptingDefault {
            get {
                return ResourceManager.GetString("SetPromptingDefault", resourceCulture);
            }
        }
        
        internal static string SetWebSettingDefault {
            get {
                return ResourceManager.GetString("SetWebSettingDefault", resourceCulture);
            }
        }
        
        internal static string UpdateGroupSuccess {
            get {
                return ResourceManager.GetString("UpdateGroupSuccess", resourceCulture);
            }
        }
        
        internal static string UpdateKnowledgeSuccess {
            get {
                return ResourceManager.GetString("UpdateKnowledgeSuccess", resourceCulture);
            }
        }
        
        internal static string UpdatePageSettingSuccess {
            get {
                return ResourceManager.GetString("UpdatePageSettingSuccess", resourceCulture);
            }
        }
        
        internal static string UpdatePromptingSuccess {
            get {
                return ResourceManager.GetString("UpdatePromptingSuccess", resourceCulture);
            }
        }
        
        internal static string UpdateRejectedWordSuccess {
            get {
                return ResourceManager.GetString("UpdateRejectedWordSuccess", resourceCulture);
            }
        }
        
        internal static string UpdateSettingSuccess {
            get {
                return ResourceManager.GetString("UpdateSettingSuccess", resourceCulture);
            }
        }
        
        internal static string UpdateUserSuccess {
            get {
                return ResourceManager.GetString("UpdateUserSuccess", resourceCulture);
            }
        }
        
        internal static string UserChangeStatusAway {
            get {
                return ResourceManager.GetString("UserChangeStatusAway", resourceCulture);
            }
        }
        
        internal static string UserChangeStatusBusy {
            get {
                return ResourceManager.GetString("UserChangeStatusBusy", resourceCulture);
            }
        }
        
        internal static string UserChangeStatusOffline {
            get {
                return ResourceManager.GetString("UserChangeStatusOffline", resourceCulture);
            }
        }
        
        internal static string UserChangeStatusOnline {
            get {
                return ResourceManager.GetString("UserChangeStatusOnline", resourceCulture);
            }
        }
        
        internal static string UserResetPassword {
            get {
                return ResourceManager.GetString("UserResetPassword", resourceCulture);
            }
        }
        
        internal static string VerifyKnowledgeSuccess {
            get {
                return ResourceManager.GetString("VerifyKnowledgeSuccess", resourceCulture);
            }
        }
    }
} // end of root namespace
