// Stand-in for the Revit API (Autodesk.Revit.DB): model paths, file information, links and
// external references, failures and the performance adviser, over the in-memory document.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class ModelPath
    {
        internal ModelPath(string userVisiblePath) { UserVisiblePath = userVisiblePath ?? ""; }
        internal string UserVisiblePath { get; }
        internal string CloudUrn { get; set; }
        /// <summary>True for Revit Server paths (RSN://host/...).</summary>
        public bool ServerPath => UserVisiblePath.StartsWith("RSN://", StringComparison.OrdinalIgnoreCase);
        public string CentralServerPath
        {
            get
            {
                if (!ServerPath) return "";
                var rest = UserVisiblePath.Substring(6);
                var i = rest.IndexOfAny(new[] { '/', '\\' });
                return i < 0 ? rest : rest.Substring(0, i);
            }
        }
        public bool Empty => UserVisiblePath.Length == 0;
        /// <summary>
        /// This stub makes the GUID from an MD5 hash of its own cloud id and gives Guid.Empty
        /// without one, where Revit returns the GUID the cloud model itself carries.
        /// </summary>
        public Guid GetModelGUID() => CloudUrn == null ? Guid.Empty : new Guid(System.Security.Cryptography.MD5.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes(CloudUrn)));
        public override string ToString() => UserVisiblePath;
    }

    public class FilePath : ModelPath
    {
        public FilePath(string path) : base(path) { }
    }

    public static class ModelPathUtils
    {
        public static string ConvertModelPathToUserVisiblePath(ModelPath path) => path?.UserVisiblePath ?? "";
        public static ModelPath ConvertUserVisiblePathToModelPath(string strPath) => new ModelPath(strPath);
    }

    public enum PathType { Relative, Absolute, Server, Cloud }
    public enum LinkedFileStatus { Loaded, Unloaded, NotFound, Invalid, InClosedWorkset, LocallyUnloaded, Imported, Internal, NotLoaded }
    public enum ExternalFileReferenceType { CADLink, DWFMarkup, Decal, KeynoteTable, AssemblyCodeTable, RevitLink, PointCloud, TopographyLinkedToolsSurfaceModel, ProjectModelInUse }
    public enum ExternalResourceVersionStatus { Current, OutOfDate, Invalid }

    /// <summary>The header information of a model file (read from the stand-in's own JSON model format).</summary>
    public class BasicFileInfo
    {
        public string Format { get; private set; } = "";
        public bool IsWorkshared { get; private set; }
        public bool IsCentral { get; private set; }
        public string CentralPath { get; private set; } = "";
        /// <summary>
        /// Extract never sets this, so it stays empty, where Revit reports the user name saved in
        /// the file.
        /// </summary>
        public string Username { get; private set; } = "";

        public static BasicFileInfo Extract(string file)
        {
            if (!File.Exists(file)) throw new Exceptions.FileNotFoundException("The file " + file + " does not exist.");
            var m = ModelFile.ReadHeader(file);
            return new BasicFileInfo { Format = m.Format ?? "", IsWorkshared = m.Workshared, CentralPath = m.CentralPath ?? "", IsCentral = m.Workshared && string.IsNullOrEmpty(m.CentralPath) };
        }
    }

    public class ExternalFileReference
    {
        private readonly string _path;
        private readonly LinkedFileStatus _status;
        internal ExternalFileReference(ExternalFileReferenceType type, string path, LinkedFileStatus status)
        {
            ExternalFileReferenceType = type; _path = path ?? ""; _status = status;
        }
        public ExternalFileReferenceType ExternalFileReferenceType { get; }
        public PathType PathType => _path.StartsWith("RSN://", StringComparison.OrdinalIgnoreCase) ? PathType.Server
            : _path.StartsWith("cloud://", StringComparison.OrdinalIgnoreCase) ? PathType.Cloud
            : Path.IsPathRooted(_path) ? PathType.Absolute : PathType.Relative;
        public ModelPath GetPath() => new ModelPath(_path);
        public LinkedFileStatus GetLinkedFileStatus() => _status;
    }

    public static class ExternalFileUtils
    {
        /// <summary>
        /// This stub returns only Revit link types, where Revit also lists other external
        /// references such as CAD links and keynote tables.
        /// </summary>
        public static ICollection<ElementId> GetAllExternalFileReferences(Document document)
            => document.AllElements.OfType<RevitLinkType>().Select(t => t.Id).ToList();
        public static ExternalFileReference GetExternalFileReference(Document document, ElementId elementId)
            => (document.GetElement(elementId) as RevitLinkType)?.GetExternalFileReference();
    }

    /// <summary>Link information saved with a model, read back without opening it.</summary>
    public class TransmissionData
    {
        private readonly Dictionary<ElementId, ExternalFileReference> _refs;
        private TransmissionData(Dictionary<ElementId, ExternalFileReference> refs) { _refs = refs; }

        /// <summary>
        /// This stub reads only the Revit links kept in its own JSON header, and each becomes a
        /// RevitLink reference marked as loaded or unloaded.
        /// </summary>
        public static TransmissionData ReadTransmissionData(ModelPath path)
        {
            var file = ModelPathUtils.ConvertModelPathToUserVisiblePath(path);
            if (!File.Exists(file)) return null;
            var refs = new Dictionary<ElementId, ExternalFileReference>();
            foreach (var link in ModelFile.ReadHeader(file).Links ?? new List<ModelFile.LinkData>())
                refs[new ElementId(link.Id)] = new ExternalFileReference(ExternalFileReferenceType.RevitLink, link.Path,
                    link.Loaded ? LinkedFileStatus.Loaded : LinkedFileStatus.Unloaded);
            return new TransmissionData(refs);
        }

        public ICollection<ElementId> GetAllExternalFileReferenceIds() => _refs.Keys.ToList();
        public ExternalFileReference GetLastSavedReferenceData(ElementId elemId) => _refs.TryGetValue(elemId, out var r) ? r : null;
    }

    public class ExternalResourceType
    {
        public ExternalResourceType(Guid guid) { Guid = guid; }
        public Guid Guid { get; }
        public override bool Equals(object obj) => obj is ExternalResourceType t && t.Guid == Guid;
        public override int GetHashCode() => Guid.GetHashCode();
    }

    public class ExternalResourceReference
    {
        public ExternalResourceReference(Guid serverId, IDictionary<string, string> referenceInformation, string version, string inSessionPath)
        {
            ServerId = serverId; ReferenceInformation = referenceInformation; Version = version; InSessionPath = inSessionPath;
        }
        public Guid ServerId { get; }
        public IDictionary<string, string> ReferenceInformation { get; }
        public string Version { get; }
        public string InSessionPath { get; }
        public string GetResourceShortDisplayName() => Path.GetFileName(InSessionPath ?? "");
        /// <summary>
        /// This stub reports Current whenever an in-session path is set, without comparing against
        /// the resource server as Revit does.
        /// </summary>
        public ExternalResourceVersionStatus GetResourceVersionStatus()
            => string.IsNullOrEmpty(InSessionPath) ? ExternalResourceVersionStatus.Invalid : ExternalResourceVersionStatus.Current;
    }

    public static class ExternalResourceUtils
    {
        public static ISet<ElementId> GetAllExternalResourceReferences(Document document)
            => new HashSet<ElementId>(document.AllElements.Where(e => e.ExternalResources.Count > 0).Select(e => e.Id));
    }

    public enum OpenConflictScenario { Rollback, Relinquished, OutOfDate, Latest, Released, Restored }
    public enum OpenConflictResult { KeepLocalChanges, DiscardLocalChangesAndOpenLatestVersion, DiscardLocalChangesAndOpenLatest, DetachFromCentral, Cancel }

    public interface IOpenFromCloudCallback
    {
        OpenConflictResult OnOpenConflict(OpenConflictScenario scenario);
    }

    public enum FailureSeverity { None, Warning, Error, DocumentCorruption }

    public class FailureDefinitionId
    {
        public FailureDefinitionId(Guid guid) { Guid = guid; }
        public Guid Guid { get; }
        public override bool Equals(object obj) => obj is FailureDefinitionId f && f.Guid == Guid;
        public override int GetHashCode() => Guid.GetHashCode();
    }

    /// <summary>The failure definitions this stand-in reports (its own ids).</summary>
    public static class BuiltInFailures
    {
        public static class OverlapFailures
        {
            public static FailureDefinitionId DuplicateInstances { get; } = new FailureDefinitionId(new Guid("7b1f6a3e-1c1d-4c55-9d8e-000000000001"));
            public static FailureDefinitionId WallsOverlap { get; } = new FailureDefinitionId(new Guid("7b1f6a3e-1c1d-4c55-9d8e-000000000002"));
        }
        public static class RoomFailures
        {
            public static FailureDefinitionId RoomNotEnclosed { get; } = new FailureDefinitionId(new Guid("7b1f6a3e-1c1d-4c55-9d8e-000000000003"));
        }
    }

    public class FailureMessage
    {
        private readonly List<ElementId> _failing;
        /// <summary>
        /// This stub leaves the description empty and sets the severity to Warning, where Revit
        /// takes both from the registered failure definition.
        /// </summary>
        public FailureMessage(FailureDefinitionId id) : this(id, "", FailureSeverity.Warning, new List<ElementId>()) { }
        internal FailureMessage(FailureDefinitionId id, string description, FailureSeverity severity, IEnumerable<ElementId> failing)
        {
            Id = id; Description = description; Severity = severity; _failing = failing.ToList();
        }
        private FailureDefinitionId Id { get; }
        private string Description { get; }
        private FailureSeverity Severity { get; }
        public FailureDefinitionId GetFailureDefinitionId() => Id;
        public string GetDescriptionText() => Description;
        public FailureSeverity GetSeverity() => Severity;
        public ICollection<ElementId> GetFailingElements() => _failing.ToList();
    }

    public class FailureMessageAccessor
    {
        private readonly FailureMessage _message;
        internal FailureMessageAccessor(FailureMessage message) { _message = message; }
        public FailureDefinitionId GetFailureDefinitionId() => _message.GetFailureDefinitionId();
        public string GetDescriptionText() => _message.GetDescriptionText();
        public FailureSeverity GetSeverity() => _message.GetSeverity();
    }

    public class FailuresAccessor
    {
        private readonly Document _doc;
        private readonly List<FailureMessage> _messages;
        internal FailuresAccessor(Document doc, IEnumerable<FailureMessage> messages) { _doc = doc; _messages = messages.ToList(); }
        public Document GetDocument() => _doc;
        public IList<FailureMessageAccessor> GetFailureMessages() => _messages.Select(m => new FailureMessageAccessor(m)).ToList();
    }

    public class PerformanceAdviserRuleId
    {
        internal PerformanceAdviserRuleId(Guid guid, string name) { Guid = guid; Name = name; }
        public Guid Guid { get; }
        internal string Name { get; }
    }

    /// <summary>Runs this stand-in's own model checks; each finding is a warning on the elements concerned.</summary>
    public class PerformanceAdviser
    {
        private static readonly PerformanceAdviser _instance = new PerformanceAdviser();
        private static readonly PerformanceAdviserRuleId UnusedTypes = new PerformanceAdviserRuleId(new Guid("5f0b3a4e-0f6a-4b57-8c2e-000000000001"), "Unused element types");
        private static readonly PerformanceAdviserRuleId UnplacedRooms = new PerformanceAdviserRuleId(new Guid("5f0b3a4e-0f6a-4b57-8c2e-000000000002"), "Unplaced rooms");
        public static PerformanceAdviser GetPerformanceAdviser() => _instance;
        /// <summary>
        /// Only this stub's two checks exist, where Revit ships many more rules.
        /// </summary>
        public IList<PerformanceAdviserRuleId> GetAllRuleIds() => new List<PerformanceAdviserRuleId> { UnusedTypes, UnplacedRooms };

        public IList<FailureMessage> ExecuteAllRules(Document document)
        {
            var result = new List<FailureMessage>();
            var unused = document.GetUnusedElements(new HashSet<ElementId>());
            if (unused.Count > 0)
                result.Add(new FailureMessage(new FailureDefinitionId(UnusedTypes.Guid), "Project contains unused families and types", FailureSeverity.Warning, unused));
            var unplaced = document.AllElements.OfType<Architecture.Room>().Where(r => r.Location == null).Select(r => r.Id).ToList();
            if (unplaced.Count > 0)
                result.Add(new FailureMessage(new FailureDefinitionId(UnplacedRooms.Guid), "Project contains unplaced rooms", FailureSeverity.Warning, unplaced));
            return result;
        }
    }
}
