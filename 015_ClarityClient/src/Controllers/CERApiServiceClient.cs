/*
 * Packs one diagnostic report into a DiagnosticJson object and posts it through the diagnostics
 * API client from ServiceFactory. A failed call raises ApplicationException. The delivery string
 * is split into separate recipients, and any uploaded bytes are sent as Base64 text.
 */
using System.IO;
using System.Threading.Tasks;
using ClarityAPI;
using ClarityAPI.Diagnostics;
using System.Collections.Generic;

namespace ClarityClient.Controllers
{
    internal class CERApiServiceClient
    {
        internal async Task SendDiagnostics(string AppName, string AppVersion, string senderEmail, string deliverTo, string existingCase,
            string description, CERService.ArrayOfString keywordArray, CERService.ArrayOfString valueArray, string diagnosticInfo, byte[] uploadedFile, string filename)
        {
            var client = ServiceFactory.CreateClarityDiagnosticsAPI();

            // Semicolons, commas and spaces all count as separators, and empty pieces are dropped.
            // For example, "a;b, c" yields three entries.
            var deliveryArray = deliverTo.Split(new string[] { ";", ",", " " }, System.StringSplitOptions.RemoveEmptyEntries);

            DiagnosticJson d = new DiagnosticJson()
            {
                ApplicationName = AppName,
                ApplicationVersion = AppVersion,
                SenderEmail = senderEmail,
                DeliverTo = new List<string>(deliveryArray),
                ExistingCase = existingCase,
                ProblemDescription = description,
                OtherKeywords = new List<string>(keywordArray),
                OtherValues = new List<string>(valueArray),
                DiagnosticInfo = diagnosticInfo,
                UploadedFilename = Path.GetFileName(filename),
                UploadedFile = uploadedFile == null? null : System.Convert.ToBase64String(uploadedFile, 0, uploadedFile.Length),
                FirstName = "",
                LastName = ""
            };

            var response = await client.SendDiagnostics("n", d);

            // The call counts as failed if there is no response, if IsSuccessful is false, or if
            // the HTTP status is not a success code.
            if (response == null || !response.IsSuccessful || !response.IsSuccessStatusCode)
            {
                throw new System.ApplicationException($"Error sending diagnostics. HttpStatus: {response.StatusCode} : {response.ReasonPhrase}");
            }
        }
    }
}
