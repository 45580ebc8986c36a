/*
 * Declares the ServerHealth-namespace data and message types that HealthServicesSoapClient sends
 * and receives. Diagnostic is a plain name/value pair passed in arrays to TrackServerHealth. Three
 * operations, RevitWarningEncountered, GetRevitWarnings and RefreshModelMeticsSummary, use wrapped
 * message contracts: each request class becomes one element named by WrapperName, holding its
 * fields as child elements, and each response class unwraps the single Result field.
 */
namespace ClaritySOAP.HealthService {
    using System.Xml.Serialization;

    /// <summary>One health reading of a server (TrackServerHealth).</summary>
    [XmlType(Namespace="http://www.Clarity.com/ServerHealth")]
    public class Diagnostic {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// WrapperName and the Namespace strings are matched literally against the service's element
    /// names, so renaming the class is harmless but changing these strings breaks the call.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="RevitWarningEncountered", WrapperNamespace="http://www.Clarity.com/ServerHealth", IsWrapped=true)]
    public class RevitWarningEncounteredRequest {
        /// <summary>
        /// Order fixes the child element sequence as warning, count, modelId; reordering the fields
        /// alone leaves the wire order unchanged.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/ServerHealth", Order=0)]
        public WebRevitWarning warning;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/ServerHealth", Order=1)]
        public int count;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/ServerHealth", Order=2)]
        public string modelId;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="RevitWarningEncounteredResponse", WrapperNamespace="http://www.Clarity.com/ServerHealth", IsWrapped=true)]
    public class RevitWarningEncounteredResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/ServerHealth", Order=0)]
        public bool RevitWarningEncounteredResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetRevitWarnings", WrapperNamespace="http://www.Clarity.com/ServerHealth", IsWrapped=true)]
    public class GetRevitWarningsRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/ServerHealth", Order=0)]
        public string modelId;
    }

    /// <summary>
    /// The caller reads the returned warnings from GetRevitWarningsResult rather than getting the
    /// array directly.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetRevitWarningsResponse", WrapperNamespace="http://www.Clarity.com/ServerHealth", IsWrapped=true)]
    public class GetRevitWarningsResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/ServerHealth", Order=0)]
        public WebRevitWarning[] GetRevitWarningsResult;
    }

    /// <summary>
    /// The wrapper name is kept exactly as the operation is spelled on the service side; it is not
    /// a typo to be corrected here.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="RefreshModelMeticsSummary", WrapperNamespace="http://www.Clarity.com/ServerHealth", IsWrapped=true)]
    public class RefreshModelMeticsSummaryRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/ServerHealth", Order=0)]
        public string modelId;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="RefreshModelMeticsSummaryResponse", WrapperNamespace="http://www.Clarity.com/ServerHealth", IsWrapped=true)]
    public class RefreshModelMeticsSummaryResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/ServerHealth", Order=0)]
        public bool RefreshModelMeticsSummaryResult;
    }
}
