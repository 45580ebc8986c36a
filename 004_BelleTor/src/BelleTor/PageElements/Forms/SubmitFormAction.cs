/*
 * Writes a PDF SubmitForm action dictionary: a file specification whose /F is the URL and whose
 * /FS is /URL, the export flags when above zero, the action type, and any next action nested under
 * the next key. The ExportFormat setter keeps exportFlags in step with the chosen format and maps
 * unknown kinds to Html.
 */
using System.Text;
using Core.BelleTor.IO;
using Graphics.BelleTor;
using RichText;

namespace BelleTor.PageElements.Forms
{
	internal class SubmitFormAction : PdfAction
	{
		private static byte[] submitFormName = Encoding.ASCII.GetBytes("SubmitForm");

		private static byte[] fileSystemName = Encoding.ASCII.GetBytes("FS");

		private static byte[] urlName = Encoding.ASCII.GetBytes("URL");

		private static byte[] flagsName = Encoding.ASCII.GetBytes("Flags");

		private string submitUrl;

		/// <summary>
		/// The one-argument constructor leaves this at its default value while exportFlags starts
		/// as Html; only the ExportFormat setter changes both together.
		/// </summary>
		private ExportFormatKind exportFormat;

		private FormExportFlags exportFlags = FormExportFlags.Html;

		public SubmitFormAction(string url)
		{
			submitUrl = url;
		}

		public SubmitFormAction(string url, ExportFormatKind exportFormat)
		{
			submitUrl = url;
			ExportFormat = exportFormat;
		}

		public string Url
		{
			get
			{
				return submitUrl;
			}
			set
			{
				submitUrl = value;
			}
		}

		public ExportFormatKind ExportFormat
		{
			get
			{
				return exportFormat;
			}
			set
			{
				exportFormat = value;
				switch (value)
				{
				case ExportFormatKind.FDF:
					exportFlags = FormExportFlags.Fdf;
					break;
				case ExportFormatKind.HtmlGet:
					exportFlags = FormExportFlags.HtmlGet;
					break;
				case ExportFormatKind.PDF:
					exportFlags = FormExportFlags.Pdf;
					break;
				case ExportFormatKind.XML:
					exportFlags = FormExportFlags.Xml;
					break;
				default:
					exportFlags = FormExportFlags.Html;
					break;
				}
			}
		}

		public override void Draw(PdfWriter writer)
		{
			writer.WriteDictionaryOpen();
			writer.WriteName((byte)'F');
			writer.WriteDictionaryOpen();
			writer.WriteName((byte)'F');
			writer.WriteText(submitUrl);
			writer.WriteName(fileSystemName);
			writer.WriteName(urlName);
			writer.WriteDictionaryClose();
			// Flags of zero or less are left out of the dictionary.
			if ((int)exportFlags > 0)
			{
				writer.WriteName(flagsName);
				writer.WriteNumber((int)exportFlags);
			}
			writer.WriteName(PdfObject.ActionTypeKey);
			writer.WriteName(submitFormName);
			// The chained action writes itself in place, nested inside this dictionary.
			if (base.NextAction != null)
			{
				writer.WriteName(PdfObject.NextKey);
				base.NextAction.Draw(writer);
			}
			writer.WriteDictionaryClose();
		}
	}
}
