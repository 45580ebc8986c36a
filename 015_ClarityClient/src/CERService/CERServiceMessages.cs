// Message contracts of the vendor's error-report service (CustomerErrorReportingSoap), in the
// generated style, from the calls that CustomerErrorReportingSoapClient makes on them.
namespace ClarityClient.CERService
{
    /// <summary>
    /// A collection contract written as an element named ArrayOfString, with each item inside it as
    /// an element named string, all in the service's namespace.
    /// </summary>
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name = "ArrayOfString", Namespace = "http://www.sytatra.net/webservices/20090601", ItemName = "string")]
    internal class ArrayOfString : System.Collections.Generic.List<string>
    {
    }

    /// <summary>
    /// IsWrapped = false adds no wrapper element. The one body member, named ReportError, is itself
    /// the outer element the service receives.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    internal class ReportErrorRequest
    {
        /// <summary>
        /// Only the Name and Namespace given here reach the wire; the C# type name of Body does
        /// not.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Name = "ReportError", Namespace = "http://www.sytatra.net/webservices/20090601", Order = 0)]
        public ReportErrorRequestBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.sytatra.net/webservices/20090601")]
    internal class ReportErrorRequestBody
    {
        /// <summary>
        /// EmitDefaultValue = false leaves the Data element out entirely when it is null, instead
        /// of writing a nil element.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 0)]
        public ErrorData Data;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    internal class ReportErrorResponse
    {
        /// <summary>
        /// Replies unwrap the same way: the ReportErrorResponse element is read into Body, and its
        /// child into ReportErrorResult.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Name = "ReportErrorResponse", Namespace = "http://www.sytatra.net/webservices/20090601", Order = 0)]
        public ReportErrorResponseBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.sytatra.net/webservices/20090601")]
    internal class ReportErrorResponseBody
    {
        /// <summary>
        /// Stays null when the reply has no ReportErrorResult element.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 0)]
        public string ReportErrorResult;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    internal class SendFeedbackRequest
    {
        /// <summary>
        /// Built like ReportErrorRequest, with the element name SendFeedback taking the place of
        /// ReportError. Order = 0 makes it the first and only body part.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Name = "SendFeedback", Namespace = "http://www.sytatra.net/webservices/20090601", Order = 0)]
        public SendFeedbackRequestBody Body;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    internal class SendFeedbackResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Name = "SendFeedbackResponse", Namespace = "http://www.sytatra.net/webservices/20090601", Order = 0)]
        public SendFeedbackResponseBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.sytatra.net/webservices/20090601")]
    internal class SendFeedbackResponseBody
    {
        /// <summary>
        /// Stays null when the reply omits SendFeedbackResult.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 0)]
        public string SendFeedbackResult;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    internal class SendDiagnosticsRequest
    {
        /// <summary>
        /// Same unwrapped layout, under the element name SendDiagnostics.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Name = "SendDiagnostics", Namespace = "http://www.sytatra.net/webservices/20090601", Order = 0)]
        public SendDiagnosticsRequestBody Body;
    }

    [System.ServiceModel.MessageContractAttribute(IsWrapped = false)]
    internal class SendDiagnosticsResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Name = "SendDiagnosticsResponse", Namespace = "http://www.sytatra.net/webservices/20090601", Order = 0)]
        public SendDiagnosticsResponseBody Body;
    }

    [System.Runtime.Serialization.DataContractAttribute(Namespace = "http://www.sytatra.net/webservices/20090601")]
    internal class SendDiagnosticsResponseBody
    {
        /// <summary>
        /// Stays null when the reply omits SendDiagnosticsResult, because EmitDefaultValue = false
        /// also lets the service leave it out.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue = false, Order = 0)]
        public string SendDiagnosticsResult;
    }
}
