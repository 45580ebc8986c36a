/*
 * Declares a Refit interface: each method's route placeholders are filled from its parameters of
 * the same name, and the token parameter is sent as an Authorization bearer header.
 */
using System.Threading.Tasks;
using Clarity.PathMigration.Models;
using Refit;

namespace Clarity.PathMigration.Interfaces
{
    /// <summary>
    /// The cloud document API routes WebAccess calls; the token goes out as a bearer token.
    /// </summary>
    public interface IAutodeskApi
    {
        /// <summary>
        /// ApiResponse carries the status and the body instead of throwing on an error status, so
        /// callers check the content.
        /// </summary>
        [Get("/project/v1/hubs/{hubId}/projects/{projectId}/topFolders")]
        Task<ApiResponse<TopFolder>> GetTopFolders(string hubId, string projectId, [Authorize("Bearer")] string token);

        [Get("/data/v1/projects/{projectId}/folders/{folderId}")]
        Task<ApiResponse<Folder>> GetFolder(string projectId, string folderId, [Authorize("Bearer")] string token);

        [Get("/data/v1/projects/{projectId}/folders/{folderId}/parent")]
        Task<ApiResponse<Folder>> GetParentFolder(string projectId, string folderId, [Authorize("Bearer")] string token);

        [Get("/project/v1/hubs/{hubId}/projects/{projectId}")]
        Task<ApiResponse<ApiProject>> GetProject(string hubId, string projectId, [Authorize("Bearer")] string token);
    }
}
