/*
 * Sets the color flag on a freshly fetched PrinterSettings for a Revit color depth and reports the
 * outcome as a bool instead of throwing.
 */
using Autodesk.Revit.DB;
using System;

namespace Telsavia.RevitTaskPlugins.Print_Helpers
{
    static class SystemPrintUtils
    {
        internal static bool CheckPrinterSupportsColorType(string printerName, ColorDepthType colorType, Action<string> log)
        {
            try
            {
				System.Drawing.Printing.PrinterSettings pSettings = null;
				// BlackLine and GrayScale turn color off; Color turns it on only when the printer
				// reports color support, otherwise it just logs; other depths do nothing.
				switch (colorType)
				{
					case ColorDepthType.BlackLine:
					case ColorDepthType.GrayScale:
						{
							log("Attempting to force the printer settings to black and white");
							pSettings = PrinterSettingsUtils.getPrinterSettings(printerName);
							pSettings.DefaultPageSettings.Color = false;
							log("Completed Setting Printer Default PAge Settings...");
							break;
						}
					case ColorDepthType.Color:
						{
							log("Attempting to force the printer settings to color...");
							pSettings = PrinterSettingsUtils.getPrinterSettings(printerName);
							if (pSettings.SupportsColor)
							{
								pSettings.DefaultPageSettings.Color = true;
								log("Completed Setting Printer Default Page Settings...");
							} else { log("Sorry... Printer Settings appear to say that " + pSettings.PrinterName + " does not support Color?"); }
							break;

						}
					default:
						{
							//nothing is done for other color settings
							break;
						}
				}
			} catch (Exception e)
			{
				log("Exception occurred while attempting to set printer settings: color setting=" + colorType.ToString() + " Exception: " + e.GetType().Name + ": " + e.Message);
				// Any failure, including a printer not found by getPrinterSettings, is logged and
				// returns false; a printer lacking color support still returns true.
				return false;
			}
			return true;
		}
	}
}
