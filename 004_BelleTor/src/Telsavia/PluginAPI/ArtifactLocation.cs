/*
 * Immutable-from-outside pair of an artifact folder path and an active document path, both set
 * only by the constructor.
 */
namespace Telsavia.PluginAPI
{
    internal class ArtifactLocation
    {
        public ArtifactLocation(string artifactPath, string downloadedActiveDocument)
        {
            ArtifactFolder = artifactPath;
            ActiveDocument = downloadedActiveDocument;
        }

        public string ArtifactFolder { get; private set; }
        public string ActiveDocument { get; private set; }
    }
}
