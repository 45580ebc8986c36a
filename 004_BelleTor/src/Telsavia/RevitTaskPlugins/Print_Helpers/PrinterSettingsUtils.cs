/*
 * Resolves a printer name to a PrinterSettings object for an installed printer, throwing rather
 * than returning when the printer list can't be read, the name isn't installed, or the settings
 * are not valid.
 */
using Clarity.PluginAPI;
using Telsavia.PluginAPI;
using System;
using System.Drawing.Printing;

namespace Telsavia.RevitTaskPlugins.Print_Helpers
{
    public class PrinterSettingsUtils
    {
		public static bool CanQueryInstalledPrinters()
		{
            try
            {
				var installed = PrinterSettings.InstalledPrinters;  
				if (installed == null || installed.Count == 0) {
					// Caught by the catch below, so an empty printer list also surfaces with the
					// permissions message.
					throw new SystemException("No installed printers found!"); 
				}
            } catch(Exception e)
            {
				throw new SystemException("Unable to access installed printers. Verify the Clarity Task Tray user has permissions to the print spooler on the machine. Details: " + e.Message); 
			}
			return true;
		}
		public static PrinterSettings getPrinterSettings(string name)
		{
			//scenario of printer name without 'print to file' appended must use alternate name such as 
			//'Adobe PDF' in order to get settings to work properly.
			bool foundPrinter = false;
			string printerToUse = name;

			if (!CanQueryInstalledPrinters()) { return null; }

			foreach (string printer in PrinterSettings.InstalledPrinters)
			{
				// The match ignores case and keeps the installed spelling; if several names match,
				// the last one wins.
				if (printer.ToUpper() == name.ToUpper())
				{
					printerToUse = printer;
					foundPrinter = true;
				}
			}
			if (!foundPrinter) { throw new ClarityException("The specified printer: " + name + " was not found on this computer.", ClarityErrors.ClarityErrorCode.ClarityPrintError, TaskProxy.TargetErrorType.System); }
			PrinterSettings pSettings = new PrinterSettings();
			pSettings.PrinterName = printerToUse;
			// IsValid is checked after PrinterName is set, so an installed but unusable printer
			// still fails here.
			if (!pSettings.IsValid) { throw new ClarityException("The specified printer: " + name + " is not valid on this computer.", ClarityErrors.ClarityErrorCode.ClarityPrintError, TaskProxy.TargetErrorType.System); }
			return pSettings;
		}
	}
}
