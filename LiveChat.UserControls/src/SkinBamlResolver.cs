using System;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;
using System.IO;
using System.Resources;

namespace LiveChat.UserControls
{
    /// <summary>
    /// 从皮肤程序集中获取 BAML 资源流
    /// </summary>
    public class SkinBamlResolver : MarshalByRefObject, ISkinBamlResolver
    {
        List<Stream> ISkinBamlResolver.GetSkinBamlStreams(AssemblyName skinAssemblyName)
        {
            return (this as ISkinBamlResolver).GetSkinBamlStreams(skinAssemblyName, string.Empty);
        }
        List<Stream> ISkinBamlResolver.GetSkinBamlStreams(AssemblyName skinAssemblyName, string bamlResourceName)
        {
            List<Stream> result = new List<Stream>();

            Assembly assembly = Assembly.Load(skinAssemblyName);
            string[] resourceNames = assembly.GetManifestResourceNames();
            foreach (string resourceName in resourceNames)
            {
                ManifestResourceInfo info = assembly.GetManifestResourceInfo(resourceName);
                if (info.ResourceLocation != ResourceLocation.ContainedInAnotherAssembly)
                {
                    Stream stream = assembly.GetManifestResourceStream(resourceName);
                    using (ResourceReader reader = new ResourceReader(stream))
                    {
                        foreach (DictionaryEntry entry in reader)
                        {
                            if (this.IsRelevantResource(entry, bamlResourceName))
                            {
                                result.Add(entry.Value as Stream);
                            }
                        }
                    }
                }
            }
            return result;
        }
        private bool IsRelevantResource(DictionaryEntry entry, string resourceName)
        {
            string name = entry.Key as string;
            string extension = Path.GetExtension(name);
            return (
                string.Compare(extension, ".baml", true) == 0 &&
                entry.Value is Stream &&
                (string.IsNullOrEmpty(resourceName) || string.Compare(resourceName, name, true) == 0)
                );
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Res
    {

        private static System.Resources.ResourceManager resourceMan;

        private static System.Globalization.CultureInfo resourceCulture;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Res()
        {
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((object.ReferenceEquals(resourceMan, null)))
                {
                    System.Resources.ResourceManager temp = new System.Resources.ResourceManager("LiveChat.UserControls.RichTextBox.Res", typeof(Res).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string strColumn
        {
            get
            {
                return ResourceManager.GetString("strColumn", resourceCulture);
            }
        }

        internal static string strLine
        {
            get
            {
                return ResourceManager.GetString("strLine", resourceCulture);
            }
        }

        internal static string txtEditation
        {
            get
            {
                return ResourceManager.GetString("txtEditation", resourceCulture);
            }
        }

        internal static string txtEditorName
        {
            get
            {
                return ResourceManager.GetString("txtEditorName", resourceCulture);
            }
        }

        internal static string txtEnterFileName
        {
            get
            {
                return ResourceManager.GetString("txtEnterFileName", resourceCulture);
            }
        }

        internal static string txtEnterPicturePath
        {
            get
            {
                return ResourceManager.GetString("txtEnterPicturePath", resourceCulture);
            }
        }

        internal static string txtLoadFailed
        {
            get
            {
                return ResourceManager.GetString("txtLoadFailed", resourceCulture);
            }
        }

        internal static string txtLoadHyperlinkFailed
        {
            get
            {
                return ResourceManager.GetString("txtLoadHyperlinkFailed", resourceCulture);
            }
        }

        internal static string txtLoadPictureFailed
        {
            get
            {
                return ResourceManager.GetString("txtLoadPictureFailed", resourceCulture);
            }
        }

        internal static string txtNotValidPictureAddress
        {
            get
            {
                return ResourceManager.GetString("txtNotValidPictureAddress", resourceCulture);
            }
        }

        internal static string txtNotValidPictureType
        {
            get
            {
                return ResourceManager.GetString("txtNotValidPictureType", resourceCulture);
            }
        }

        internal static string txtNotValidUrlAddress
        {
            get
            {
                return ResourceManager.GetString("txtNotValidUrlAddress", resourceCulture);
            }
        }

        internal static string txtOpenFileFailed
        {
            get
            {
                return ResourceManager.GetString("txtOpenFileFailed", resourceCulture);
            }
        }

        internal static string txtPicture
        {
            get
            {
                return ResourceManager.GetString("txtPicture", resourceCulture);
            }
        }

        internal static string txtPictures
        {
            get
            {
                return ResourceManager.GetString("txtPictures", resourceCulture);
            }
        }

        internal static string txtPrintFailed
        {
            get
            {
                return ResourceManager.GetString("txtPrintFailed", resourceCulture);
            }
        }

        internal static string txtProperties
        {
            get
            {
                return ResourceManager.GetString("txtProperties", resourceCulture);
            }
        }

        internal static string txtSupportedDocuments
        {
            get
            {
                return ResourceManager.GetString("txtSupportedDocuments", resourceCulture);
            }
        }

        internal static string txtTable
        {
            get
            {
                return ResourceManager.GetString("txtTable", resourceCulture);
            }
        }

        internal static string txtTemplatePrintDesc
        {
            get
            {
                return ResourceManager.GetString("txtTemplatePrintDesc", resourceCulture);
            }
        }
    }
}
