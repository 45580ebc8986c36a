// Stand-in for the library's licence store, which is not part of this source tree. There is no
// key and no setting: it reports every feature and level as not licensed, so the library takes
// its unlicensed (trial) paths everywhere it asks.
namespace bn
{
    internal static class LicenseInfo
    {
        internal static bool IsLicensed(int level)
        {
            return false;
        }

        internal static bool HasFeature(int feature)
        {
            return false;
        }
    }
}
