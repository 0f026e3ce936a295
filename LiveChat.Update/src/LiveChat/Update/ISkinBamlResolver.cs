/*
 * Declares two lookups that return lists of streams for a skin assembly name, the second also
 * taking a resource name.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace LiveChat.Update
{
    public interface ISkinBamlResolver
    {
        List<Stream> GetSkinBamlStreams(AssemblyName skinAssemblyName);

        List<Stream> GetSkinBamlStreams(AssemblyName skinAssemblyName, string resourceName);
    }
}
