// Stand-in for the licence library's multi-licence check (not available here): the requested
// licences and a form that tries each and lists the outcome, which is always "not licensed".
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using VelbeDor.License;
using VelbeDor.Licensing;

namespace VelbeDor.LicensingRLM
{
	public class RequestedLicense
	{
		public string DisplayName { get; set; }
		public string LicenseFeature { get; set; }
		public string Version { get; set; }
	}
}

namespace VelbeDor.LicensingRLM.UI
{
	public class MultipleLicenseCheckForm : Form
	{
		public MultipleLicenseCheckForm(IList<RequestedLicense> licenses, LicenseHandlerUI handler, string licenseFile)
		{
			Text = "License Check";
			ClientSize = new Size(480, 240);
			var list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
			list.Columns.Add("Module", 180);
			list.Columns.Add("Feature", 140);
			list.Columns.Add("Version", 70);
			list.Columns.Add("Status", 80);
			LicenseManager.SetDialogsSuppressed(true);
			foreach (RequestedLicense lic in licenses)
			{
				bool ok = handler.Checkout(lic.LicenseFeature, lic.Version, licenseFile, out LicenseHandle _);
				list.Items.Add(new ListViewItem(new[] { lic.DisplayName, lic.LicenseFeature, lic.Version, ok ? "Licensed" : "Not licensed" }));
			}
			LicenseManager.SetDialogsSuppressed(false);
			var close = new Button { Text = "Close", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
			Controls.Add(list);
			Controls.Add(close);
			AcceptButton = close;
		}
	}
}
