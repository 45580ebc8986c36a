using System;
using Telsavia.PluginAPI;

namespace Telsavia.RevitTaskPlugins
{
    /// <summary>Picks the driver class for the printer that a PDF task prints to.</summary>
    static class PDFDriverFactory
    {
        internal const double MINIMUM_WAIT_TIME_DEFAULT = 3;
        internal const string CUSTPDF_WRITER = "CUSTPDF Writer";

        /// <summary>Adobe PDF by its name, else the CUSTPDF Writer; it runs as the task's Windows user, if any.</summary>
        internal static IPDFDriver GetDriver(string printerName, TaskProxy t)
        {
            BasePDF driver;
            if (!string.IsNullOrEmpty(printerName) && printerName.IndexOf("adobe", StringComparison.OrdinalIgnoreCase) >= 0)
                driver = new AdobePDF(t.TaskLogger);
            else
                driver = new CustPDFWriter(t.TaskLogger);
            driver.WindowsUserSid = t.ClarityWindowsUserSid;
            return (IPDFDriver)driver;
        }
    }
}
