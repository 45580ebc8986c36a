namespace ClarityClient.RSModelService {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.ServiceModel;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="WriteAllNonElementPermissions", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class WriteAllNonElementPermissionsRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServiceModelSessionToken sessionToken;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public UserTable userTable;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=2)]
        [System.Xml.Serialization.XmlArrayAttribute(IsNullable=true)]
        [System.Xml.Serialization.XmlArrayItemAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.DataContract.Model")]
        public PermissionRecord[] worksetPerms;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=3)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public RequestsPack requestsPack;
        
        public WriteAllNonElementPermissionsRequest() {
        }
        
        public WriteAllNonElementPermissionsRequest(ServiceModelSessionToken sessionToken, UserTable userTable, PermissionRecord[] worksetPerms, RequestsPack requestsPack) {
            this.sessionToken = sessionToken;
            this.userTable = userTable;
            this.worksetPerms = worksetPerms;
            this.requestsPack = requestsPack;
        }
    }
}
