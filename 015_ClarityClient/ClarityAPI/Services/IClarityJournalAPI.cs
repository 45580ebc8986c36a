/*
 * Declares the Refit routes that send a journal file to the server. A file goes either in one POST
 * with its name in a header, or as pieces of a session. In that second path
 * StartResumableUploadSession must come first, since its SessionId fills the {sessionId} segment
 * of every chunk PUT.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Refit;

namespace ClarityAPI.Services
{
    /// <summary>Journal uploads to the Clarity server: whole, or in parts of one resumable session.</summary>
    public interface IClarityJournalAPI
    {
        [Post("/REST/Journals/Journal")]
        Task<ApiResponse<string>> UploadJournal([Header("FileName")] string fileName, [Body] HttpContent content);

        [Post("/REST/Journals/Journal/session")]
        Task<ApiResponse<UploadSession>> StartResumableUploadSession();

        /// <summary>
        /// contentRange is sent verbatim as the Content-Range header, for example "bytes
        /// 0-1023/4096" for the first 1024 bytes of a 4096-byte file.
        /// </summary>
        [Put("/REST/Journals/Journal/session/{sessionId}")]
        Task<ApiResponse<string>> UploadFileInChunks([Header("FileName")] string fileName, string sessionId, [Header("Content-Range")] string contentRange, [Body] HttpContent content);
    }

    public class UploadSession
    {
        public string SessionId { get; set; }
    }
}
