// Data contracts of the Revit Server admin service that Reference.cs and IAdminService use, written in
// the generated style from those uses.
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace ClarityClient.AdminService
{
    /// <summary>
    /// Name and Namespace pin the contract to the service's own XML names, so changing either stops
    /// it matching what the service sends and expects. The KnownType list lets a member declared as
    /// AdminData carry one of the listed subclasses on the wire; a subclass left off the list can't
    /// travel in that place.
    /// </summary>
    [DataContract(Name = "AdminData", Namespace = "http://schemas.datacontract.org/2004/07/Autodesk.RevitServer.Enterprise.Admin.Service")]
    [KnownType(typeof(RelativePathData))]
    [KnownType(typeof(PasteData))]
    [KnownType(typeof(PasteOnDestinationData))]
    [KnownType(typeof(PasteOnSourceData))]
    [KnownType(typeof(ServerProperties))]
    public class AdminData : IExtensibleDataObject, INotifyPropertyChanged
    {
        /// <summary>
        /// Holds the elements the service sends that this contract doesn't declare, so they survive
        /// a read followed by a send.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            // The null-conditional call makes raising a no-op when no handler is attached.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// The token is its own contract in its own namespace. Its members have no Order, so the
    /// serializer writes them alphabetically.
    /// </summary>
    [DataContract(Name = "ServiceSessionToken", Namespace = "http://Autodesk.RevitServer.Enterprise.DataContract.SessionToken")]
    public class ServiceSessionToken
    {
        /// <summary>
        /// Each DataMember without a Name is written under its property name, so renaming a
        /// property changes the XML element the service sees.
        /// </summary>
        [DataMember] public string SessionGUID { get; set; }
        [DataMember] public string UserName { get; set; }
        [DataMember] public string MachineName { get; set; }
        [DataMember] public string ClientVersion { get; set; }
    }

    [DataContract(Name = "ServerProperties", Namespace = "http://schemas.datacontract.org/2004/07/Autodesk.RevitServer.Enterprise.Admin.Service")]
    public class ServerProperties : AdminData
    {
        [DataMember] public string MachineName { get; set; }
        /// <summary>
        /// ServerRoles is an array and stays null when the reply has no such element.
        /// </summary>
        [DataMember] public ServerRole[] ServerRoles { get; set; }
        [DataMember] public ProductVersion ServerVersion { get; set; }
        [DataMember] public int MaximumFolderPathLength { get; set; }
        [DataMember] public int MaximumModelNameLength { get; set; }
    }

    /// <summary>
    /// This class and the lock contracts below derive from RelativePathData. Each one serializes
    /// that base's members first, then its own alphabetically.
    /// </summary>
    [DataContract(Name = "DirectoryData", Namespace = "http://schemas.datacontract.org/2004/07/Autodesk.RevitServer.Enterprise.Admin.Service")]
    public class DirectoryData : RelativePathData
    {
        /// <summary>
        /// The dates are nullable, so an absent or nil element leaves null instead of
        /// DateTime.MinValue.
        /// </summary>
        [DataMember] public DateTime? DateCreated { get; set; }
        [DataMember] public DateTime? DateModified { get; set; }
        /// <summary>
        /// Size and Exists aren't nullable, so an absent element reads as 0 or false, which looks
        /// the same as a sent 0 or false.
        /// </summary>
        [DataMember] public long Size { get; set; }
        [DataMember] public bool Exists { get; set; }
    }

    /// <summary>
    /// This contract adds no members, so it differs from other RelativePathData types only by its
    /// contract name.
    /// </summary>
    [DataContract(Name = "DeleteData", Namespace = "http://schemas.datacontract.org/2004/07/Autodesk.RevitServer.Enterprise.Admin.Service")]
    public class DeleteData : RelativePathData
    {
    }

    [DataContract(Name = "LockData", Namespace = "http://schemas.datacontract.org/2004/07/Autodesk.RevitServer.Enterprise.Admin.Service")]
    public class LockData : RelativePathData
    {
        /// <summary>
        /// LockData and UnlockData have the same single member but stay separate contracts under
        /// separate names.
        /// </summary>
        [DataMember] public LockState LockState { get; set; }
    }

    [DataContract(Name = "UnlockData", Namespace = "http://schemas.datacontract.org/2004/07/Autodesk.RevitServer.Enterprise.Admin.Service")]
    public class UnlockData : RelativePathData
    {
        [DataMember] public LockState LockState { get; set; }
    }

    [DataContract(Name = "CancelLockData", Namespace = "http://schemas.datacontract.org/2004/07/Autodesk.RevitServer.Enterprise.Admin.Service")]
    public class CancelLockData : RelativePathData
    {
    }

    [DataContract(Name = "LockStateData", Namespace = "http://schemas.datacontract.org/2004/07/Autodesk.RevitServer.Enterprise.Admin.Service")]
    public class LockStateData : RelativePathData
    {
        [DataMember] public LockState LockState { get; set; }
        /// <summary>
        /// LockContext is a reference member and is null when the service omits it.
        /// </summary>
        [DataMember] public LockContext LockContext { get; set; }
    }

    [DataContract(Name = "LockContext", Namespace = "http://schemas.datacontract.org/2004/07/Autodesk.RevitServer.Enterprise.Admin.Service")]
    public class LockContext
    {
        [DataMember] public string UserName { get; set; }
        [DataMember] public string MachineName { get; set; }
        /// <summary>
        /// An absent TimeStamp reads as DateTime.MinValue. Otherwise the DateTime's Kind follows
        /// the offset in the XML text.
        /// </summary>
        [DataMember] public DateTime TimeStamp { get; set; }
    }

    /// <summary>
    /// FileData, FolderData and ModelData don't derive from AdminData, so they have no
    /// ExtensionData and drop any undeclared elements on read.
    /// </summary>
    [DataContract(Name = "FileData", Namespace = "http://schemas.datacontract.org/2004/07/Autodesk.RevitServer.Enterprise.Admin.Service")]
    public class FileData
    {
        [DataMember] public string Name { get; set; }
        [DataMember] public long Size { get; set; }
    }

    [DataContract(Name = "FolderData", Namespace = "http://schemas.datacontract.org/2004/07/Autodesk.RevitServer.Enterprise.Admin.Service")]
    public class FolderData
    {
        [DataMember] public string Name { get; set; }
        [DataMember] public bool HasContents { get; set; }
        [DataMember] public LockState LockState { get; set; }
        [DataMember] public long Size { get; set; }
    }

    [DataContract(Name = "ModelData", Namespace = "http://schemas.datacontract.org/2004/07/Autodesk.RevitServer.Enterprise.Admin.Service")]
    public class ModelData
    {
        [DataMember] public string Name { get; set; }
        [DataMember] public LockState LockState { get; set; }
        /// <summary>
        /// ModelSize and SupportSize are longs, so sizes beyond the range of an int still fit.
        /// </summary>
        [DataMember] public long ModelSize { get; set; }
        [DataMember] public long SupportSize { get; set; }
        [DataMember] public ProductVersion ProductVersion { get; set; }
    }

    [DataContract(Name = "ModelLockData", Namespace = "http://schemas.datacontract.org/2004/07/Autodesk.RevitServer.Enterprise.Admin.Service")]
    public class ModelLockData
    {
        [DataMember] public string ModelPath { get; set; }
        /// <summary>
        /// The lock type and its options are separate members, each read from its own element.
        /// </summary>
        [DataMember] public ModelLockType ModelLockType { get; set; }
        [DataMember] public ModelLockOptions ModelLockOptions { get; set; }
        [DataMember] public DateTime TimeStamp { get; set; }
    }

    [DataContract(Name = "ModelHistoryItem", Namespace = "http://schemas.datacontract.org/2004/07/Autodesk.RevitServer.Enterprise.Admin.Service")]
    public class ModelHistoryItem
    {
        /// <summary>
        /// A history item is a plain record with no extension data. The contract neither orders nor
        /// bounds VersionNumber.
        /// </summary>
        [DataMember] public int VersionNumber { get; set; }
        [DataMember] public DateTime Date { get; set; }
        [DataMember] public string User { get; set; }
        [DataMember] public string Comment { get; set; }
        [DataMember] public long ModelSize { get; set; }
        [DataMember] public long SupportSize { get; set; }
    }
}
