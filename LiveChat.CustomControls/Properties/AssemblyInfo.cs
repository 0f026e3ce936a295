using System.Reflection;
using System.Windows;

[assembly: AssemblyTitle("LiveChat.CustomControls")]
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
