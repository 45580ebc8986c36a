/*
 * Posts a journal file's bytes to the host's "Journal" endpoint. A fresh service token is sent in
 * a header, and the call blocks until the response arrives. On success it only logs. On failure it
 * logs the status and response body and then throws HttpRequestException.
 */
using Clarity.Tasks.Helpers;
using log4net;
using RestSharp;
using System;
using System.Net;
using System.Net.Http;
using System.Reflection;

namespace Clarity.DistributedTasks
{
   internal class JournalUploader
   {
      private static readonly ILog log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
      private string _baseUrl;

      public JournalUploader(string baseUrl)
      {
         // The endpoint URL is _baseUrl followed directly by "Journal", so _baseUrl needs its
         // trailing slash.
         _baseUrl = baseUrl;
      }

      public void UploadJournal(string fileName, byte[] content)
      {
         log.Info("UploadJournal(): Upload Journal API");
         var token = ServiceTokenHelper.GenerateServiceToken();
         HttpClient httpClient = new HttpClient();
         using (var httpRequest = new HttpRequestMessage(HttpMethod.Post, _baseUrl + "Journal"))
         {
            // The file name and token travel as custom request headers, while the body carries
            // only the raw bytes.
            httpRequest.Headers.Add("FileName", fileName);
            httpRequest.Headers.Add("Token", token);
            httpRequest.Content = new ByteArrayContent(content);
            // This blocks on the send. Only 200 counts as success. Other statuses are logged and
            // thrown.
            var httpResponse = httpClient.SendAsync(httpRequest).Result;
            if (httpResponse.StatusCode == HttpStatusCode.OK)
            {
               log.Info("Uploaded Journal to Host successfully");
               return;
            }
            // The response body is read here only so it can be logged before the exception is
            // thrown.
            var responseContent = httpResponse.Content.ReadAsStringAsync().Result;
            log.Error("Error when trying to get all offices Status Code: " + httpResponse.StatusCode + System.Environment.NewLine + responseContent);
            throw new HttpRequestException("Journal upload failed with status code: " + httpResponse.StatusCode);
         }
      }
   }
}
