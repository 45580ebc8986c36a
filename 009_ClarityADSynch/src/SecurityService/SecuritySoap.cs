#pragma warning disable 1591

namespace ClarityADSynch.SecurityService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.Clarity.com/Security", ConfigurationName="SecurityService.SecuritySoap")]
    internal interface SecuritySoap {
        
        // CODEGEN: Generating message contract since operation ClaritySignIn is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/Security/ClaritySignIn", ReplyAction="*")]
        ClaritySignInResponse ClaritySignIn(ClaritySignInRequest request);
        
        // CODEGEN: Generating message contract since operation AuthenticateClarityUser is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/Security/AuthenticateClarityUser", ReplyAction="*")]
        AuthenticateClarityUserResponse AuthenticateClarityUser(AuthenticateClarityUserRequest request);
        
        // CODEGEN: Generating message contract since operation ResetPassword is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/Security/ResetPassword", ReplyAction="*")]
        ResetPasswordResponse ResetPassword(ResetPasswordRequest request);
    }
}

#pragma warning restore 1591
