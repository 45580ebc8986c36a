using System;
using System.Windows.Forms;

namespace ClarityClient.UI
{
    /// <summary>
    /// Single sign-on: shows the Clarity server's sign-in page
    /// (/CentralAdministrator/SSO/Login?requestId=...) in a browser; when the identity provider
    /// sends the browser on to /CentralAdministrator/SSO/Complete the sign-in is Completed, and the
    /// caller fetches the user's token for that request id (Controller.ClaritySSOSignIn).
    /// </summary>
    public class SSOBrowserForm : Form
    {
        public enum StatusEnum
        {
            Pending,
            Completed,
            Cancelled,
            Failed
        }

        internal readonly WebBrowser browser = new WebBrowser { Dock = DockStyle.Fill, ScriptErrorsSuppressed = true };

        public StatusEnum Status { get; private set; } = StatusEnum.Pending;
        internal Uri StartUri { get; }

        internal SSOBrowserForm(Controller controller, string server, string serverPublicName, bool secure)
        {
            string requestId = controller.BeginSSO();
            string host = string.IsNullOrEmpty(serverPublicName) ? server : serverPublicName;
            StartUri = new Uri("http" + (secure ? "s" : "") + "://" + host + "/CentralAdministrator/SSO/Login?requestId="
                + Uri.EscapeDataString(requestId) + "&machineName=" + Uri.EscapeDataString(Environment.MachineName));
            Text = "Clarity Sign In - " + host;
            ClientSize = new System.Drawing.Size(800, 600);
            Controls.Add(browser);
            browser.Navigated += (s, e) => OnNavigated(e.Url);
            Shown += (s, e) => browser.Navigate(StartUri);
            FormClosing += (s, e) => { if (Status == StatusEnum.Pending) Status = StatusEnum.Cancelled; };
        }

        /// <summary>Completes the form when the browser reaches the completion page; an error page fails it.</summary>
        internal void OnNavigated(Uri url)
        {
            if (url == null) return;
            string path = url.AbsolutePath;
            if (path.IndexOf("/SSO/Complete", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                Status = StatusEnum.Completed;
                DialogResult = DialogResult.OK;
            }
            else if (path.IndexOf("/SSO/Error", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                Status = StatusEnum.Failed;
                DialogResult = DialogResult.Abort;
            }
        }
    }
}
