#pragma warning disable 1591

namespace ClaritySOAP.SecurityService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.Clarity.com/Security", ConfigurationName="SecurityService.SecuritySoap")]
    public interface SecuritySoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/Security/ClaritySignIn", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string ClaritySignIn(string userId, string password, string machineName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/Security/ClaritySignIn", ReplyAction="*")]
        System.Threading.Tasks.Task<string> ClaritySignInAsync(string userId, string password, string machineName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/Security/AuthenticateClarityUser", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string AuthenticateClarityUser(string userId, string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/Security/AuthenticateClarityUser", ReplyAction="*")]
        System.Threading.Tasks.Task<string> AuthenticateClarityUserAsync(string userId, string password);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/Security/GetSAMLResponse", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        SAMLAuthenticatedUser GetSAMLResponse(string requestId, string machineName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/Security/GetSAMLResponse", ReplyAction="*")]
        System.Threading.Tasks.Task<SAMLAuthenticatedUser> GetSAMLResponseAsync(string requestId, string machineName);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/Security/GetRESTToken", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetRESTTokenResponse GetRESTToken(GetRESTTokenRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/Security/GetRESTToken", ReplyAction="*")]
        System.Threading.Tasks.Task<GetRESTTokenResponse> GetRESTTokenAsync(GetRESTTokenRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/Security/ResetPassword", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        string ResetPassword(string userId);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/Security/ResetPassword", ReplyAction="*")]
        System.Threading.Tasks.Task<string> ResetPasswordAsync(string userId);
    }
}
#pragma warning restore 1591
