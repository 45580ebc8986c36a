namespace ClarityClient.RSModelService {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.ServiceModel;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="BeginReadData", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class BeginReadDataRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServiceModelSessionToken serviceModelSessionToken;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=1)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ModelVersion localModelVersion;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", Order=2)]
        public bool bIncrementalRead;
        
        public BeginReadDataRequest() {
        }
        
        public BeginReadDataRequest(ServiceModelSessionToken serviceModelSessionToken, ModelVersion localModelVersion, bool bIncrementalRead) {
            this.serviceModelSessionToken = serviceModelSessionToken;
            this.localModelVersion = localModelVersion;
            this.bIncrementalRead = bIncrementalRead;
        }
    }
}
