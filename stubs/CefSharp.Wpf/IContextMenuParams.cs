// Stand-in for the CefSharp browser engine, which no registry serves here: where a context menu was opened.
using System.Collections.Generic;

namespace CefSharp
{
    public interface IContextMenuParams
    {
        string MisspelledWord { get; }
        string SelectionText { get; }
        bool IsEditable { get; }
        string LinkUrl { get; }
        List<string> DictionarySuggestions { get; }
    }
}
