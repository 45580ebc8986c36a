// Stand-in for the licence library's interactive handler (not available here): every authorization
// and checkout is refused and reported through LicenseManager's view or dialog.
using VelbeDor.Licensing;

namespace VelbeDor.License
{
	public class LicenseHandlerUI
	{
		public string LastSuccessfulFeature { get; private set; }

		public bool Authorize(string authCode, string feature, string version, string licenseFile)
		{
			return LicenseManager.AuthorizeStandalone(authCode, licenseFile);
		}

		public bool Authorize(string authCode, string[] features, string version, string licenseFile)
		{
			return LicenseManager.AuthorizeStandalone(authCode, licenseFile);
		}

		public bool Checkout(string feature, string version, string licenseFile, out LicenseHandle handle)
		{
			return Checkout(new[] { feature }, version, licenseFile, out handle);
		}

		public bool Checkout(string[] features, string version, string licenseFile, out LicenseHandle handle)
		{
			handle = null;
			LastSuccessfulFeature = null;
			return LicenseManager.Checkout(string.Join(", ", features), version, licenseFile);
		}
	}
}
