using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;
using System.Xml.Serialization;

#pragma warning disable 1591

namespace ClarityClient.RSModelService
{
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThrough()]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(IsWrapped = true, WrapperName = "CheckoutElementsRequestMessage", WrapperNamespace = "http://Autodesk.RevitServer.Enterprise.Common.ClientServer.DataContract.Message")]
    internal partial class CheckoutElementsRequestMessage
    {
        [MessageHeader(Namespace = "http://Autodesk.RevitServer.Enterprise.Common.ClientServer.DataContract.Message")]
        [XmlElement(IsNullable = true)]
        public PermissionsTransactionId BasePermTransactionId;

        [MessageHeader(Namespace = "http://Autodesk.RevitServer.Enterprise.Common.ClientServer.DataContract.Message")]
        [XmlElement(IsNullable = true)]
        public ModelVersion LocalModelVersion;

        [MessageHeader(Namespace = "http://Autodesk.RevitServer.Enterprise.Common.ClientServer.DataContract.Message")]
        public bool PlaceRequest;

        [MessageHeader(Namespace = "http://Autodesk.RevitServer.Enterprise.Common.ClientServer.DataContract.Message")]
        public bool PreCheckout;

        [MessageHeader(Namespace = "http://Autodesk.RevitServer.Enterprise.DataContract.SessionToken")]
        [XmlElement(IsNullable = true)]
        public ServiceModelSessionToken ModelSessionToken;

        [MessageBodyMember(Namespace = "http://Autodesk.RevitServer.Enterprise.Common.ClientServer.DataContract.Message", Order = 0)]
        public Stream ToCheckoutElementsData;

        public CheckoutElementsRequestMessage()
        {
        }

        public CheckoutElementsRequestMessage(PermissionsTransactionId BasePermTransactionId, ModelVersion LocalModelVersion, bool PlaceRequest, bool PreCheckout, ServiceModelSessionToken ModelSessionToken, Stream ToCheckoutElementsData)
        {
            this.BasePermTransactionId = BasePermTransactionId;
            this.LocalModelVersion = LocalModelVersion;
            this.PlaceRequest = PlaceRequest;
            this.PreCheckout = PreCheckout;
            this.ModelSessionToken = ModelSessionToken;
            this.ToCheckoutElementsData = ToCheckoutElementsData;
        }
    }
}
