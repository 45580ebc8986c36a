using System.Collections.Generic;
using System.Threading.Tasks;
using Refit;

namespace ClarityAPI
{
    /// <summary>The Clarity server's REST routes that need a signed-in user (bearer token).</summary>
    public interface IClarityAPI
    {
        [Get("/REST/Project")]
        Task<List<ClarityProject>> GetProjects();
    }

    /// <summary>The Clarity server's REST routes that answer without a sign-in.</summary>
    public interface IClarityBasicAPI
    {
        [Get("/REST/Manifest")]
        Task<ManifestModel> GetManifest();

        [Get("/REST/LaunchableTask/{taskId}/targets")]
        Task<List<LaunchableTaskTargetModel>> GetTaskTargets(int taskId);
    }
}
