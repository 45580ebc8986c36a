// Message contracts of the Groups service's operations (only this part names that service). The
// payloads are the central server's models (013).
namespace ClarityADSynch.GroupService {
    using System.ServiceModel;
    using System.Xml.Serialization;
    using CentralServerWebServices.Models.SOAP;

    /// <summary>
    /// XmlSerializer writes this header from its public properties, so they become child elements
    /// in this namespace. The namespace matches the one each request declares on its header member.
    /// </summary>
    [XmlType(Namespace="http://www.Clarity.com/ProjectServices")]
    public class ClarityServiceHeader {
        public string UserName { get; set; }
        public string Token { get; set; }
        public string MachineName { get; set; }
    }

    /// <summary>
    /// IsWrapped places the body members inside a GetAllGroups element in this namespace. The
    /// wrapper name and namespace identify the operation on the wire, so they must match the
    /// service exactly. This request carries only the header.
    /// </summary>
    [MessageContract(WrapperName="GetAllGroups", WrapperNamespace="http://www.Clarity.com/ProjectServices", IsWrapped=true)]
    public class GetAllGroupsRequest {
        [MessageHeader(Namespace="http://www.Clarity.com/ProjectServices")]
        public ClarityServiceHeader ClarityServiceHeader;
    }

    [MessageContract(WrapperName="GetAllGroupsResponse", WrapperNamespace="http://www.Clarity.com/ProjectServices", IsWrapped=true)]
    public class GetAllGroupsResponse {
        /// <summary>
        /// Body field names are the wire element names. Renaming GetAllGroupsResult or the fields
        /// below changes the message the server has to send or read.
        /// </summary>
        [MessageBodyMember(Namespace="http://www.Clarity.com/ProjectServices", Order=0)]
        public WebGroup[] GetAllGroupsResult;
    }

    [MessageContract(WrapperName="GetGroupMembers", WrapperNamespace="http://www.Clarity.com/ProjectServices", IsWrapped=true)]
    public class GetGroupMembersRequest {
        [MessageHeader(Namespace="http://www.Clarity.com/ProjectServices")]
        public ClarityServiceHeader ClarityServiceHeader;
        [MessageBodyMember(Namespace="http://www.Clarity.com/ProjectServices", Order=0)]
        public string groupExternalId;
    }

    [MessageContract(WrapperName="GetGroupMembersResponse", WrapperNamespace="http://www.Clarity.com/ProjectServices", IsWrapped=true)]
    public class GetGroupMembersResponse {
        [MessageBodyMember(Namespace="http://www.Clarity.com/ProjectServices", Order=0)]
        public WebUser[] GetGroupMembersResult;
    }

    [MessageContract(WrapperName="AddUsersToGroup", WrapperNamespace="http://www.Clarity.com/ProjectServices", IsWrapped=true)]
    public class AddUsersToGroupRequest {
        [MessageHeader(Namespace="http://www.Clarity.com/ProjectServices")]
        public ClarityServiceHeader ClarityServiceHeader;
        [MessageBodyMember(Namespace="http://www.Clarity.com/ProjectServices", Order=0)]
        public string groupExternalId;
        /// <summary>
        /// Order puts userExternalIds after groupExternalId inside the wrapper.
        /// RemoveUsersFromGroupRequest repeats the same pair in the same order.
        /// </summary>
        [MessageBodyMember(Namespace="http://www.Clarity.com/ProjectServices", Order=1)]
        public string[] userExternalIds;
    }

    /// <summary>
    /// There are no body members, so the reply is an empty wrapper element and the call has nothing
    /// to return.
    /// </summary>
    [MessageContract(WrapperName="AddUsersToGroupResponse", WrapperNamespace="http://www.Clarity.com/ProjectServices", IsWrapped=true)]
    public class AddUsersToGroupResponse {
    }

    [MessageContract(WrapperName="RemoveUsersFromGroup", WrapperNamespace="http://www.Clarity.com/ProjectServices", IsWrapped=true)]
    public class RemoveUsersFromGroupRequest {
        [MessageHeader(Namespace="http://www.Clarity.com/ProjectServices")]
        public ClarityServiceHeader ClarityServiceHeader;
        [MessageBodyMember(Namespace="http://www.Clarity.com/ProjectServices", Order=0)]
        public string groupExternalId;
        [MessageBodyMember(Namespace="http://www.Clarity.com/ProjectServices", Order=1)]
        public string[] userExternalIds;
    }

    [MessageContract(WrapperName="RemoveUsersFromGroupResponse", WrapperNamespace="http://www.Clarity.com/ProjectServices", IsWrapped=true)]
    public class RemoveUsersFromGroupResponse {
    }
}
