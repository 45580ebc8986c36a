using Clarity.Tasks.Helpers;
using log4net;
using System;
using System.Net.Http;
using System.Reflection;

namespace Clarity.DistributedTasks
{
    /// <summary>
    /// This is the client class to call the APIs to upload journal file
    /// </summary>
    public class JournalUploadService
    {
        /// <summary>
        /// The journal path is added straight onto this value, so it must end with a slash.
        /// </summary>
        private string _baseUrl;
        private static readonly ILog log = LogManager.GetLogger
          (MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Constructor for this class
        /// </summary>
        /// <param name="baseUrl">[server used to connect]/REST/Journals</param>
        public JournalUploadService(string baseUrl)
        {
            this._baseUrl = baseUrl;
        }

        /// <summary>
        /// It calls the API to upload the journal file to host
        /// </summary>
        /// <param name="fileName">the full path to the local Journal File</param>
        /// <param name="content">The raw content of the local file upload</param>
        public void UploadJournal(string fileName, byte[] content)
        {
            log.Info("UploadJournal(): Upload Journal API");
            // One token is made per upload and sent in a header along with the file name.
            string token = SecurityHelper.GenerateServiceToken();
            // A new client is made on each upload and is never disposed.
            HttpClient requestClient = new HttpClient();
            using (HttpRequestMessage requestMessage = new HttpRequestMessage(HttpMethod.Post, _baseUrl + "Journal"))
            {
                requestMessage.Headers.Add("FileName", fileName);
                requestMessage.Headers.Add("Token", token);
                requestMessage.Content = new ByteArrayContent(content);
                // This blocks until the host replies; a network failure throws out of this method.
                var response = requestClient.SendAsync(requestMessage).Result;
                // Only status OK counts as success; any other status is logged and the method
                // throws.
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    log.Info("Uploaded Journal to Host successfully");
                }
                else
                {
                    var responseString = response.Content.ReadAsStringAsync().Result;
                    // The message speaks of offices although this is a journal upload, so search
                    // logs by status code.
                    log.Error("Error when trying to get all offices Status Code: " + response.StatusCode.ToString() + Environment.NewLine + responseString);
                    throw new HttpRequestException("Journal upload failed with status code: " + response.StatusCode.ToString());
                }
            }
        }

    }
}
