// Data types of the Revit Server model service that its message contracts carry, written in the
// generated (XmlSerializer) style from those uses. ModelIdentity, VersionNumber and GUIDValue are
// 003's types (see GlobalUsings.cs).
#pragma warning disable 1591
using System.Xml.Serialization;

namespace ClarityClient.RSModelService
{
    /// <summary>
    /// XmlInclude lets XmlSerializer handle a ServiceModelSessionToken where a ServiceSessionToken
    /// is declared, marking it with xsi:type; without it, serializing the derived token throws.
    /// </summary>
    [XmlType(Namespace = "http://Autodesk.RevitServer.Enterprise.DataContract.SessionToken")]
    [XmlInclude(typeof(ServiceModelSessionToken))]
    public class ServiceSessionToken
    {
        /// <summary>
        /// Every property here is written as an element named after the property, so renaming one
        /// changes its wire name.
        /// </summary>
        public string SessionGUID { get; set; }
        public string UserName { get; set; }
        public string MachineName { get; set; }
        public string ClientVersion { get; set; }
    }

    [XmlType(Namespace = "http://Autodesk.RevitServer.Enterprise.DataContract.SessionToken")]
    public class ServiceModelSessionToken : ServiceSessionToken
    {
        public string ModelPath { get; set; }
        public GUIDValue ModelGUID { get; set; }
    }

    [XmlType(Namespace = "http://Autodesk.RevitServer.Enterprise.DataContract.Model")]
    public class EpisodeGuid
    {
        public GUIDValue GUID { get; set; }
    }

    /// <summary>
    /// Pairs a save count with an EpisodeGuid, which wraps the GUID in an element of its own.
    /// </summary>
    [XmlType(Namespace = "http://Autodesk.RevitServer.Enterprise.DataContract.Model")]
    public class ModelVersion
    {
        public VersionNumber NumberOfSaves { get; set; }
        public EpisodeGuid VersionGUID { get; set; }
    }

    /// <summary>
    /// XmlSerializer writes enum values by member name, so these names, not their numbers, must
    /// match the XML, and an unknown name fails deserialization.
    /// </summary>
    [XmlType(Namespace = "http://Autodesk.RevitServer.Enterprise.DataContract.Model")]
    public enum ValidationStatus
    {
        Valid,
        Invalid,
        ModelNotFound,
    }

    [XmlType(Namespace = "http://Autodesk.RevitServer.Enterprise.DataContract.Model")]
    public enum ProductReleaseVersion
    {
        Unknown,
        Current,
    }

    [XmlType(Namespace = "http://Autodesk.RevitServer.Enterprise.DataContract.Model")]
    public enum PermissionsFormatVersion
    {
        Unknown,
        Current,
    }

    [XmlType(Namespace = "http://Autodesk.RevitServer.Enterprise.DataContract.TransactionalSafety")]
    public class PermissionsTransactionId
    {
        public GUIDValue EpisodeGUID { get; set; }
        public int TransactionNumber { get; set; }
    }

    [XmlType(Namespace = "http://Autodesk.RevitServer.Enterprise.DataContract.TransactionalSafety")]
    public class ElementPermissionId
    {
        /// <summary>
        /// Element ids are 64-bit, matching the long values that ElemIdUtils.FromLong turns into
        /// ElementIds, while workset ids stay int.
        /// </summary>
        public long ElementId { get; set; }
    }

    [XmlType(Namespace = "http://Autodesk.RevitServer.Enterprise.DataContract.TransactionalSafety")]
    public class WorksetPermissionId
    {
        public int WorksetId { get; set; }
    }

    [XmlType(Namespace = "http://Autodesk.RevitServer.Enterprise.DataContract.TransactionalSafety")]
    public class PermissionRequestId
    {
        public GUIDValue RequestGUID { get; set; }
    }

    [XmlType(Namespace = "http://Autodesk.RevitServer.Enterprise.DataContract.TransactionalSafety")]
    public class PermissionRecord
    {
        public long Id { get; set; }
        public int OwnerIndex { get; set; }
        public bool IsWorkset { get; set; }
    }

    [XmlType(Namespace = "http://Autodesk.RevitServer.Enterprise.DataContract.TransactionalSafety")]
    public class UserTable
    {
        public string[] UserNames { get; set; }
    }

    [XmlType(Namespace = "http://Autodesk.RevitServer.Enterprise.DataContract.TransactionalSafety")]
    public class RequestsPack
    {
        /// <summary>
        /// XmlSerializer writes byte arrays as base64 text, so Data travels as one opaque block.
        /// </summary>
        public byte[] Data { get; set; }
    }

    [XmlType(Namespace = "http://Autodesk.RevitServer.Enterprise.DataContract.TransactionalSafety")]
    public class CheckoutAndRelinquishWorksetsData
    {
        /// <summary>
        /// A null array is left out of the XML rather than written empty, and an omitted list reads
        /// back as null.
        /// </summary>
        public WorksetPermissionId[] WorksetsToCheckout { get; set; }
        public WorksetPermissionId[] WorksetsToRelinquish { get; set; }
    }

    [XmlType(Namespace = "http://Autodesk.RevitServer.Enterprise.DataContract.TransactionalSafety")]
    public class RelinquishPermissionsOperationData
    {
        public ElementPermissionId[] Elements { get; set; }
        public WorksetPermissionId[] Worksets { get; set; }
    }

    /// <summary>
    /// Separate from LocalService.ServerVersion: same fields, but XML rather than data-contract
    /// serialization and the DataContract.Model namespace, so neither can stand in for the other.
    /// </summary>
    [XmlType(Namespace = "http://Autodesk.RevitServer.Enterprise.DataContract.Model")]
    public class ServerVersion
    {
        public string ProductVersion { get; set; }
        public string BuildVersion { get; set; }
    }

    /// <summary>
    /// XmlType sets no TypeName, so this long class name is itself the XML type name of one
    /// string-keyed entry in the Arrays namespace and must stay as it is.
    /// </summary>
    [XmlType(Namespace = "http://schemas.microsoft.com/2003/10/Serialization/Arrays")]
    public class ArrayOfKeyValueOfstringanyTypeKeyValueOfstringanyType
    {
        public string Key { get; set; }
        public object Value { get; set; }
    }

    /// <summary>
    /// Same entry shape with a ModelDataResourceInfo value; its class name is likewise the XML type
    /// name.
    /// </summary>
    [XmlType(Namespace = "http://schemas.microsoft.com/2003/10/Serialization/Arrays")]
    public class ArrayOfKeyValueOfstringModelDataResourceInfokegKPEy5KeyValueOfstringModelDataResourceInfokegKPEy5
    {
        public string Key { get; set; }
        public ModelDataResourceInfo Value { get; set; }
    }
}

namespace ClarityClient.RSModelService
{
    /// <summary>
    /// Declared in a second block of the same namespace, which the compiler merges, so UserName is
    /// an ordinary member of ClarityClient.RSModelService.
    /// </summary>
    [XmlType(Namespace = "http://Autodesk.RevitServer.Enterprise.DataContract.TransactionalSafety")]
    public class UserName
    {
        public string Name { get; set; }
    }
}
