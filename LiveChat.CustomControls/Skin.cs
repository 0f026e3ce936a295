using System.Collections.Generic;
using System.Windows;

namespace LiveChat.CustomControls
{
    /// <summary>
    /// A named set of resource dictionaries (a theme). Load merges them into the application's
    /// resources, in place of those of the skin loaded before.
    /// </summary>
    public abstract class Skin
    {
        private static Skin current;
        private readonly List<ResourceDictionary> resources = new List<ResourceDictionary>();

        protected Skin(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        protected List<ResourceDictionary> Resources
        {
            get { return resources; }
        }

        /// <summary>
        /// Fills Resources with the skin's dictionaries.
        /// </summary>
        protected abstract void LoadResources();

        public void Load()
        {
            if (Application.Current == null)
            {
                return;
            }
            if (resources.Count == 0)
            {
                LoadResources();
            }
            ICollection<ResourceDictionary> merged = Application.Current.Resources.MergedDictionaries;
            if (current != null && current != this)
            {
                foreach (ResourceDictionary dictionary in current.resources)
                {
                    merged.Remove(dictionary);
                }
            }
            foreach (ResourceDictionary dictionary in resources)
            {
                if (!merged.Contains(dictionary))
                {
                    merged.Add(dictionary);
                }
            }
            current = this;
        }
    }
}
