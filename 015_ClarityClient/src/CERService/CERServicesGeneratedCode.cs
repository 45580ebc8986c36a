namespace ClarityClient.CERService {
    using System.Runtime.Serialization;
    using System;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.vendor.example/webservices/20090601", ConfigurationName="CERService.CustomerErrorReportingSoap")]
    internal interface CustomerErrorReportingSoap {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.vendor.example/webservices/20090601/ReportError", ReplyAction="*")]
        ReportErrorResponse ReportError(ReportErrorRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.vendor.example/webservices/20090601/SendFeedback", ReplyAction="*")]
        SendFeedbackResponse SendFeedback(SendFeedbackRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.vendor.example/webservices/20090601/SendDiagnostics", ReplyAction="*")]
        SendDiagnosticsResponse SendDiagnostics(SendDiagnosticsRequest request);
    }

[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="FeedbackTypeEnum", Namespace="http://www.vendor.example/webservices/20090601")]
    internal enum FeedbackTypeEnum : int {
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Issue = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FeatureSuggestion = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GeneralComment = 2,
    }
}
