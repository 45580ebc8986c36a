/*
 * Declares the space-planning routes of one project as Refit methods. Each one takes the project's
 * id as its first route value. The client comes from ServiceFactory.CreateClaritySpaceAPI, so
 * every call carries the bearer token of the provider it was built with. Actuals, FFE actuals, CAD
 * models, levels and room requirements can be read, added and updated; actuals and FFE actuals can
 * also be deleted. Departments, functional areas and room types can be read and added, and the
 * remaining routes only read.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Refit;

namespace ClarityAPI.Space
{
    /// <summary>
    /// The Clarity server's space-planning REST routes of one project (bearer token), rooted at
    /// /CentralServerWebServices/REST/SpacePlanning/{projectId}. Failures come back in the ApiResponse.
    /// </summary>
    public interface IClaritySpaceAPI
    {
        [Get("/REST/SpacePlanning/{projectId}/Actuals")]
        Task<ApiResponse<List<ActualRoom>>> GetAllActuals(string projectId);

        [Post("/REST/SpacePlanning/{projectId}/Actuals")]
        Task<ApiResponse<ActualRoom>> AddActual(string projectId, [Body] ActualRoom actual);

        /// <summary>
        /// The update is a PUT to the collection route, not to a per-item route, so the only id the
        /// request carries is inside the body, such as ExternalId.
        /// </summary>
        [Put("/REST/SpacePlanning/{projectId}/Actuals")]
        Task<ApiResponse<ActualRoom>> UpdateActual(string projectId, [Body] ActualRoom actual);

        /// <summary>
        /// externalId fills a path segment, and Refit URL-escapes the value so that it stays one
        /// segment.
        /// </summary>
        [Delete("/REST/SpacePlanning/{projectId}/Actuals/{externalId}")]
        Task<ApiResponse<string>> DeleteActual(string projectId, string externalId);

        [Get("/REST/SpacePlanning/{projectId}/ActualsFFE")]
        Task<ApiResponse<List<FFEActual>>> GetAllActualsFFE(string projectId);

        [Post("/REST/SpacePlanning/{projectId}/ActualsFFE")]
        Task<ApiResponse<FFEActual>> AddActualFFE(string projectId, [Body] FFEActual actual);

        [Put("/REST/SpacePlanning/{projectId}/ActualsFFE")]
        Task<ApiResponse<FFEActual>> UpdateActualFFE(string projectId, [Body] FFEActual actual);

        [Delete("/REST/SpacePlanning/{projectId}/ActualsFFE/{externalId}")]
        Task<ApiResponse<string>> DeleteActualFFE(string projectId, string externalId);

        [Get("/REST/SpacePlanning/{projectId}/CADModels")]
        Task<ApiResponse<List<CADModel>>> GetAllCADModels(string projectId);

        [Post("/REST/SpacePlanning/{projectId}/CADModels")]
        Task<ApiResponse<CADModel>> AddCADModel(string projectId, [Body] CADModel model);

        [Put("/REST/SpacePlanning/{projectId}/CADModels")]
        Task<ApiResponse<CADModel>> UpdateCADModel(string projectId, [Body] CADModel model);

        [Get("/REST/SpacePlanning/{projectId}/Departments")]
        Task<ApiResponse<List<Department>>> GetAllDepartments(string projectId);

        /// <summary>
        /// Request and reply use different types: the body is a DepartmentRequest, while the reply
        /// is read as a Department.
        /// </summary>
        [Post("/REST/SpacePlanning/{projectId}/Departments")]
        Task<ApiResponse<Department>> AddDepartment(string projectId, [Body] DepartmentRequest department);

        [Get("/REST/SpacePlanning/{projectId}/FunctionalAreas")]
        Task<ApiResponse<List<FunctionalArea>>> GetAllFunctionalAreas(string projectId);

        [Post("/REST/SpacePlanning/{projectId}/FunctionalAreas")]
        Task<ApiResponse<FunctionalArea>> AddFunctionalArea(string projectId, [Body] FunctionalArea functionalArea);

        [Get("/REST/SpacePlanning/{projectId}/Levels")]
        Task<ApiResponse<List<Level>>> GetLevels(string projectId);

        [Post("/REST/SpacePlanning/{projectId}/Levels")]
        Task<ApiResponse<Level>> AddLevel(string projectId, [Body] Level level);

        [Put("/REST/SpacePlanning/{projectId}/Levels")]
        Task<ApiResponse<Level>> UpdateLevel(string projectId, [Body] Level level);

        /// <summary>
        /// includeInactive goes out as a query string value; the path is the same either way.
        /// </summary>
        [Get("/REST/SpacePlanning/{projectId}/RoomRequirements")]
        Task<ApiResponse<List<RoomRequirement>>> GetRoomRequirements(string projectId, [Query] bool includeInactive);

        /// <summary>
        /// Adding sends a ProgramRequirement and reads back a RoomRequirement.
        /// </summary>
        [Post("/REST/SpacePlanning/{projectId}/RoomRequirements")]
        Task<ApiResponse<RoomRequirement>> AddRoomRequirement(string projectId, [Body] ProgramRequirement requirement);

        /// <summary>
        /// Updating sends and receives UpdateRoomRequirement, which names the row by ExternalId and
        /// carries UpdatedDate and UpdatedBy.
        /// </summary>
        [Put("/REST/SpacePlanning/{projectId}/RoomRequirements")]
        Task<ApiResponse<UpdateRoomRequirement>> UpdateRoomRequirement(string projectId, [Body] UpdateRoomRequirement requirement);

        [Get("/REST/SpacePlanning/{projectId}/RoomTypes")]
        Task<ApiResponse<List<RoomType>>> GetAllRoomTypes(string projectId);

        [Post("/REST/SpacePlanning/{projectId}/RoomTypes")]
        Task<ApiResponse<RoomType>> AddRoomType(string projectId, [Body] RoomType roomType);

        /// <summary>
        /// Both ids are path segments, so the list is scoped to one room type within the project.
        /// </summary>
        [Get("/REST/SpacePlanning/{projectId}/RoomTypes/{roomTypeId}/FFEItems")]
        Task<ApiResponse<List<FFERoomTypeItem>>> GetRoomFFEItems(string projectId, string roomTypeId);

        [Get("/REST/SpacePlanning/{projectId}/AdjacencyRules")]
        Task<ApiResponse<List<AdjacencyRule>>> GetAllAdjacencyRules(string projectId);

        [Get("/REST/SpacePlanning/{projectId}/Scenarios")]
        Task<ApiResponse<List<Scenario>>> GetAllScenarios(string projectId);

        [Get("/REST/SpacePlanning/{projectId}/CustomParameters")]
        Task<ApiResponse<List<CustomParameter>>> GetCustomParameters(string projectId);

        /// <summary>
        /// Settings come back as a single object, not a list.
        /// </summary>
        [Get("/REST/SpacePlanning/{projectId}/Settings")]
        Task<ApiResponse<ProjectSettings>> GetProjectSettings(string projectId);
    }
}
