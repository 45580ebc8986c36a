#pragma warning disable 1591

namespace ClarityClient.RSModelService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    internal class ModelServiceClient : System.ServiceModel.ClientBase<ClarityClient.RSModelService.ModelService>, ClarityClient.RSModelService.ModelService {
        
        public ModelServiceClient() {
        }
        
        public ModelServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.LockDataResponse ClarityClient.RSModelService.ModelService.LockData(ClarityClient.RSModelService.LockDataRequest request) {
            return base.Channel.LockData(request);
        }
        
        public ClarityClient.RSModelService.LockStatus LockData(ClarityClient.RSModelService.ServiceModelSessionToken sessionToken, uint lockOptions, bool bAllowBecomeNonExclusive, ClarityClient.RSModelService.ModelVersion localModelVersion, out ClarityClient.RSModelService.EpisodeGuid creationDate) {
            ClarityClient.RSModelService.LockDataRequest inValue = new ClarityClient.RSModelService.LockDataRequest();
            inValue.sessionToken = sessionToken;
            inValue.lockOptions = lockOptions;
            inValue.bAllowBecomeNonExclusive = bAllowBecomeNonExclusive;
            inValue.localModelVersion = localModelVersion;
            ClarityClient.RSModelService.LockDataResponse retVal = ((ClarityClient.RSModelService.ModelService)(this)).LockData(inValue);
            creationDate = retVal.creationDate;
            return retVal.LockDataResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.UnlockDataResponse ClarityClient.RSModelService.ModelService.UnlockData(ClarityClient.RSModelService.UnlockDataRequest request) {
            return base.Channel.UnlockData(request);
        }
        
        public ClarityClient.RSModelService.LockStatus UnlockData(ClarityClient.RSModelService.ServiceModelSessionToken sessionToken) {
            ClarityClient.RSModelService.UnlockDataRequest inValue = new ClarityClient.RSModelService.UnlockDataRequest();
            inValue.sessionToken = sessionToken;
            ClarityClient.RSModelService.UnlockDataResponse retVal = ((ClarityClient.RSModelService.ModelService)(this)).UnlockData(inValue);
            return retVal.UnlockDataResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.IsDataLockedResponse ClarityClient.RSModelService.ModelService.IsDataLocked(ClarityClient.RSModelService.IsDataLockedRequest request) {
            return base.Channel.IsDataLocked(request);
        }
        
        public bool IsDataLocked(ClarityClient.RSModelService.ServiceModelSessionToken sessionToken) {
            ClarityClient.RSModelService.IsDataLockedRequest inValue = new ClarityClient.RSModelService.IsDataLockedRequest();
            inValue.sessionToken = sessionToken;
            ClarityClient.RSModelService.IsDataLockedResponse retVal = ((ClarityClient.RSModelService.ModelService)(this)).IsDataLocked(inValue);
            return retVal.IsDataLockedResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.IsModelLockedByAdminResponseMessage ClarityClient.RSModelService.ModelService.IsModelLockedByAdmin(ClarityClient.RSModelService.IsModelLockedByAdminRequestMessage request) {
            return base.Channel.IsModelLockedByAdmin(request);
        }
        
        public bool IsModelLockedByAdmin(ClarityClient.RSModelService.ServiceModelSessionToken ModelSessionToken, out bool ModelLockedByAdmin) {
            ClarityClient.RSModelService.IsModelLockedByAdminRequestMessage inValue = new ClarityClient.RSModelService.IsModelLockedByAdminRequestMessage();
            inValue.ModelSessionToken = ModelSessionToken;
            ClarityClient.RSModelService.IsModelLockedByAdminResponseMessage retVal = ((ClarityClient.RSModelService.ModelService)(this)).IsModelLockedByAdmin(inValue);
            ModelLockedByAdmin = retVal.ModelLockedByAdmin;
            return retVal.LockedForReadOnly;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.IsServiceAliveResponse ClarityClient.RSModelService.ModelService.IsServiceAlive(ClarityClient.RSModelService.IsServiceAliveRequest request) {
            return base.Channel.IsServiceAlive(request);
        }

        public bool IsServiceAlive(ClarityClient.RSModelService.ServiceSessionToken sessionToken) {
            ClarityClient.RSModelService.IsServiceAliveRequest inValue = new ClarityClient.RSModelService.IsServiceAliveRequest();
            inValue.sessionToken = sessionToken;
            ClarityClient.RSModelService.IsServiceAliveResponse retVal = ((ClarityClient.RSModelService.ModelService)(this)).IsServiceAlive(inValue);
            return retVal.IsServiceAliveResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.GetMaxModelPathLengthResponse ClarityClient.RSModelService.ModelService.GetMaxModelPathLength(ClarityClient.RSModelService.GetMaxModelPathLengthRequest request) {
            return base.Channel.GetMaxModelPathLength(request);
        }
        
        public int GetMaxModelPathLength(ClarityClient.RSModelService.ServiceSessionToken sessionToken) {
            ClarityClient.RSModelService.GetMaxModelPathLengthRequest inValue = new ClarityClient.RSModelService.GetMaxModelPathLengthRequest();
            inValue.sessionToken = sessionToken;
            ClarityClient.RSModelService.GetMaxModelPathLengthResponse retVal = ((ClarityClient.RSModelService.ModelService)(this)).GetMaxModelPathLength(inValue);
            return retVal.GetMaxModelPathLengthResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.GetListOfModelDataFilesResponse ClarityClient.RSModelService.ModelService.GetListOfModelDataFiles(ClarityClient.RSModelService.GetListOfModelDataFilesRequest request) {
            return base.Channel.GetListOfModelDataFiles(request);
        }
        
        public ClarityClient.RSModelService.ValidationStatus GetListOfModelDataFiles(ClarityClient.RSModelService.ServiceModelSessionToken sessionToken, out object[] modelDataFiles) {
            ClarityClient.RSModelService.GetListOfModelDataFilesRequest inValue = new ClarityClient.RSModelService.GetListOfModelDataFilesRequest();
            inValue.sessionToken = sessionToken;
            ClarityClient.RSModelService.GetListOfModelDataFilesResponse retVal = ((ClarityClient.RSModelService.ModelService)(this)).GetListOfModelDataFiles(inValue);
            modelDataFiles = retVal.modelDataFiles;
            return retVal.GetListOfModelDataFilesResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.GetListOfModelFilesAndFoldersResponse ClarityClient.RSModelService.ModelService.GetListOfModelFilesAndFolders(ClarityClient.RSModelService.GetListOfModelFilesAndFoldersRequest request) {
            return base.Channel.GetListOfModelFilesAndFolders(request);
        }
        
        public ClarityClient.RSModelService.ValidationStatus GetListOfModelFilesAndFolders(ClarityClient.RSModelService.ServiceSessionToken sessionToken, string modelPath, out string[] files, out string[] folders) {
            ClarityClient.RSModelService.GetListOfModelFilesAndFoldersRequest inValue = new ClarityClient.RSModelService.GetListOfModelFilesAndFoldersRequest();
            inValue.sessionToken = sessionToken;
            inValue.modelPath = modelPath;
            ClarityClient.RSModelService.GetListOfModelFilesAndFoldersResponse retVal = ((ClarityClient.RSModelService.ModelService)(this)).GetListOfModelFilesAndFolders(inValue);
            files = retVal.files;
            folders = retVal.folders;
            return retVal.GetListOfModelFilesAndFoldersResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.GetListOfModelDataFilesWithoutLockingResponse ClarityClient.RSModelService.ModelService.GetListOfModelDataFilesWithoutLocking(ClarityClient.RSModelService.GetListOfModelDataFilesWithoutLockingRequest request) {
            return base.Channel.GetListOfModelDataFilesWithoutLocking(request);
        }
        
        public ClarityClient.RSModelService.ValidationStatus GetListOfModelDataFilesWithoutLocking(ClarityClient.RSModelService.ServiceModelSessionToken sessionToken, out object[] modelDataFiles) {
            ClarityClient.RSModelService.GetListOfModelDataFilesWithoutLockingRequest inValue = new ClarityClient.RSModelService.GetListOfModelDataFilesWithoutLockingRequest();
            inValue.sessionToken = sessionToken;
            ClarityClient.RSModelService.GetListOfModelDataFilesWithoutLockingResponse retVal = ((ClarityClient.RSModelService.ModelService)(this)).GetListOfModelDataFilesWithoutLocking(inValue);
            modelDataFiles = retVal.modelDataFiles;
            return retVal.GetListOfModelDataFilesWithoutLockingResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.ListSubFoldersAndModelsResponse ClarityClient.RSModelService.ModelService.ListSubFoldersAndModels(ClarityClient.RSModelService.ListSubFoldersAndModelsRequest request) {
            return base.Channel.ListSubFoldersAndModels(request);
        }
        
        public bool ListSubFoldersAndModels(ClarityClient.RSModelService.ServiceSessionToken sessionToken, string relativeFolderPath, out object[] subFolderList, out object[] modelList) {
            ClarityClient.RSModelService.ListSubFoldersAndModelsRequest inValue = new ClarityClient.RSModelService.ListSubFoldersAndModelsRequest();
            inValue.sessionToken = sessionToken;
            inValue.relativeFolderPath = relativeFolderPath;
            ClarityClient.RSModelService.ListSubFoldersAndModelsResponse retVal = ((ClarityClient.RSModelService.ModelService)(this)).ListSubFoldersAndModels(inValue);
            subFolderList = retVal.subFolderList;
            modelList = retVal.modelList;
            return retVal.ListSubFoldersAndModelsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.LongestFolderPathResponse ClarityClient.RSModelService.ModelService.LongestFolderPath(ClarityClient.RSModelService.LongestFolderPathRequest request) {
            return base.Channel.LongestFolderPath(request);
        }
        
        public string LongestFolderPath(string relativeFolderPath) {
            ClarityClient.RSModelService.LongestFolderPathRequest inValue = new ClarityClient.RSModelService.LongestFolderPathRequest();
            inValue.relativeFolderPath = relativeFolderPath;
            ClarityClient.RSModelService.LongestFolderPathResponse retVal = ((ClarityClient.RSModelService.ModelService)(this)).LongestFolderPath(inValue);
            return retVal.LongestFolderPathResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.CreateModelResponse ClarityClient.RSModelService.ModelService.CreateModel(ClarityClient.RSModelService.CreateModelRequest request) {
            return base.Channel.CreateModel(request);
        }
        
        public ModelIdentity CreateModel(ClarityClient.RSModelService.ServiceSessionToken sessionToken, string strModelPath, ClarityClient.RSModelService.ProductReleaseVersion productReleaseVersion, ClarityClient.RSModelService.DataFormatVersion dataFormatVersion, ClarityClient.RSModelService.PermissionsFormatVersion permissionsFormatVersion) {
            ClarityClient.RSModelService.CreateModelRequest inValue = new ClarityClient.RSModelService.CreateModelRequest();
            inValue.sessionToken = sessionToken;
            inValue.strModelPath = strModelPath;
            inValue.productReleaseVersion = productReleaseVersion;
            inValue.dataFormatVersion = dataFormatVersion;
            inValue.permissionsFormatVersion = permissionsFormatVersion;
            ClarityClient.RSModelService.CreateModelResponse retVal = ((ClarityClient.RSModelService.ModelService)(this)).CreateModel(inValue);
            return retVal.CreateModelResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.UpgradeModelResponse ClarityClient.RSModelService.ModelService.UpgradeModel(ClarityClient.RSModelService.UpgradeModelRequest request) {
            return base.Channel.UpgradeModel(request);
        }
        
        public bool UpgradeModel(ClarityClient.RSModelService.ServiceModelSessionToken sessionToken, ClarityClient.RSModelService.ProductReleaseVersion productReleaseVersion, ClarityClient.RSModelService.DataFormatVersion dataFormatVersion, ClarityClient.RSModelService.PermissionsFormatVersion permissionsFormatVersion) {
            ClarityClient.RSModelService.UpgradeModelRequest inValue = new ClarityClient.RSModelService.UpgradeModelRequest();
            inValue.sessionToken = sessionToken;
            inValue.productReleaseVersion = productReleaseVersion;
            inValue.dataFormatVersion = dataFormatVersion;
            inValue.permissionsFormatVersion = permissionsFormatVersion;
            ClarityClient.RSModelService.UpgradeModelResponse retVal = ((ClarityClient.RSModelService.ModelService)(this)).UpgradeModel(inValue);
            return retVal.UpgradeModelResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.ExistsResponse ClarityClient.RSModelService.ModelService.Exists(ClarityClient.RSModelService.ExistsRequest request) {
            return base.Channel.Exists(request);
        }
        
        public bool Exists(ClarityClient.RSModelService.ServiceModelSessionToken sessionToken) {
            ClarityClient.RSModelService.ExistsRequest inValue = new ClarityClient.RSModelService.ExistsRequest();
            inValue.sessionToken = sessionToken;
            ClarityClient.RSModelService.ExistsResponse retVal = ((ClarityClient.RSModelService.ModelService)(this)).Exists(inValue);
            return retVal.ExistsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.ModelExistsResponse ClarityClient.RSModelService.ModelService.ModelExists(ClarityClient.RSModelService.ModelExistsRequest request) {
            return base.Channel.ModelExists(request);
        }
        
        public bool ModelExists(ClarityClient.RSModelService.ServiceSessionToken sessionToken, string strModelPath) {
            ClarityClient.RSModelService.ModelExistsRequest inValue = new ClarityClient.RSModelService.ModelExistsRequest();
            inValue.sessionToken = sessionToken;
            inValue.strModelPath = strModelPath;
            ClarityClient.RSModelService.ModelExistsResponse retVal = ((ClarityClient.RSModelService.ModelService)(this)).ModelExists(inValue);
            return retVal.ModelExistsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.FolderExistsResponse ClarityClient.RSModelService.ModelService.FolderExists(ClarityClient.RSModelService.FolderExistsRequest request) {
            return base.Channel.FolderExists(request);
        }
        
        public bool FolderExists(ClarityClient.RSModelService.ServiceSessionToken sessionToken, string strFolderPath) {
            ClarityClient.RSModelService.FolderExistsRequest inValue = new ClarityClient.RSModelService.FolderExistsRequest();
            inValue.sessionToken = sessionToken;
            inValue.strFolderPath = strFolderPath;
            ClarityClient.RSModelService.FolderExistsResponse retVal = ((ClarityClient.RSModelService.ModelService)(this)).FolderExists(inValue);
            return retVal.FolderExistsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.LatestModelVersionResponseMessage ClarityClient.RSModelService.ModelService.LatestModelVersion(ClarityClient.RSModelService.LatestModelVersionRequestMessage request) {
            return base.Channel.LatestModelVersion(request);
        }
        
        public VersionNumber LatestModelVersion(ClarityClient.RSModelService.ServiceModelSessionToken ModelSessionToken) {
            ClarityClient.RSModelService.LatestModelVersionRequestMessage inValue = new ClarityClient.RSModelService.LatestModelVersionRequestMessage();
            inValue.ModelSessionToken = ModelSessionToken;
            ClarityClient.RSModelService.LatestModelVersionResponseMessage retVal = ((ClarityClient.RSModelService.ModelService)(this)).LatestModelVersion(inValue);
            return retVal.Version;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.LatestStreamVersionResponse ClarityClient.RSModelService.ModelService.LatestStreamVersion(ClarityClient.RSModelService.LatestStreamVersionRequest request) {
            return base.Channel.LatestStreamVersion(request);
        }
        
        public VersionNumber LatestStreamVersion(ClarityClient.RSModelService.ServiceModelSessionToken sessionToken, string strStreamName) {
            ClarityClient.RSModelService.LatestStreamVersionRequest inValue = new ClarityClient.RSModelService.LatestStreamVersionRequest();
            inValue.sessionToken = sessionToken;
            inValue.strStreamName = strStreamName;
            ClarityClient.RSModelService.LatestStreamVersionResponse retVal = ((ClarityClient.RSModelService.ModelService)(this)).LatestStreamVersion(inValue);
            return retVal.LatestStreamVersionResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.GetSizeResponseMessage ClarityClient.RSModelService.ModelService.GetSize(ClarityClient.RSModelService.GetSizeRequestMessage request) {
            return base.Channel.GetSize(request);
        }
        
        public ulong GetSize(string FilePath, ClarityClient.RSModelService.ServiceModelSessionToken ModelSessionToken) {
            ClarityClient.RSModelService.GetSizeRequestMessage inValue = new ClarityClient.RSModelService.GetSizeRequestMessage();
            inValue.FilePath = FilePath;
            inValue.ModelSessionToken = ModelSessionToken;
            ClarityClient.RSModelService.GetSizeResponseMessage retVal = ((ClarityClient.RSModelService.ModelService)(this)).GetSize(inValue);
            return retVal.Size;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.IsValidServerModelPathResponse ClarityClient.RSModelService.ModelService.IsValidServerModelPath(ClarityClient.RSModelService.IsValidServerModelPathRequest request) {
            return base.Channel.IsValidServerModelPath(request);
        }
        
        public bool IsValidServerModelPath(ClarityClient.RSModelService.ServiceSessionToken sessionToken, string strModelPath) {
            ClarityClient.RSModelService.IsValidServerModelPathRequest inValue = new ClarityClient.RSModelService.IsValidServerModelPathRequest();
            inValue.sessionToken = sessionToken;
            inValue.strModelPath = strModelPath;
            ClarityClient.RSModelService.IsValidServerModelPathResponse retVal = ((ClarityClient.RSModelService.ModelService)(this)).IsValidServerModelPath(inValue);
            return retVal.IsValidServerModelPathResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.IdentifyModelResponse ClarityClient.RSModelService.ModelService.IdentifyModel(ClarityClient.RSModelService.IdentifyModelRequest request) {
            return base.Channel.IdentifyModel(request);
        }
        
        public ModelIdentity IdentifyModel(ClarityClient.RSModelService.ServiceSessionToken sessionToken, string modelPath, bool bUsedForAccess) {
            ClarityClient.RSModelService.IdentifyModelRequest inValue = new ClarityClient.RSModelService.IdentifyModelRequest();
            inValue.sessionToken = sessionToken;
            inValue.modelPath = modelPath;
            inValue.bUsedForAccess = bUsedForAccess;
            ClarityClient.RSModelService.IdentifyModelResponse retVal = ((ClarityClient.RSModelService.ModelService)(this)).IdentifyModel(inValue);
            return retVal.IdentifyModelResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.LocateModelResponse ClarityClient.RSModelService.ModelService.LocateModel(ClarityClient.RSModelService.LocateModelRequest request) {
            return base.Channel.LocateModel(request);
        }
        
        public string LocateModel(ClarityClient.RSModelService.ServiceModelSessionToken sessionToken) {
            ClarityClient.RSModelService.LocateModelRequest inValue = new ClarityClient.RSModelService.LocateModelRequest();
            inValue.sessionToken = sessionToken;
            ClarityClient.RSModelService.LocateModelResponse retVal = ((ClarityClient.RSModelService.ModelService)(this)).LocateModel(inValue);
            return retVal.LocateModelResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.BeginSaveResponseMessage ClarityClient.RSModelService.ModelService.BeginSave(ClarityClient.RSModelService.SaveRequestMessage request) {
            return base.Channel.BeginSave(request);
        }
        
        public bool BeginSave(ClarityClient.RSModelService.ServiceModelSessionToken ModelSessionToken, ClarityClient.RSModelService.EpisodeGuid CreationDate, bool FirstPassForCreateNewCentral, ClarityClient.RSModelService.EpisodeGuid LatestEpisodeGuid, VersionNumber Version) {
            ClarityClient.RSModelService.SaveRequestMessage inValue = new ClarityClient.RSModelService.SaveRequestMessage();
            inValue.ModelSessionToken = ModelSessionToken;
            inValue.CreationDate = CreationDate;
            inValue.FirstPassForCreateNewCentral = FirstPassForCreateNewCentral;
            inValue.LatestEpisodeGuid = LatestEpisodeGuid;
            inValue.Version = Version;
            ClarityClient.RSModelService.BeginSaveResponseMessage retVal = ((ClarityClient.RSModelService.ModelService)(this)).BeginSave(inValue);
            return retVal.Result;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.CommitSaveResponseMessage ClarityClient.RSModelService.ModelService.CommitSave(ClarityClient.RSModelService.CommitSaveRequestMessage request) {
            return base.Channel.CommitSave(request);
        }
        
        public ModelIdentity CommitSave(ClarityClient.RSModelService.ServiceModelSessionToken ModelSessionToken, string Comment, ref ClarityClient.RSModelService.EpisodeGuid CreationDate, bool FirstPassForCreateNewCentral, ClarityClient.RSModelService.EpisodeGuid LatestEpisodeGuid, VersionNumber Version, out ClarityClient.RSModelService.ArrayOfKeyValueOfstringModelDataResourceInfokegKPEy5KeyValueOfstringModelDataResourceInfokegKPEy5[] ResourcePathInfoList) {
            ClarityClient.RSModelService.CommitSaveRequestMessage inValue = new ClarityClient.RSModelService.CommitSaveRequestMessage();
            inValue.ModelSessionToken = ModelSessionToken;
            inValue.Comment = Comment;
            inValue.CreationDate = CreationDate;
            inValue.FirstPassForCreateNewCentral = FirstPassForCreateNewCentral;
            inValue.LatestEpisodeGuid = LatestEpisodeGuid;
            inValue.Version = Version;
            ClarityClient.RSModelService.CommitSaveResponseMessage retVal = ((ClarityClient.RSModelService.ModelService)(this)).CommitSave(inValue);
            CreationDate = retVal.CreationDate;
            ResourcePathInfoList = retVal.ResourcePathInfoList;
            return retVal.ModelIdentity;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.UploadFinishResponse ClarityClient.RSModelService.ModelService.UploadFinish(ClarityClient.RSModelService.UploadFinishRequest request) {
            return base.Channel.UploadFinish(request);
        }
        
        public void UploadFinish(ClarityClient.RSModelService.ServiceModelSessionToken sessionToken, string fileName, string fileCheckSum, long chunkSize, string[] chunkFileList) {
            ClarityClient.RSModelService.UploadFinishRequest inValue = new ClarityClient.RSModelService.UploadFinishRequest();
            inValue.sessionToken = sessionToken;
            inValue.fileName = fileName;
            inValue.fileCheckSum = fileCheckSum;
            inValue.chunkSize = chunkSize;
            inValue.chunkFileList = chunkFileList;
            ((ClarityClient.RSModelService.ModelService)(this)).UploadFinish(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.ModelDataFormatVersionResponse ClarityClient.RSModelService.ModelService.ModelDataFormatVersion(ClarityClient.RSModelService.ModelDataFormatVersionRequest request) {
            return base.Channel.ModelDataFormatVersion(request);
        }
        
        public ClarityClient.RSModelService.DataFormatVersion ModelDataFormatVersion(ClarityClient.RSModelService.ServiceModelSessionToken sessionToken) {
            ClarityClient.RSModelService.ModelDataFormatVersionRequest inValue = new ClarityClient.RSModelService.ModelDataFormatVersionRequest();
            inValue.sessionToken = sessionToken;
            ClarityClient.RSModelService.ModelDataFormatVersionResponse retVal = ((ClarityClient.RSModelService.ModelService)(this)).ModelDataFormatVersion(inValue);
            return retVal.ModelDataFormatVersionResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.GetCentralServerVersionResponse ClarityClient.RSModelService.ModelService.GetCentralServerVersion(ClarityClient.RSModelService.GetCentralServerVersionRequest request) {
            return base.Channel.GetCentralServerVersion(request);
        }
        
        public ClarityClient.RSModelService.ServerVersion GetCentralServerVersion() {
            ClarityClient.RSModelService.GetCentralServerVersionRequest inValue = new ClarityClient.RSModelService.GetCentralServerVersionRequest();
            ClarityClient.RSModelService.GetCentralServerVersionResponse retVal = ((ClarityClient.RSModelService.ModelService)(this)).GetCentralServerVersion(inValue);
            return retVal.GetCentralServerVersionResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.DeleteFileResponse ClarityClient.RSModelService.ModelService.DeleteFile(ClarityClient.RSModelService.DeleteFileRequest request) {
            return base.Channel.DeleteFile(request);
        }
        
        public void DeleteFile(ClarityClient.RSModelService.ServiceModelSessionToken sessionToken, string fileId) {
            ClarityClient.RSModelService.DeleteFileRequest inValue = new ClarityClient.RSModelService.DeleteFileRequest();
            inValue.sessionToken = sessionToken;
            inValue.fileId = fileId;
            ((ClarityClient.RSModelService.ModelService)(this)).DeleteFile(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.SynchronousFileUploadResponseMessage ClarityClient.RSModelService.ModelService.SynchronousUpload(ClarityClient.RSModelService.SynchronousFileUploadRequestMessage request) {
            return base.Channel.SynchronousUpload(request);
        }
        
        public string SynchronousUpload(ClarityClient.RSModelService.ServiceSessionToken SessionToken, string ApplicationId, ClarityClient.RSModelService.ArrayOfKeyValueOfstringanyTypeKeyValueOfstringanyType[] Attributes, long ContentLength, string ScopingId, System.IO.Stream Stream) {
            ClarityClient.RSModelService.SynchronousFileUploadRequestMessage inValue = new ClarityClient.RSModelService.SynchronousFileUploadRequestMessage();
            inValue.SessionToken = SessionToken;
            inValue.ApplicationId = ApplicationId;
            inValue.Attributes = Attributes;
            inValue.ContentLength = ContentLength;
            inValue.ScopingId = ScopingId;
            inValue.Stream = Stream;
            ClarityClient.RSModelService.SynchronousFileUploadResponseMessage retVal = ((ClarityClient.RSModelService.ModelService)(this)).SynchronousUpload(inValue);
            return retVal.FileId;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.FileDownloadMessageStream ClarityClient.RSModelService.ModelService.DownloadFile(ClarityClient.RSModelService.FileDownloadRequestMessage request) {
            return base.Channel.DownloadFile(request);
        }
        
        public ClarityClient.RSModelService.ArrayOfKeyValueOfstringanyTypeKeyValueOfstringanyType[] DownloadFile(ClarityClient.RSModelService.EpisodeGuid CreationDate, ClarityClient.RSModelService.ServiceSessionToken SessionToken, ref string FileId, out long StreamLength, out System.IO.Stream Stream) {
            ClarityClient.RSModelService.FileDownloadRequestMessage inValue = new ClarityClient.RSModelService.FileDownloadRequestMessage();
            inValue.CreationDate = CreationDate;
            inValue.SessionToken = SessionToken;
            inValue.FileId = FileId;
            ClarityClient.RSModelService.FileDownloadMessageStream retVal = ((ClarityClient.RSModelService.ModelService)(this)).DownloadFile(inValue);
            FileId = retVal.FileId;
            StreamLength = retVal.StreamLength;
            Stream = retVal.Stream;
            return retVal.Attributes;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.FileDownloadMessageStream ClarityClient.RSModelService.ModelService.DownloadFileUsingRelativePathName(ClarityClient.RSModelService.FileDownloadRequestMessage request) {
            return base.Channel.DownloadFileUsingRelativePathName(request);
        }
        
        public ClarityClient.RSModelService.ArrayOfKeyValueOfstringanyTypeKeyValueOfstringanyType[] DownloadFileUsingRelativePathName(ClarityClient.RSModelService.EpisodeGuid CreationDate, ClarityClient.RSModelService.ServiceSessionToken SessionToken, ref string FileId, out long StreamLength, out System.IO.Stream Stream) {
            ClarityClient.RSModelService.FileDownloadRequestMessage inValue = new ClarityClient.RSModelService.FileDownloadRequestMessage();
            inValue.CreationDate = CreationDate;
            inValue.SessionToken = SessionToken;
            inValue.FileId = FileId;
            ClarityClient.RSModelService.FileDownloadMessageStream retVal = ((ClarityClient.RSModelService.ModelService)(this)).DownloadFileUsingRelativePathName(inValue);
            FileId = retVal.FileId;
            StreamLength = retVal.StreamLength;
            Stream = retVal.Stream;
            return retVal.Attributes;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.LockPermissionsResponse ClarityClient.RSModelService.ModelService.LockPermissions(ClarityClient.RSModelService.LockPermissionsRequest request) {
            return base.Channel.LockPermissions(request);
        }
        
        public ClarityClient.RSModelService.LockStatus LockPermissions(ClarityClient.RSModelService.ServiceModelSessionToken sessionToken, bool bReadOnly, ClarityClient.RSModelService.ModelVersion localModelVersion, out uint lockTally) {
            ClarityClient.RSModelService.LockPermissionsRequest inValue = new ClarityClient.RSModelService.LockPermissionsRequest();
            inValue.sessionToken = sessionToken;
            inValue.bReadOnly = bReadOnly;
            inValue.localModelVersion = localModelVersion;
            ClarityClient.RSModelService.LockPermissionsResponse retVal = ((ClarityClient.RSModelService.ModelService)(this)).LockPermissions(inValue);
            lockTally = retVal.lockTally;
            return retVal.LockPermissionsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.UnlockPermissionsResponse ClarityClient.RSModelService.ModelService.UnlockPermissions(ClarityClient.RSModelService.UnlockPermissionsRequest request) {
            return base.Channel.UnlockPermissions(request);
        }
        
        public ClarityClient.RSModelService.LockStatus UnlockPermissions(ClarityClient.RSModelService.ServiceModelSessionToken sessionToken) {
            ClarityClient.RSModelService.UnlockPermissionsRequest inValue = new ClarityClient.RSModelService.UnlockPermissionsRequest();
            inValue.sessionToken = sessionToken;
            ClarityClient.RSModelService.UnlockPermissionsResponse retVal = ((ClarityClient.RSModelService.ModelService)(this)).UnlockPermissions(inValue);
            return retVal.UnlockPermissionsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.CommitPermissionsResponse ClarityClient.RSModelService.ModelService.CommitPermissions(ClarityClient.RSModelService.CommitPermissionsRequest request) {
            return base.Channel.CommitPermissions(request);
        }
        
        public void CommitPermissions(ClarityClient.RSModelService.ServiceModelSessionToken sessionToken) {
            ClarityClient.RSModelService.CommitPermissionsRequest inValue = new ClarityClient.RSModelService.CommitPermissionsRequest();
            inValue.sessionToken = sessionToken;
            ((ClarityClient.RSModelService.ModelService)(this)).CommitPermissions(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.ReadAllUsernamesResponse ClarityClient.RSModelService.ModelService.ReadAllUsernames(ClarityClient.RSModelService.ReadAllUsernamesRequest request) {
            return base.Channel.ReadAllUsernames(request);
        }
        
        public bool ReadAllUsernames(ClarityClient.RSModelService.ServiceModelSessionToken sessionToken, out ClarityClient.RSModelService.UserTable userTable) {
            ClarityClient.RSModelService.ReadAllUsernamesRequest inValue = new ClarityClient.RSModelService.ReadAllUsernamesRequest();
            inValue.sessionToken = sessionToken;
            ClarityClient.RSModelService.ReadAllUsernamesResponse retVal = ((ClarityClient.RSModelService.ModelService)(this)).ReadAllUsernames(inValue);
            userTable = retVal.userTable;
            return retVal.ReadAllUsernamesResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.ReadAllUsernamesDataResponse ClarityClient.RSModelService.ModelService.ReadAllUsernamesData(ClarityClient.RSModelService.ReadAllUsernamesDataRequest request) {
            return base.Channel.ReadAllUsernamesData(request);
        }
        
        public bool ReadAllUsernamesData(ClarityClient.RSModelService.ServiceModelSessionToken sessionToken, out byte[] userTableData) {
            ClarityClient.RSModelService.ReadAllUsernamesDataRequest inValue = new ClarityClient.RSModelService.ReadAllUsernamesDataRequest();
            inValue.sessionToken = sessionToken;
            ClarityClient.RSModelService.ReadAllUsernamesDataResponse retVal = ((ClarityClient.RSModelService.ModelService)(this)).ReadAllUsernamesData(inValue);
            userTableData = retVal.userTableData;
            return retVal.ReadAllUsernamesDataResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.ReadAllWorksetCheckoutRecordsResponse ClarityClient.RSModelService.ModelService.ReadAllWorksetCheckoutRecords(ClarityClient.RSModelService.ReadAllWorksetCheckoutRecordsRequest request) {
            return base.Channel.ReadAllWorksetCheckoutRecords(request);
        }
        
        public bool ReadAllWorksetCheckoutRecords(ClarityClient.RSModelService.ServiceModelSessionToken sessionToken, out ClarityClient.RSModelService.PermissionRecord[] worksetCheckoutRecords) {
            ClarityClient.RSModelService.ReadAllWorksetCheckoutRecordsRequest inValue = new ClarityClient.RSModelService.ReadAllWorksetCheckoutRecordsRequest();
            inValue.sessionToken = sessionToken;
            ClarityClient.RSModelService.ReadAllWorksetCheckoutRecordsResponse retVal = ((ClarityClient.RSModelService.ModelService)(this)).ReadAllWorksetCheckoutRecords(inValue);
            worksetCheckoutRecords = retVal.worksetCheckoutRecords;
            return retVal.ReadAllWorksetCheckoutRecordsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.ReadAllWorksetCheckoutRecordsDataResponse ClarityClient.RSModelService.ModelService.ReadAllWorksetCheckoutRecordsData(ClarityClient.RSModelService.ReadAllWorksetCheckoutRecordsDataRequest request) {
            return base.Channel.ReadAllWorksetCheckoutRecordsData(request);
        }
        
        public bool ReadAllWorksetCheckoutRecordsData(ClarityClient.RSModelService.ServiceModelSessionToken sessionToken, out byte[] worksetCheckoutRecordsData) {
            ClarityClient.RSModelService.ReadAllWorksetCheckoutRecordsDataRequest inValue = new ClarityClient.RSModelService.ReadAllWorksetCheckoutRecordsDataRequest();
            inValue.sessionToken = sessionToken;
            ClarityClient.RSModelService.ReadAllWorksetCheckoutRecordsDataResponse retVal = ((ClarityClient.RSModelService.ModelService)(this)).ReadAllWorksetCheckoutRecordsData(inValue);
            worksetCheckoutRecordsData = retVal.worksetCheckoutRecordsData;
            return retVal.ReadAllWorksetCheckoutRecordsDataResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.ReadAllEditingRequestRecordsResponse ClarityClient.RSModelService.ModelService.ReadAllEditingRequestRecords(ClarityClient.RSModelService.ReadAllEditingRequestRecordsRequest request) {
            return base.Channel.ReadAllEditingRequestRecords(request);
        }
        
        public bool ReadAllEditingRequestRecords(ClarityClient.RSModelService.ServiceModelSessionToken sessionToken, out ClarityClient.RSModelService.RequestsPack requestsPack) {
            ClarityClient.RSModelService.ReadAllEditingRequestRecordsRequest inValue = new ClarityClient.RSModelService.ReadAllEditingRequestRecordsRequest();
            inValue.sessionToken = sessionToken;
            ClarityClient.RSModelService.ReadAllEditingRequestRecordsResponse retVal = ((ClarityClient.RSModelService.ModelService)(this)).ReadAllEditingRequestRecords(inValue);
            requestsPack = retVal.requestsPack;
            return retVal.ReadAllEditingRequestRecordsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.ReadAllEditingRequestRecordsDataResponse ClarityClient.RSModelService.ModelService.ReadAllEditingRequestRecordsData(ClarityClient.RSModelService.ReadAllEditingRequestRecordsDataRequest request) {
            return base.Channel.ReadAllEditingRequestRecordsData(request);
        }
        
        public bool ReadAllEditingRequestRecordsData(ClarityClient.RSModelService.ServiceModelSessionToken sessionToken, out byte[] editingRequestRecordsData) {
            ClarityClient.RSModelService.ReadAllEditingRequestRecordsDataRequest inValue = new ClarityClient.RSModelService.ReadAllEditingRequestRecordsDataRequest();
            inValue.sessionToken = sessionToken;
            ClarityClient.RSModelService.ReadAllEditingRequestRecordsDataResponse retVal = ((ClarityClient.RSModelService.ModelService)(this)).ReadAllEditingRequestRecordsData(inValue);
            editingRequestRecordsData = retVal.editingRequestRecordsData;
            return retVal.ReadAllEditingRequestRecordsDataResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.WriteWorksetCheckoutRecordsResponse ClarityClient.RSModelService.ModelService.WriteWorksetCheckoutRecords(ClarityClient.RSModelService.WriteWorksetCheckoutRecordsRequest request) {
            return base.Channel.WriteWorksetCheckoutRecords(request);
        }
        
        public bool WriteWorksetCheckoutRecords(ClarityClient.RSModelService.ServiceModelSessionToken sessionToken, ClarityClient.RSModelService.PermissionRecord[] worksetCheckoutRecords) {
            ClarityClient.RSModelService.WriteWorksetCheckoutRecordsRequest inValue = new ClarityClient.RSModelService.WriteWorksetCheckoutRecordsRequest();
            inValue.sessionToken = sessionToken;
            inValue.worksetCheckoutRecords = worksetCheckoutRecords;
            ClarityClient.RSModelService.WriteWorksetCheckoutRecordsResponse retVal = ((ClarityClient.RSModelService.ModelService)(this)).WriteWorksetCheckoutRecords(inValue);
            return retVal.WriteWorksetCheckoutRecordsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.WriteWorksetCheckoutRecordsDataResponse ClarityClient.RSModelService.ModelService.WriteWorksetCheckoutRecordsData(ClarityClient.RSModelService.WriteWorksetCheckoutRecordsDataRequest request) {
            return base.Channel.WriteWorksetCheckoutRecordsData(request);
        }
        
        public bool WriteWorksetCheckoutRecordsData(ClarityClient.RSModelService.ServiceModelSessionToken sessionToken, byte[] worksetCheckoutRecordsData) {
            ClarityClient.RSModelService.WriteWorksetCheckoutRecordsDataRequest inValue = new ClarityClient.RSModelService.WriteWorksetCheckoutRecordsDataRequest();
            inValue.sessionToken = sessionToken;
            inValue.worksetCheckoutRecordsData = worksetCheckoutRecordsData;
            ClarityClient.RSModelService.WriteWorksetCheckoutRecordsDataResponse retVal = ((ClarityClient.RSModelService.ModelService)(this)).WriteWorksetCheckoutRecordsData(inValue);
            return retVal.WriteWorksetCheckoutRecordsDataResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.WriteEditingRequestRecordsResponse ClarityClient.RSModelService.ModelService.WriteEditingRequestRecords(ClarityClient.RSModelService.WriteEditingRequestRecordsRequest request) {
            return base.Channel.WriteEditingRequestRecords(request);
        }
        
        public bool WriteEditingRequestRecords(ClarityClient.RSModelService.ServiceModelSessionToken sessionToken, ClarityClient.RSModelService.RequestsPack requestsPack) {
            ClarityClient.RSModelService.WriteEditingRequestRecordsRequest inValue = new ClarityClient.RSModelService.WriteEditingRequestRecordsRequest();
            inValue.sessionToken = sessionToken;
            inValue.requestsPack = requestsPack;
            ClarityClient.RSModelService.WriteEditingRequestRecordsResponse retVal = ((ClarityClient.RSModelService.ModelService)(this)).WriteEditingRequestRecords(inValue);
            return retVal.WriteEditingRequestRecordsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.WriteEditingRequestRecordsDataResponse ClarityClient.RSModelService.ModelService.WriteEditingRequestRecordsData(ClarityClient.RSModelService.WriteEditingRequestRecordsDataRequest request) {
            return base.Channel.WriteEditingRequestRecordsData(request);
        }
        
        public bool WriteEditingRequestRecordsData(ClarityClient.RSModelService.ServiceModelSessionToken sessionToken, byte[] editingRequestRecordsData) {
            ClarityClient.RSModelService.WriteEditingRequestRecordsDataRequest inValue = new ClarityClient.RSModelService.WriteEditingRequestRecordsDataRequest();
            inValue.sessionToken = sessionToken;
            inValue.editingRequestRecordsData = editingRequestRecordsData;
            ClarityClient.RSModelService.WriteEditingRequestRecordsDataResponse retVal = ((ClarityClient.RSModelService.ModelService)(this)).WriteEditingRequestRecordsData(inValue);
            return retVal.WriteEditingRequestRecordsDataResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.WriteUserTableResponse ClarityClient.RSModelService.ModelService.WriteUserTable(ClarityClient.RSModelService.WriteUserTableRequest request) {
            return base.Channel.WriteUserTable(request);
        }
        
        public bool WriteUserTable(ClarityClient.RSModelService.ServiceModelSessionToken sessionToken, ClarityClient.RSModelService.UserTable userTable) {
            ClarityClient.RSModelService.WriteUserTableRequest inValue = new ClarityClient.RSModelService.WriteUserTableRequest();
            inValue.sessionToken = sessionToken;
            inValue.userTable = userTable;
            ClarityClient.RSModelService.WriteUserTableResponse retVal = ((ClarityClient.RSModelService.ModelService)(this)).WriteUserTable(inValue);
            return retVal.WriteUserTableResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.WriteUserTableDataResponse ClarityClient.RSModelService.ModelService.WriteUserTableData(ClarityClient.RSModelService.WriteUserTableDataRequest request) {
            return base.Channel.WriteUserTableData(request);
        }
        
        public bool WriteUserTableData(ClarityClient.RSModelService.ServiceModelSessionToken sessionToken, byte[] userTableData) {
            ClarityClient.RSModelService.WriteUserTableDataRequest inValue = new ClarityClient.RSModelService.WriteUserTableDataRequest();
            inValue.sessionToken = sessionToken;
            inValue.userTableData = userTableData;
            ClarityClient.RSModelService.WriteUserTableDataResponse retVal = ((ClarityClient.RSModelService.ModelService)(this)).WriteUserTableData(inValue);
            return retVal.WriteUserTableDataResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.PermissionsStreamResponseMessage ClarityClient.RSModelService.ModelService.ReadAllElementPermissionsFromStream(ClarityClient.RSModelService.PermissionsStreamRequestMessage request) {
            return base.Channel.ReadAllElementPermissionsFromStream(request);
        }
        
        public ClarityClient.RSModelService.PermissionsTransactionId ReadAllElementPermissionsFromStream(bool IsCompressedStream, ClarityClient.RSModelService.ServiceModelSessionToken ModelSessionToken, ref System.IO.Stream Stream) {
            ClarityClient.RSModelService.PermissionsStreamRequestMessage inValue = new ClarityClient.RSModelService.PermissionsStreamRequestMessage();
            inValue.IsCompressedStream = IsCompressedStream;
            inValue.ModelSessionToken = ModelSessionToken;
            inValue.Stream = Stream;
            ClarityClient.RSModelService.PermissionsStreamResponseMessage retVal = ((ClarityClient.RSModelService.ModelService)(this)).ReadAllElementPermissionsFromStream(inValue);
            Stream = retVal.Stream;
            return retVal.NewTransactionId;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.ReadAllElementPermissionsIntoTempFileResponse ClarityClient.RSModelService.ModelService.ReadAllElementPermissionsIntoTempFile(ClarityClient.RSModelService.ReadAllElementPermissionsIntoTempFileRequest request) {
            return base.Channel.ReadAllElementPermissionsIntoTempFile(request);
        }
        
        public ClarityClient.RSModelService.PermissionsTransactionId ReadAllElementPermissionsIntoTempFile(ClarityClient.RSModelService.ServiceModelSessionToken sessionToken, string strFileName, bool bCompressFile) {
            ClarityClient.RSModelService.ReadAllElementPermissionsIntoTempFileRequest inValue = new ClarityClient.RSModelService.ReadAllElementPermissionsIntoTempFileRequest();
            inValue.sessionToken = sessionToken;
            inValue.strFileName = strFileName;
            inValue.bCompressFile = bCompressFile;
            ClarityClient.RSModelService.ReadAllElementPermissionsIntoTempFileResponse retVal = ((ClarityClient.RSModelService.ModelService)(this)).ReadAllElementPermissionsIntoTempFile(inValue);
            return retVal.latestTransId;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.ReadElementPermissionsUpdatesResponse ClarityClient.RSModelService.ModelService.ReadElementPermissionsUpdates(ClarityClient.RSModelService.ReadElementPermissionsUpdatesRequest request) {
            return base.Channel.ReadElementPermissionsUpdates(request);
        }
        
        public ClarityClient.RSModelService.PermissionRecord[] ReadElementPermissionsUpdates(ClarityClient.RSModelService.ServiceModelSessionToken sessionToken, ClarityClient.RSModelService.PermissionsTransactionId localTransId, out ClarityClient.RSModelService.PermissionRecord[] deletedPerms, out ClarityClient.RSModelService.PermissionsTransactionId latestTransId) {
            ClarityClient.RSModelService.ReadElementPermissionsUpdatesRequest inValue = new ClarityClient.RSModelService.ReadElementPermissionsUpdatesRequest();
            inValue.sessionToken = sessionToken;
            inValue.localTransId = localTransId;
            ClarityClient.RSModelService.ReadElementPermissionsUpdatesResponse retVal = ((ClarityClient.RSModelService.ModelService)(this)).ReadElementPermissionsUpdates(inValue);
            deletedPerms = retVal.deletedPerms;
            latestTransId = retVal.latestTransId;
            return retVal.updatedPerms;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.ReadElementPermissionsUpdatesDataResponse ClarityClient.RSModelService.ModelService.ReadElementPermissionsUpdatesData(ClarityClient.RSModelService.ReadElementPermissionsUpdatesDataRequest request) {
            return base.Channel.ReadElementPermissionsUpdatesData(request);
        }
        
        public byte[] ReadElementPermissionsUpdatesData(ClarityClient.RSModelService.ServiceModelSessionToken sessionToken, ClarityClient.RSModelService.PermissionsTransactionId localTransId, out byte[] deletedPermsData, out ClarityClient.RSModelService.PermissionsTransactionId latestTransId) {
            ClarityClient.RSModelService.ReadElementPermissionsUpdatesDataRequest inValue = new ClarityClient.RSModelService.ReadElementPermissionsUpdatesDataRequest();
            inValue.sessionToken = sessionToken;
            inValue.localTransId = localTransId;
            ClarityClient.RSModelService.ReadElementPermissionsUpdatesDataResponse retVal = ((ClarityClient.RSModelService.ModelService)(this)).ReadElementPermissionsUpdatesData(inValue);
            deletedPermsData = retVal.deletedPermsData;
            latestTransId = retVal.latestTransId;
            return retVal.updatedPermsData;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.ReadAllNonElementPermissionsResponse ClarityClient.RSModelService.ModelService.ReadAllNonElementPermissions(ClarityClient.RSModelService.ReadAllNonElementPermissionsRequest request) {
            return base.Channel.ReadAllNonElementPermissions(request);
        }
        
        public ClarityClient.RSModelService.UserTable ReadAllNonElementPermissions(ClarityClient.RSModelService.ServiceModelSessionToken sessionToken, out ClarityClient.RSModelService.PermissionRecord[] worksetPerms, out ClarityClient.RSModelService.RequestsPack requestsPack) {
            ClarityClient.RSModelService.ReadAllNonElementPermissionsRequest inValue = new ClarityClient.RSModelService.ReadAllNonElementPermissionsRequest();
            inValue.sessionToken = sessionToken;
            ClarityClient.RSModelService.ReadAllNonElementPermissionsResponse retVal = ((ClarityClient.RSModelService.ModelService)(this)).ReadAllNonElementPermissions(inValue);
            worksetPerms = retVal.worksetPerms;
            requestsPack = retVal.requestsPack;
            return retVal.userTable;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.ReadAllNonElementPermissionsDataResponse ClarityClient.RSModelService.ModelService.ReadAllNonElementPermissionsData(ClarityClient.RSModelService.ReadAllNonElementPermissionsDataRequest request) {
            return base.Channel.ReadAllNonElementPermissionsData(request);
        }
        
        public byte[] ReadAllNonElementPermissionsData(ClarityClient.RSModelService.ServiceModelSessionToken sessionToken, out byte[] worksetPermsData, out byte[] requestsData) {
            ClarityClient.RSModelService.ReadAllNonElementPermissionsDataRequest inValue = new ClarityClient.RSModelService.ReadAllNonElementPermissionsDataRequest();
            inValue.sessionToken = sessionToken;
            ClarityClient.RSModelService.ReadAllNonElementPermissionsDataResponse retVal = ((ClarityClient.RSModelService.ModelService)(this)).ReadAllNonElementPermissionsData(inValue);
            worksetPermsData = retVal.worksetPermsData;
            requestsData = retVal.requestsData;
            return retVal.userTableData;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.ReadAllPermissionsUpdatesResponse ClarityClient.RSModelService.ModelService.ReadAllPermissionsUpdates(ClarityClient.RSModelService.ReadAllPermissionsUpdatesRequest request) {
            return base.Channel.ReadAllPermissionsUpdates(request);
        }
        
        public ClarityClient.RSModelService.PermissionsUpdatesExt ReadAllPermissionsUpdates(ClarityClient.RSModelService.ServiceModelSessionToken sessionToken, ClarityClient.RSModelService.PermissionsTransactionId localTransId, ClarityClient.RSModelService.ModelVersion localModelVersion, out ClarityClient.RSModelService.PermissionsTransactionId latestTransId) {
            ClarityClient.RSModelService.ReadAllPermissionsUpdatesRequest inValue = new ClarityClient.RSModelService.ReadAllPermissionsUpdatesRequest();
            inValue.sessionToken = sessionToken;
            inValue.localTransId = localTransId;
            inValue.localModelVersion = localModelVersion;
            ClarityClient.RSModelService.ReadAllPermissionsUpdatesResponse retVal = ((ClarityClient.RSModelService.ModelService)(this)).ReadAllPermissionsUpdates(inValue);
            latestTransId = retVal.latestTransId;
            return retVal.permissionUpdates;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.ReadAllPermissionsUpdatesDataResponse ClarityClient.RSModelService.ModelService.ReadAllPermissionsUpdatesData(ClarityClient.RSModelService.ReadAllPermissionsUpdatesDataRequest request) {
            return base.Channel.ReadAllPermissionsUpdatesData(request);
        }
        
        public ClarityClient.RSModelService.CompressedPermissionsUpdatesExt ReadAllPermissionsUpdatesData(ClarityClient.RSModelService.ServiceModelSessionToken sessionToken, ClarityClient.RSModelService.PermissionsTransactionId localTransId, ClarityClient.RSModelService.ModelVersion localModelVersion, out ClarityClient.RSModelService.PermissionsTransactionId latestTransId) {
            ClarityClient.RSModelService.ReadAllPermissionsUpdatesDataRequest inValue = new ClarityClient.RSModelService.ReadAllPermissionsUpdatesDataRequest();
            inValue.sessionToken = sessionToken;
            inValue.localTransId = localTransId;
            inValue.localModelVersion = localModelVersion;
            ClarityClient.RSModelService.ReadAllPermissionsUpdatesDataResponse retVal = ((ClarityClient.RSModelService.ModelService)(this)).ReadAllPermissionsUpdatesData(inValue);
            latestTransId = retVal.latestTransId;
            return retVal.compressedPermsUpdates;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.PermissionsStreamResponseMessage ClarityClient.RSModelService.ModelService.WriteAllElementPermissionsToStream(ClarityClient.RSModelService.PermissionsStreamRequestMessage request) {
            return base.Channel.WriteAllElementPermissionsToStream(request);
        }
        
        public ClarityClient.RSModelService.PermissionsTransactionId WriteAllElementPermissionsToStream(bool IsCompressedStream, ClarityClient.RSModelService.ServiceModelSessionToken ModelSessionToken, ref System.IO.Stream Stream) {
            ClarityClient.RSModelService.PermissionsStreamRequestMessage inValue = new ClarityClient.RSModelService.PermissionsStreamRequestMessage();
            inValue.IsCompressedStream = IsCompressedStream;
            inValue.ModelSessionToken = ModelSessionToken;
            inValue.Stream = Stream;
            ClarityClient.RSModelService.PermissionsStreamResponseMessage retVal = ((ClarityClient.RSModelService.ModelService)(this)).WriteAllElementPermissionsToStream(inValue);
            Stream = retVal.Stream;
            return retVal.NewTransactionId;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.WriteAllElementPermissionsFromTempFileResponse ClarityClient.RSModelService.ModelService.WriteAllElementPermissionsFromTempFile(ClarityClient.RSModelService.WriteAllElementPermissionsFromTempFileRequest request) {
            return base.Channel.WriteAllElementPermissionsFromTempFile(request);
        }
        
        public ClarityClient.RSModelService.PermissionsTransactionId WriteAllElementPermissionsFromTempFile(ClarityClient.RSModelService.ServiceModelSessionToken sessionToken, string strFileName, bool isCompressedFile) {
            ClarityClient.RSModelService.WriteAllElementPermissionsFromTempFileRequest inValue = new ClarityClient.RSModelService.WriteAllElementPermissionsFromTempFileRequest();
            inValue.sessionToken = sessionToken;
            inValue.strFileName = strFileName;
            inValue.isCompressedFile = isCompressedFile;
            ClarityClient.RSModelService.WriteAllElementPermissionsFromTempFileResponse retVal = ((ClarityClient.RSModelService.ModelService)(this)).WriteAllElementPermissionsFromTempFile(inValue);
            return retVal.newTransId;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.WriteElementPermissionsUpdatesResponse ClarityClient.RSModelService.ModelService.WriteElementPermissionsUpdates(ClarityClient.RSModelService.WriteElementPermissionsUpdatesRequest request) {
            return base.Channel.WriteElementPermissionsUpdates(request);
        }
        
        public ClarityClient.RSModelService.PermissionsTransactionId WriteElementPermissionsUpdates(ClarityClient.RSModelService.ServiceModelSessionToken sessionToken, ClarityClient.RSModelService.PermissionRecord[] addedPerms, ClarityClient.RSModelService.PermissionRecord[] updatedPerms, ClarityClient.RSModelService.PermissionRecord[] erasedPerms) {
            ClarityClient.RSModelService.WriteElementPermissionsUpdatesRequest inValue = new ClarityClient.RSModelService.WriteElementPermissionsUpdatesRequest();
            inValue.sessionToken = sessionToken;
            inValue.addedPerms = addedPerms;
            inValue.updatedPerms = updatedPerms;
            inValue.erasedPerms = erasedPerms;
            ClarityClient.RSModelService.WriteElementPermissionsUpdatesResponse retVal = ((ClarityClient.RSModelService.ModelService)(this)).WriteElementPermissionsUpdates(inValue);
            return retVal.newTransId;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.WriteElementPermissionsUpdatesDataResponse ClarityClient.RSModelService.ModelService.WriteElementPermissionsUpdatesData(ClarityClient.RSModelService.WriteElementPermissionsUpdatesDataRequest request) {
            return base.Channel.WriteElementPermissionsUpdatesData(request);
        }
        
        public ClarityClient.RSModelService.PermissionsTransactionId WriteElementPermissionsUpdatesData(ClarityClient.RSModelService.ServiceModelSessionToken sessionToken, byte[] addedPermsData, byte[] updatedPermsData, byte[] erasedPermsData) {
            ClarityClient.RSModelService.WriteElementPermissionsUpdatesDataRequest inValue = new ClarityClient.RSModelService.WriteElementPermissionsUpdatesDataRequest();
            inValue.sessionToken = sessionToken;
            inValue.addedPermsData = addedPermsData;
            inValue.updatedPermsData = updatedPermsData;
            inValue.erasedPermsData = erasedPermsData;
            ClarityClient.RSModelService.WriteElementPermissionsUpdatesDataResponse retVal = ((ClarityClient.RSModelService.ModelService)(this)).WriteElementPermissionsUpdatesData(inValue);
            return retVal.newTransId;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.WriteAllNonElementPermissionsResponse ClarityClient.RSModelService.ModelService.WriteAllNonElementPermissions(ClarityClient.RSModelService.WriteAllNonElementPermissionsRequest request) {
            return base.Channel.WriteAllNonElementPermissions(request);
        }
        
        public void WriteAllNonElementPermissions(ClarityClient.RSModelService.ServiceModelSessionToken sessionToken, ClarityClient.RSModelService.UserTable userTable, ClarityClient.RSModelService.PermissionRecord[] worksetPerms, ClarityClient.RSModelService.RequestsPack requestsPack) {
            ClarityClient.RSModelService.WriteAllNonElementPermissionsRequest inValue = new ClarityClient.RSModelService.WriteAllNonElementPermissionsRequest();
            inValue.sessionToken = sessionToken;
            inValue.userTable = userTable;
            inValue.worksetPerms = worksetPerms;
            inValue.requestsPack = requestsPack;
            ((ClarityClient.RSModelService.ModelService)(this)).WriteAllNonElementPermissions(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.WriteAllNonElementPermissionsDataResponse ClarityClient.RSModelService.ModelService.WriteAllNonElementPermissionsData(ClarityClient.RSModelService.WriteAllNonElementPermissionsDataRequest request) {
            return base.Channel.WriteAllNonElementPermissionsData(request);
        }
        
        public void WriteAllNonElementPermissionsData(ClarityClient.RSModelService.ServiceModelSessionToken sessionToken, byte[] userTableData, byte[] worksetPermsData, byte[] requestsData) {
            ClarityClient.RSModelService.WriteAllNonElementPermissionsDataRequest inValue = new ClarityClient.RSModelService.WriteAllNonElementPermissionsDataRequest();
            inValue.sessionToken = sessionToken;
            inValue.userTableData = userTableData;
            inValue.worksetPermsData = worksetPermsData;
            inValue.requestsData = requestsData;
            ((ClarityClient.RSModelService.ModelService)(this)).WriteAllNonElementPermissionsData(inValue);
        }
        
        public bool IsHostNode() {
            return base.Channel.IsHostNode();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.RolesListResponse ClarityClient.RSModelService.ModelService.RolesList(ClarityClient.RSModelService.RolesListRequest request) {
            return base.Channel.RolesList(request);
        }
        
        public string[] RolesList() {
            ClarityClient.RSModelService.RolesListRequest inValue = new ClarityClient.RSModelService.RolesListRequest();
            ClarityClient.RSModelService.RolesListResponse retVal = ((ClarityClient.RSModelService.ModelService)(this)).RolesList(inValue);
            return retVal.RolesListResult;
        }
        
        public int NumberOfRoles() {
            return base.Channel.NumberOfRoles();
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.ServerStatisticsResponseMessage ClarityClient.RSModelService.ModelService.GatherServerStatistics(ClarityClient.RSModelService.ServerStatisticsRequestMessage request) {
            return base.Channel.GatherServerStatistics(request);
        }
        
        public bool GatherServerStatistics(bool ClearLog, bool ForceCollection, out ClarityClient.RSModelService.ServerStatistics Statistics) {
            ClarityClient.RSModelService.ServerStatisticsRequestMessage inValue = new ClarityClient.RSModelService.ServerStatisticsRequestMessage();
            inValue.ClearLog = ClearLog;
            inValue.ForceCollection = ForceCollection;
            ClarityClient.RSModelService.ServerStatisticsResponseMessage retVal = ((ClarityClient.RSModelService.ModelService)(this)).GatherServerStatistics(inValue);
            Statistics = retVal.Statistics;
            return retVal.AreStatisticsAvailable;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.BeginReadDataResponse ClarityClient.RSModelService.ModelService.BeginReadData(ClarityClient.RSModelService.BeginReadDataRequest request) {
            return base.Channel.BeginReadData(request);
        }
        
        public ClarityClient.RSModelService.KeyValuePairOfModelDataResourceInfoModelDataResourceMetadatakxMCn5AD[] BeginReadData(ClarityClient.RSModelService.ServiceModelSessionToken serviceModelSessionToken, ClarityClient.RSModelService.ModelVersion localModelVersion, bool bIncrementalRead, out ClarityClient.RSModelService.ModelDataAccessToken dataAccessToken, out bool bPossibleConflictsExist) {
            ClarityClient.RSModelService.BeginReadDataRequest inValue = new ClarityClient.RSModelService.BeginReadDataRequest();
            inValue.serviceModelSessionToken = serviceModelSessionToken;
            inValue.localModelVersion = localModelVersion;
            inValue.bIncrementalRead = bIncrementalRead;
            ClarityClient.RSModelService.BeginReadDataResponse retVal = ((ClarityClient.RSModelService.ModelService)(this)).BeginReadData(inValue);
            dataAccessToken = retVal.dataAccessToken;
            bPossibleConflictsExist = retVal.bPossibleConflictsExist;
            return retVal.BeginReadDataResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.ReadDataResponseMessage ClarityClient.RSModelService.ModelService.ReadData(ClarityClient.RSModelService.ReadDataRequestMessage request) {
            return base.Channel.ReadData(request);
        }
        
        public ClarityClient.RSModelService.ArrayOfKeyValueOfstringanyTypeKeyValueOfstringanyType[] ReadData(ClarityClient.RSModelService.ModelDataAccessToken DataAccessToken, ClarityClient.RSModelService.ModelDataResourceInfo ResourceInfoToRead, ClarityClient.RSModelService.ServiceModelSessionToken ModelSessionToken, out string FileId, out long StreamLength, out System.IO.Stream Stream) {
            ClarityClient.RSModelService.ReadDataRequestMessage inValue = new ClarityClient.RSModelService.ReadDataRequestMessage();
            inValue.DataAccessToken = DataAccessToken;
            inValue.ResourceInfoToRead = ResourceInfoToRead;
            inValue.ModelSessionToken = ModelSessionToken;
            ClarityClient.RSModelService.ReadDataResponseMessage retVal = ((ClarityClient.RSModelService.ModelService)(this)).ReadData(inValue);
            FileId = retVal.FileId;
            StreamLength = retVal.StreamLength;
            Stream = retVal.Stream;
            return retVal.Attributes;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.EndReadDataResponse ClarityClient.RSModelService.ModelService.EndReadData(ClarityClient.RSModelService.EndReadDataRequest request) {
            return base.Channel.EndReadData(request);
        }
        
        public void EndReadData(ClarityClient.RSModelService.ServiceModelSessionToken serviceModelSessionToken, ClarityClient.RSModelService.ModelDataAccessToken dataAccessToken) {
            ClarityClient.RSModelService.EndReadDataRequest inValue = new ClarityClient.RSModelService.EndReadDataRequest();
            inValue.serviceModelSessionToken = serviceModelSessionToken;
            inValue.dataAccessToken = dataAccessToken;
            ((ClarityClient.RSModelService.ModelService)(this)).EndReadData(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.BeginWriteDataResponse ClarityClient.RSModelService.ModelService.BeginWriteData(ClarityClient.RSModelService.BeginWriteDataRequest request) {
            return base.Channel.BeginWriteData(request);
        }
        
        public ClarityClient.RSModelService.ModelDataAccessToken BeginWriteData(ClarityClient.RSModelService.ServiceModelSessionToken serviceModelSessionToken, ClarityClient.RSModelService.ModelVersion localModelVersion) {
            ClarityClient.RSModelService.BeginWriteDataRequest inValue = new ClarityClient.RSModelService.BeginWriteDataRequest();
            inValue.serviceModelSessionToken = serviceModelSessionToken;
            inValue.localModelVersion = localModelVersion;
            ClarityClient.RSModelService.BeginWriteDataResponse retVal = ((ClarityClient.RSModelService.ModelService)(this)).BeginWriteData(inValue);
            return retVal.BeginWriteDataResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.WriteDataResponseMessage ClarityClient.RSModelService.ModelService.WriteData(ClarityClient.RSModelService.WriteDataRequestMessage request) {
            return base.Channel.WriteData(request);
        }
        
        public string WriteData(long ContentLength, ClarityClient.RSModelService.ModelDataAccessToken DataAccessToken, string ModelDataResourceFileName, ClarityClient.RSModelService.ModelDataResourceId ResourceIdToWrite, ClarityClient.RSModelService.ModelDataResourceWriteAction ResourceWriteAction, string ScopingId, bool WriteDataInChunk, ClarityClient.RSModelService.ServiceModelSessionToken ModelSessionToken, System.IO.Stream Stream) {
            ClarityClient.RSModelService.WriteDataRequestMessage inValue = new ClarityClient.RSModelService.WriteDataRequestMessage();
            inValue.ContentLength = ContentLength;
            inValue.DataAccessToken = DataAccessToken;
            inValue.ModelDataResourceFileName = ModelDataResourceFileName;
            inValue.ResourceIdToWrite = ResourceIdToWrite;
            inValue.ResourceWriteAction = ResourceWriteAction;
            inValue.ScopingId = ScopingId;
            inValue.WriteDataInChunk = WriteDataInChunk;
            inValue.ModelSessionToken = ModelSessionToken;
            inValue.Stream = Stream;
            ClarityClient.RSModelService.WriteDataResponseMessage retVal = ((ClarityClient.RSModelService.ModelService)(this)).WriteData(inValue);
            return retVal.FileId;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.WriteChunkDataFinishResponse ClarityClient.RSModelService.ModelService.WriteChunkDataFinish(ClarityClient.RSModelService.WriteChunkDataFinishRequestMessage request) {
            return base.Channel.WriteChunkDataFinish(request);
        }
        
        public void WriteChunkDataFinish(long ChunkSize, ClarityClient.RSModelService.ModelDataAccessToken DataAccessToken, string FileCheckSum, string ModelDataResourceFileName, ClarityClient.RSModelService.ModelDataResourceId ResourceIdToWrite, ClarityClient.RSModelService.ModelDataResourceWriteAction ResourceWriteAction, ClarityClient.RSModelService.ServiceModelSessionToken ModelSessionToken, string[] ChunkFileList) {
            ClarityClient.RSModelService.WriteChunkDataFinishRequestMessage inValue = new ClarityClient.RSModelService.WriteChunkDataFinishRequestMessage();
            inValue.ChunkSize = ChunkSize;
            inValue.DataAccessToken = DataAccessToken;
            inValue.FileCheckSum = FileCheckSum;
            inValue.ModelDataResourceFileName = ModelDataResourceFileName;
            inValue.ResourceIdToWrite = ResourceIdToWrite;
            inValue.ResourceWriteAction = ResourceWriteAction;
            inValue.ModelSessionToken = ModelSessionToken;
            inValue.ChunkFileList = ChunkFileList;
            ((ClarityClient.RSModelService.ModelService)(this)).WriteChunkDataFinish(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.AbortWriteDataResponse ClarityClient.RSModelService.ModelService.AbortWriteData(ClarityClient.RSModelService.AbortWriteDataRequestMessage request) {
            return base.Channel.AbortWriteData(request);
        }
        
        public void AbortWriteData(ClarityClient.RSModelService.ModelDataAccessToken DataAccessToken, ClarityClient.RSModelService.ServiceModelSessionToken ModelSessionToken) {
            ClarityClient.RSModelService.AbortWriteDataRequestMessage inValue = new ClarityClient.RSModelService.AbortWriteDataRequestMessage();
            inValue.DataAccessToken = DataAccessToken;
            inValue.ModelSessionToken = ModelSessionToken;
            ((ClarityClient.RSModelService.ModelService)(this)).AbortWriteData(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.CommitWriteDataResponseMessage ClarityClient.RSModelService.ModelService.CommitWriteData(ClarityClient.RSModelService.CommitWriteDataRequestMessage request) {
            return base.Channel.CommitWriteData(request);
        }
        
        public ModelIdentity CommitWriteData(ClarityClient.RSModelService.ModelDataAccessToken DataAccessToken, ClarityClient.RSModelService.ModelVersion LocalNewModelVersion, ClarityClient.RSModelService.ServiceModelSessionToken ModelSessionToken, string Comment, out ClarityClient.RSModelService.ArrayOfKeyValueOfstringModelDataResourceInfokegKPEy5KeyValueOfstringModelDataResourceInfokegKPEy5[] ResourcePathInfoList) {
            ClarityClient.RSModelService.CommitWriteDataRequestMessage inValue = new ClarityClient.RSModelService.CommitWriteDataRequestMessage();
            inValue.DataAccessToken = DataAccessToken;
            inValue.LocalNewModelVersion = LocalNewModelVersion;
            inValue.ModelSessionToken = ModelSessionToken;
            inValue.Comment = Comment;
            ClarityClient.RSModelService.CommitWriteDataResponseMessage retVal = ((ClarityClient.RSModelService.ModelService)(this)).CommitWriteData(inValue);
            ResourcePathInfoList = retVal.ResourcePathInfoList;
            return retVal.ModelIdentity;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.PermissionsUpdatesResponseMessage ClarityClient.RSModelService.ModelService.RelinquishPermissions(ClarityClient.RSModelService.RelinquishPermissionsRequestMessage request) {
            return base.Channel.RelinquishPermissions(request);
        }
        
        public System.IO.Stream RelinquishPermissions(ClarityClient.RSModelService.PermissionsTransactionId BasePermTransactionId, ClarityClient.RSModelService.ModelVersion LocalModelVersion, ClarityClient.RSModelService.ServiceModelSessionToken ModelSessionToken, ClarityClient.RSModelService.RelinquishPermissionsOperationData RelinquishPermissionsData) {
            ClarityClient.RSModelService.RelinquishPermissionsRequestMessage inValue = new ClarityClient.RSModelService.RelinquishPermissionsRequestMessage();
            inValue.BasePermTransactionId = BasePermTransactionId;
            inValue.LocalModelVersion = LocalModelVersion;
            inValue.ModelSessionToken = ModelSessionToken;
            inValue.RelinquishPermissionsData = RelinquishPermissionsData;
            ClarityClient.RSModelService.PermissionsUpdatesResponseMessage retVal = ((ClarityClient.RSModelService.ModelService)(this)).RelinquishPermissions(inValue);
            return retVal.PermissionsUpdatesData;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.CheckoutAndRelinquishWorksetsResponseMessage ClarityClient.RSModelService.ModelService.CheckoutAndRelinquishWorksets(ClarityClient.RSModelService.CheckoutAndRelinquishWorksetsRequestMessage request) {
            return base.Channel.CheckoutAndRelinquishWorksets(request);
        }
        
        public System.IO.Stream CheckoutAndRelinquishWorksets(ClarityClient.RSModelService.PermissionsTransactionId BasePermTransactionId, ClarityClient.RSModelService.ModelVersion LocalModelVersion, ClarityClient.RSModelService.ServiceModelSessionToken ModelSessionToken, ClarityClient.RSModelService.CheckoutAndRelinquishWorksetsData WorksetsData) {
            ClarityClient.RSModelService.CheckoutAndRelinquishWorksetsRequestMessage inValue = new ClarityClient.RSModelService.CheckoutAndRelinquishWorksetsRequestMessage();
            inValue.BasePermTransactionId = BasePermTransactionId;
            inValue.LocalModelVersion = LocalModelVersion;
            inValue.ModelSessionToken = ModelSessionToken;
            inValue.WorksetsData = WorksetsData;
            ClarityClient.RSModelService.CheckoutAndRelinquishWorksetsResponseMessage retVal = ((ClarityClient.RSModelService.ModelService)(this)).CheckoutAndRelinquishWorksets(inValue);
            return retVal.PermissionsWorksetsUpdateData;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.GrantDenyRetractEditingRequestsResponseMessage ClarityClient.RSModelService.ModelService.GrantDenyRetractEditingRequests(ClarityClient.RSModelService.GrantDenyRetractEditingRequestsRequestMessage request) {
            return base.Channel.GrantDenyRetractEditingRequests(request);
        }
        
        public System.IO.Stream GrantDenyRetractEditingRequests(ClarityClient.RSModelService.PermissionsTransactionId BasePermTransactionId, ClarityClient.RSModelService.ModelVersion LocalModelVersion, ClarityClient.RSModelService.ServiceModelSessionToken ModelSessionToken, ClarityClient.RSModelService.EditingRequestsData RequestsData) {
            ClarityClient.RSModelService.GrantDenyRetractEditingRequestsRequestMessage inValue = new ClarityClient.RSModelService.GrantDenyRetractEditingRequestsRequestMessage();
            inValue.BasePermTransactionId = BasePermTransactionId;
            inValue.LocalModelVersion = LocalModelVersion;
            inValue.ModelSessionToken = ModelSessionToken;
            inValue.RequestsData = RequestsData;
            ClarityClient.RSModelService.GrantDenyRetractEditingRequestsResponseMessage retVal = ((ClarityClient.RSModelService.ModelService)(this)).GrantDenyRetractEditingRequests(inValue);
            return retVal.PermissionsRequestsUpdateData;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.CheckoutElementsResponseMessage ClarityClient.RSModelService.ModelService.CheckoutElements(ClarityClient.RSModelService.CheckoutElementsRequestMessage request) {
            return base.Channel.CheckoutElements(request);
        }
        
        public bool CheckoutElements(ClarityClient.RSModelService.PermissionsTransactionId BasePermTransactionId, ClarityClient.RSModelService.ModelVersion LocalModelVersion, bool PlaceRequest, bool PreCheckout, ClarityClient.RSModelService.ServiceModelSessionToken ModelSessionToken, System.IO.Stream ToCheckoutElementsData, out System.IO.Stream PermissionsUpdatesData) {
            ClarityClient.RSModelService.CheckoutElementsRequestMessage inValue = new ClarityClient.RSModelService.CheckoutElementsRequestMessage();
            inValue.BasePermTransactionId = BasePermTransactionId;
            inValue.LocalModelVersion = LocalModelVersion;
            inValue.PlaceRequest = PlaceRequest;
            inValue.PreCheckout = PreCheckout;
            inValue.ModelSessionToken = ModelSessionToken;
            inValue.ToCheckoutElementsData = ToCheckoutElementsData;
            ClarityClient.RSModelService.CheckoutElementsResponseMessage retVal = ((ClarityClient.RSModelService.ModelService)(this)).CheckoutElements(inValue);
            PermissionsUpdatesData = retVal.PermissionsUpdatesData;
            return retVal.Checkedout;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ClarityClient.RSModelService.ReadAllPermissionsUpdatesResponseMessage ClarityClient.RSModelService.ModelService.readAllPermissionsUpdates_Stream(ClarityClient.RSModelService.ReadAllPermissionsUpdatesRequestMessage request) {
            return base.Channel.readAllPermissionsUpdates_Stream(request);
        }
        
        public ClarityClient.RSModelService.PermissionsTransactionId readAllPermissionsUpdates_Stream(ClarityClient.RSModelService.ModelVersion LocalModelVersion, ClarityClient.RSModelService.PermissionsTransactionId LocalTransId, ClarityClient.RSModelService.ServiceModelSessionToken ModelSessionToken, out System.IO.Stream PermissionsUpdatesData) {
            ClarityClient.RSModelService.ReadAllPermissionsUpdatesRequestMessage inValue = new ClarityClient.RSModelService.ReadAllPermissionsUpdatesRequestMessage();
            inValue.LocalModelVersion = LocalModelVersion;
            inValue.LocalTransId = LocalTransId;
            inValue.ModelSessionToken = ModelSessionToken;
            ClarityClient.RSModelService.ReadAllPermissionsUpdatesResponseMessage retVal = ((ClarityClient.RSModelService.ModelService)(this)).readAllPermissionsUpdates_Stream(inValue);
            PermissionsUpdatesData = retVal.PermissionsUpdatesData;
            return retVal.LatestTransId;
        }
    }
}
