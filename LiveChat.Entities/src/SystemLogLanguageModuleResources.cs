/*
 * Gives typed access to localized strings kept in the embedded resource named
 * LiveChat.Entities.SystemLogLanguageModuleResources. ResourceManager builds its manager on first
 * use and reuses it afterwards. Every string property asks that manager for the key matching the
 * property name, using the shared Culture value. Setting Culture therefore changes the language
 * for all later lookups in the process.
 */
using System.Data;
using System.Web;

namespace LiveChat.Entities
{
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    internal class SystemLogLanguageModuleResources
    {

        /// <summary>
        /// Stays null until ResourceManager is first read, then caches the manager for all later
        /// lookups.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// When null, ResourceManager.GetString falls back to the current thread's UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal SystemLogLanguageModuleResources()
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((object.ReferenceEquals(resourceMan, null)))
                {
                    // The base name must match the embedded resource name, or later lookups fail
                    // to find any resource set.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("LiveChat.Entities.SystemLogLanguageModuleResources", typeof(SystemLogLanguageModuleResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                // Static, so one assignment affects every caller in the process, not just the
                // current thread.
                resourceCulture = value;
            }
        }

        internal static string KnowledgeAdminModule
        {
            get
            {
                // Looks up the key KnowledgeAdminModule; if no culture in the fallback chain has
                // it, GetString returns null rather than throwing.
                return ResourceManager.GetString("KnowledgeAdminModule", resourceCulture);
            }
        }

        internal static string LogonModule
        {
            get
            {
                return ResourceManager.GetString("LogonModule", resourceCulture);
            }
        }

        internal static string MonitorModule
        {
            get
            {
                return ResourceManager.GetString("MonitorModule", resourceCulture);
            }
        }

        internal static string OfflineMessage
        {
            get
            {
                return ResourceManager.GetString("OfflineMessage", resourceCulture);
            }
        }

        internal static string SettingModule
        {
            get
            {
                return ResourceManager.GetString("SettingModule", resourceCulture);
            }
        }

        internal static string SystemManagement
        {
            get
            {
                return ResourceManager.GetString("SystemManagement", resourceCulture);
            }
        }

        internal static string UserAdminModule
        {
            get
            {
                return ResourceManager.GetString("UserAdminModule", resourceCulture);
            }
        }

        internal static string UserManagement
        {
            get
            {
                return ResourceManager.GetString("UserManagement", resourceCulture);
            }
        }
    }
}
