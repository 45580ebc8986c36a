namespace ClarityClient.RSModelService {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System.ServiceModel;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ServerStatisticsResponseMessage", WrapperNamespace="http://Autodesk.RevitServer.Enterprise.Common.ClientServer.DataContract.Messa" +
        "ge", IsWrapped=true)]
    internal class ServerStatisticsResponseMessage {
        
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Common.ClientServer.DataContract.Message")]
        public bool AreStatisticsAvailable;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.Common.ClientServer.DataContract.Messa" +
            "ge", Order=0)]
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
        public ServerStatistics Statistics;
        
        public ServerStatisticsResponseMessage() {
        }
        
        public ServerStatisticsResponseMessage(bool AreStatisticsAvailable, ServerStatistics Statistics) {
            this.AreStatisticsAvailable = AreStatisticsAvailable;
            this.Statistics = Statistics;
        }
    }
}
