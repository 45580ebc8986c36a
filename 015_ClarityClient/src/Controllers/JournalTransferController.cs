/*
 * Packages the journal file Revit is currently recording and uploads it to a server. SendJournals
 * names each file after the machine, user, Revit version and journal file name, zips it in memory
 * through ZipJournalFile, and passes the bytes to UploadJournalToHost. UploadJournalToHost chooses
 * between one request and a chunked upload session, depending on the payload size. Both upload
 * paths resolve their endpoint through GetApi, which prefers the metrics server from settings.
 * Failures are written to the add-in log and are not returned to callers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using Autodesk.Revit.UI;
using System.Threading.Tasks;
using System.Net.NetworkInformation;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using Refit;
using Newtonsoft.Json;
using ClarityAPI;
using ClarityAPI.Services;
using ClarityClient.Objects;

namespace ClarityClient.Controllers
{
    public class JournalTransferController
    {
        /// <summary>
        /// Entry point for the upload. Any exception from zipping or uploading is caught and logged
        /// here, so callers always see a completed task.
        /// </summary>
        internal static async Task SendJournals(UIApplication app)
        {
            List<string> journalsToCopy = new List<string>();

            try
            {
                var currentJournal = app.Application.RecordingJournalFilename;

                // figure out the current index
                Regex reg = new Regex(@"journal\.([0-9]+)\.txt", RegexOptions.IgnoreCase);
                int curIndex = -1;
                var match = reg.Match(currentJournal);
                if (match.Success)
                {
                    int.TryParse(match.Groups[1].Value, out curIndex);
                }

                // The list receives only the journal Revit is writing now, so the loop below runs
                // once.
                journalsToCopy.Add(currentJournal);

                ExternalApp.Log("Sending " + journalsToCopy.Count + " journal file(s) to the processing folder.");

                foreach (string curJournal in journalsToCopy)
                {
                    // Example: machine PC1, user jdoe, version 2022 and journal journal.0042.txt
                    // give "PC1_jdoe_2022_journal.0042.txt".
                    string journalFileName = Environment.MachineName + "_" + Environment.UserName + "_" + app.Application.VersionNumber + "_" + Path.GetFileName(curJournal);

                    // An empty array comes back when the path is empty or the file is missing, and
                    // that empty payload is still uploaded.
                    byte[] journalData = ZipJournalFile(curJournal);

                    await UploadJournalToHost(journalFileName, journalData);
                }

                ExternalApp.Log("Done with copying.");

            }
            catch (Exception ex)
            {
                ExternalApp.Log("Exception while sending journal file(s)...", ex);
            }
        }

        /// <summary>
        /// Returns a zip archive holding one entry, or an empty array when there is no file to
        /// read.
        /// </summary>
        private static byte[] ZipJournalFile(string journalPath)
        {
            byte[] jsByte = new byte[0];

            //get the file and zip it
            if (!string.IsNullOrEmpty(journalPath) && File.Exists(journalPath))
            {
                using (var zipMemStream = new MemoryStream())
                {
                    using (var zipArchive = new System.IO.Compression.ZipArchive(zipMemStream, System.IO.Compression.ZipArchiveMode.Create))
                    {
                        // add our 'secret' prefix to the new file name
                        string tempFilePath = Path.Combine(Path.GetDirectoryName(journalPath), "clarityclient-" + Path.GetFileName(journalPath));
                        // File.Copy without overwrite throws if a prefixed copy is already
                        // present. The exception goes up to SendJournals' catch.
                        File.Copy(journalPath, tempFilePath);
                        // The entry is named after the prefixed copy, not after the original
                        // journal.
                        zipArchive.CreateEntryFromFile(tempFilePath, Path.GetFileName(tempFilePath));
                        File.Delete(tempFilePath);
                    }
                    
                    // ToArray runs after the ZipArchive is disposed, because disposing is what
                    // writes the archive's central directory into the stream.
                    jsByte = zipMemStream.ToArray();
                }
            }

            return jsByte;
        }

        private static async Task UploadJournalToHost(string fileName, byte[] data)
        {
            // conditionally upload the file as a single portion or as a resumable upload
            int MAX_FILE_SIZE = 1000000;
            // Example: exactly 1,000,000 bytes goes out in one request, and 1,000,001 bytes uses
            // the chunked session.
            if (data.Length > MAX_FILE_SIZE)
            {
                // use a resumable upload
                await UploadJournalToHostInChunks(fileName, data);
            }
            else
            {
                // use a traditional upload
                await UploadJournalToHostComplete(fileName, data);
            }
        }

        private static async Task UploadJournalToHostComplete(string fileName, byte[] data)
        {
            string host;
            // GetApi also hands back the host name, which is used only in the log message.
            IClarityJournalAPI api = GetApi(out host);

            HttpContent content = new ByteArrayContent(data);

            var response = await api.UploadJournal(fileName, content);
            // A failed status is logged and the method returns normally, so the caller cannot tell
            // that the upload failed.
            if (response.IsSuccessStatusCode == false)
            {
                ExternalApp.Log("Unable to upload journal to host " + host + ".");
                return;
            }
        }

        private static async Task UploadJournalToHostInChunks(string fileName, byte[] data)
        {
            string host;
            IClarityJournalAPI api = GetApi(out host);

            // The session id from this call ties every chunk request below to the same upload.
            var sessionResponse = await api.StartResumableUploadSession();
            if (sessionResponse.IsSuccessStatusCode == false)
            {
                ExternalApp.Log("Unable to start an upload session for journals to host " + host + ".");
                return;
            }
            string sessionId = sessionResponse.Content.SessionId;

            // handle the response and build the request
            const Int32 MAX_CHUNK = 1000000; // 1 MB
            long numBytes = data.Length;
            bool isDone = false;
            long remainingBytes = numBytes;
            int chunkNumber = 0;
            int totalUploaded = 0;
            // Example: 2,500,000 bytes gives 2,500,000 / 1,000,000 = 2 by integer division, plus
            // 1, so 3 chunks.
            int totalNumberOfChunks = (int)Math.Round(((double)(numBytes / MAX_CHUNK))) + 1;
            // endBytes is exclusive. The header sends endBytes - 1, the way HTTP content ranges
            // do.
            long startBytes = 0, endBytes = MAX_CHUNK;
            byte[] bytes = null;

            using (var fs = new MemoryStream(data))
            {
                using (var br = new BinaryReader(fs))
                {

                    // keep looping until we've uploaded all parts or encounter an error
                    while (!isDone)
                    {
                        // calculate the bytes to upload
                        int bytesToUpload = (int)Math.Min(remainingBytes, MAX_CHUNK); // next chunk

                        // upload the part
                        bytes = br.ReadBytes(bytesToUpload);

                        // upload the part
                        HttpContent content = new ByteArrayContent(bytes);
                        // Tracing 2,500,000 bytes gives the ranges "bytes 0-999999/2500000", then
                        // "1000000-1999999" and last "2000000-2499999".
                        var partResponse = await api.UploadFileInChunks(fileName, sessionId, $"bytes {startBytes}-{endBytes - 1}/{fs.Length}", content);
                        if (partResponse.IsSuccessStatusCode == false)
                        {
                            ExternalApp.Log("Unable to upload journals to host " + host + ".");
                            return;
                        }
                        totalUploaded += bytes.Length;

                        // figure out what we need to do next
                        remainingBytes = numBytes - totalUploaded;
                        startBytes += bytes.Length;
                        // When less than a full chunk is left, the next range ends at the payload
                        // length. Otherwise it moves forward by 1 MB.
                        if (remainingBytes < (MAX_CHUNK)) // last chunk
                            endBytes = fs.Length;
                        else
                            endBytes += MAX_CHUNK;

                        // set the position back to where we left off in case the chunk didn't write correctly. 
                        // (tested with a simulated payload failure and this works in that scenario, not that it should ever happen)
                        br.BaseStream.Position = totalUploaded;

                        chunkNumber++;
                        // The loop stops on the chunk count computed before the first request, not
                        // on remainingBytes.
                        isDone = chunkNumber >= totalNumberOfChunks;
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the journal API client. When no metrics server is configured, the host and SSL
        /// flag both come from the current connection info, so the settings' SSL flag is dropped.
        /// </summary>
        private static IClarityJournalAPI GetApi(out string host)
        {
            // get the host
            host = ExternalApp.GetClaritySettings().DefaultServerForMetrics;
            bool isSSL = ExternalApp.GetClaritySettings().DefaultServerForMetricsUseSSL;

            if (string.IsNullOrEmpty(host))
            {
                var connInfo = Controller.GetConnectionInfo();
                host = connInfo.Host;
                isSSL = connInfo.UseSSL;
            }
            
            
            return ServiceFactory.CreateClarityJournalAPI(host, isSSL);
        }
    }
}
