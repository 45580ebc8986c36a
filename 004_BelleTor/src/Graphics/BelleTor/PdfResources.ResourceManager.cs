using System.IO;
using System.Reflection;
using System.Resources;

namespace Graphics.BelleTor
{
    /// <summary>
    /// The library's embedded resources: the Liberation fonts that FontRegistry falls back to and
    /// the sRGB ICC profile of TIFF images. Each is a file embedded in the assembly under its
    /// resource name (see BelleTor.csproj); GetObject returns its bytes, or null when the assembly
    /// holds no such resource, as a generated resource class does for an unknown name.
    /// </summary>
    internal partial class PdfResources
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                {
                    resourceManager = new EmbeddedFileResources(typeof(PdfResources).Assembly);
                }
                return resourceManager;
            }
        }

        private sealed class EmbeddedFileResources : ResourceManager
        {
            private readonly Assembly assembly;

            internal EmbeddedFileResources(Assembly assembly)
            {
                this.assembly = assembly;
            }

            public override object GetObject(string name)
            {
                using (Stream stream = assembly.GetManifestResourceStream(name))
                {
                    if (stream == null)
                    {
                        return null;
                    }
                    MemoryStream bytes = new MemoryStream();
                    stream.CopyTo(bytes);
                    return bytes.ToArray();
                }
            }
        }
    }
}
