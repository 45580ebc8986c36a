// Stand-in for the licence library's static LicenseManager (not available here). It refuses every
// authorization and checkout, whatever the code, feature, version, file or date, and says so through
// the view it was given, or in its own dialog unless dialogs are suppressed.
using System.Windows.Forms;
using VelbeDor.Licensing;

namespace VelbeDor
{
	public static class LicenseManager
	{
		private static IView _view;
		private static bool _dialogsSuppressed;

		public static void SetView(IView view)
		{
			_view = view;
		}

		public static void SetDialogsSuppressed(bool suppressed)
		{
			_dialogsSuppressed = suppressed;
		}

		public static bool Checkout(string feature, string version, string licenseFile)
		{
			Refuse("No license is available for " + feature + " v" + version + " (" + licenseFile + ").");
			return false;
		}

		public static bool AuthorizeStandalone(string authCode, string licenseFile)
		{
			Refuse("The authorization code " + authCode + " was not accepted; no license was written to " + licenseFile + ".");
			return false;
		}

		internal static void Refuse(string msg)
		{
			if (_view != null)
				_view.ShowError(msg);
			else if (!_dialogsSuppressed)
				MessageBox.Show(msg, "License", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}
}
