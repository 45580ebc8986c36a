// Stand-in for the licence library VelbeDor.Licensing (not available here): the view that the
// library reports to, and the handle of a checked-out licence (never handed out: every checkout is refused).
namespace VelbeDor.Licensing
{
	public interface IView
	{
		void ShowMessage(string msg);
		void ShowError(string msg);
		bool AskYesNo(string msg);
	}

	public class LicenseHandle
	{
		public string Options { get; internal set; }
		public string ExpirationDate { get; internal set; }
	}
}
