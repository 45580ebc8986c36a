/*
 * Uploads an in-memory file to the central server's artifact REST endpoints, either as one POST
 * or, when the source reports that it needs chunking, as a series of POSTs that share a
 * server-issued session id. UploadFile and UploadFileAsync wrap the bytes in an UploadSource.
 * CreateSession fetches a session id for the chunked path, and ExecutePostUpload or
 * UploadFileInOneChunk send the data through one shared RestClient. Status 200, 202 or 204 counts
 * as success. Completion and failure are reported through the two events with the session id as
 * sender, and failures also throw.
 */
using System;
using RestSharp;
using System.IO;
using log4net;
using System.Reflection;
using System.Net;
using Clarity.DistributedTasks.TaskService;
using System.Text.Json;
using System.Threading.Tasks;

namespace Clarity.DistributedTasks
{
    class ArtifactUploader
    {
        private string _hostName;
        private bool _useSSL;
        /// <summary>
        /// Built once in the constructor and shared by every request, including the synchronous
        /// session call.
        /// </summary>
        private RestClient _restClient;

        private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);


        /// <summary>
        /// Target for the JSON body returned by REST/Artifact/start; System.Text.Json matches
        /// property names case-sensitively by default, so the response must carry "SessionId"
        /// spelled exactly as here.
        /// </summary>
        private class SessionModel
        {
            public string SessionId { get; set; }
        }

        /// <summary>
        /// Called if file upload completly fails
        /// </summary>
        internal event SessionEventHandler OnFailedUpload;

        /// <summary>
        /// Called if file upload is completed succesfully
        /// </summary>
        internal event SessionClosedHandler OnCompletedUpload;

        /// <summary>
        /// Builds a client for the given base URL, taking ThrowOnAnyError and MaxTimeout from the
        /// arguments.
        /// </summary>
        internal RestClient GetRestClient(string baseUrl, bool throwOnAnyError, int timeout, int maxTimeout)
        {
            var options = new RestClientOptions(baseUrl)
            {
                ThrowOnAnyError = throwOnAnyError,
                MaxTimeout = maxTimeout
            };

            return new RestClient(options);
        }

        public ArtifactUploader(string hostName, bool useSSL)
        {
            _hostName = hostName;
            _useSSL = useSSL;
            _restClient = GetRestClient($@"http{(_useSSL ? ("s") : "")}://{_hostName}/CentralServerWebServices", false, 900000, 900000);
        }

        /// <summary>
        /// Determines if we want to upload without chunks
        /// or with chunks.
        /// </summary>
        public void UploadFile(string serviceToken, UploadDestination uploadDestination, byte[] fileContents, string location)
        {
            // A new GUID is passed as the source name, so repeated uploads of the same bytes get
            // distinct names.
            var fileInfo = UploadSource.CreateFromStream(Guid.NewGuid().ToString(), new MemoryStream(fileContents));

            if (fileInfo.NeedsChunking == true)
            {
                _log.Info($"Uploading file '{location}' with chunking. Size: {FileSizeFormatter.BytesToString(fileInfo.Length)}");

                // The chunked path needs a session id first, and that id is sent with every chunk.
                var sessionId = CreateSession(serviceToken);
                // .Result blocks the caller until all chunks are sent or one fails; a failure
                // surfaces wrapped in an AggregateException.
                var response = ExecutePostUpload("REST/Artifact/resumable", fileInfo, sessionId, serviceToken, uploadDestination, location).Result;
            }

            else
            {
                _log.Info($"Uploading file '{location}' without chunking. Size: {FileSizeFormatter.BytesToString(fileInfo.Length)}");

                // Blocks on the single request; no session is created, so the events receive an
                // empty session id.
                var response = UploadFileInOneChunk("REST/Artifact/", fileInfo, serviceToken, uploadDestination, location).Result;
            }
        }
       
