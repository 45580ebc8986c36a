namespace ClarityClient.RSModelService {
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="IsModelLockedByAdminResponseMessage", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class IsModelLockedByAdminResponseMessage {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.DataContract.Message")]
        public bool LockedForReadOnly;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.DataContract.Message")]
        public bool ModelLockedByAdmin;
        
        public IsModelLockedByAdminResponseMessage() {
        }
        
        public IsModelLockedByAdminResponseMessage(bool LockedForReadOnly, bool ModelLockedByAdmin) {
            this.LockedForReadOnly = LockedForReadOnly;
            this.ModelLockedByAdmin = ModelLockedByAdmin;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="IsServiceAlive", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class IsServiceAliveRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ClarityClient.RSModelService.ServiceSessionToken sessionToken;
        
        public IsServiceAliveRequest() {
        }
        
        public IsServiceAliveRequest(ClarityClient.RSModelService.ServiceSessionToken sessionToken) {
            this.sessionToken = sessionToken;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetMaxModelPathLength", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class GetMaxModelPathLengthRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ClarityClient.RSModelService.ServiceSessionToken sessionToken;
        
        public GetMaxModelPathLengthRequest() {
        }
        
        public GetMaxModelPathLengthRequest(ClarityClient.RSModelService.ServiceSessionToken sessionToken) {
            this.sessionToken = sessionToken;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetListOfModelDataFiles", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class GetListOfModelDataFilesRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ClarityClient.RSModelService.ServiceModelSessionToken sessionToken;
        
        public GetListOfModelDataFilesRequest() {
        }
        
        public GetListOfModelDataFilesRequest(ClarityClient.RSModelService.ServiceModelSessionToken sessionToken) {
            this.sessionToken = sessionToken;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetListOfModelFilesAndFolders", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class GetListOfModelFilesAndFoldersRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ClarityClient.RSModelService.ServiceSessionToken sessionToken;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string modelPath;
        
        public GetListOfModelFilesAndFoldersRequest() {
        }
        
        public GetListOfModelFilesAndFoldersRequest(ClarityClient.RSModelService.ServiceSessionToken sessionToken, string modelPath) {
            this.sessionToken = sessionToken;
            this.modelPath = modelPath;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetListOfModelDataFilesWithoutLocking", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class GetListOfModelDataFilesWithoutLockingRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ClarityClient.RSModelService.ServiceModelSessionToken sessionToken;
        
        public GetListOfModelDataFilesWithoutLockingRequest() {
        }
        
        public GetListOfModelDataFilesWithoutLockingRequest(ClarityClient.RSModelService.ServiceModelSessionToken sessionToken) {
            this.sessionToken = sessionToken;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ListSubFoldersAndModels", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class ListSubFoldersAndModelsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ClarityClient.RSModelService.ServiceSessionToken sessionToken;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string relativeFolderPath;
        
        public ListSubFoldersAndModelsRequest() {
        }
        
        public ListSubFoldersAndModelsRequest(ClarityClient.RSModelService.ServiceSessionToken sessionToken, string relativeFolderPath) {
            this.sessionToken = sessionToken;
            this.relativeFolderPath = relativeFolderPath;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="LongestFolderPath", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class LongestFolderPathRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string relativeFolderPath;
        
        public LongestFolderPathRequest() {
        }
        
        public LongestFolderPathRequest(string relativeFolderPath) {
            this.relativeFolderPath = relativeFolderPath;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="LongestFolderPathResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class LongestFolderPathResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string LongestFolderPathResult;
        
        public LongestFolderPathResponse() {
        }
        
        public LongestFolderPathResponse(string LongestFolderPathResult) {
            this.LongestFolderPathResult = LongestFolderPathResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CreateModel", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class CreateModelRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ClarityClient.RSModelService.ServiceSessionToken sessionToken;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string strModelPath;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=2)]
        public ClarityClient.RSModelService.ProductReleaseVersion productReleaseVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=3)]
        public ClarityClient.RSModelService.DataFormatVersion dataFormatVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=4)]
        public ClarityClient.RSModelService.PermissionsFormatVersion permissionsFormatVersion;
        
        public CreateModelRequest() {
        }
        
        public CreateModelRequest(ClarityClient.RSModelService.ServiceSessionToken sessionToken, string strModelPath, ClarityClient.RSModelService.ProductReleaseVersion productReleaseVersion, ClarityClient.RSModelService.DataFormatVersion dataFormatVersion, ClarityClient.RSModelService.PermissionsFormatVersion permissionsFormatVersion) {
            this.sessionToken = sessionToken;
            this.strModelPath = strModelPath;
            this.productReleaseVersion = productReleaseVersion;
            this.dataFormatVersion = dataFormatVersion;
            this.permissionsFormatVersion = permissionsFormatVersion;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CreateModelResponse", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class CreateModelResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ModelIdentity CreateModelResult;
        
        public CreateModelResponse() {
        }
        
        public CreateModelResponse(ModelIdentity CreateModelResult) {
            this.CreateModelResult = CreateModelResult;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="UpgradeModel", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class UpgradeModelRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ClarityClient.RSModelService.ServiceModelSessionToken sessionToken;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        public ClarityClient.RSModelService.ProductReleaseVersion productReleaseVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=2)]
        public ClarityClient.RSModelService.DataFormatVersion dataFormatVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=3)]
        public ClarityClient.RSModelService.PermissionsFormatVersion permissionsFormatVersion;
        
        public UpgradeModelRequest() {
        }
        
        public UpgradeModelRequest(ClarityClient.RSModelService.ServiceModelSessionToken sessionToken, ClarityClient.RSModelService.ProductReleaseVersion productReleaseVersion, ClarityClient.RSModelService.DataFormatVersion dataFormatVersion, ClarityClient.RSModelService.PermissionsFormatVersion permissionsFormatVersion) {
            this.sessionToken = sessionToken;
            this.productReleaseVersion = productReleaseVersion;
            this.dataFormatVersion = dataFormatVersion;
            this.permissionsFormatVersion = permissionsFormatVersion;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Exists", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class ExistsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ClarityClient.RSModelService.ServiceModelSessionToken sessionToken;
        
        public ExistsRequest() {
        }
        
        public ExistsRequest(ClarityClient.RSModelService.ServiceModelSessionToken sessionToken) {
            this.sessionToken = sessionToken;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ModelExists", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class ModelExistsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ClarityClient.RSModelService.ServiceSessionToken sessionToken;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string strModelPath;
        
        public ModelExistsRequest() {
        }
        
        public ModelExistsRequest(ClarityClient.RSModelService.ServiceSessionToken sessionToken, string strModelPath) {
            this.sessionToken = sessionToken;
            this.strModelPath = strModelPath;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="FolderExists", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class FolderExistsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ClarityClient.RSModelService.ServiceSessionToken sessionToken;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public string strFolderPath;
        
        public FolderExistsRequest() {
        }
        
        public FolderExistsRequest(ClarityClient.RSModelService.ServiceSessionToken sessionToken, string strFolderPath) {
            this.sessionToken = sessionToken;
            this.strFolderPath = strFolderPath;
        }
    }
}
