namespace Clarity.FileAccessor
{
	public static class ProjectWiseSettingsConsts
	{
		/// <summary>
		/// If this is specified then the path to the Local Directory e.g. c:\pw_working will be replaced by the one, unless it is empty!
		/// </summary>
		public const string OverridePath = "Override ProjectWise Local Path";
		/// <summary>
		/// These strings are keys in the settings dictionary passed to Initialize.
		/// </summary>
		public const string CheckOutForExistingFiles = "CheckOutForExistingFiles";
		public const string ReloginIntervalInMinutes = "ReloginIntervalInMinutes";
		public const string UseIMSLogin = "UseIMSLogin";

		//for simplified config and force of single key
		public const string Server = "Server";
		public const string Database = "Database";
		public const string UserName = "Username";
		public const string Password = "Password";
		public const string DEFAULT_KEY = "DEFAULT_CLARITY_PROJECTWISELOGIN";

		/// <summary>
		/// Default number of minutes between re-logins when ReloginIntervalInMinutes is not given.
		/// </summary>
		public const double ReloginInterval = 5;

		public	static string FormatDSName(string server, string ds)
		{
			// For example, server "srv1" and ds "Main" give "srv1:Main"; a null part becomes
			// empty.
			return server + ":" + ds;
		}
	}
}
