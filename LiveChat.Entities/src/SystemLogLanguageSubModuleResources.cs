namespace LiveChat.Entities
{
    /// <summary>
    /// Texts of the system log sub-modules, by the key that the server writes in a log row.
    /// </summary>
    internal class SystemLogLanguageSubModuleResources
    {

        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((object.ReferenceEquals(resourceMan, null)))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("LiveChat.Entities.SystemLogLanguageSubModuleResources", typeof(SystemLogLanguageSubModuleResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
    }
}
