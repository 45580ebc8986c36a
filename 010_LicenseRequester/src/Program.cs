/*
 * Entry point that reads the feature list and version from the executable's config and checks
 * against a license file beside the executable. An authorization argument plus a second argument
 * starting with /S runs the silent console path. Otherwise, if extra modules are configured, a
 * multi-license form takes over. If not, the code authorizes when given an authorization code,
 * checks out the feature or features, and reports the result in a dialog. Any exception is shown
 * in a dialog with a warning sound.
 */
using System;
using System.IO;
using System.Media;
using System.Reflection;
using System.Windows.Forms;

namespace LicenseRequester
{
	static class Program
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);

			try
			{
				string path = Path.GetDirectoryName(Application.ExecutablePath);
				string cfgFile = Path.Combine(path, "LicenseRequester.exe.config");
				DllConfig.setFile("LicenseRequester.exe.config");

				string app = DllConfig.getValue("Feature");
				string ver = DllConfig.getValue("Version");
				string lic = Path.Combine(path, "VelbeDor.lic");
				bool hasArgs = false;
				bool isSilent = false;
				VelbeDor.License.LicenseHandlerUI handler = new VelbeDor.License.LicenseHandlerUI();
				string auth = null;
				// args[0] is the authorization code, and silent mode needs args[1] to begin with
				// /S in any letter case.
				if (args.Length != 0)
				{
					auth = args[0];
					hasArgs = true;
					if (args.Length > 1)
					{
						if (args[1].ToUpper().StartsWith("/S"))
						{
							isSilent = true;
						}
					}
				}
				
				// Feature may be a comma-separated list. For example, "A,B" yields two entries and
				// takes the multi-feature path below.
				string[] apps = app.Split(',');

				if (isSilent && hasArgs)
				{
					handleSilent(apps, ver, auth);
					return;
				}

				// ExtraModule elements become requested licenses. The main feature is inserted
				// first, and the form then replaces the rest of the flow.
				var extraApps = DllConfig.GetConfigObjects<VelbeDor.LicensingRLM.RequestedLicense>("ExtraModule", false);
				if (extraApps != null && extraApps.Count > 0)
				{
					var aapp = new VelbeDor.LicensingRLM.RequestedLicense
					{
						DisplayName = app,
						LicenseFeature = app,
						Version = ver
					};
					extraApps.Insert(0, aapp);
					var frm = new VelbeDor.LicensingRLM.UI.MultipleLicenseCheckForm(extraApps, handler, lic);
					frm.ShowDialog();
					return;
				}

				bool ret = false;
				string retAppList = app;
				VelbeDor.Licensing.LicenseHandle hdl = null;
				if (apps.Length == 1)
				{
					if (hasArgs)
						handler.Authorize(auth, app, ver, lic);
					ret = handler.Checkout(app, ver, lic, out hdl);
				}
				else
				{
					if (hasArgs)
						handler.Authorize(auth, apps, ver, lic);
					ret = handler.Checkout(apps, ver, lic, out hdl);
					// With several features, the reported name is the one the handler last checked
					// out successfully, not the whole list.
					retAppList = handler.LastSuccessfulFeature;
				}
				if (ret)
				{
					string expires = null;
					// Without a handle the text stays null. With one, it holds an authcode line
					// when options are set, followed by the expiration date when one is present.
					if (hdl != null)
					{
						expires ="";
                        if(hdl.Options != null)
						{
							expires = "Authcode: " + hdl.Options +Environment.NewLine;
						}
						if (!string.IsNullOrEmpty(hdl.ExpirationDate))
						{
							expires +=  "Expires: " + hdl.ExpirationDate;
						}
					}
					showMessage(" Verified that you have access to a license for: " + Environment.NewLine +
						"  Feature: " + retAppList + Environment.NewLine +
						"  Version: " + ver +Environment.NewLine +
						expires);
				}
			}
			catch (Exception exp)
			{
				SystemSounds.Exclamation.Play();
                showMessage("The License Requester encountered an unexpected error: " + Environment.NewLine +
					"Type: " + exp.GetType().Name + Environment.NewLine +
					"Message: " + exp.Message + Environment.NewLine + Environment.NewLine +
					"VelbeDor Technologies National Support Center:" + Environment.NewLine +
					"  + E-mail: support@helpdesk.example" + Environment.NewLine +
					"  + Phone: +1 555 010 0100" + Environment.NewLine +
					"           +1 555 010 0199");
			}
		}

		private static void showMessage(string msg)
		{
			Form1 frm = new Form1(msg);
			frm.ShowDialog();
		}

		private static void handleSilent(string[] apps, string ver, string auth)
		{
			ConsoleOutputViewer viewer = new ConsoleOutputViewer();
			VelbeDor.LicenseManager.SetView(viewer);
			string lic = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
				"VelbeDor.lic");
			// Each feature is tried with dialogs suppressed, stopping at the first one already
			// licensed. The authorization code is applied only when none is licensed, after
			// dialogs are re-enabled.
			foreach (string app in apps)
			{
				VelbeDor.LicenseManager.SetDialogsSuppressed(true);
				if (VelbeDor.LicenseManager.Checkout(app, ver, lic))
				{
					viewer.ShowMessage("Already have a license for: " + app + " v" + ver);
					return;
				}
			}
			VelbeDor.LicenseManager.SetDialogsSuppressed(false);
			bool ret = VelbeDor.LicenseManager.AuthorizeStandalone(auth, lic);
			viewer.ShowMessage("Success: " + ret.ToString());
		}
	}
}