        /// <summary>
        /// Executes upload to the server. This method sends an request to the 
        /// endpoint and breaks the stream into chunks which are sent 
        /// with the ContentRange header attached to the request.
        /// </summary>
        public async Task<RestResponse> ExecutePostUpload(string endpoint, UploadSource fileUploadInfo, 
            string sessionId, string serviceToken, UploadDestination uploadDestination, string location)
        {
            // if its not larger than one chunk just upload it
            if (!fileUploadInfo.NeedsChunking)
            {
                // Reached when ExecutePostUpload is called with a small source; the session id is
                // still passed to the events.
                return await UploadFileInOneChunk("REST/Artifact/", fileUploadInfo, serviceToken, uploadDestination, location, sessionId);
            }

            // while data exists
            bool isRunning = true;
            // byteRange is the size of the next read and shrinks only for the final chunk, while
            // fileUploadInfo.byteRange keeps the full chunk size used to compute offsets.
            var byteRange = fileUploadInfo.byteRange;
            // -1 means the remainder is not yet known, so the first pass reads a full chunk.
            long remainingBytes = -1;
            long startBytes = 0;
            long endBytes = fileUploadInfo.byteRange;

            using (BinaryReader reader = new BinaryReader(fileUploadInfo.InputStream))
            {
                int iter = 0;
                while (isRunning)
                {
                    // if remaining bytes is smaller then the package size, set it down
                    if (remainingBytes < byteRange && remainingBytes > 0)
                    {
                        // Example with chunk size 4 and Length 10: the passes read 4, 4 and then 2
                        // bytes, because remainingBytes is 2 before the third read.
                        byteRange = (int)remainingBytes;
                    }

                    // allocate the bytes
                    byte[] fileData = reader.ReadBytes(byteRange);
                    iter++;

                    var request = new RestRequest(endpoint, Method.Post);
                    request.AddHeader("Token", serviceToken);
                    request.AddHeader("Content-Type", "application/stream");
                    request.AddHeader("Location", location);
                    request.AddHeader("FileUploadDestination", (uploadDestination == UploadDestination.Artifacts) ? "Artifacts" : "Backups");
                    request.AddHeader("SessionId", sessionId);
                    // ContentRange uses an inclusive end, hence endBytes - 1; the example above
                    // sends "bytes 0-3/10", then "bytes 4-7/10", then "bytes 8-9/10".
                    request.AddHeader("ContentRange", $"bytes {startBytes}-{endBytes - 1}/{fileUploadInfo.Length}");
                    request.AddParameter("requestBody", fileData, ParameterType.RequestBody);
                    request.AddParameter("Content-Length", byteRange);

                    // send this chunk
                    var response = await _restClient.ExecuteAsync(request);
                    if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Accepted || response.StatusCode == HttpStatusCode.NoContent)
                    {
                        // Computed as the full chunk size times the chunks sent, so after the last
                        // chunk it can go negative (10 - 4*3 = -2 in the example), which still
                        // ends the loop.
                        remainingBytes = (fileUploadInfo.Length - (fileUploadInfo.byteRange * iter));

                        // set the start bytes for new  
                        startBytes += fileData.Length;

                        // if means the next time we upload less bytes then the packaged range size
                        // just upload the whole lenght
                        if (remainingBytes < fileUploadInfo.byteRange)
                        {
                            // Clamps the next range's end to the file length, e.g. 8 + 4 would
                            // pass 10, so endBytes becomes 10.
                            endBytes = fileUploadInfo.Length;
                        }

                        else
                        {
                            endBytes = endBytes + fileUploadInfo.byteRange;
                        }

                        // keep running while bytes remain
                        isRunning = (remainingBytes > 0);
                        
                        // when we are not running return the response
                        if (isRunning == false)
                        {
                            // Completion fires only after the last chunk succeeds; earlier chunks
                            // raise no event.
                            FireCompletedEvent(sessionId);

                            // Returns a fresh response that carries only the last chunk's status
                            // and content.
                            RestResponse response_ = new RestResponse();
                            response_.StatusCode = response.StatusCode;
                            response_.Content = response.Content;

                            return response_;
                        }
                    }
                    // end request with failed state
                    else
                    {
                        // The message holds the status code, the server body and, when present,
                        // the transport exception text.
                        string errorMessage = "("  + response.StatusCode.ToString() + ") " + response.Content;

                        if (response.ErrorException != null)
                        {
                            errorMessage += ": " + response.ErrorException.ToString();
                        }

                        // The failed event fires before the throw, and no further chunks are sent.
                        FireFailedEvent(sessionId);
                        throw new Exception(errorMessage);
                    }
                }
            }

