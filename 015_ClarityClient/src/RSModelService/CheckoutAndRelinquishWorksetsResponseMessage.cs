using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;

#pragma warning disable 1591

namespace ClarityClient.RSModelService
{
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThrough()]
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    [MessageContract(IsWrapped = true, WrapperName = "CheckoutAndRelinquishWorksetsResponseMessage", WrapperNamespace = "http://Autodesk.RevitServer.Enterprise.Common.ClientServer.DataContract.Message")]
    internal partial class CheckoutAndRelinquishWorksetsResponseMessage
    {
        [MessageBodyMember(Namespace = "http://Autodesk.RevitServer.Enterprise.Common.ClientServer.DataContract.Message", Order = 0)]
        public Stream PermissionsWorksetsUpdateData;

        public CheckoutAndRelinquishWorksetsResponseMessage()
        {
        }

        public CheckoutAndRelinquishWorksetsResponseMessage(Stream PermissionsWorksetsUpdateData)
        {
            this.PermissionsWorksetsUpdateData = PermissionsWorksetsUpdateData;
        }
    }
}
