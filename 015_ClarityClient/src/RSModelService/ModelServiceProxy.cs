#pragma warning disable 1591
namespace ClarityClient.RSModelService {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.DataContract.Model")]
    public partial class ModelDataResourceInfo : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string resourceFileNameField;
        
        private ModelDataResourceId resourceIdField;
        
        private uint revisionField;

        private bool revisionFieldSpecified;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=0)]
        public string ResourceFileName {
            get {
                return this.resourceFileNameField;
            }
            set {
                this.resourceFileNameField = value;
                this.RaisePropertyChanged("ResourceFileName");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=1)]
        public ModelDataResourceId ResourceId {
            get {
                return this.resourceIdField;
            }
            set {
                this.resourceIdField = value;
                this.RaisePropertyChanged("ResourceId");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public uint Revision {
            get {
                return this.revisionField;
            }
            set {
                this.revisionField = value;
                this.RaisePropertyChanged("Revision");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RevisionSpecified {
            get {
                return this.revisionFieldSpecified;
            }
            set {
                this.revisionFieldSpecified = value;
                this.RaisePropertyChanged("RevisionSpecified");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.DataContract.Model")]
    public partial class ModelDataResourceId : object, System.ComponentModel.INotifyPropertyChanged {
        
        private uint resourceNumberField;

        private bool resourceNumberFieldSpecified;
        
        private ModelDataResourceType resourceTypeField;

        private bool resourceTypeFieldSpecified;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public uint ResourceNumber {
            get {
                return this.resourceNumberField;
            }
            set {
                this.resourceNumberField = value;
                this.RaisePropertyChanged("ResourceNumber");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ResourceNumberSpecified {
            get {
                return this.resourceNumberFieldSpecified;
            }
            set {
                this.resourceNumberFieldSpecified = value;
                this.RaisePropertyChanged("ResourceNumberSpecified");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public ModelDataResourceType ResourceType {
            get {
                return this.resourceTypeField;
            }
            set {
                this.resourceTypeField = value;
                this.RaisePropertyChanged("ResourceType");
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ResourceTypeSpecified {
            get {
                return this.resourceTypeFieldSpecified;
            }
            set {
                this.resourceTypeFieldSpecified = value;
                this.RaisePropertyChanged("ResourceTypeSpecified");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="LatestStreamVersion", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal partial class LatestStreamVersionRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServiceModelSessionToken sessionToken;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string strStreamName;
        
        public LatestStreamVersionRequest() {
        }

        public LatestStreamVersionRequest(ServiceModelSessionToken sessionToken, string strStreamName) {
            this.sessionToken = sessionToken;
            this.strStreamName = strStreamName;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="LatestStreamVersionResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal partial class LatestStreamVersionResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public VersionNumber LatestStreamVersionResult;
        
        public LatestStreamVersionResponse() {
        }
        
        public LatestStreamVersionResponse(VersionNumber LatestStreamVersionResult) {
            this.LatestStreamVersionResult = LatestStreamVersionResult;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetSizeRequestMessage", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal partial class GetSizeRequestMessage {

        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.DataContract.Message")]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string FilePath;

        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.DataContract.SessionToken")]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServiceModelSessionToken ModelSessionToken;

        public GetSizeRequestMessage() {
        }

        public GetSizeRequestMessage(string FilePath, ServiceModelSessionToken ModelSessionToken) {
            this.FilePath = FilePath;
            this.ModelSessionToken = ModelSessionToken;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="IsValidServerModelPath", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal partial class IsValidServerModelPathRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServiceSessionToken sessionToken;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string strModelPath;

        public IsValidServerModelPathRequest() {
        }

        public IsValidServerModelPathRequest(ServiceSessionToken sessionToken, string strModelPath) {
            this.sessionToken = sessionToken;
            this.strModelPath = strModelPath;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="IdentifyModel", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal partial class IdentifyModelRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServiceSessionToken sessionToken;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string modelPath;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=2)]
        public bool bUsedForAccess;

        public IdentifyModelRequest() {
        }

        public IdentifyModelRequest(ServiceSessionToken sessionToken, string modelPath, bool bUsedForAccess) {
            this.sessionToken = sessionToken;
            this.modelPath = modelPath;
            this.bUsedForAccess = bUsedForAccess;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="IdentifyModelResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal partial class IdentifyModelResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ModelIdentity IdentifyModelResult;
        
        public IdentifyModelResponse() {
        }
        
        public IdentifyModelResponse(ModelIdentity IdentifyModelResult) {
            this.IdentifyModelResult = IdentifyModelResult;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="LocateModel", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal partial class LocateModelRequest {

        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServiceModelSessionToken sessionToken;

        public LocateModelRequest() {
        }

        public LocateModelRequest(ServiceModelSessionToken sessionToken) {
            this.sessionToken = sessionToken;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="LocateModelResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal partial class LocateModelResponse {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string LocateModelResult;
        
        public LocateModelResponse() {
        }
        
        public LocateModelResponse(string LocateModelResult) {
            this.LocateModelResult = LocateModelResult;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SaveRequestMessage", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal partial class SaveRequestMessage {

        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.DataContract.SessionToken")]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServiceModelSessionToken ModelSessionToken;

        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.DataContract.TransactionalSafety")]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public EpisodeGuid CreationDate;
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.DataContract.TransactionalSafety")]
        public bool FirstPassForCreateNewCentral;

        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.DataContract.TransactionalSafety")]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public EpisodeGuid LatestEpisodeGuid;
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.DataContract.TransactionalSafety")]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public VersionNumber Version;

        public SaveRequestMessage() {
        }

        public SaveRequestMessage(ServiceModelSessionToken ModelSessionToken, EpisodeGuid CreationDate, bool FirstPassForCreateNewCentral, EpisodeGuid LatestEpisodeGuid, VersionNumber Version) {
            this.ModelSessionToken = ModelSessionToken;
            this.CreationDate = CreationDate;
            this.FirstPassForCreateNewCentral = FirstPassForCreateNewCentral;
            this.LatestEpisodeGuid = LatestEpisodeGuid;
            this.Version = Version;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CommitSaveRequestMessage", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal partial class CommitSaveRequestMessage {

        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.DataContract.SessionToken")]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServiceModelSessionToken ModelSessionToken;

        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.DataContract.TransactionalSafety")]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string Comment;
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.DataContract.TransactionalSafety")]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public EpisodeGuid CreationDate;

        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.DataContract.TransactionalSafety")]
        public bool FirstPassForCreateNewCentral;

        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.DataContract.TransactionalSafety")]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public EpisodeGuid LatestEpisodeGuid;
        
        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.DataContract.TransactionalSafety")]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public VersionNumber Version;

        public CommitSaveRequestMessage() {
        }

        public CommitSaveRequestMessage(ServiceModelSessionToken ModelSessionToken, string Comment, EpisodeGuid CreationDate, bool FirstPassForCreateNewCentral, EpisodeGuid LatestEpisodeGuid, VersionNumber Version) {
            this.ModelSessionToken = ModelSessionToken;
            this.Comment = Comment;
            this.CreationDate = CreationDate;
            this.FirstPassForCreateNewCentral = FirstPassForCreateNewCentral;
            this.LatestEpisodeGuid = LatestEpisodeGuid;
            this.Version = Version;
        }
    }

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CommitSaveResponseMessage", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal partial class CommitSaveResponseMessage {

        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.DataContract.TransactionalSafety")]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public EpisodeGuid CreationDate;

        /// <remarks/>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.DataContract.TransactionalSafety")]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ModelIdentity ModelIdentity;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.DataContract.TransactionalSafety", Order=0)]
        [System.Xml.Serialization.XmlArrayAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.DataContract.TransactionalSafety", IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute("KeyValueOfstringModelDataResourceInfokegKPEy5", Namespace="http://schemas.microsoft.com/2003/10/Serialization/Arrays", IsNullable=false)]
        public ArrayOfKeyValueOfstringModelDataResourceInfokegKPEy5KeyValueOfstringModelDataResourceInfokegKPEy5[] ResourcePathInfoList;

        public CommitSaveResponseMessage() {
        }

        public CommitSaveResponseMessage(EpisodeGuid CreationDate, ModelIdentity ModelIdentity, ArrayOfKeyValueOfstringModelDataResourceInfokegKPEy5KeyValueOfstringModelDataResourceInfokegKPEy5[] ResourcePathInfoList) {
            this.CreationDate = CreationDate;
            this.ModelIdentity = ModelIdentity;
            this.ResourcePathInfoList = ResourcePathInfoList;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UploadFinish", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal partial class UploadFinishRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServiceModelSessionToken sessionToken;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string fileName;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=2)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string fileCheckSum;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=3)]
        public long chunkSize;
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=4)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute(Namespace="http://schemas.microsoft.com/2003/10/Serialization/Arrays")]
        public string[] chunkFileList;
        
        public UploadFinishRequest() {
        }
        
        public UploadFinishRequest(ServiceModelSessionToken sessionToken, string fileName, string fileCheckSum, long chunkSize, string[] chunkFileList) {
            this.sessionToken = sessionToken;
            this.fileName = fileName;
            this.fileCheckSum = fileCheckSum;
            this.chunkSize = chunkSize;
            this.chunkFileList = chunkFileList;
        }
    }
    
    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ModelDataFormatVersion", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal partial class ModelDataFormatVersionRequest {
        
        /// <remarks/>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServiceModelSessionToken sessionToken;
        
        public ModelDataFormatVersionRequest() {
        }
        
        public ModelDataFormatVersionRequest(ServiceModelSessionToken sessionToken) {
            this.sessionToken = sessionToken;
        }
    }
}
#pragma warning restore 1591