            throw new Exception($"Error uploading file to the endpoint: {endpoint}");
        }

        private Task<RestResponse> UploadFileInOneChunk(string endpoint, UploadSource fileUploadInfo, string serviceToken, UploadDestination uploadDestination, string location)
        {
            return UploadFileInOneChunk(endpoint, fileUploadInfo, serviceToken, uploadDestination, location, "");
        }

        /// <summary>
        /// Sends the whole source in a single POST; sessionId is not sent as a header and is used
        /// only as the sender for the events.
        /// </summary>
        private async Task<RestResponse> UploadFileInOneChunk(string endpoint, UploadSource fileUploadInfo, string serviceToken, UploadDestination uploadDestination, string location, string sessionId)
        {
            var request = new RestRequest(endpoint, Method.Post);
            request.AddHeader("Token", serviceToken);
            request.AddHeader("Content-Type", "application/stream");
            request.AddHeader("Location", location);
            request.AddHeader("FileUploadDestination", (uploadDestination == UploadDestination.Artifacts) ? "Artifacts" : "Backups");

            using (BinaryReader reader = new BinaryReader(fileUploadInfo.InputStream))
            {
                // Reads the full Length in one call; the cast to int assumes Length fits in an
                // int.
                byte[] fileData = reader.ReadBytes((int)fileUploadInfo.Length);
                request.AddParameter("requestBody", fileData, ParameterType.RequestBody);
                request.AddParameter("Content-Length", fileUploadInfo.Length);

                var response = await _restClient.ExecuteAsync(request);
                
                if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Accepted || response.StatusCode == HttpStatusCode.NoContent)
                {
                    // A single-request upload made without a session fires the events with an
                    // empty session id.
                    FireCompletedEvent(sessionId);

                    RestResponse response_ = new RestResponse();
                    response_.StatusCode = response.StatusCode;
                    response_.Content = response.Content;
                    return response_;
                }
                else
                {
                    string errorMessage = "("  + response.StatusCode.ToString() + ") " + response.Content;
                    FireFailedEvent(sessionId);

                    if (response.ErrorException != null)
                    {
                        errorMessage += ": " + response.ErrorException.ToString();
                    }

                    throw new Exception(errorMessage);
                }
            }
        }

        /// <summary>
        /// Invokes the handlers with the session id as sender; with no subscribers nothing happens.
        /// </summary>
        private void FireCompletedEvent(string sessionId)
        {
            if (OnCompletedUpload != null)
            {
                OnCompletedUpload(sessionId, new EventArgs());
            }
        }

        private void FireFailedEvent(string sessionId)
        {
            if (OnFailedUpload != null)
            {
                OnFailedUpload(sessionId, new EventArgs());
            }
        }


        /// <summary>
        /// Starts the upload without waiting for it and returns the session id at once, so the
        /// caller learns the outcome only from OnCompletedUpload or OnFailedUpload. A session is
        /// created even for small sources, which ExecutePostUpload then sends to REST/Artifact/ in
        /// one request.
        /// </summary>
        public string UploadFileAsync(string serviceToken, UploadDestination uploadDestination, byte[] fileContents, string location)
        {
            var fileInfo = UploadSource.CreateFromStream(Guid.NewGuid().ToString(), new MemoryStream(fileContents));

            var sessionId = CreateSession(serviceToken);
            ExecutePostUpload("REST/Artifact/resumable", fileInfo, sessionId, serviceToken, uploadDestination, location);
            return sessionId;
        }
       
        /// <summary>
        /// Synchronous POST to REST/Artifact/start with the service token; a 200 or 202 response is
        /// parsed for SessionId, and any other status yields null.
        /// </summary>
        private string CreateSession(string serviceToken)
        {
            var request = new RestRequest("REST/Artifact/start", Method.Post);
            request.AddHeader("Token", serviceToken);

            var response = _restClient.Execute(request);

            if (response.StatusCode == HttpStatusCode.OK || response.StatusCode == HttpStatusCode.Accepted)
            {
                var model = JsonSerializer.Deserialize<SessionModel>(response.Content);
                return model.SessionId;
            }

            return null;
        }
    }
}
