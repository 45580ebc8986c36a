// Message contracts and the service contract of the Revit Server model service, written in the
// generated style from the calls that ModelServiceClient makes on them.
#pragma warning disable 1591
namespace ClarityClient.RSModelService
{
    /// <summary>
    /// Service contract for a WCF proxy. Calling a method here sends one SOAP request and blocks
    /// until the reply or a fault arrives, because no operation sets IsOneWay or AsyncPattern.
    /// ConfigurationName is the key that an endpoint's contract setting in the application
    /// configuration must match, so renaming it stops such an endpoint from binding to this
    /// interface. Namespace qualifies the contract's messages. Every message contract below repeats
    /// the same namespace for its wrapper and its members, so these must all change together.
    /// </summary>
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", ConfigurationName="RSModelService.ModelService")]
    internal interface ModelService
    {
        /// <summary>
        /// Action is the SOAP action that the request carries, and a service that dispatches on it
        /// uses it to pick the handler. ReplyAction is stamped on the answer. Both follow the
        /// pattern of contract namespace, ModelService, then the operation name, with Response
        /// appended for the reply; a mismatch makes such a service refuse the call.
        /// XmlSerializerFormat replaces the default data contract serializer with XmlSerializer,
        /// and SupportFaults sends fault details through XmlSerializer too. Here the request
        /// carries a session token, lock options, a flag and the local model version. The reply
        /// returns a LockStatus together with an EpisodeGuid.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/LockData", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/LockDataResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        LockDataResponse LockData(LockDataRequest request);
        /// <summary>
        /// Sends only the session token and gets back a LockStatus. Unlike LockData, no EpisodeGuid
        /// comes back, so a caller that needs the value from the LockData reply has to keep it.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/UnlockData", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/UnlockDataResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        UnlockDataResponse UnlockData(UnlockDataRequest request);
        /// <summary>
        /// Uses the same token-only request shape as UnlockData, but the reply is a bare bool
        /// rather than a LockStatus.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/IsDataLocked", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/IsDataLockedResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IsDataLockedResponse IsDataLocked(IsDataLockedRequest request);
        /// <summary>
        /// Uses the RequestMessage naming and a member called ModelSessionToken instead of
        /// sessionToken. Element names come from field names, so that capitalisation is what
        /// travels on the wire and must be kept.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/IsModelLockedByAdmin", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/IsModelLockedByAdminResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IsModelLockedByAdminResponseMessage IsModelLockedByAdmin(IsModelLockedByAdminRequestMessage request);
        /// <summary>
        /// The reply is a single bool named IsServiceAliveResult inside the IsServiceAliveResponse
        /// wrapper.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/IsServiceAlive", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/IsServiceAliveResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IsServiceAliveResponse IsServiceAlive(IsServiceAliveRequest request);
        /// <summary>
        /// Returns an int limit in GetMaxModelPathLengthResult. Nothing in this contract applies
        /// that limit to the path strings sent by other operations.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/GetMaxModelPathLength", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/GetMaxModelPathLengthResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetMaxModelPathLengthResponse GetMaxModelPathLength(GetMaxModelPathLengthRequest request);
        /// <summary>
        /// Returns an object array followed by a ValidationStatus. Each item has the static type
        /// object, so callers must test its runtime type before casting.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/GetListOfModelDataFiles", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/GetListOfModelDataFilesResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetListOfModelDataFilesResponse GetListOfModelDataFiles(GetListOfModelDataFilesRequest request);
        /// <summary>
        /// Returns files and folders as two independent string arrays, with a ValidationStatus
        /// after them. Nothing in the contract pairs an entry of one array with an entry of the
        /// other.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/GetListOfModelFilesAndFolders", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/GetListOfModelFilesAndFoldersResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetListOfModelFilesAndFoldersResponse GetListOfModelFilesAndFolders(GetListOfModelFilesAndFoldersRequest request);
        /// <summary>
        /// Has the same reply shape as GetListOfModelDataFiles, but its own class, wrapper and
        /// result element name. The two reply types therefore can't be swapped even though their
        /// fields match.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/GetListOfModelDataFilesWithoutLocking", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/GetListOfModelDataFilesWithoutLockingResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetListOfModelDataFilesWithoutLockingResponse GetListOfModelDataFilesWithoutLocking(GetListOfModelDataFilesWithoutLockingRequest request);
        /// <summary>
        /// Unlike the listing calls above, this reply ends with a bool rather than a
        /// ValidationStatus, after two object arrays for sub-folders and models.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/ListSubFoldersAndModels", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/ListSubFoldersAndModelsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        ListSubFoldersAndModelsResponse ListSubFoldersAndModels(ListSubFoldersAndModelsRequest request);
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/LongestFolderPath", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/LongestFolderPathResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        LongestFolderPathResponse LongestFolderPath(LongestFolderPathRequest request);
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/CreateModel", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/CreateModelResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        CreateModelResponse CreateModel(CreateModelRequest request);
        /// <summary>
        /// Reports its outcome only as a bool. Any error detail has to arrive as a SOAP fault,
        /// which SupportFaults lets XmlSerializer read.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/UpgradeModel", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/UpgradeModelResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        UpgradeModelResponse UpgradeModel(UpgradeModelRequest request);
        /// <summary>
        /// Exists, ModelExists and FolderExists are three separate checks. Each has its own reply
        /// class holding one bool whose element name is the operation name plus Result.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/Exists", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/ExistsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        ExistsResponse Exists(ExistsRequest request);
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/ModelExists", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/ModelExistsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        ModelExistsResponse ModelExists(ModelExistsRequest request);
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/FolderExists", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/FolderExistsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        FolderExistsResponse FolderExists(FolderExistsRequest request);
        /// <summary>
        /// The reply's only member is a VersionNumber named Version, not LatestModelVersionResult.
        /// Several ResponseMessage classes, such as this one and GetSizeResponseMessage, use their
        /// own member names instead of the Result suffix.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/LatestModelVersion", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/LatestModelVersionResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        LatestModelVersionResponseMessage LatestModelVersion(LatestModelVersionRequestMessage request);
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/LatestStreamVersion", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/LatestStreamVersionResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        LatestStreamVersionResponse LatestStreamVersion(LatestStreamVersionRequest request);
        /// <summary>
        /// The size comes back as an unsigned 64-bit value. Casting it to long overflows above
        /// 9,223,372,036,854,775,807; a size of 2^63, for example, turns negative. Conversions must
        /// therefore stay unsigned or be checked.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/GetSize", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/GetSizeResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetSizeResponseMessage GetSize(GetSizeRequestMessage request);
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/IsValidServerModelPath", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/IsValidServerModelPathResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IsValidServerModelPathResponse IsValidServerModelPath(IsValidServerModelPathRequest request);
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/IdentifyModel", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/IdentifyModelResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        IdentifyModelResponse IdentifyModel(IdentifyModelRequest request);
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/LocateModel", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/LocateModelResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        LocateModelResponse LocateModel(LocateModelRequest request);
        /// <summary>
        /// Despite the Begin prefix, this is an ordinary synchronous operation and not the WCF
        /// Begin/End asynchronous pattern. AsyncPattern is not set, and the method returns its
        /// reply directly. The reply is a single bool named Result, inside the BeginSaveResponse
        /// wrapper that matches the ReplyAction suffix.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/BeginSave", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/BeginSaveResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        BeginSaveResponseMessage BeginSave(SaveRequestMessage request);
        /// <summary>
        /// CommitSave is a separate round trip with its own request and reply types. The contract
        /// does not link it to an earlier BeginSave, so pairing the two calls is up to the caller.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/CommitSave", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/CommitSaveResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        CommitSaveResponseMessage CommitSave(CommitSaveRequestMessage request);
        /// <summary>
        /// The reply class has no members. A successful call returns an empty wrapper with no data,
        /// and a failure shows only as a fault or a channel exception.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/UploadFinish", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/UploadFinishResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        UploadFinishResponse UploadFinish(UploadFinishRequest request);
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/ModelDataFormatVersion", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/ModelDataFormatVersionResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        ModelDataFormatVersionResponse ModelDataFormatVersion(ModelDataFormatVersionRequest request);
        /// <summary>
        /// The request class has no members, so the call sends only the empty
        /// GetCentralServerVersion wrapper. The answer is a ServerVersion.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/GetCentralServerVersion", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/GetCentralServerVersionResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetCentralServerVersionResponse GetCentralServerVersion(GetCentralServerVersionRequest request);
        /// <summary>
        /// Names the file by a string id together with a session token. The reply wrapper is empty.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/DeleteFile", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/DeleteFileResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        DeleteFileResponse DeleteFile(DeleteFileRequest request);
        /// <summary>
        /// Uploads a stream in the request body along with its declared ContentLength, an
        /// application id, attributes and a scoping id, and gets back a string FileId. The session
        /// token here is a ServiceSessionToken, a different type from the ServiceModelSessionToken
        /// that most other operations take.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/SynchronousUpload", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/SynchronousUploadResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SynchronousFileUploadResponseMessage SynchronousUpload(SynchronousFileUploadRequestMessage request);
        /// <summary>
        /// DownloadFile and DownloadFileUsingRelativePathName share both message classes, including
        /// the request wrapper named DownloadFile. On the wire the two calls differ only by their
        /// Action, and any change to either class changes both operations.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/DownloadFile", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/DownloadFileResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        FileDownloadMessageStream DownloadFile(FileDownloadRequestMessage request);
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/DownloadFileUsingRelativePathName", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/DownloadFileUsingRelativePathNameResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        FileDownloadMessageStream DownloadFileUsingRelativePathName(FileDownloadRequestMessage request);
        /// <summary>
        /// LockPermissions, UnlockPermissions and CommitPermissions each take a
        /// ServiceModelSessionToken. Only the lock call also sends a read-only flag and the local
        /// model version, and only it gets a uint tally back beside its LockStatus.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/LockPermissions", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/LockPermissionsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        LockPermissionsResponse LockPermissions(LockPermissionsRequest request);
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/UnlockPermissions", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/UnlockPermissionsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        UnlockPermissionsResponse UnlockPermissions(UnlockPermissionsRequest request);
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/CommitPermissions", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/CommitPermissionsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        CommitPermissionsResponse CommitPermissions(CommitPermissionsRequest request);
        /// <summary>
        /// The next six operations come in pairs. One form returns a structured value (UserTable, a
        /// PermissionRecord array or a RequestsPack), and its Data twin returns that kind of
        /// content as a byte array, which XmlSerializer writes as base64 text. Each reply ends with
        /// a bool result.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/ReadAllUsernames", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/ReadAllUsernamesResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        ReadAllUsernamesResponse ReadAllUsernames(ReadAllUsernamesRequest request);
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/ReadAllUsernamesData", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/ReadAllUsernamesDataResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        ReadAllUsernamesDataResponse ReadAllUsernamesData(ReadAllUsernamesDataRequest request);
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/ReadAllWorksetCheckoutRecords", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/ReadAllWorksetCheckoutRecordsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        ReadAllWorksetCheckoutRecordsResponse ReadAllWorksetCheckoutRecords(ReadAllWorksetCheckoutRecordsRequest request);
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/ReadAllWorksetCheckoutRecordsData", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/ReadAllWorksetCheckoutRecordsDataResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        ReadAllWorksetCheckoutRecordsDataResponse ReadAllWorksetCheckoutRecordsData(ReadAllWorksetCheckoutRecordsDataRequest request);
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/ReadAllEditingRequestRecords", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/ReadAllEditingRequestRecordsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        ReadAllEditingRequestRecordsResponse ReadAllEditingRequestRecords(ReadAllEditingRequestRecordsRequest request);
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/ReadAllEditingRequestRecordsData", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/ReadAllEditingRequestRecordsDataResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        ReadAllEditingRequestRecordsDataResponse ReadAllEditingRequestRecordsData(ReadAllEditingRequestRecordsDataRequest request);
        /// <summary>
        /// The next six writes mirror those reads: a structured form and a Data form that takes a
        /// byte array. Each is answered only by a bool result.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/WriteWorksetCheckoutRecords", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/WriteWorksetCheckoutRecordsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        WriteWorksetCheckoutRecordsResponse WriteWorksetCheckoutRecords(WriteWorksetCheckoutRecordsRequest request);
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/WriteWorksetCheckoutRecordsData", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/WriteWorksetCheckoutRecordsDataResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        WriteWorksetCheckoutRecordsDataResponse WriteWorksetCheckoutRecordsData(WriteWorksetCheckoutRecordsDataRequest request);
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/WriteEditingRequestRecords", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/WriteEditingRequestRecordsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        WriteEditingRequestRecordsResponse WriteEditingRequestRecords(WriteEditingRequestRecordsRequest request);
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/WriteEditingRequestRecordsData", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/WriteEditingRequestRecordsDataResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        WriteEditingRequestRecordsDataResponse WriteEditingRequestRecordsData(WriteEditingRequestRecordsDataRequest request);
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/WriteUserTable", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/WriteUserTableResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        WriteUserTableResponse WriteUserTable(WriteUserTableRequest request);
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/WriteUserTableData", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/WriteUserTableDataResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        WriteUserTableDataResponse WriteUserTableData(WriteUserTableDataRequest request);
        /// <summary>
        /// Both the request and the reply carry a stream. The request type is shared with
        /// WriteAllElementPermissionsToStream and keeps the wrapper name
        /// ReadAllElementPermissionsFromStream for both operations; so does the reply type. The two
        /// operations are told apart only by their Action.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/ReadAllElementPermissionsFromStream", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/ReadAllElementPermissionsFromStreamResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        PermissionsStreamResponseMessage ReadAllElementPermissionsFromStream(PermissionsStreamRequestMessage request);
        /// <summary>
        /// Instead of a stream, the caller passes a file name and a compression flag. The reply
        /// holds only the latest PermissionsTransactionId.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/ReadAllElementPermissionsIntoTempFile", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/ReadAllElementPermissionsIntoTempFileResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        ReadAllElementPermissionsIntoTempFileResponse ReadAllElementPermissionsIntoTempFile(ReadAllElementPermissionsIntoTempFileRequest request);
        /// <summary>
        /// Sends the caller's local transaction id and receives arrays of deleted and updated
        /// PermissionRecords plus the latest id. The Data twin below returns the same three parts,
        /// with the record arrays as bytes.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/ReadElementPermissionsUpdates", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/ReadElementPermissionsUpdatesResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        ReadElementPermissionsUpdatesResponse ReadElementPermissionsUpdates(ReadElementPermissionsUpdatesRequest request);
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/ReadElementPermissionsUpdatesData", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/ReadElementPermissionsUpdatesDataResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        ReadElementPermissionsUpdatesDataResponse ReadElementPermissionsUpdatesData(ReadElementPermissionsUpdatesDataRequest request);
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/ReadAllNonElementPermissions", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/ReadAllNonElementPermissionsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        ReadAllNonElementPermissionsResponse ReadAllNonElementPermissions(ReadAllNonElementPermissionsRequest request);
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/ReadAllNonElementPermissionsData", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/ReadAllNonElementPermissionsDataResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        ReadAllNonElementPermissionsDataResponse ReadAllNonElementPermissionsData(ReadAllNonElementPermissionsDataRequest request);
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/ReadAllPermissionsUpdates", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/ReadAllPermissionsUpdatesResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        ReadAllPermissionsUpdatesResponse ReadAllPermissionsUpdates(ReadAllPermissionsUpdatesRequest request);
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/ReadAllPermissionsUpdatesData", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/ReadAllPermissionsUpdatesDataResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        ReadAllPermissionsUpdatesDataResponse ReadAllPermissionsUpdatesData(ReadAllPermissionsUpdatesDataRequest request);
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/WriteAllElementPermissionsToStream", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/WriteAllElementPermissionsToStreamResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        PermissionsStreamResponseMessage WriteAllElementPermissionsToStream(PermissionsStreamRequestMessage request);
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/WriteAllElementPermissionsFromTempFile", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/WriteAllElementPermissionsFromTempFileResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        WriteAllElementPermissionsFromTempFileResponse WriteAllElementPermissionsFromTempFile(WriteAllElementPermissionsFromTempFileRequest request);
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/WriteElementPermissionsUpdates", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/WriteElementPermissionsUpdatesResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        WriteElementPermissionsUpdatesResponse WriteElementPermissionsUpdates(WriteElementPermissionsUpdatesRequest request);
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/WriteElementPermissionsUpdatesData", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/WriteElementPermissionsUpdatesDataResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        WriteElementPermissionsUpdatesDataResponse WriteElementPermissionsUpdatesData(WriteElementPermissionsUpdatesDataRequest request);
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/WriteAllNonElementPermissions", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/WriteAllNonElementPermissionsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        WriteAllNonElementPermissionsResponse WriteAllNonElementPermissions(WriteAllNonElementPermissionsRequest request);
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/WriteAllNonElementPermissionsData", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/WriteAllNonElementPermissionsDataResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        WriteAllNonElementPermissionsDataResponse WriteAllNonElementPermissionsData(WriteAllNonElementPermissionsDataRequest request);
        /// <summary>
        /// Sends an empty wrapper with no session token and receives a string array. NumberOfRoles
        /// further down is a separate call, and nothing in the contract ties its count to this
        /// array's length.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/RolesList", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/RolesListResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RolesListResponse RolesList(RolesListRequest request);
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/GatherServerStatistics", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/GatherServerStatisticsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        ServerStatisticsResponseMessage GatherServerStatistics(ServerStatisticsRequestMessage request);
        /// <summary>
        /// Returns a ModelDataAccessToken, a conflicts flag and a result array. ReadData and
        /// EndReadData both take a ModelDataAccessToken, the type this reply supplies, along with a
        /// session token. As with BeginSave, the Begin prefix does not make this a WCF asynchronous
        /// operation.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/BeginReadData", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/BeginReadDataResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        BeginReadDataResponse BeginReadData(BeginReadDataRequest request);
        /// <summary>
        /// Each call names one resource through ResourceInfoToRead. It receives that resource as a
        /// stream, with its length, a file id and attributes.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/ReadData", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/ReadDataResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        ReadDataResponseMessage ReadData(ReadDataRequestMessage request);
        /// <summary>
        /// The reply wrapper is empty. The call only hands the access token and the session token
        /// back to the service.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/EndReadData", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/EndReadDataResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        EndReadDataResponse EndReadData(EndReadDataRequest request);
        /// <summary>
        /// Starts the write sequence; the reply's only member is a ModelDataAccessToken. WriteData,
        /// WriteChunkDataFinish, AbortWriteData and CommitWriteData each take a
        /// ModelDataAccessToken together with the model session token.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/BeginWriteData", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/BeginWriteDataResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        BeginWriteDataResponse BeginWriteData(BeginWriteDataRequest request);
        /// <summary>
        /// Sends one resource as a stream, with its length, file name, resource id, write action
        /// and a WriteDataInChunk flag. The reply returns a string FileId.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/WriteData", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/WriteDataResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        WriteDataResponseMessage WriteData(WriteDataRequestMessage request);
        /// <summary>
        /// The reply wrapper is empty. The request repeats the resource file name, resource id and
        /// write action from WriteData, and adds a chunk size, a checksum string and a list of
        /// chunk files.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/WriteChunkDataFinish", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/WriteChunkDataFinishResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        WriteChunkDataFinishResponse WriteChunkDataFinish(WriteChunkDataFinishRequestMessage request);
        /// <summary>
        /// Takes the access token and the session token, and returns an empty wrapper.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/AbortWriteData", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/AbortWriteDataResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        AbortWriteDataResponse AbortWriteData(AbortWriteDataRequestMessage request);
        /// <summary>
        /// Sends the access token, the new local model version, the session token and a comment.
        /// The reply lists resource paths with their resource info, plus a ModelIdentity.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/CommitWriteData", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/CommitWriteDataResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        CommitWriteDataResponseMessage CommitWriteData(CommitWriteDataRequestMessage request);
        /// <summary>
        /// Sends a base transaction id, the local model version, the session token and an operation
        /// data object. The reply is only a stream of permission updates.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/RelinquishPermissions", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/RelinquishPermissionsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        PermissionsUpdatesResponseMessage RelinquishPermissions(RelinquishPermissionsRequestMessage request);
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/CheckoutAndRelinquishWorksets", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/CheckoutAndRelinquishWorksetsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        CheckoutAndRelinquishWorksetsResponseMessage CheckoutAndRelinquishWorksets(CheckoutAndRelinquishWorksetsRequestMessage request);
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/GrantDenyRetractEditingRequests", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/GrantDenyRetractEditingRequestsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GrantDenyRetractEditingRequestsResponseMessage GrantDenyRetractEditingRequests(GrantDenyRetractEditingRequestsRequestMessage request);
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/CheckoutElements", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/CheckoutElementsResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        CheckoutElementsResponseMessage CheckoutElements(CheckoutElementsRequestMessage request);
        /// <summary>
        /// The operation name starts with a lower-case letter, and that exact spelling is part of
        /// both action strings.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/readAllPermissionsUpdates_Stream", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/readAllPermissionsUpdates_StreamResponse")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        ReadAllPermissionsUpdatesResponseMessage readAllPermissionsUpdates_Stream(ReadAllPermissionsUpdatesRequestMessage request);
        /// <summary>
        /// This operation has no XmlSerializerFormat and no message contract, so WCF uses the
        /// default data contract serializer and does the wrapping itself. It sends an empty
        /// IsHostNode request and reads an IsHostNodeResponse holding IsHostNodeResult. Fault
        /// details for this operation therefore do not go through XmlSerializer.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/IsHostNode", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/IsHostNodeResponse")]
        bool IsHostNode();
        /// <summary>
        /// Uses the same default wrapping as IsHostNode and returns an int in NumberOfRolesResult.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/NumberOfRoles", ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model/ModelService/NumberOfRolesResponse")]
        int NumberOfRoles();
    }

