/*
 * Declares a Refit client that posts one diagnostic report as a JSON body together with a single
 * query value n, and the shape of that report. HTTP error statuses come back in the ApiResponse
 * rather than as exceptions, so a caller checks the status of each post.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Refit;

namespace ClarityAPI.Diagnostics
{
    /// <summary>The support service that takes diagnostic reports (address: ServiceFactory.DiagnosticsAddress).</summary>
    public interface IClarityDiagnosticsAPI
    {
        /// <summary>
        /// The route is appended to the base address that CreateClarityDiagnosticsAPI takes from
        /// DiagnosticsAddress, after any path that address already carries.
        /// </summary>
        [Post("/diagnostics")]
        Task<ApiResponse<string>> SendDiagnostics([Query] string n, [Body] DiagnosticJson diagnostic);
    }

    /// <summary>
    /// Every member is an optional property, so a report can go out with any of them left null.
    /// </summary>
    public class DiagnosticJson
    {
        public string ApplicationName { get; set; }
        public string ApplicationVersion { get; set; }
        public string SenderEmail { get; set; }
        public List<string> DeliverTo { get; set; }
        public string ExistingCase { get; set; }
        public string ProblemDescription { get; set; }
        public List<string> OtherKeywords { get; set; }
        public List<string> OtherValues { get; set; }
        public string DiagnosticInfo { get; set; }
        public string UploadedFilename { get; set; }
        public string UploadedFile { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
    }
}
