using System;
using Telsavia.PluginAPI;

namespace Telsavia.RevitTaskPlugins
{
    /// <summary>Picks the driver class for the printer that a PDF task prints to.</summary>
    static class PDFDriverFactory
    {
        internal const double MINIMUM_WAIT_TIME_DEFAULT = 3;
        internal const string CUSTPDF_WRITER = "CUSTPDF Writer";

        internal static IPDFDriver GetDriver(string printerName, IPluginLogger taskLog)
        {
            if (!string.IsNullOrEmpty(printerName) && printerName.IndexOf("adobe", StringComparison.OrdinalIgnoreCase) >= 0)
                return new AdobePDF(taskLog);
            return new CustPDFWriter(taskLog);
        }
    }
}
