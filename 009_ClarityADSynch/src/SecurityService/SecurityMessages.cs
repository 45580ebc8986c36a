// Message contracts of the Security service's operations (no other part holds this generation,
// which wraps a header around each call).
namespace ClarityADSynch.SecurityService {
    using System.Runtime.Serialization;
    using System.ServiceModel;

    /// <summary>
    /// Unlike the Groups header, this one uses DataContractSerializer, so only [DataMember] fields
    /// are sent. EmitDefaultValue=false drops any null field, so an unset Token is left out
    /// entirely rather than sent empty.
    /// </summary>
    [DataContract(Namespace="http://www.Clarity.com/Security")]
    public class ClarityServiceHeader {
        /// <summary>
        /// Order fixes the sequence UserName, Token, MachineName, and DataContractSerializer
        /// expects the same sequence when reading.
        /// </summary>
        [DataMember(EmitDefaultValue=false, Order=0)]
        public string UserName;
        [DataMember(EmitDefaultValue=false, Order=1)]
        public string Token;
        [DataMember(EmitDefaultValue=false, Order=2)]
        public string MachineName;
    }

    /// <summary>
    /// Sign-in carries the header like every other call. If all its fields are null, it serializes
    /// as an empty header element.
    /// </summary>
    [MessageContract(WrapperName="ClaritySignIn", WrapperNamespace="http://www.Clarity.com/Security", IsWrapped=true)]
    public class ClaritySignInRequest {
        [MessageHeader(Namespace="http://www.Clarity.com/Security")]
        public ClarityServiceHeader ClarityServiceHeader;
        [MessageBodyMember(Namespace="http://www.Clarity.com/Security", Order=0)]
        public string userId;
        [MessageBodyMember(Namespace="http://www.Clarity.com/Security", Order=1)]
        public string password;
        /// <summary>
        /// machineName travels in the body as well as in the header's MachineName. These are
        /// separate elements, and nothing here fills one from the other.
        /// </summary>
        [MessageBodyMember(Namespace="http://www.Clarity.com/Security", Order=2)]
        public string machineName;
    }

    [MessageContract(WrapperName="ClaritySignInResponse", WrapperNamespace="http://www.Clarity.com/Security", IsWrapped=true)]
    public class ClaritySignInResponse {
        [MessageBodyMember(Namespace="http://www.Clarity.com/Security", Order=0)]
        public string ClaritySignInResult;
    }

    [MessageContract(WrapperName="AuthenticateClarityUser", WrapperNamespace="http://www.Clarity.com/Security", IsWrapped=true)]
    public class AuthenticateClarityUserRequest {
        [MessageHeader(Namespace="http://www.Clarity.com/Security")]
        public ClarityServiceHeader ClarityServiceHeader;
        [MessageBodyMember(Namespace="http://www.Clarity.com/Security", Order=0)]
        public string userId;
        [MessageBodyMember(Namespace="http://www.Clarity.com/Security", Order=1)]
        public string password;
    }

    [MessageContract(WrapperName="AuthenticateClarityUserResponse", WrapperNamespace="http://www.Clarity.com/Security", IsWrapped=true)]
    public class AuthenticateClarityUserResponse {
        [MessageBodyMember(Namespace="http://www.Clarity.com/Security", Order=0)]
        public string AuthenticateClarityUserResult;
    }

    [MessageContract(WrapperName="ResetPassword", WrapperNamespace="http://www.Clarity.com/Security", IsWrapped=true)]
    public class ResetPasswordRequest {
        [MessageHeader(Namespace="http://www.Clarity.com/Security")]
        public ClarityServiceHeader ClarityServiceHeader;
        [MessageBodyMember(Namespace="http://www.Clarity.com/Security", Order=0)]
        public string userId;
    }

    [MessageContract(WrapperName="ResetPasswordResponse", WrapperNamespace="http://www.Clarity.com/Security", IsWrapped=true)]
    public class ResetPasswordResponse {
        [MessageBodyMember(Namespace="http://www.Clarity.com/Security", Order=0)]
        public string ResetPasswordResult;
    }
}
