using System;
using System.IO;
using System.Reflection;
using System.IO.Compression;
using System.Threading.Tasks;

namespace ClarityClient.Controllers
{
    static class CERController
    {
        /// <summary>
        /// Send diagnostic information, with an optional zipped file, to support
        /// </summary>
        /// <param name="senderEmail">Who we pretend to be, as a sender</param>
        /// <param name="sendTo">Who to actually send the email to</param>
        /// <param name="description">The description of the email/problem</param>
        /// <param name="keywords">Other Keywords</param>
        /// <param name="values">Other values</param>
        /// <param name="diagnosticInfo">Potentially long diag infofrom the logs</param>
        /// <param name="fileToSend">attach an extra file</param>
        static internal async System.Threading.Tasks.Task SendDiagnostics(string senderEmail, string sendTo, string existingCase, string description,
            string[] keywords, string[] values, string diagnosticInfo, string fileToSend)
        {
            // Logs the start before any work, so a failure below is paired with this line in the
            // log.
            ExternalApp.Log("Sending Diagnostic Info to Contoso...");
            try
            {
                CERApiServiceClient client = new CERApiServiceClient();

                CERService.ArrayOfString keywordArray = new CERService.ArrayOfString();
                CERService.ArrayOfString valueArray = new CERService.ArrayOfString();
                keywordArray.AddRange(keywords);
                valueArray.AddRange(values);

                byte[] file = null;
                string filename = null;
                // A missing path or file is skipped silently and diagnostics are sent without an
                // attachment.
                if (!string.IsNullOrEmpty(fileToSend) && File.Exists(fileToSend))
                {
                    using (var zipStream = new MemoryStream())
                    {
                        using (ZipArchive archive = new ZipArchive(zipStream, ZipArchiveMode.Create))
                        {
                            // Copies to the temp folder under the same file name, so the file can
                            // be zipped even if the original is locked for direct reading.
                            // File.Copy replaces any temp file of that name left by an earlier attempt.
                            var tempPath = Path.Combine(Path.GetTempPath(), Path.GetFileName(fileToSend) ?? "");
                            File.Copy(fileToSend, tempPath, true);
                            archive.CreateEntryFromFile(tempPath, Path.GetFileName(tempPath));
                            File.Delete(tempPath);
                        }
                        // Read only after the archive is disposed, because the zip directory is
                        // written when it closes.
                        file = zipStream.ToArray();
                        // The receiving client sends only the file-name part of this path.
                        filename = fileToSend + ".zip";
                    }
                }

                await client.SendDiagnostics("ClarityClient",
                    Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                    senderEmail, sendTo, existingCase, description,
                    keywordArray, valueArray, diagnosticInfo,
                    file, filename);
            }
            catch (Exception e)
            {
                ExternalApp.Log("Exception while collecting/sending diagnostic data: " + e.GetType().Name + ": " + e.Message);
                // Rethrows after logging so that callers see the failure.
                throw;
            }
        }
    }
}
