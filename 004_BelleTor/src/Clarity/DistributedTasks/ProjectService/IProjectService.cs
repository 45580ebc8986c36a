namespace Clarity.DistributedTasks.ProjectService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.taskservices.example/ProjectServices", ConfigurationName="ProjectService.ProjectServicesSoap")]
    internal interface IProjectService {

        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/ProjectServices/GetAllRemoteProjects", ReplyAction="*")]
        GetAllRemoteProjectsResponse GetAllRemoteProjects(GetAllRemoteProjectsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/ProjectServices/SyncProjects", ReplyAction="*")]
        SyncProjectsResponse SyncProjects(SyncProjectsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/ProjectServices/HasProject", ReplyAction="*")]
        HasProjectResponse HasProject(HasProjectRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/ProjectServices/CreateProject", ReplyAction="*")]
        CreateProjectResponse CreateProject(CreateProjectRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/ProjectServices/UpdateProject", ReplyAction="*")]
        UpdateProjectResponse UpdateProject(UpdateProjectRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/ProjectServices/DeleteProject", ReplyAction="*")]
        DeleteProjectResponse DeleteProject(DeleteProjectRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/ProjectServices/LookupProjectFromModel", ReplyAction="*")]
        LookupProjectFromModelResponse LookupProjectFromModel(LookupProjectFromModelRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.taskservices.example/ProjectServices/GetAllProjectFileFilters", ReplyAction="*")]
        GetAllProjectFileFiltersResponse GetAllProjectFileFilters(GetAllProjectFileFiltersRequest request);
    }
}
