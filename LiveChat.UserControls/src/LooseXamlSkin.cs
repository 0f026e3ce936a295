/*
 * A skin whose resources come from one or more XAML resource dictionaries given as URIs.
 * LoadResources loads each URI in order into the base class's Resources collection.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using LiveChat.CustomControls;

namespace LiveChat.UserControls
{
    public sealed class LooseXamlSkin : Skin
    {
        private readonly List<Uri> _sources;
        public LooseXamlSkin(string name, Uri source) :
            base(name)
        {
            _sources = new List<Uri>();
            _sources.Add(source);
        }

        public LooseXamlSkin(string name, IList<Uri> sources) :
            base(name)
        {
            // Copies the list, so later changes to the caller's list leave the skin unchanged.
            _sources = new List<Uri>(sources);
        }
        protected override void LoadResources()
        {
            foreach (Uri source in _sources)
            {
                ResourceDictionary resources = new ResourceDictionary();
                try
                {
                    // Setting Source loads the dictionary. A failing URI rethrows and ends the
                    // loop, leaving the earlier dictionaries added.
                    resources.Source = source;
                }
                catch (Exception)
                {
                    throw;
                }
                Resources.Add(resources);
            }
        }
    }
}