    /// <summary>
    /// IsWrapped makes the body a single LockData element, in the contract namespace, that contains
    /// the members below. That wrapper name must equal the element the service expects for the
    /// LockData action. The class name never reaches the wire, but WrapperName does.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="LockData", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class LockDataRequest
    {
        /// <summary>
        /// Members are written in ascending Order, 0 to 3 here, and each element takes its name
        /// from its field. Renaming or renumbering a field changes what the service receives.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public ServiceModelSessionToken sessionToken;
        /// <summary>
        /// XmlSerializer writes this unsigned 32-bit field as unsignedInt. Values from 0 up to
        /// 4,294,967,295 fit; a value such as 2,147,483,648 would not fit in a signed int.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        public uint lockOptions;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=2)]
        public bool bAllowBecomeNonExclusive;
        /// <summary>
        /// This is the last element of the request. A new member needs Order 4 or higher to keep
        /// the existing positions.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=3)]
        public ModelVersion localModelVersion;
    }

    /// <summary>
    /// A two-member reply, in which Order 0 puts creationDate before LockDataResult on the wire.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="LockDataResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class LockDataResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public EpisodeGuid creationDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        public LockStatus LockDataResult;
    }

    /// <summary>
    /// A single-member request. UnlockData, IsDataLocked, UnlockPermissions, CommitPermissions and
    /// every ReadAll request for usernames, records and non-element permissions send this same
    /// one-token body under different wrapper names.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="UnlockData", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class UnlockDataRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public ServiceModelSessionToken sessionToken;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="UnlockDataResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class UnlockDataResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public LockStatus UnlockDataResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="IsDataLocked", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class IsDataLockedRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public ServiceModelSessionToken sessionToken;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="IsDataLockedResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class IsDataLockedResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public bool IsDataLockedResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="IsModelLockedByAdmin", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class IsModelLockedByAdminRequestMessage
    {
        /// <summary>
        /// The capitalised ModelSessionToken becomes the element name here, unlike the lower-case
        /// sessionToken in LockData and similar requests.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public ServiceModelSessionToken ModelSessionToken;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="IsServiceAliveResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class IsServiceAliveResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public bool IsServiceAliveResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetMaxModelPathLengthResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class GetMaxModelPathLengthResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public int GetMaxModelPathLengthResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetListOfModelDataFilesResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class GetListOfModelDataFilesResponse
    {
        /// <summary>
        /// Each item's runtime type depends on what XmlSerializer maps from the reply, so code
        /// reading this array must not assume a single element type.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public object[] modelDataFiles;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        public ValidationStatus GetListOfModelDataFilesResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetListOfModelFilesAndFoldersResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class GetListOfModelFilesAndFoldersResponse
    {
        /// <summary>
        /// Orders 0 and 1 put files before folders, and the ValidationStatus comes after both.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public string[] files;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        public string[] folders;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=2)]
        public ValidationStatus GetListOfModelFilesAndFoldersResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetListOfModelDataFilesWithoutLockingResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class GetListOfModelDataFilesWithoutLockingResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public object[] modelDataFiles;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        public ValidationStatus GetListOfModelDataFilesWithoutLockingResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="ListSubFoldersAndModelsResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class ListSubFoldersAndModelsResponse
    {
        /// <summary>
        /// Sub-folders come first, then models, then the bool result at Order 2.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public object[] subFolderList;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        public object[] modelList;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=2)]
        public bool ListSubFoldersAndModelsResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="UpgradeModelResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class UpgradeModelResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public bool UpgradeModelResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="ExistsResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class ExistsResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public bool ExistsResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="ModelExistsResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class ModelExistsResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public bool ModelExistsResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="FolderExistsResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class FolderExistsResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public bool FolderExistsResult;
    }

    /// <summary>
    /// Carries only the capitalised ModelSessionToken, in the LatestModelVersion wrapper.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="LatestModelVersion", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class LatestModelVersionRequestMessage
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public ServiceModelSessionToken ModelSessionToken;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="LatestModelVersionResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class LatestModelVersionResponseMessage
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public VersionNumber Version;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetSizeResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class GetSizeResponseMessage
    {
        /// <summary>
        /// An unsigned 64-bit size. A value such as 18,446,744,073,709,551,615 is valid here but
        /// does not fit in a long.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public ulong Size;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="IsValidServerModelPathResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class IsValidServerModelPathResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public bool IsValidServerModelPathResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="BeginSaveResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class BeginSaveResponseMessage
    {
        /// <summary>
        /// Named Result rather than BeginSaveResult, so the wire element is simply Result.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public bool Result;
    }

    /// <summary>
    /// Has no body members. The reply is an empty UploadFinishResponse element, and the call
    /// returns an object with nothing to read.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="UploadFinishResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class UploadFinishResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="ModelDataFormatVersionResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class ModelDataFormatVersionResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public DataFormatVersion ModelDataFormatVersionResult;
    }

    /// <summary>
    /// An empty request. An instance with no fields still produces the GetCentralServerVersion
    /// wrapper that the action expects.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCentralServerVersion", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class GetCentralServerVersionRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCentralServerVersionResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class GetCentralServerVersionResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public ServerVersion GetCentralServerVersionResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteFile", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class DeleteFileRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public ServiceModelSessionToken sessionToken;
        /// <summary>
        /// Identifies the file by a string, the same type that SynchronousUpload and WriteData
        /// return as FileId.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        public string fileId;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="DeleteFileResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class DeleteFileResponse
    {
    }

    /// <summary>
    /// Upload request in the SynchronousUpload wrapper. Its session token type differs from that of
    /// most other requests.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="SynchronousUpload", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class SynchronousFileUploadRequestMessage
    {
        /// <summary>
        /// A ServiceSessionToken rather than a ServiceModelSessionToken; the two types are not
        /// interchangeable in these messages.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public ServiceSessionToken SessionToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        public string ApplicationId;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=2)]
        public ArrayOfKeyValueOfstringanyTypeKeyValueOfstringanyType[] Attributes;
        /// <summary>
        /// The declared byte length of Stream. The contract does not check it against what the
        /// stream actually yields.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=3)]
        public long ContentLength;
        /// <summary>
        /// ScopingId also appears on WriteDataRequestMessage, as a string at Order 5 there.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=4)]
        public string ScopingId;
        /// <summary>
        /// Has the highest Order, so the stream content is written after every other member.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=5)]
        public System.IO.Stream Stream;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="SynchronousUploadResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class SynchronousFileUploadResponseMessage
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public string FileId;
    }

    /// <summary>
    /// The request shared by both download operations. CreationDate is an EpisodeGuid, the same
    /// type that LockData returns as creationDate.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="DownloadFile", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class FileDownloadRequestMessage
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public EpisodeGuid CreationDate;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        public ServiceSessionToken SessionToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=2)]
        public string FileId;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="DownloadFileResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class FileDownloadMessageStream
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public string FileId;
        /// <summary>
        /// The length reported for Stream. It is a long, so lengths above 2,147,483,647 bytes fit
        /// where an int would not.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        public long StreamLength;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=2)]
        public System.IO.Stream Stream;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=3)]
        public ArrayOfKeyValueOfstringanyTypeKeyValueOfstringanyType[] Attributes;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="LockPermissions", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class LockPermissionsRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public ServiceModelSessionToken sessionToken;
        /// <summary>
        /// Travels as an XML boolean, written as true or false.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        public bool bReadOnly;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=2)]
        public ModelVersion localModelVersion;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="LockPermissionsResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class LockPermissionsResponse
    {
        /// <summary>
        /// An unsigned tally, returned before the LockStatus at Order 1.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public uint lockTally;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        public LockStatus LockPermissionsResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="UnlockPermissions", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class UnlockPermissionsRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public ServiceModelSessionToken sessionToken;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="UnlockPermissionsResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class UnlockPermissionsResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public LockStatus UnlockPermissionsResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="CommitPermissions", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class CommitPermissionsRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public ServiceModelSessionToken sessionToken;
    }

    /// <summary>
    /// An empty reply: CommitPermissions returns no result to read.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="CommitPermissionsResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class CommitPermissionsResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="ReadAllUsernames", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class ReadAllUsernamesRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public ServiceModelSessionToken sessionToken;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="ReadAllUsernamesResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class ReadAllUsernamesResponse
    {
        /// <summary>
        /// A structured user table, followed by a bool result at Order 1.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public UserTable userTable;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        public bool ReadAllUsernamesResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="ReadAllUsernamesData", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class ReadAllUsernamesDataRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public ServiceModelSessionToken sessionToken;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="ReadAllUsernamesDataResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class ReadAllUsernamesDataResponse
    {
        /// <summary>
        /// The same kind of content as userTable in ReadAllUsernames, but as raw bytes.
        /// XmlSerializer sends a byte array as base64, in which every 3 bytes become 4 characters;
        /// a 3,000-byte table takes 4,000 characters.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public byte[] userTableData;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        public bool ReadAllUsernamesDataResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="ReadAllWorksetCheckoutRecords", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class ReadAllWorksetCheckoutRecordsRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public ServiceModelSessionToken sessionToken;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="ReadAllWorksetCheckoutRecordsResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class ReadAllWorksetCheckoutRecordsResponse
    {
        /// <summary>
        /// An array of PermissionRecord. The same element type also fills the deleted and updated
        /// arrays of ReadElementPermissionsUpdates.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public PermissionRecord[] worksetCheckoutRecords;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        public bool ReadAllWorksetCheckoutRecordsResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="ReadAllWorksetCheckoutRecordsData", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class ReadAllWorksetCheckoutRecordsDataRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public ServiceModelSessionToken sessionToken;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="ReadAllWorksetCheckoutRecordsDataResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class ReadAllWorksetCheckoutRecordsDataResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public byte[] worksetCheckoutRecordsData;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        public bool ReadAllWorksetCheckoutRecordsDataResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="ReadAllEditingRequestRecords", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class ReadAllEditingRequestRecordsRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public ServiceModelSessionToken sessionToken;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="ReadAllEditingRequestRecordsResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class ReadAllEditingRequestRecordsResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public RequestsPack requestsPack;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        public bool ReadAllEditingRequestRecordsResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="ReadAllEditingRequestRecordsData", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class ReadAllEditingRequestRecordsDataRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public ServiceModelSessionToken sessionToken;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="ReadAllEditingRequestRecordsDataResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class ReadAllEditingRequestRecordsDataResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public byte[] editingRequestRecordsData;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        public bool ReadAllEditingRequestRecordsDataResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteWorksetCheckoutRecords", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class WriteWorksetCheckoutRecordsRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public ServiceModelSessionToken sessionToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        public PermissionRecord[] worksetCheckoutRecords;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteWorksetCheckoutRecordsResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class WriteWorksetCheckoutRecordsResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public bool WriteWorksetCheckoutRecordsResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteWorksetCheckoutRecordsData", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class WriteWorksetCheckoutRecordsDataRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public ServiceModelSessionToken sessionToken;
        /// <summary>
        /// Raw bytes that mirror ReadAllWorksetCheckoutRecordsData. A 300-byte payload travels as
        /// 400 base64 characters.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        public byte[] worksetCheckoutRecordsData;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteWorksetCheckoutRecordsDataResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class WriteWorksetCheckoutRecordsDataResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public bool WriteWorksetCheckoutRecordsDataResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteEditingRequestRecords", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class WriteEditingRequestRecordsRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public ServiceModelSessionToken sessionToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        public RequestsPack requestsPack;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteEditingRequestRecordsResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class WriteEditingRequestRecordsResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public bool WriteEditingRequestRecordsResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteEditingRequestRecordsData", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class WriteEditingRequestRecordsDataRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public ServiceModelSessionToken sessionToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        public byte[] editingRequestRecordsData;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteEditingRequestRecordsDataResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class WriteEditingRequestRecordsDataResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public bool WriteEditingRequestRecordsDataResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteUserTable", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class WriteUserTableRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public ServiceModelSessionToken sessionToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        public UserTable userTable;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteUserTableResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class WriteUserTableResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public bool WriteUserTableResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteUserTableData", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class WriteUserTableDataRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public ServiceModelSessionToken sessionToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        public byte[] userTableData;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteUserTableDataResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class WriteUserTableDataResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public bool WriteUserTableDataResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="ReadAllElementPermissionsFromStream", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class PermissionsStreamRequestMessage
    {
        /// <summary>
        /// IsCompressedStream is at Order 0, so the flag comes before the token and the stream in
        /// the body.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public bool IsCompressedStream;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        public ServiceModelSessionToken ModelSessionToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=2)]
        public System.IO.Stream Stream;
    }

    /// <summary>
    /// Shared by both stream permission operations, like the request. The stream comes first and
    /// the new transaction id after it.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="ReadAllElementPermissionsFromStreamResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class PermissionsStreamResponseMessage
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public System.IO.Stream Stream;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        public PermissionsTransactionId NewTransactionId;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="ReadAllElementPermissionsIntoTempFile", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class ReadAllElementPermissionsIntoTempFileRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public ServiceModelSessionToken sessionToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        public string strFileName;
        /// <summary>
        /// Together with strFileName, this parallels IsCompressedStream in the stream variant, with
        /// a file name in place of a stream.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=2)]
        public bool bCompressFile;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="ReadAllElementPermissionsIntoTempFileResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class ReadAllElementPermissionsIntoTempFileResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public PermissionsTransactionId latestTransId;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="ReadElementPermissionsUpdates", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class ReadElementPermissionsUpdatesRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public ServiceModelSessionToken sessionToken;
        /// <summary>
        /// The caller's last known transaction id. The reply answers with latestTransId at Order 1,
        /// between deletedPerms and updatedPerms.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        public PermissionsTransactionId localTransId;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="ReadElementPermissionsUpdatesResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class ReadElementPermissionsUpdatesResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public PermissionRecord[] deletedPerms;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        public PermissionsTransactionId latestTransId;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=2)]
        public PermissionRecord[] updatedPerms;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="ReadElementPermissionsUpdatesData", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class ReadElementPermissionsUpdatesDataRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public ServiceModelSessionToken sessionToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        public PermissionsTransactionId localTransId;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="ReadElementPermissionsUpdatesDataResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class ReadElementPermissionsUpdatesDataResponse
    {
        /// <summary>
        /// Deleted records first, then latestTransId, then updated records, in the same order as
        /// the structured reply but with byte arrays.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public byte[] deletedPermsData;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        public PermissionsTransactionId latestTransId;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=2)]
        public byte[] updatedPermsData;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="ReadAllNonElementPermissions", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class ReadAllNonElementPermissionsRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public ServiceModelSessionToken sessionToken;
    }

    /// <summary>
    /// An empty reply. WriteAllNonElementPermissions returns no result, unlike the workset, editing
    /// request and user table writes, which each return a bool.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteAllNonElementPermissionsResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class WriteAllNonElementPermissionsResponse
    {
    }

    /// <summary>
    /// Likewise empty for the Data form, so neither non-element write reports an outcome in its
    /// body.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteAllNonElementPermissionsDataResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class WriteAllNonElementPermissionsDataResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="RolesList", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class RolesListRequest
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="RolesListResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class RolesListResponse
    {
        /// <summary>
        /// Roles as plain strings; the array length is the only count this reply carries.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public string[] RolesListResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="BeginReadDataResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class BeginReadDataResponse
    {
        /// <summary>
        /// The token that ReadData and EndReadData take for this read.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public ModelDataAccessToken dataAccessToken;
        /// <summary>
        /// A bool at Order 1, placed between the access token and the result array.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        public bool bPossibleConflictsExist;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=2)]
        public KeyValuePairOfModelDataResourceInfoModelDataResourceMetadatakxMCn5AD[] BeginReadDataResult;
    }

    /// <summary>
    /// Member order differs from EndReadDataRequest: here the access token comes first and the
    /// session token last, at Order 2.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="ReadData", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class ReadDataRequestMessage
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public ModelDataAccessToken DataAccessToken;
        /// <summary>
        /// Selects the one resource that this call returns.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        public ModelDataResourceInfo ResourceInfoToRead;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=2)]
        public ServiceModelSessionToken ModelSessionToken;
    }

    /// <summary>
    /// Has the same four members in the same order as FileDownloadMessageStream, but is a separate
    /// class with the ReadDataResponse wrapper, so the two types are not interchangeable.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="ReadDataResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class ReadDataResponseMessage
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public string FileId;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        public long StreamLength;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=2)]
        public System.IO.Stream Stream;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=3)]
        public ArrayOfKeyValueOfstringanyTypeKeyValueOfstringanyType[] Attributes;
    }

    /// <summary>
    /// Session token first and access token second, the reverse of their placement in
    /// ReadDataRequestMessage.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="EndReadData", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class EndReadDataRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public ServiceModelSessionToken serviceModelSessionToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        public ModelDataAccessToken dataAccessToken;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="EndReadDataResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class EndReadDataResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="BeginWriteData", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class BeginWriteDataRequest
    {
        /// <summary>
        /// Named serviceModelSessionToken, a third spelling beside sessionToken and
        /// ModelSessionToken. Each spelling is fixed by its own element name.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public ServiceModelSessionToken serviceModelSessionToken;
        /// <summary>
        /// The local model version sent when writing begins. CommitWriteData later sends a
        /// LocalNewModelVersion of the same type.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        public ModelVersion localModelVersion;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="BeginWriteDataResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class BeginWriteDataResponse
    {
        /// <summary>
        /// The access token that every later call in the write sequence takes.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public ModelDataAccessToken BeginWriteDataResult;
    }

    /// <summary>
    /// Nine body members, Orders 0 to 8, with the stream last. Inserting a member in the middle
    /// while keeping wire order means renumbering every later Order.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteData", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class WriteDataRequestMessage
    {
        /// <summary>
        /// The byte length of Stream, declared separately because no other member here states it.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public long ContentLength;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        public ModelDataAccessToken DataAccessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=2)]
        public string ModelDataResourceFileName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=3)]
        public ModelDataResourceId ResourceIdToWrite;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=4)]
        public ModelDataResourceWriteAction ResourceWriteAction;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=5)]
        public string ScopingId;
        /// <summary>
        /// A plain bool. WriteChunkDataFinish is the operation whose request carries ChunkSize and
        /// ChunkFileList.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=6)]
        public bool WriteDataInChunk;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=7)]
        public ServiceModelSessionToken ModelSessionToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=8)]
        public System.IO.Stream Stream;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteDataResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class WriteDataResponseMessage
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public string FileId;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteChunkDataFinish", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class WriteChunkDataFinishRequestMessage
    {
        /// <summary>
        /// A long chunk size, so values above 2,147,483,647 bytes fit.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public long ChunkSize;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        public ModelDataAccessToken DataAccessToken;
        /// <summary>
        /// A checksum passed as a string; the contract sets no format for it.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=2)]
        public string FileCheckSum;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=3)]
        public string ModelDataResourceFileName;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=4)]
        public ModelDataResourceId ResourceIdToWrite;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=5)]
        public ModelDataResourceWriteAction ResourceWriteAction;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=6)]
        public ServiceModelSessionToken ModelSessionToken;
        /// <summary>
        /// Has the highest Order: an array of file name strings.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=7)]
        public string[] ChunkFileList;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteChunkDataFinishResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class WriteChunkDataFinishResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="AbortWriteData", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class AbortWriteDataRequestMessage
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public ModelDataAccessToken DataAccessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        public ServiceModelSessionToken ModelSessionToken;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="AbortWriteDataResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class AbortWriteDataResponse
    {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="CommitWriteData", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class CommitWriteDataRequestMessage
    {
        /// <summary>
        /// The access token comes first, followed by the new version, the session token and the
        /// comment.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public ModelDataAccessToken DataAccessToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        public ModelVersion LocalNewModelVersion;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=2)]
        public ServiceModelSessionToken ModelSessionToken;
        /// <summary>
        /// A plain string comment, sent at Order 3 as the last member of the body.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=3)]
        public string Comment;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="CommitWriteDataResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class CommitWriteDataResponseMessage
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public ArrayOfKeyValueOfstringModelDataResourceInfokegKPEy5KeyValueOfstringModelDataResourceInfokegKPEy5[] ResourcePathInfoList;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        public ModelIdentity ModelIdentity;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="RelinquishPermissions", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class RelinquishPermissionsRequestMessage
    {
        /// <summary>
        /// The base permission transaction id at Order 0, ahead of the model version, session token
        /// and operation data.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public PermissionsTransactionId BasePermTransactionId;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        public ModelVersion LocalModelVersion;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=2)]
        public ServiceModelSessionToken ModelSessionToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=3)]
        public RelinquishPermissionsOperationData RelinquishPermissionsData;
    }

    /// <summary>
    /// The class name and the wrapper name differ here; only WrapperName reaches the wire.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="RelinquishPermissionsResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class PermissionsUpdatesResponseMessage
    {
        /// <summary>
        /// The only member, so the whole reply body is this stream.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        public System.IO.Stream PermissionsUpdatesData;
    }

}
