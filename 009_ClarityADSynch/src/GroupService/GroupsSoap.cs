#pragma warning disable 1591

namespace ClarityADSynch.GroupService {
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.Clarity.com/ProjectServices", ConfigurationName="GroupService.GroupsSoap")]
    internal interface GroupsSoap {
        
        // CODEGEN: Generating message contract since operation GetAllGroups is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/ProjectServices/GetAllGroups", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetAllGroupsResponse GetAllGroups(GetAllGroupsRequest request);
        
        // CODEGEN: Generating message contract since operation GetGroupMembers is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/ProjectServices/GetGroupMembers", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        GetGroupMembersResponse GetGroupMembers(GetGroupMembersRequest request);
        
        // CODEGEN: Generating message contract since operation AddUsersToGroup is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/ProjectServices/AddUsersToGroup", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        AddUsersToGroupResponse AddUsersToGroup(AddUsersToGroupRequest request);
        
        // CODEGEN: Generating message contract since operation RemoveUsersFromGroup is neither RPC nor document wrapped.
        [System.ServiceModel.OperationContractAttribute(Action="http://www.Clarity.com/ProjectServices/RemoveUsersFromGroup", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        RemoveUsersFromGroupResponse RemoveUsersFromGroup(RemoveUsersFromGroupRequest request);
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3752.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.Clarity.com/ProjectServices")]
    public enum WebUserRole {
        
        Administrator,
        
        ProjectCoordinator,
        
        ChangeRequestEditor,
        
        WebEditor,
    }
}

#pragma warning restore 1591
