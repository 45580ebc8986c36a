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
    [MessageContract(IsWrapped = true, WrapperName = "ReadAllPermissionsUpdatesResponseMessage", WrapperNamespace = "http://Autodesk.RevitServer.Enterprise.Common.ClientServer.DataContract.Message")]
    internal partial class ReadAllPermissionsUpdatesResponseMessage
    {
        [MessageHeader(Namespace = "http://Autodesk.RevitServer.Enterprise.Common.ClientServer.DataContract.Message")]
        [XmlElement(IsNullable = true)]
        public PermissionsTransactionId LatestTransId;

        [MessageBodyMember(Namespace = "http://Autodesk.RevitServer.Enterprise.Common.ClientServer.DataContract.Message", Order = 0)]
        public Stream PermissionsUpdatesData;

        public ReadAllPermissionsUpdatesResponseMessage()
        {
        }

        public ReadAllPermissionsUpdatesResponseMessage(PermissionsTransactionId LatestTransId, Stream PermissionsUpdatesData)
        {
            this.LatestTransId = LatestTransId;
            this.PermissionsUpdatesData = PermissionsUpdatesData;
        }
    }
}
