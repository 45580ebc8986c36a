/*
 * Lists the three download modes a caller can choose between.
 */
namespace Clarity.SkyScraperApiProxy
{
    public enum DownloadType
    {
        NormalDownload,
        AsyncDownload,
        CopyToDownload
    }
}
