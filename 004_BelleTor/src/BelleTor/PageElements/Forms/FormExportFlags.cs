namespace BelleTor.PageElements.Forms
{
	/// <summary>
	/// The format a SubmitFormAction sends the form data in. HtmlPost is 0, the format of an
	/// action made with a URL alone.
	/// </summary>
	internal enum ExportFormatKind
	{
		HtmlPost,
		HtmlGet,
		FDF,
		XML,
		PDF
	}

	/// <summary>
	/// The SubmitForm action's Flags bits for each export format: ExportFormat (bit 3),
	/// GetMethod (bit 4), XFDF (bit 6) and SubmitPDF (bit 9). FDF is the format when none is set.
	/// </summary>
	internal enum FormExportFlags
	{
		Fdf = 0,
		Html = 4,
		HtmlGet = 12,
		Xml = 32,
		Pdf = 256
	}
}
