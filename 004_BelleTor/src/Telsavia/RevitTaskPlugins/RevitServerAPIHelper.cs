using System.Linq;
using System.Text.RegularExpressions;

namespace Telsavia.RevitTaskPlugins
{
    internal class RevitServerAPIHelper
    {
        //Note: this regex does NOT capture the rsnPath. Just the directory on the host and the name of the host. 
        //NOTE: IF the caller does not have a fully qualified url then this method will fail, return false and return "".
        public static bool GetUrlPieces(string rsnPath, out string host, out string folder)
        {
            // Out values are set to empty first so callers get "" for both when the path does not
            // match.
            host = "";
            folder = "";

            const RegexOptions opts = RegexOptions.IgnoreCase;

            //What about the the corner case where the RSN:// is in the url still uppercase or lower (rsn://)
            var regUrl = new Regex(@"RSN://([^/]+)/(.*)", opts); //this captures the host name and the folder from a full path

            //1) validate that this is a fully qualified url with all the problems us Revit Devs can create what do we do:
            //We need to be able to do URL CHECKING:
            if (!regUrl.IsMatch(rsnPath))
                return false; //so we successfully return false and don't leave host and folder out to dry with out of range errors

            host = regUrl.Match(rsnPath).Groups[1].Value;
            folder = regUrl.Match(rsnPath).Groups[2].Value;
            return true;
        }
    }
}
