namespace ClarityClient.ChangeRequestService  {
    using System;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.product.example/ChangeRequests", ConfigurationName="ChangeRequestService.ChangeRequestsSoap")]
    internal interface ChangeRequestsSoap {
        
        // CODEGEN: Generating message contract since the operation GetActiveChangeRequests is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.product.example/ChangeRequests/GetActiveChangeRequests", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetActiveChangeRequestsResponse GetActiveChangeRequests(GetActiveChangeRequestsRequest request);
        
        // CODEGEN: Generating message contract since the operation UpdateChangeRequest is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.product.example/ChangeRequests/UpdateChangeRequest", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        UpdateChangeRequestResponse UpdateChangeRequest(UpdateChangeRequestRequest request);
    }
}
