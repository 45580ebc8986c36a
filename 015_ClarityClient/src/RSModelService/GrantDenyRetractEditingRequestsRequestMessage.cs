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
    [MessageContract(IsWrapped = true, WrapperName = "GrantDenyRetractEditingRequestsRequestMessage", WrapperNamespace = "http://Autodesk.RevitServer.Enterprise.Common.ClientServer.DataContract.Message")]
    internal partial class GrantDenyRetractEditingRequestsRequestMessage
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
        public EditingRequestsData RequestsData;

        public GrantDenyRetractEditingRequestsRequestMessage()
        {
        }

        public GrantDenyRetractEditingRequestsRequestMessage(PermissionsTransactionId BasePermTransactionId, ModelVersion LocalModelVersion, ServiceModelSessionToken ModelSessionToken, EditingRequestsData RequestsData)
        {
            this.BasePermTransactionId = BasePermTransactionId;
            this.LocalModelVersion = LocalModelVersion;
            this.ModelSessionToken = ModelSessionToken;
            this.RequestsData = RequestsData;
        }
    }
}
