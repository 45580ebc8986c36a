namespace ClarityClient.RSModelService {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.ServiceModel;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ServerStatisticsRequestMessage", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Model", IsWrapped=true)]
    internal class ServerStatisticsRequestMessage {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.DataContract.Message")]
        public bool ClearLog;
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.DataContract.Message")]
        public bool ForceCollection;
        
        public ServerStatisticsRequestMessage() {
        }
        
        public ServerStatisticsRequestMessage(bool ClearLog, bool ForceCollection) {
            this.ClearLog = ClearLog;
            this.ForceCollection = ForceCollection;
        }
    }
}
