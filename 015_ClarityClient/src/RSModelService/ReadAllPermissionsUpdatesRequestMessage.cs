using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using System.Xml.Serialization;

#pragma warning disable 1591

namespace ClarityClient.RSModelService
{
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThrough()]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(IsWrapped = true, WrapperName = "ReadAllPermissionsUpdatesRequestMessage", WrapperNamespace = "http://Autodesk.RevitServer.Enterprise.Common.ClientServer.DataContract.Message")]
    internal partial class ReadAllPermissionsUpdatesRequestMessage
    {
        [MessageHeader(Namespace = "http://Autodesk.RevitServer.Enterprise.Common.ClientServer.DataContract.Message")]
        [XmlElement(IsNullable = true)]
        public ModelVersion LocalModelVersion;

        [MessageHeader(Namespace = "http://Autodesk.RevitServer.Enterprise.Common.ClientServer.DataContract.Message")]
        [XmlElement(IsNullable = true)]
        public PermissionsTransactionId LocalTransId;

        [MessageHeader(Namespace = "http://Autodesk.RevitServer.Enterprise.DataContract.SessionToken")]
        [XmlElement(IsNullable = true)]
        public ServiceModelSessionToken ModelSessionToken;

        public ReadAllPermissionsUpdatesRequestMessage()
        {
        }

        public ReadAllPermissionsUpdatesRequestMessage(ModelVersion LocalModelVersion, PermissionsTransactionId LocalTransId, ServiceModelSessionToken ModelSessionToken)
        {
            this.LocalModelVersion = LocalModelVersion;
            this.LocalTransId = LocalTransId;
            this.ModelSessionToken = ModelSessionToken;
        }
    }
}
