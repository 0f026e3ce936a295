using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Markup;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using LiveChat.Entities;
using LiveChat.CustomControls;


namespace LiveChat.UserControls
{
    /// <summary>
    /// Color changed event handler.
    /// </summary>
    public delegate void ColorChangedEventHandler(System.Windows.Media.Color color);


    /// <summary>
    /// The interface for a usercontrol that can be a RichTextEditor for LiveChat
    /// </summary>
    public interface IRichTextEditor
    {
        /// <summary>
        /// HTML string. Default height is 100%.
        /// </summary>
        string HTML { get; set; }

        /// <summary>
        /// Represent the document's inner html
        /// </summary>
        string DocumentBody { get; set; }

        /// <summary>
        /// The insert custom text items key is the insert text, the value is the text at the position
        /// </summary>
        Dictionary<string, string> InsertCustomTextItems { get; set; }
    }
    /// <summary>
    /// The element type being processed
    /// </summary>
    internal enum HtmlTokenType
    { OpeningTagStart, ClosingTagStart, TagEnd, EmptyTagEnd, EqualSign, Name, Atom, Text, Comment, EOF };
    public interface ISkinBamlResolver
    {
        /// <summary>
        /// Get the required skin streams saved in baml
        /// </summary>
        /// <param name="skinAssemblyName">skin assemblyName</param>
        /// <returns></returns>
        List<Stream> GetSkinBamlStreams(AssemblyName skinAssemblyName);

        /// <summary>
        /// Get the required skin streams saved in baml
        /// </summary>
        /// <param name="skinAssemblyName">skin assemblyName</param>
        /// <param name="resourceName">bamlresource name</param>
        /// <returns></returns>
        List<Stream> GetSkinBamlStreams(AssemblyName skinAssemblyName, string resourceName);
    }
}
