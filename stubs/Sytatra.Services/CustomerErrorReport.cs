// Stand-in for the vendor's error-report library (Sytatra.Services): holds an error report and
// posts it as plain text to the address in the setting "Sytatra.CER.Url" (appSettings of the host's
// config) or the environment variable SYTATRA_CER_URL. Without an address nothing is sent.
using System;
using System.Configuration;
using System.Net;
using System.Reflection;
using System.Text;

namespace Sytatra.Services
{
    public class CustomerErrorReport
    {
        public static string ApplicationName { get; set; }
        public static string ApplicationVersion { get; set; }
        public static string DefaultCADInfo { get; set; }

        public Exception Exception { get; }
        public Assembly Assembly { get; }
        public string AdditionalInfo { get; set; }
        public string CADInfo { get; set; }

        public CustomerErrorReport(Exception ex, Assembly asm)
        {
            Exception = ex;
            Assembly = asm;
            CADInfo = DefaultCADInfo;
        }

        public static string ReportAddress
        {
            get
            {
                string url = null;
                try { url = ConfigurationManager.AppSettings["Sytatra.CER.Url"]; } catch { }
                return string.IsNullOrEmpty(url) ? Environment.GetEnvironmentVariable("SYTATRA_CER_URL") : url;
            }
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.AppendLine("Application: " + ApplicationName + " " + ApplicationVersion);
            sb.AppendLine("Assembly: " + Assembly?.GetName().FullName);
            sb.AppendLine("CAD: " + CADInfo);
            sb.AppendLine("Info: " + AdditionalInfo);
            sb.AppendLine("Exception: " + Exception);
            return sb.ToString();
        }

        /// <summary>Sends the report; false when no address is set or the post fails.</summary>
        public bool Submit()
        {
            string url = ReportAddress;
            if (string.IsNullOrEmpty(url)) { return false; }
            try
            {
                using (var client = new WebClient())
                {
                    client.Headers[HttpRequestHeader.ContentType] = "text/plain; charset=utf-8";
                    client.UploadString(url, ToString());
                }
                return true;
            }
            catch (WebException)
            {
                return false;
            }
        }
    }

    public static class ErrorHelper
    {
        public static void ShowCER(CustomerErrorReport report)
        {
            using (var form = new WinForms.CustomerErrorReportForm(report))
            {
                form.ShowDialog();
            }
        }
    }
}
