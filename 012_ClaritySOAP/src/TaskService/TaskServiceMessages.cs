// Message contracts of the TaskService operations, as the client wrappers fill and read them.
namespace ClaritySOAP.TaskService {

    /// <summary>
    /// The request is wrapped, so its body members go inside one element named by WrapperName in
    /// the given namespace. The service matches the operation by that element, so the name must
    /// stay as the operation's own; every contract below follows this pattern.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProjectModelTaskSchedules", WrapperNamespace="http://www.Clarity.com/TaskService", IsWrapped=true)]
    public class GetProjectModelTaskSchedulesRequest {
        /// <summary>
        /// A header member goes in the SOAP header rather than the body, so the user name, token
        /// and machine name travel apart from the operation's arguments. Every request here but
        /// UploadFile carries this header the same way.
        /// </summary>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.Clarity.com/TaskService")]
        public ClaritySOAP.TaskService.ClarityServiceHeader ClarityServiceHeader;
        /// <summary>
        /// Order fixes the member's position inside the wrapper element; a lone body member takes
        /// 0.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/TaskService", Order=0)]
        public string projectIdentifier;
    }

    /// <summary>
    /// The response wrapper is the operation's name plus Response, and its single member is the
    /// operation's name plus Result; that member is what the client reads back.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProjectModelTaskSchedulesResponse", WrapperNamespace="http://www.Clarity.com/TaskService", IsWrapped=true)]
    public class GetProjectModelTaskSchedulesResponse {
        /// <summary>
        /// Schedules come back as an array, one WebTaskSchedule (id, name, file-scoped flag) per
        /// entry.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/TaskService", Order=0)]
        public ClaritySOAP.TaskService.WebTaskSchedule[] GetProjectModelTaskSchedulesResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetModelProject", WrapperNamespace="http://www.Clarity.com/TaskService", IsWrapped=true)]
    public class GetModelProjectRequest {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.Clarity.com/TaskService")]
        public ClaritySOAP.TaskService.ClarityServiceHeader ClarityServiceHeader;
        /// <summary>
        /// The model is named by an identifier string here, while GetProjectTaskSchedules names its
        /// project by name.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/TaskService", Order=0)]
        public string modelIdentifier;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetModelProjectResponse", WrapperNamespace="http://www.Clarity.com/TaskService", IsWrapped=true)]
    public class GetModelProjectResponse {
        /// <summary>
        /// A single string comes back; this contract does not shape it further.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/TaskService", Order=0)]
        public string GetModelProjectResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="DoesModelExistInProject", WrapperNamespace="http://www.Clarity.com/TaskService", IsWrapped=true)]
    public class DoesModelExistInProjectRequest {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.Clarity.com/TaskService")]
        public ClaritySOAP.TaskService.ClarityServiceHeader ClarityServiceHeader;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/TaskService", Order=0)]
        public string modelIdentifier;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="DoesModelExistInProjectResponse", WrapperNamespace="http://www.Clarity.com/TaskService", IsWrapped=true)]
    public class DoesModelExistInProjectResponse {
        /// <summary>
        /// Being a bool, this field is false whenever the response object holds no value set for
        /// it.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/TaskService", Order=0)]
        public bool DoesModelExistInProjectResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProjectTaskSchedules", WrapperNamespace="http://www.Clarity.com/TaskService", IsWrapped=true)]
    public class GetProjectTaskSchedulesRequest {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.Clarity.com/TaskService")]
        public ClaritySOAP.TaskService.ClarityServiceHeader ClarityServiceHeader;
        /// <summary>
        /// This operation takes a project name, where GetProjectModelTaskSchedules takes a project
        /// identifier.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/TaskService", Order=0)]
        public string projectName;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProjectTaskSchedulesResponse", WrapperNamespace="http://www.Clarity.com/TaskService", IsWrapped=true)]
    public class GetProjectTaskSchedulesResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/TaskService", Order=0)]
        public ClaritySOAP.TaskService.WebTaskSchedule[] GetProjectTaskSchedulesResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="CreateProjectTask", WrapperNamespace="http://www.Clarity.com/TaskService", IsWrapped=true)]
    public class CreateProjectTaskRequest {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.Clarity.com/TaskService")]
        public ClaritySOAP.TaskService.ClarityServiceHeader ClarityServiceHeader;
        /// <summary>
        /// An int cannot be null, so a request whose id was never set is sent with 0.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/TaskService", Order=0)]
        public int taskScheduleId;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="CreateProjectTaskResponse", WrapperNamespace="http://www.Clarity.com/TaskService", IsWrapped=true)]
    public class CreateProjectTaskResponse {
        /// <summary>
        /// The operation answers with an int.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/TaskService", Order=0)]
        public int CreateProjectTaskResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="CreateProjectFileTask", WrapperNamespace="http://www.Clarity.com/TaskService", IsWrapped=true)]
    public class CreateProjectFileTaskRequest {
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.Clarity.com/TaskService")]
        public ClaritySOAP.TaskService.ClarityServiceHeader ClarityServiceHeader;
        /// <summary>
        /// The three body members are written in Order 0, 1, 2, so a new member needs a new, higher
        /// Order to keep their positions.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/TaskService", Order=0)]
        public int taskScheduleId;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/TaskService", Order=1)]
        public string modelName;
        /// <summary>
        /// These are name and value pairs, in the same shape as a task's parameters.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/TaskService", Order=2)]
        public ClaritySOAP.TaskService.WebTaskParameter[] overrideParams;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="CreateProjectFileTaskResponse", WrapperNamespace="http://www.Clarity.com/TaskService", IsWrapped=true)]
    public class CreateProjectFileTaskResponse {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/TaskService", Order=0)]
        public int CreateProjectFileTaskResult;
    }

    /// <summary>
    /// UploadFile has no header member, so the caller's token is sent in the body as serviceToken
    /// at Order 0 instead.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="UploadFile", WrapperNamespace="http://www.Clarity.com/TaskService", IsWrapped=true)]
    public class UploadFileRequest {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/TaskService", Order=0)]
        public string serviceToken;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/TaskService", Order=1)]
        public ClaritySOAP.TaskService.FileUploadDestination uploadDestination;
        /// <summary>
        /// The whole file is carried as one byte array inside the message, so it is held in memory
        /// in full on both sides.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/TaskService", Order=2)]
        public byte[] fileContents;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/TaskService", Order=3)]
        public string location;
    }

    /// <summary>
    /// Empty wrapper: the response element has no children and the operation returns nothing to
    /// read.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="UploadFileResponse", WrapperNamespace="http://www.Clarity.com/TaskService", IsWrapped=true)]
    public class UploadFileResponse {
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="SendEmail", WrapperNamespace="http://www.Clarity.com/TaskService", IsWrapped=true)]
    public class SendEmailRequest {
        /// <summary>
        /// SendEmail carries the same header as the task operations even though it has five body
        /// members of its own.
        /// </summary>
        [System.ServiceModel.MessageHeaderAttribute(Namespace="http://www.Clarity.com/TaskService")]
        public ClaritySOAP.TaskService.ClarityServiceHeader ClarityServiceHeader;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/TaskService", Order=0)]
        public string projectId;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/TaskService", Order=1)]
        public string recipients;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/TaskService", Order=2)]
        public string subject;
        /// <summary>
        /// The priority flag sits at Order 3, between subject and content, and goes out as false
        /// when not set.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/TaskService", Order=3)]
        public bool highPriority;
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.Clarity.com/TaskService", Order=4)]
        public string content;
    }

    /// <summary>
    /// Like UploadFileResponse, an empty wrapper whose arrival is the only result.
    /// </summary>
    [System.ServiceModel.MessageContractAttribute(WrapperName="SendEmailResponse", WrapperNamespace="http://www.Clarity.com/TaskService", IsWrapped=true)]
    public class SendEmailResponse {
    }

}
