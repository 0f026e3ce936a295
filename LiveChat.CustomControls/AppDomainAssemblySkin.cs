using System;
using System.Reflection;
using System.Windows;

namespace LiveChat.CustomControls
{
    /// <summary>
    /// A skin taken from a theme assembly such as PresentationFramework.Aero: the assembly is
    /// loaded into this application domain and its theme dictionary themes/{name}.normalcolor.xaml
    /// becomes the skin.
    /// </summary>
    public class AppDomainAssemblySkin : Skin
    {
        private readonly AssemblyName assemblyName;

        public AppDomainAssemblySkin(string name, AssemblyName assemblyName)
            : base(name)
        {
            this.assemblyName = assemblyName;
        }

        protected override void LoadResources()
        {
            Assembly assembly;
            try
            {
                assembly = Assembly.Load(assemblyName);
            }
            catch (System.IO.IOException)
            {
                // A theme assembly named for an older framework: take the one beside PresentationFramework.
                AssemblyName current = (AssemblyName)assemblyName.Clone();
                current.Version = typeof(Window).Assembly.GetName().Version;
                assembly = Assembly.Load(current);
            }
            ResourceDictionary resources = new ResourceDictionary();
            resources.Source = new Uri("/" + assembly.GetName().Name + ";component/themes/" + Name.ToLowerInvariant() + ".normalcolor.xaml", UriKind.Relative);
            Resources.Add(resources);
        }
    }
}
