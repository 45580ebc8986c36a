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
    [MessageContract(IsWrapped = true, WrapperName = "CheckoutAndRelinquishWorksetsRequestMessage", WrapperNamespace = "http://Autodesk.RevitServer.Enterprise.Common.ClientServer.DataContract.Message")]
    internal partial class CheckoutAndRelinquishWorksetsRequestMessage
    {
        [MessageHeader(Namespace = "http://Autodesk.RevitServer.Enterprise.Common.ClientServer.DataContract.Message")]
        [XmlElement(IsNullable = true)]
        public PermissionsTransactionId BasePermTransactionId;

        [MessageHeader(Namespace = "http://Autodesk.RevitServer.Enterprise.Common.ClientServer.DataContract.Message")]
        [XmlElement(IsNullable = true)]
        public ModelVersion LocalModelVersion;

        [MessageHeader(Namespace = "http://Autodesk.RevitServer.Enterprise.DataContract.SessionToken")]
        [XmlElement(IsNullable = true)]
        public ServiceModelSessionToken ModelSessionToken;

        [MessageBodyMember(Namespace = "http://Autodesk.RevitServer.Enterprise.Common.ClientServer.DataContract.Message", Order = 0)]
        [XmlElement(IsNullable = true)]
        public CheckoutAndRelinquishWorksetsData WorksetsData;

        public CheckoutAndRelinquishWorksetsRequestMessage()
        {
        }

        public CheckoutAndRelinquishWorksetsRequestMessage(PermissionsTransactionId BasePermTransactionId, ModelVersion LocalModelVersion, ServiceModelSessionToken ModelSessionToken, CheckoutAndRelinquishWorksetsData WorksetsData)
        {
            this.BasePermTransactionId = BasePermTransactionId;
            this.LocalModelVersion = LocalModelVersion;
            this.ModelSessionToken = ModelSessionToken;
            this.WorksetsData = WorksetsData;
        }
    }
}
