using System.Reflection;

[assembly: AssemblyTitle("LiveChat.UserControls")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
