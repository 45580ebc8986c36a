namespace Clarity.DistributedTasks.SecurityService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.taskservices.example/Security", ConfigurationName="SecurityService.SecuritySoap")]
    internal interface ISecurityService {

        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/Security/ClaritySignIn", ReplyAction="*")]
        ClaritySignInResponse ClaritySignIn(ClaritySignInRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/Security/AuthenticateClarityUser", ReplyAction="*")]
        AuthenticateClarityUserResponse AuthenticateClarityUser(AuthenticateClarityUserRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/Security/ResetPassword", ReplyAction="*")]
        ResetPasswordResponse ResetPassword(ResetPasswordRequest request);
    }
}
