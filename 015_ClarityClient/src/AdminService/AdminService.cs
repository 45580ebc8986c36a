/*
 * Declares the client-side wire contract for a remote administration service. It consists of an
 * interface whose operations work on a named server and a relative path under a session token,
 * plus the enumerations those operations and their payloads exchange. A proxy or channel built on
 * the interface turns each call into a SOAP message whose action string selects the operation.
 * Each reply brings back an AdminFault through an out parameter alongside the return value. Enum
 * member names, contract names and namespaces must stay identical to what the service expects,
 * because the data-contract serializer matches all of them as text.
 */
namespace ClarityClient.AdminService {
    
    
    /// <summary>
    /// The Name and the Namespace string, which is split with + but concatenated into one URI,
    /// together identify this enum on the wire. Changing either part means client and service no
    /// longer recognise each other's values. As with every enum here, the zero member (Read) is
    /// what an unset field of this type holds.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="ModelLockOptions", Namespace="http://schemas.datacontract.org/2004/07/Autodesk.RevitS" +
        "erver.Enterprise.Admin.Service")]
    public enum ModelLockOptions : int {
        
        /// <summary>
        /// An EnumMember without a Value serializes the member name itself, so renaming Read or
        /// Write changes the text sent and received. The numeric values only matter inside this
        /// process. A member added to any of these enums without this attribute cannot be
        /// serialized.
        /// </summary>
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Read = 0,
        
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Write = 1,
    }
    
    /// <summary>
    /// Host is 0, so a payload field of this type that is never assigned reads as Host rather than
    /// as one of the other roles. Code that branches on the role should allow for that default.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="ServerRole", Namespace="http://schemas.datacontract.org/2004/07/Autodesk.RevitSer" +
        "ver.Enterprise.Admin.Service")]
    public enum ServerRole : int {
        
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Host = 0,
        
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Accelerator = 1,
        
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Admin = 2,
        
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Cloud = 3,
        
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        NotARevitServer = 4,
    }
    
    /// <summary>
    /// Lock states of a path. HasLockedAncestor and HasLockedDescendent are kept apart from Locked,
    /// and Locking and Unlocking are separate in-between values. A check for Locked alone therefore
    /// misses four of the six states, and only Unlocked, the zero default, excludes all of them.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="LockState", Namespace="http://schemas.datacontract.org/2004/07/Autodesk.RevitServ" +
        "er.Enterprise.Admin.Service")]
    public enum LockState : int {
        
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Unlocked = 0,
        
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Locked = 1,
        
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        HasLockedAncestor = 2,
        
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        HasLockedDescendent = 3,
        
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Unlocking = 4,
        
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Locking = 5,
    }
    
    /// <summary>
    /// ConfigurationName is the key matched against the contract attribute of an endpoint in the
    /// application configuration. A ClientBase or ChannelFactory created from configuration finds
    /// its binding and address under this string, so renaming the interface does not change it.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.ServiceModel.ServiceContractAttribute(ConfigurationName="AdminService.IAdminService")]
    public interface IAdminService {
        
        /// <summary>
        /// Every operation in this interface begins with the same three parameters: an out
        /// AdminFault returned in the reply message, a ServiceSessionToken, and the
        /// executingServerName string. Callers need to inspect adminFault after each call as well
        /// as the returned object.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAdminService/ServerProperties", ReplyAction="http://tempuri.org/IAdminService/ServerPropertiesResponse")]
        ServerProperties ServerProperties(out AdminFault adminFault, ServiceSessionToken sessionToken, string executingServerName);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAdminService/Contents", ReplyAction="http://tempuri.org/IAdminService/ContentsResponse")]
        FolderContents Contents(out AdminFault adminFault, ServiceSessionToken sessionToken, string executingServerName, string relativeFolderPath);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAdminService/DirectoryData", ReplyAction="http://tempuri.org/IAdminService/DirectoryDataResponse")]
        DirectoryData DirectoryData(out AdminFault adminFault, ServiceSessionToken sessionToken, string executingServerName, string relativePath);
        
        /// <summary>
        /// Action and ReplyAction are the SOAP action strings the service dispatches on. If either
        /// differs from the service's own value for ModelTordaLora, the message is not matched to
        /// this operation; the same holds for every operation below.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAdminService/ModelTordaLora", ReplyAction="http://tempuri.org/IAdminService/ModelTordaLoraResponse")]
        ModelTordaLora ModelTordaLora(out AdminFault adminFault, ServiceSessionToken sessionToken, string executingServerName, string relativeModelPath);
        
        /// <summary>
        /// NewFolder takes the parent folder path and the new name separately, while Rename takes a
        /// path plus both the old and the new name.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAdminService/NewFolder", ReplyAction="http://tempuri.org/IAdminService/NewFolderResponse")]
        NewFolderData NewFolder(out AdminFault adminFault, ServiceSessionToken sessionToken, string executingServerName, string relativeFolderPath, string newFolderName);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAdminService/Delete", ReplyAction="http://tempuri.org/IAdminService/DeleteResponse")]
        DeleteData Delete(out AdminFault adminFault, ServiceSessionToken sessionToken, string executingServerName, string relativePath);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAdminService/Rename", ReplyAction="http://tempuri.org/IAdminService/RenameResponse")]
        RenameData Rename(out AdminFault adminFault, ServiceSessionToken sessionToken, string executingServerName, string relativePath, string oldName, string newName);
        
        /// <summary>
        /// pasteAction chooses between the two PasteAction members, Copy and Move. replaceExisting
        /// is passed only here, not on the three cross-server paste calls that follow.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAdminService/Paste", ReplyAction="http://tempuri.org/IAdminService/PasteResponse")]
        PasteData Paste(out AdminFault adminFault, ServiceSessionToken sessionToken, string executingServerName, string relativeSourcePath, string relativeDestinationPath, PasteAction pasteAction, bool replaceExisting);
        
        /// <summary>
        /// The cross-server paste calls divide one transfer between two servers. PasteOnSource
        /// names a destinationServer, while PasteOnDestination and PasteOnDestinationCancel name a
        /// sourceServer. All three carry a PasteEvent marking which step is being reported.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAdminService/PasteOnDestination", ReplyAction="http://tempuri.org/IAdminService/PasteOnDestinationResponse")]
        PasteOnDestinationData PasteOnDestination(out AdminFault adminFault, ServiceSessionToken sessionToken, string executingServerName, string sourceServer, string relativeSourcePath, string relativeDestinationPath, PasteAction pasteAction, PasteEvent pasteEvent);
        
        /// <summary>
        /// Same parameters and return type as PasteOnDestination; only the action strings differ,
        /// so the operation is selected entirely by which method is called.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAdminService/PasteOnDestinationCancel", ReplyAction="http://tempuri.org/IAdminService/PasteOnDestinationCancelResponse")]
        PasteOnDestinationData PasteOnDestinationCancel(out AdminFault adminFault, ServiceSessionToken sessionToken, string executingServerName, string sourceServer, string relativeSourcePath, string relativeDestinationPath, PasteAction pasteAction, PasteEvent pasteEvent);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAdminService/PasteOnSource", ReplyAction="http://tempuri.org/IAdminService/PasteOnSourceResponse")]
        PasteOnSourceData PasteOnSource(out AdminFault adminFault, ServiceSessionToken sessionToken, string executingServerName, string relativeSourcePath, string destinationServer, string relativeDestinationPath, PasteAction pasteAction, PasteEvent pasteEvent);
        
        /// <summary>
        /// Lock, CancelLock and CurrentLockState take only the path. Unlock is the one lock call
        /// with an extra pathMustExist flag.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAdminService/Lock", ReplyAction="http://tempuri.org/IAdminService/LockResponse")]
        LockData Lock(out AdminFault adminFault, ServiceSessionToken sessionToken, string executingServerName, string relativePath);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAdminService/Unlock", ReplyAction="http://tempuri.org/IAdminService/UnlockResponse")]
        UnlockData Unlock(out AdminFault adminFault, ServiceSessionToken sessionToken, string executingServerName, string relativePath, bool pathMustExist);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAdminService/CancelLock", ReplyAction="http://tempuri.org/IAdminService/CancelLockResponse")]
        CancelLockData CancelLock(out AdminFault adminFault, ServiceSessionToken sessionToken, string executingServerName, string relativePath);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAdminService/CurrentLockState", ReplyAction="http://tempuri.org/IAdminService/CurrentLockStateResponse")]
        LockStateData CurrentLockState(out AdminFault adminFault, ServiceSessionToken sessionToken, string executingServerName, string relativePath);
        
        /// <summary>
        /// LockedDescendents and UnlockDescendents take a relative folder path, as Contents and
        /// NewFolder do, rather than the general relativePath of Lock and Unlock.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAdminService/LockedDescendents", ReplyAction="http://tempuri.org/IAdminService/LockedDescendentsResponse")]
        LockedDescendentsData LockedDescendents(out AdminFault adminFault, ServiceSessionToken sessionToken, string executingServerName, string relativeFolderPath);
        
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAdminService/UnlockDescendents", ReplyAction="http://tempuri.org/IAdminService/UnlockDescendentsResponse")]
        UnlockDescendentsData UnlockDescendents(out AdminFault adminFault, ServiceSessionToken sessionToken, string executingServerName, string relativeFolderPath);
        
        /// <summary>
        /// ModelHistory and ModelThumbnail, like ModelTordaLora, take a relative model path rather
        /// than a folder path.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAdminService/ModelHistory", ReplyAction="http://tempuri.org/IAdminService/ModelHistoryResponse")]
        ModelHistoryData ModelHistory(out AdminFault adminFault, ServiceSessionToken sessionToken, string executingServerName, string relativeModelPath);
        
        /// <summary>
        /// previewSize is a System.Drawing.Size, so this contract needs the System.Drawing
        /// assembly. The size travels as its serialized width and height.
        /// </summary>
        [global::System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IAdminService/ModelThumbnail", ReplyAction="http://tempuri.org/IAdminService/ModelThumbnailResponse")]
        ImageData ModelThumbnail(out AdminFault adminFault, ServiceSessionToken sessionToken, string executingServerName, string relativeModelPath, System.Drawing.Size previewSize);
    }
    
    /// <summary>
    /// Copy is 0, so an unassigned PasteAction sends Copy.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="PasteAction", Namespace="http://schemas.datacontract.org/2004/07/Autodesk.RevitSer" +
        "ver.Enterprise.Admin.Service")]
    public enum PasteAction : int {
        
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Copy = 0,
        
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Move = 1,
    }
    
    /// <summary>
    /// Start is 0 and is therefore the value an unset PasteEvent carries. Cancel and Clear are
    /// followed by three EndWith members (success, cancel, failure) numbered 3 to 5.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="PasteEvent", Namespace="http://schemas.datacontract.org/2004/07/Autodesk.Revi" +
        "tServer.Enterprise.Admin.Service")]
    public enum PasteEvent : int {
        
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Start = 0,
        
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Cancel = 1,
        
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Clear = 2,
        
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        EndWithSuccess = 3,
        
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        EndWithCancel = 4,
        
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        EndWithFailure = 5,
    }
    
    /// <summary>
    /// Two lock kinds, Data at 0 and Permissions at 1. Data is the default for an unset field.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="ModelLockType", Namespace="http://schemas.datacontract.org/2004/07/Autodesk.Revi" +
        "tServer.Enterprise.Admin.Service")]
    public enum ModelLockType : int {
        
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Data = 0,
        
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Permissions = 1,
    }
    
    /// <summary>
    /// Members are numbered consecutively from Unknown = 0, each year one above the previous, so
    /// Version2011 = 1 and Version2019 = 9. On the wire only the names count, so code comparing
    /// these numbers relies on the local ordering alone.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="ProductVersion", Namespace="http://schemas.datacontract.org/2004/07/Autodesk.Revi" +
        "tServer.Enterprise.Admin.Service")]
    public enum ProductVersion : int {
        
        /// <summary>
        /// Unknown is 0, the value an unset field holds, which keeps a missing version apart from
        /// any real one.
        /// </summary>
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Unknown = 0,
        
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Version2011 = 1,
        
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Version2012 = 2,
        
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Version2013 = 3,
        
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Version2014 = 4,
        
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Version2015 = 5,
        
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Version2016 = 6,
        
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Version2017 = 7,
        
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Version2018 = 8,
        
        /// <summary>
        /// A member name sent by the service that is not listed here cannot be read into this enum,
        /// so any new version name has to be added with its own EnumMember attribute.
        /// </summary>
        [global::System.Runtime.Serialization.EnumMemberAttribute()]
        Version2019 = 9,
    }
}
