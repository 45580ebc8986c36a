/*
 * Collects page elements in the order they are added and later lays them out top to bottom across
 * pages of one fixed size. Apart from AddLine, each Add method builds an element at 0,0, records
 * its NewPage flag and optional top gap, appends it to the shared list and returns it for further
 * setup; no positioning happens at that point. Paginate walks the list once, moving a vertical
 * cursor (currentY) down the content area that UpdateContentArea derives from page size minus
 * margins. It closes the current page and starts one from CreatePage whenever an element asks for
 * a new page or does not fit. Flowable elements are resized and split into overflow pieces, tables
 * by their own rules, while other elements are placed whole. GetDocument wraps the resulting pages
 * in a new resource object, and because currentPage and currentY persist, a second run continues
 * from the state the first left.
 */
using System;
using System.Collections.Generic;
using System.IO;
using App.Tables;
using Graphics.BelleTor.Imaging;
using BelleTor.PageElements.BarCoding;
using BelleTor.PageElements.Charting;
using BelleTor.PageElements.Forms;
using Core.BelleTor.Merger;
using Core.BelleTor.PageElements.Html;
using Graphics.BelleTor;

namespace BelleTor.PageElements
{
	/// <summary>
	/// Holds the element list together with the mutable pagination state (current page, vertical
	/// cursor and content area), so one instance describes one layout that Paginate consumes in
	/// order.
	/// </summary>
	internal class PageLayout
	{

		/// <summary>
		/// Elements in the order they were added; Paginate lays them out in exactly this order, and
		/// the list is never cleared, so the same elements stay queued after pagination.
		/// </summary>
		private List<DocumentElement> elements;

		/// <summary>
		/// Vertical cursor measured from the top of the content area of currentPage, marking the
		/// bottom of the last placed element. Paginate resets it to 0 whenever it starts a page and
		/// compares it with contentHeight to decide whether the next element fits.
		/// </summary>
		private float currentY;

		/// <summary>
		/// Page currently receiving placed elements; its dimensions also feed UpdateContentArea at
		/// construction and CreatePage when layoutDimensions is null.
		/// </summary>
		private PdfPage currentPage;

		/// <summary>
		/// Gap placed above an element that has no AutoLayoutTopPadding of its own, and also the
		/// gap Paginate inserts between table segments that share a page. Exposed through Padding.
		/// </summary>
		private float padding = 10f;

		/// <summary>
		/// Used only by the parameterless constructor, together with pageOrientation, which is left
		/// at its enum default value.
		/// </summary>
		private PageSize pageSize = PageSize.A4;

		private PageOrientation pageOrientation;

		/// <summary>
		/// Uniform margin that CreatePage passes to each new PageDimensions when layoutDimensions
		/// is null; the PageDimensions constructor leaves it at 50, and CreatePage then does not
		/// read it.
		/// </summary>
		private float pageMargins = 50f;

		/// <summary>
		/// Usable width inside the left and right margins. Computed once by UpdateContentArea;
		/// because CreatePage gives every later page the same size, the value holds for all pages
		/// Paginate produces.
		/// </summary>
		private float contentWidth;

		/// <summary>
		/// Usable height inside the top and bottom margins, the limit that currentY plus gap plus
		/// element height is checked against when deciding page breaks.
		/// </summary>
		private float contentHeight;

		/// <summary>
		/// The four per-side margins serve only to compute contentWidth and contentHeight; the
		/// numeric constructors set all four from one value, while the PageDimensions constructor
		/// copies each side separately.
		/// </summary>
		private float leftMargin = 50f;

		private float rightMargin = 50f;

		private float topMargin = 50f;

		private float bottomMargin = 50f;

		/// <summary>
		/// Set only by the PageDimensions constructor. When present, CreatePage hands this same
		/// instance to every new page, so uneven margins carry over; otherwise pages are rebuilt
		/// from width, height and pageMargins.
		/// </summary>
		private PageDimensions layoutDimensions;

		/// <summary>
		/// Builds the first page from the field defaults: A4, the default orientation and margins
		/// of 50 on every side.
		/// </summary>
		public PageLayout()
		{
			elements = new List<DocumentElement>();
			currentPage = new PdfPage(new PageDimensions(pageSize, pageOrientation, pageMargins));
			// Must run after currentPage is assigned, since it reads that page's dimensions; each
			// constructor ends with this call for the same reason.
			UpdateContentArea();
		}

		/// <summary>
		/// All four margins take the single margins value, and pageMargins keeps it so that pages
		/// created later by CreatePage use the same margin.
		/// </summary>
		public PageLayout(PageSize size, PageOrientation orientation, float margins)
		{
			pageSize = size;
			pageOrientation = orientation;
			pageMargins = margins;
			leftMargin = margins;
			rightMargin = margins;
			topMargin = margins;
			bottomMargin = margins;
			elements = new List<DocumentElement>();
			currentPage = new PdfPage(new PageDimensions(size, orientation, margins));
			UpdateContentArea();
		}

		/// <summary>
		/// Page size comes from the explicit width and height rather than a PageSize; CreatePage
		/// later copies width and height from the current page, so every page keeps them.
		/// </summary>
		public PageLayout(float pageWidth, float pageHeight, float margins)
		{
			pageMargins = margins;
			leftMargin = margins;
			rightMargin = margins;
			topMargin = margins;
			bottomMargin = margins;
			elements = new List<DocumentElement>();
			currentPage = new PdfPage(new PageDimensions(pageWidth, pageHeight, margins));
			UpdateContentArea();
		}

		/// <summary>
		/// Margins are copied per side from the supplied dimensions, and storing layoutDimensions
		/// makes CreatePage reuse this object for every later page.
		/// </summary>
		public PageLayout(PageDimensions pageDimensions)
		{
			layoutDimensions = pageDimensions;
			leftMargin = pageDimensions.LeftMargin;
			rightMargin = pageDimensions.RightMargin;
			topMargin = pageDimensions.TopMargin;
			bottomMargin = pageDimensions.BottomMargin;
			elements = new List<DocumentElement>();
			currentPage = new PdfPage(pageDimensions);
			UpdateContentArea();
		}

		/// <summary>
		/// Subtracts both margins from each page dimension. Example: a page 600 wide and 800 high
		/// with 50 on every side gives a content area of 500 by 700.
		/// </summary>
		private void UpdateContentArea()
		{
			contentWidth = currentPage.Dimensions.Width - (leftMargin + rightMargin);
			contentHeight = currentPage.Dimensions.Height - (topMargin + bottomMargin);
		}

		/// <summary>
		/// Returns the live list rather than a copy, so elements added or removed through it change
		/// what Paginate lays out.
		/// </summary>
		public List<DocumentElement> Elements => elements;

		/// <summary>
		/// The text element starts with the full content area as its bounds; the returned element
		/// can still be configured before Paginate runs, since nothing is measured or placed here.
		/// </summary>
		public TextArea AddText(string text, bool newPage = false, float? topPadding = null)
		{
			TextArea textArea = new TextArea(text, 0f, 0f, contentWidth, contentHeight);
			textArea.AutoLayoutTopPadding = topPadding;
			textArea.NewPage = newPage;
			Elements.Add(textArea);
			return textArea;
		}

		/// <summary>
		/// Markup is given as a string; baseHref is passed through unchanged to the element along
		/// with the full content area as its initial bounds.
		/// </summary>
		public HtmlArea AddHtml(string text, System.Uri baseHref = null, bool newPage = false, float? topPadding = null)
		{
			HtmlArea htmlText = new HtmlArea(text, 0f, 0f, baseHref, contentWidth, contentHeight);
			htmlText.AutoLayoutTopPadding = topPadding;
			htmlText.NewPage = newPage;
			elements.Add(htmlText);
			return htmlText;
		}

		/// <summary>
		/// Same as the string overload, but the element receives a Uri instead of markup text.
		/// </summary>
		public HtmlArea AddHtml(System.Uri uri, System.Uri baseHref = null, bool newPage = false, float? topPadding = null)
		{
			HtmlArea htmlText = new HtmlArea(uri, 0f, 0f, baseHref, contentWidth, contentHeight);
			htmlText.AutoLayoutTopPadding = topPadding;
			htmlText.NewPage = newPage;
			elements.Add(htmlText);
			return htmlText;
		}

		/// <summary>
		/// Stream variant; the stream is handed to the element as is, and this method neither reads
		/// nor disposes it.
		/// </summary>
		public HtmlArea AddHtml(Stream stream, System.Uri baseHref = null, bool newPage = false, float? topPadding = null)
		{
			HtmlArea htmlText = new HtmlArea(stream, 0f, 0f, baseHref, contentWidth, contentHeight);
			htmlText.AutoLayoutTopPadding = topPadding;
			htmlText.NewPage = newPage;
			elements.Add(htmlText);
			return htmlText;
		}

		/// <summary>
		/// The picture element (PictureElement), not the rectangle that ImageElement is here.
		/// </summary>
		public PictureElement AddImage(string filePath, float scale = 1f, bool newPage = false, float? topPadding = null)
		{
			// scale is passed straight to the element; the file path is not checked here.
			PictureElement image = new PictureElement(filePath, 0f, 0f, scale);
			image.NewPage = newPage;
			image.AutoLayoutTopPadding = topPadding;
			Elements.Add(image);
			return image;
		}

		/// <summary>
		/// This overload takes no scale and leaves sizing to the element built from the image data.
		/// </summary>
		public PictureElement AddImage(ImageData2 imageData, bool newPage = false, float? topPadding = null)
		{
			PictureElement image = new PictureElement(imageData, 0f, 0f);
			image.NewPage = newPage;
			image.AutoLayoutTopPadding = topPadding;
			Elements.Add(image);
			return image;
		}

		/// <summary>
		/// Unlike the path overload, scale has no default here, so callers of the stream overload
		/// must always supply it.
		/// </summary>
		public PictureElement AddImage(Stream stream, float scale, bool newPage = false, float? topPadding = null)
		{
			PictureElement image = new PictureElement(stream, 0f, 0f, scale);
			image.NewPage = newPage;
			image.AutoLayoutTopPadding = topPadding;
			Elements.Add(image);
			return image;
		}

		/// <summary>
		/// Ordered and unordered lists start with the full content area as bounds, like text.
		/// </summary>
		public OrderedListElement AddOrderedList(bool newPage = false, float? topPadding = null)
		{
			OrderedListElement orderedList = new OrderedListElement(0f, 0f, contentWidth, contentHeight);
			orderedList.NewPage = newPage;
			orderedList.AutoLayoutTopPadding = topPadding;
			Elements.Add(orderedList);
			return orderedList;
		}

		public UnorderedListElement AddUnorderedList(bool newPage = false, float? topPadding = null)
		{
			UnorderedListElement unorderedList = new UnorderedListElement(0f, 0f, contentWidth, contentHeight);
			unorderedList.NewPage = newPage;
			unorderedList.AutoLayoutTopPadding = topPadding;
			Elements.Add(unorderedList);
			return unorderedList;
		}

		/// <summary>
		/// symbolSize has no default in either Aztec overload; the byte overload passes raw bytes
		/// instead of text.
		/// </summary>
		public AztecBarcode AddAztec(string value, AztecSymbolSize symbolSize, bool newPage = false, float? topPadding = null)
		{
			AztecBarcode aztecCode = new AztecBarcode(value, 0f, 0f, symbolSize);
			aztecCode.NewPage = newPage;
			aztecCode.AutoLayoutTopPadding = topPadding;
			Elements.Add(aztecCode);
			return aztecCode;
		}

		public AztecBarcode AddAztec(byte[] value, AztecSymbolSize symbolSize, bool newPage = false, float? topPadding = null)
		{
			AztecBarcode aztecCode = new AztecBarcode(value, 0f, 0f, symbolSize);
			aztecCode.NewPage = newPage;
			aztecCode.AutoLayoutTopPadding = topPadding;
			Elements.Add(aztecCode);
			return aztecCode;
		}

		/// <summary>
		/// Size, encoding and function character default to Auto, Auto and None, so a call with
		/// only the value leaves those choices to the element.
		/// </summary>
		public BarcodeWithPlacement AddDataMatrix(string value, DataMatrixSymbolSize dataMatrixSymbolSize = DataMatrixSymbolSize.Auto, DataMatrixEncodingType dataMatrixEncodingType = DataMatrixEncodingType.Auto, DataMatrixFunctionCharacter dataMatrixFunctionCharacter = DataMatrixFunctionCharacter.None, bool newPage = false, float? topPadding = null)
		{
			BarcodeWithPlacement dataMatrixCode = new BarcodeWithPlacement(value, 0f, 0f, dataMatrixSymbolSize, dataMatrixEncodingType, dataMatrixFunctionCharacter);
			dataMatrixCode.NewPage = newPage;
			dataMatrixCode.AutoLayoutTopPadding = topPadding;
			Elements.Add(dataMatrixCode);
			return dataMatrixCode;
		}

		public BarcodeWithPlacement AddDataMatrix(byte[] value, DataMatrixSymbolSize dataMatrixSymbolSize = DataMatrixSymbolSize.Auto, DataMatrixEncodingType dataMatrixEncodingType = DataMatrixEncodingType.Auto, DataMatrixFunctionCharacter dataMatrixFunctionCharacter = DataMatrixFunctionCharacter.None, bool newPage = false, float? topPadding = null)
		{
			BarcodeWithPlacement dataMatrixCode = new BarcodeWithPlacement(value, 0f, 0f, dataMatrixSymbolSize, dataMatrixEncodingType, dataMatrixFunctionCharacter);
			dataMatrixCode.NewPage = newPage;
			dataMatrixCode.AutoLayoutTopPadding = topPadding;
			Elements.Add(dataMatrixCode);
			return dataMatrixCode;
		}

		/// <summary>
		/// columns and xDimension are passed unchanged to the element; nothing in this method
		/// validates them against the value.
		/// </summary>
		public Pdf417Barcode AddPdf417(string value, int columns, float xDimension, bool newPage = false, float? topPadding = null)
		{
			Pdf417Barcode pdf = new Pdf417Barcode(value, 0f, 0f, columns, xDimension);
			pdf.NewPage = newPage;
			pdf.AutoLayoutTopPadding = topPadding;
			Elements.Add(pdf);
			return pdf;
		}

		public Pdf417Barcode AddPdf417(byte[] value, int columns, float xDimension, bool newPage = false, float? topPadding = null)
		{
			Pdf417Barcode pdf = new Pdf417Barcode(value, 0f, 0f, columns, xDimension);
			pdf.NewPage = newPage;
			pdf.AutoLayoutTopPadding = topPadding;
			Elements.Add(pdf);
			return pdf;
		}

		public MacroPdf417Barcode AddMacroPdf417(string value, int columns, float xDimension, bool newPage = false, float? topPadding = null)
		{
			MacroPdf417Barcode macroPdf = new MacroPdf417Barcode(value, 0f, 0f, columns, xDimension);
			macroPdf.NewPage = newPage;
			macroPdf.AutoLayoutTopPadding = topPadding;
			Elements.Add(macroPdf);
			return macroPdf;
		}

		public MacroPdf417Barcode AddMacroPdf417(byte[] value, int columns, float xDimension, bool newPage = false, float? topPadding = null)
		{
			MacroPdf417Barcode macroPdf = new MacroPdf417Barcode(value, 0f, 0f, columns, xDimension);
			macroPdf.NewPage = newPage;
			macroPdf.AutoLayoutTopPadding = topPadding;
			Elements.Add(macroPdf);
			return macroPdf;
		}

		/// <summary>
		/// Adds an explicit row count to the column and xDimension overloads above; the byte
		/// version follows below.
		/// </summary>
		public MacroPdf417Barcode AddMacroPdf417(string value, int columns, int rows, float xDimension, bool newPage = false, float? topPadding = null)
		{
			MacroPdf417Barcode macroPdf = new MacroPdf417Barcode(value, 0f, 0f, columns, rows, xDimension);
			macroPdf.NewPage = newPage;
			macroPdf.AutoLayoutTopPadding = topPadding;
			Elements.Add(macroPdf);
			return macroPdf;
		}

		public MacroPdf417Barcode AddMacroPdf417(byte[] value, int columns, int rows, float xDimension, bool newPage = false, float? topPadding = null)
		{
			MacroPdf417Barcode macroPdf = new MacroPdf417Barcode(value, 0f, 0f, columns, rows, xDimension);
			macroPdf.NewPage = newPage;
			macroPdf.AutoLayoutTopPadding = topPadding;
			Elements.Add(macroPdf);
			return macroPdf;
		}

		/// <summary>
		/// Defaults are xDimension 3, error correction L and automatic version. The byte overload
		/// has no encoding parameter, unlike the string overload after it.
		/// </summary>
		public QrCodeBarcode AddQrCode(byte[] value, float xDimension = 3f, QrErrorCorrectionLevel errorCorrectionLevel = QrErrorCorrectionLevel.L, QrVersion version = QrVersion.Auto, bool newPage = false, float? topPadding = null)
		{
			QrCodeBarcode qrCode = new QrCodeBarcode(value, 0f, 0f, xDimension, errorCorrectionLevel, version);
			qrCode.NewPage = newPage;
			qrCode.AutoLayoutTopPadding = topPadding;
			Elements.Add(qrCode);
			return qrCode;
		}

		public QrCodeBarcode AddQrCode(string value, float xDimension = 3f, QrEncoding encoding = QrEncoding.Auto, QrErrorCorrectionLevel errorCorrectionLevel = QrErrorCorrectionLevel.L, QrVersion version = QrVersion.Auto, bool newPage = false, float? topPadding = null)
		{
			QrCodeBarcode qrCode = new QrCodeBarcode(value, 0f, 0f, xDimension, encoding, errorCorrectionLevel, version);
			qrCode.NewPage = newPage;
			qrCode.AutoLayoutTopPadding = topPadding;
			Elements.Add(qrCode);
			return qrCode;
		}

		public StackedGS1DataBarBarcode AddStackedGS1DataBar(string value, float rowHeight, StackedGS1DataBarType stackedGS1DataBarType, bool newPage = false, float? topPadding = null)
		{
			StackedGS1DataBarBarcode stackedGS1DataBar = new StackedGS1DataBarBarcode(value, 0f, 0f, rowHeight, stackedGS1DataBarType);
			stackedGS1DataBar.NewPage = newPage;
			stackedGS1DataBar.AutoLayoutTopPadding = topPadding;
			Elements.Add(stackedGS1DataBar);
			return stackedGS1DataBar;
		}

		/// <summary>
		/// The style is handed to the element along with the full content area as bounds.
		/// </summary>
		public FormattedTextElement AddFormattedText(string text, RichText.TextStyle style, bool newPage = false, float? topPadding = null)
		{
			FormattedTextElement formattedText = new FormattedTextElement(text, 0f, 0f, contentWidth, contentHeight, style);
			formattedText.NewPage = newPage;
			formattedText.AutoLayoutTopPadding = topPadding;
			Elements.Add(formattedText);
			return formattedText;
		}

		/// <summary>
		/// Single-radius overload; the next one takes separate horizontal and vertical radii.
		/// </summary>
		public CircleElement AddCircle(float radius, bool newPage = false, float? topPadding = null)
		{
			CircleElement circle = new CircleElement(0f, 0f, radius);
			circle.NewPage = newPage;
			circle.AutoLayoutTopPadding = topPadding;
			Elements.Add(circle);
			return circle;
		}

		public CircleElement AddCircle(float radiusX, float radiusY, bool newPage = false, float? topPadding = null)
		{
			CircleElement circle = new CircleElement(0f, 0f, radiusX, radiusY);
			circle.NewPage = newPage;
			circle.AutoLayoutTopPadding = topPadding;
			Elements.Add(circle);
			return circle;
		}

		/// <summary>
		/// The only Add method that passes caller coordinates instead of 0,0; Paginate still runs
		/// it through the branch for elements that do not flow and sets its top from the cursor.
		/// </summary>
		public LineElement AddLine(float x1, float y1, float x2, float y2, float width = 1f, bool newPage = false, float? topPadding = null)
		{
			LineElement line = new LineElement(x1, y1, x2, y2, width);
			line.NewPage = newPage;
			line.AutoLayoutTopPadding = topPadding;
			Elements.Add(line);
			return line;
		}

		/// <summary>
		/// Width is fixed to contentWidth while the height comes from the caller.
		/// </summary>
		public NoteElement AddNote(string text, float height, bool newPage = false, float? topPadding = null)
		{
			NoteElement note = new NoteElement(text, 0f, 0f, contentWidth, height);
			note.NewPage = newPage;
			note.AutoLayoutTopPadding = topPadding;
			Elements.Add(note);
			return note;
		}

		/// <summary>
		/// The action is attached at creation; bounds are the full content area.
		/// </summary>
		public AutoLinkElement AddAutoLink(string urlText, LinkAction action, bool newPage = false, float? topPadding = null)
		{
			AutoLinkElement autoLink = new AutoLinkElement(urlText, 0f, 0f, contentWidth, contentHeight, action);
			autoLink.NewPage = newPage;
			autoLink.AutoLayoutTopPadding = topPadding;
			Elements.Add(autoLink);
			return autoLink;
		}

		/// <summary>
		/// Form fields take their width and height from the caller rather than from the content
		/// area.
		/// </summary>
		public ButtonField AddButton(string name, float width, float height, bool newPage = false, float? topPadding = null)
		{
			ButtonField pushButton = new ButtonField(name, 0f, 0f, width, height);
			pushButton.NewPage = newPage;
			pushButton.AutoLayoutTopPadding = topPadding;
			Elements.Add(pushButton);
			return pushButton;
		}

		/// <summary>
		/// After construction the label's width is set to contentWidth, overriding whatever width
		/// the constructor gave it.
		/// </summary>
		public CheckBoxField AddAutoCheckBox(string name, float width, float height, string caption, bool newPage = false, float? topPadding = null)
		{
			CheckBoxField checkbox = new CheckBoxField(name, 0f, 0f, width, height, caption);
			checkbox.Label.Width = contentWidth;
			checkbox.NewPage = newPage;
			checkbox.AutoLayoutTopPadding = topPadding;
			Elements.Add(checkbox);
			return checkbox;
		}

		/// <summary>
		/// Same label widening to contentWidth as AddAutoCheckBox.
		/// </summary>
		public RadioButtonField AddAutoRadioButton(string name, float width, float height, string caption, bool newPage = false, float? topPadding = null)
		{
			RadioButtonField radioButton = new RadioButtonField(name, 0f, 0f, width, height, caption);
			radioButton.Label.Width = contentWidth;
			radioButton.NewPage = newPage;
			radioButton.AutoLayoutTopPadding = topPadding;
			Elements.Add(radioButton);
			return radioButton;
		}

		public ComboBoxField AddComboBox(string name, float width, float height, bool newPage = false, float? topPadding = null)
		{
			ComboBoxField comboBox = new ComboBoxField(name, 0f, 0f, width, height);
			comboBox.NewPage = newPage;
			comboBox.AutoLayoutTopPadding = topPadding;
			Elements.Add(comboBox);
			return comboBox;
		}

		public ListBoxField AddListBox(string name, float width, float height, bool newPage = false, float? topPadding = null)
		{
			ListBoxField listBox = new ListBoxField(name, 0f, 0f, width, height);
			listBox.NewPage = newPage;
			listBox.AutoLayoutTopPadding = topPadding;
			Elements.Add(listBox);
			return listBox;
		}

		public TextField AddTextField(string name, float width, float height, bool newPage = false, float? topPadding = null)
		{
			TextField textField = new TextField(name, 0f, 0f, width, height);
			textField.NewPage = newPage;
			textField.AutoLayoutTopPadding = topPadding;
			Elements.Add(textField);
			return textField;
		}

		public SignatureField AddSignature(string name, float width, float height, bool newPage = false, float? topPadding = null)
		{
			SignatureField signature = new SignatureField(name, 0f, 0f, width, height);
			signature.NewPage = newPage;
			signature.AutoLayoutTopPadding = topPadding;
			Elements.Add(signature);
			return signature;
		}

		public RectangleElement AddRectangle(float width, float height, bool newPage = false, float? topPadding = null)
		{
			RectangleElement rectangle = new RectangleElement(0f, 0f, width, height);
			rectangle.NewPage = newPage;
			rectangle.AutoLayoutTopPadding = topPadding;
			Elements.Add(rectangle);
			return rectangle;
		}

		public ChartElement AddChart(float width, float height, bool newPage = false, float? topPadding = null)
		{
			ChartElement chart = new ChartElement(0f, 0f, width, height);
			chart.NewPage = newPage;
			chart.AutoLayoutTopPadding = topPadding;
			Elements.Add(chart);
			return chart;
		}

		/// <summary>
		/// Font and size are fixed at Helvetica and 12; only the text color comes from the caller.
		/// </summary>
		public ChartElement AddChart(float width, float height, Color2 textColor, bool newPage = false, float? topPadding = null)
		{
			ChartElement chart = new ChartElement(0f, 0f, width, height, PdfFont.Helvetica, 12f, textColor);
			chart.NewPage = newPage;
			chart.AutoLayoutTopPadding = topPadding;
			Elements.Add(chart);
			return chart;
		}

		/// <summary>
		/// Barcodes taking only a value leave height to the element; those with a height parameter,
		/// starting with AddCodabar, pass it through unchanged.
		/// </summary>
		public AustraliaPostBarcode AddAustraliaPost(string value, bool newPage = false, float? topPadding = null)
		{
			AustraliaPostBarcode australiaPost = new AustraliaPostBarcode(value, 0f, 0f);
			australiaPost.NewPage = newPage;
			australiaPost.AutoLayoutTopPadding = topPadding;
			Elements.Add(australiaPost);
			return australiaPost;
		}

		public CodabarBarcode AddCodabar(string value, float height, bool newPage = false, float? topPadding = null)
		{
			CodabarBarcode codabar = new CodabarBarcode(value, 0f, 0f, height);
			codabar.NewPage = newPage;
			codabar.AutoLayoutTopPadding = topPadding;
			Elements.Add(codabar);
			return codabar;
		}

		public Code11Barcode AddCode11(string value, float height, bool newPage = false, float? topPadding = null)
		{
			Code11Barcode code = new Code11Barcode(value, 0f, 0f, height);
			code.NewPage = newPage;
			code.AutoLayoutTopPadding = topPadding;
			Elements.Add(code);
			return code;
		}

		public Code128Barcode AddCode128(string value, float height, bool newPage = false, float? topPadding = null)
		{
			Code128Barcode code = new Code128Barcode(value, 0f, 0f, height);
			code.NewPage = newPage;
			code.AutoLayoutTopPadding = topPadding;
			Elements.Add(code);
			return code;
		}

		public Code25Barcode AddCode25(string value, float height, bool newPage = false, float? topPadding = null)
		{
			Code25Barcode code = new Code25Barcode(value, 0f, 0f, height);
			code.NewPage = newPage;
			code.AutoLayoutTopPadding = topPadding;
			Elements.Add(code);
			return code;
		}

		public Code39Barcode AddCode39(string value, float height, bool newPage = false, float? topPadding = null)
		{
			Code39Barcode code = new Code39Barcode(value, 0f, 0f, height);
			code.NewPage = newPage;
			code.AutoLayoutTopPadding = topPadding;
			Elements.Add(code);
			return code;
		}

		public Code93Barcode AddCode93(string value, float height, bool newPage = false, float? topPadding = null)
		{
			Code93Barcode code = new Code93Barcode(value, 0f, 0f, height);
			code.NewPage = newPage;
			code.AutoLayoutTopPadding = topPadding;
			Elements.Add(code);
			return code;
		}

		public DeutschePostIdentcodeBarcode AddDeutschePostIdentcode(string value, float height, bool newPage = false, float? topPadding = null)
		{
			DeutschePostIdentcodeBarcode deutschePostIdentcode = new DeutschePostIdentcodeBarcode(value, 0f, 0f, height);
			deutschePostIdentcode.NewPage = newPage;
			deutschePostIdentcode.AutoLayoutTopPadding = topPadding;
			Elements.Add(deutschePostIdentcode);
			return deutschePostIdentcode;
		}

		public DeutschePostLeitcodeBarcode AddDeutschePostLeitcode(string value, float height, bool newPage = false, float? topPadding = null)
		{
			DeutschePostLeitcodeBarcode deutschePostLeitcode = new DeutschePostLeitcodeBarcode(value, 0f, 0f, height);
			deutschePostLeitcode.NewPage = newPage;
			deutschePostLeitcode.AutoLayoutTopPadding = topPadding;
			Elements.Add(deutschePostLeitcode);
			return deutschePostLeitcode;
		}

		/// <summary>
		/// The EAN, UPC, ISBN, ISMN, ISSN and postal variants below differ only in the element type
		/// created and whether a height is passed.
		/// </summary>
		public Ean13Barcode AddEan13(string value, bool newPage = false, float? topPadding = null)
		{
			Ean13Barcode ean = new Ean13Barcode(value, 0f, 0f);
			ean.NewPage = newPage;
			ean.AutoLayoutTopPadding = topPadding;
			Elements.Add(ean);
			return ean;
		}

		public Ean13Sup2Barcode AddEan13Sup2(string value, bool newPage = false, float? topPadding = null)
		{
			Ean13Sup2Barcode ean13Sup = new Ean13Sup2Barcode(value, 0f, 0f);
			ean13Sup.NewPage = newPage;
			ean13Sup.AutoLayoutTopPadding = topPadding;
			Elements.Add(ean13Sup);
			return ean13Sup;
		}

		public Ean13Sup5Barcode AddEan13Sup5(string value, bool newPage = false, float? topPadding = null)
		{
			Ean13Sup5Barcode ean13Sup = new Ean13Sup5Barcode(value, 0f, 0f);
			ean13Sup.NewPage = newPage;
			ean13Sup.AutoLayoutTopPadding = topPadding;
			Elements.Add(ean13Sup);
			return ean13Sup;
		}

		public Ean14Barcode AddEan14(string value, float height, bool newPage = false, float? topPadding = null)
		{
			Ean14Barcode ean = new Ean14Barcode(value, 0f, 0f, height);
			ean.NewPage = newPage;
			ean.AutoLayoutTopPadding = topPadding;
			Elements.Add(ean);
			return ean;
		}

		public Ean8Barcode AddEan8(string value, bool newPage = false, float? topPadding = null)
		{
			Ean8Barcode ean = new Ean8Barcode(value, 0f, 0f);
			ean.NewPage = newPage;
			ean.AutoLayoutTopPadding = topPadding;
			Elements.Add(ean);
			return ean;
		}

		public Ean8Sup2Barcode AddEan8Sup2(string value, bool newPage = false, float? topPadding = null)
		{
			Ean8Sup2Barcode ean8Sup = new Ean8Sup2Barcode(value, 0f, 0f);
			ean8Sup.NewPage = newPage;
			ean8Sup.AutoLayoutTopPadding = topPadding;
			Elements.Add(ean8Sup);
			return ean8Sup;
		}

		public Ean8Sup5Barcode AddEan8Sup5(string value, bool newPage = false, float? topPadding = null)
		{
			Ean8Sup5Barcode ean8Sup = new Ean8Sup5Barcode(value, 0f, 0f);
			ean8Sup.NewPage = newPage;
			ean8Sup.AutoLayoutTopPadding = topPadding;
			Elements.Add(ean8Sup);
			return ean8Sup;
		}

		public GS1DataBarBarcode AddGS1DataBar(string value, float height, GS1DataBarType gs1type, bool newPage = false, float? topPadding = null)
		{
			GS1DataBarBarcode gS1Barcode = new GS1DataBarBarcode(value, 0f, 0f, height, gs1type);
			gS1Barcode.NewPage = newPage;
			gS1Barcode.AutoLayoutTopPadding = topPadding;
			Elements.Add(gS1Barcode);
			return gS1Barcode;
		}

		public Iata25Barcode AddIata25(string value, float height, bool newPage = false, float? topPadding = null)
		{
			Iata25Barcode iata = new Iata25Barcode(value, 0f, 0f, height);
			iata.NewPage = newPage;
			iata.AutoLayoutTopPadding = topPadding;
			Elements.Add(iata);
			return iata;
		}

		public IntelligentMailBarcode AddIntelligentMailBarCode(string value, bool newPage = false, float? topPadding = null)
		{
			IntelligentMailBarcode intelligentMailBarCode = new IntelligentMailBarcode(value, 0f, 0f);
			intelligentMailBarCode.NewPage = newPage;
			intelligentMailBarCode.AutoLayoutTopPadding = topPadding;
			Elements.Add(intelligentMailBarCode);
			return intelligentMailBarCode;
		}

		public Interleaved25Barcode AddInterleaved25(string value, float height, bool newPage = false, float? topPadding = null)
		{
			Interleaved25Barcode interleaved = new Interleaved25Barcode(value, 0f, 0f, height);
			interleaved.NewPage = newPage;
			interleaved.AutoLayoutTopPadding = topPadding;
			Elements.Add(interleaved);
			return interleaved;
		}

		public IsbnBarcode AddIsbn(string value, bool newPage = false, float? topPadding = null)
		{
			IsbnBarcode isbn = new IsbnBarcode(value, 0f, 0f);
			isbn.NewPage = newPage;
			isbn.AutoLayoutTopPadding = topPadding;
			Elements.Add(isbn);
			return isbn;
		}

		/// <summary>
		/// The supplemental value is passed as a separate string ahead of the coordinates.
		/// </summary>
		public IsbnSup2Barcode AddIsbnSup2(string value, string supplementalValue, bool newPage = false, float? topPadding = null)
		{
			IsbnSup2Barcode isbnSup2 = new IsbnSup2Barcode(value, supplementalValue, 0f, 0f);
			isbnSup2.NewPage = newPage;
			isbnSup2.AutoLayoutTopPadding = topPadding;
			Elements.Add(isbnSup2);
			return isbnSup2;
		}

		public IsbnSup5Barcode AddIsbnSup5(string value, string supplementalValue, bool newPage = false, float? topPadding = null)
		{
			IsbnSup5Barcode isbnSup5 = new IsbnSup5Barcode(value, supplementalValue, 0f, 0f);
			isbnSup5.NewPage = newPage;
			isbnSup5.AutoLayoutTopPadding = topPadding;
			Elements.Add(isbnSup5);
			return isbnSup5;
		}

		public IsmnBarcode AddIsmn(string value, bool newPage = false, float? topPadding = null)
		{
			IsmnBarcode ismn = new IsmnBarcode(value, 0f, 0f);
			ismn.NewPage = newPage;
			ismn.AutoLayoutTopPadding = topPadding;
			Elements.Add(ismn);
			return ismn;
		}

		public IsmnSup2Barcode AddIsmnSup2(string value, string supplementalValue, bool newPage = false, float? topPadding = null)
		{
			IsmnSup2Barcode ismnSup2 = new IsmnSup2Barcode(value, supplementalValue, 0f, 0f);
			ismnSup2.NewPage = newPage;
			ismnSup2.AutoLayoutTopPadding = topPadding;
			Elements.Add(ismnSup2);
			return ismnSup2;
		}

		public IsmnSup5Barcode AddIsmnSup5(string value, string supplementalValue, bool newPage = false, float? topPadding = null)
		{
			IsmnSup5Barcode ismnSup5 = new IsmnSup5Barcode(value, supplementalValue, 0f, 0f);
			ismnSup5.NewPage = newPage;
			ismnSup5.AutoLayoutTopPadding = topPadding;
			Elements.Add(ismnSup5);
			return ismnSup5;
		}

		public IssnBarcode AddIssn(string value, bool newPage = false, float? topPadding = null)
		{
			IssnBarcode issn = new IssnBarcode(value, 0f, 0f);
			issn.NewPage = newPage;
			issn.AutoLayoutTopPadding = topPadding;
			Elements.Add(issn);
			return issn;
		}

		public IssnSup2Barcode AddIssnSup2(string value, string supplementalValue, bool newPage = false, float? topPadding = null)
		{
			IssnSup2Barcode issnSup2 = new IssnSup2Barcode(value, supplementalValue, 0f, 0f);
			issnSup2.NewPage = newPage;
			issnSup2.AutoLayoutTopPadding = topPadding;
			Elements.Add(issnSup2);
			return issnSup2;
		}

		public IssnSup5Barcode AddIssnSup5(string value, string supplementalValue, bool newPage = false, float? topPadding = null)
		{
			IssnSup5Barcode issnSup5 = new IssnSup5Barcode(value, supplementalValue, 0f, 0f);
			issnSup5.NewPage = newPage;
			issnSup5.AutoLayoutTopPadding = topPadding;
			Elements.Add(issnSup5);
			return issnSup5;
		}

		public Itf14Barcode AddItf14(string value, float height, bool newPage = false, float? topPadding = null)
		{
			Itf14Barcode itf = new Itf14Barcode(value, 0f, 0f, height);
			itf.NewPage = newPage;
			itf.AutoLayoutTopPadding = topPadding;
			Elements.Add(itf);
			return itf;
		}

		public KixBarcode AddKix(string value, bool newPage = false, float? topPadding = null)
		{
			KixBarcode kix = new KixBarcode(value, 0f, 0f);
			kix.NewPage = newPage;
			kix.AutoLayoutTopPadding = topPadding;
			Elements.Add(kix);
			return kix;
		}

		public MsiBarcode AddMsiBarcode(string value, float height, bool newPage = false, float? topPadding = null)
		{
			MsiBarcode msiBarcode = new MsiBarcode(value, 0f, 0f, height);
			msiBarcode.NewPage = newPage;
			msiBarcode.AutoLayoutTopPadding = topPadding;
			Elements.Add(msiBarcode);
			return msiBarcode;
		}

		public PostnetBarcode AddPostnet(string value, bool newPage = false, float? topPadding = null)
		{
			PostnetBarcode postnet = new PostnetBarcode(value, 0f, 0f);
			postnet.NewPage = newPage;
			postnet.AutoLayoutTopPadding = topPadding;
			Elements.Add(postnet);
			return postnet;
		}

		public Rm4sccBarcode AddRm4scc(string value, bool newPage = false, float? topPadding = null)
		{
			Rm4sccBarcode rm4SCC = new Rm4sccBarcode(value, 0f, 0f);
			rm4SCC.NewPage = newPage;
			rm4SCC.AutoLayoutTopPadding = topPadding;
			Elements.Add(rm4SCC);
			return rm4SCC;
		}

		public SingaporePostBarcode AddSingaporePost(string value, bool newPage = false, float? topPadding = null)
		{
			SingaporePostBarcode singaporePost = new SingaporePostBarcode(value, 0f, 0f);
			singaporePost.NewPage = newPage;
			singaporePost.AutoLayoutTopPadding = topPadding;
			Elements.Add(singaporePost);
			return singaporePost;
		}

		public UpcVersionABarcode AddUpcVersionA(string value, bool newPage = false, float? topPadding = null)
		{
			UpcVersionABarcode upcVersionA = new UpcVersionABarcode(value, 0f, 0f);
			upcVersionA.NewPage = newPage;
			upcVersionA.AutoLayoutTopPadding = topPadding;
			Elements.Add(upcVersionA);
			return upcVersionA;
		}

		public UpcVersionASup2Barcode AddUpcVersionASup2(string value, bool newPage = false, float? topPadding = null)
		{
			UpcVersionASup2Barcode upcVersionASup = new UpcVersionASup2Barcode(value, 0f, 0f);
			upcVersionASup.NewPage = newPage;
			upcVersionASup.AutoLayoutTopPadding = topPadding;
			Elements.Add(upcVersionASup);
			return upcVersionASup;
		}

		public UpcVersionASup5Barcode AddUpcVersionASup5(string value, bool newPage = false, float? topPadding = null)
		{
			UpcVersionASup5Barcode upcVersionASup = new UpcVersionASup5Barcode(value, 0f, 0f);
			upcVersionASup.NewPage = newPage;
			upcVersionASup.AutoLayoutTopPadding = topPadding;
			Elements.Add(upcVersionASup);
			return upcVersionASup;
		}

		public UpcVersionEBarcode AddUpcVersionE(string value, bool newPage = false, float? topPadding = null)
		{
			UpcVersionEBarcode upcVersionE = new UpcVersionEBarcode(value, 0f, 0f);
			upcVersionE.NewPage = newPage;
			upcVersionE.AutoLayoutTopPadding = topPadding;
			Elements.Add(upcVersionE);
			return upcVersionE;
		}

		public UpcVersionESup2Barcode AddUpcVersionESup2(string value, bool newPage = false, float? topPadding = null)
		{
			UpcVersionESup2Barcode upcVersionESup = new UpcVersionESup2Barcode(value, 0f, 0f);
			upcVersionESup.NewPage = newPage;
			upcVersionESup.AutoLayoutTopPadding = topPadding;
			Elements.Add(upcVersionESup);
			return upcVersionESup;
		}

		public UpcVersionESup5Barcode AddUpcVersionESup5(string value, bool newPage = false, float? topPadding = null)
		{
			UpcVersionESup5Barcode upcVersionESup = new UpcVersionESup5Barcode(value, 0f, 0f);
			upcVersionESup.NewPage = newPage;
			upcVersionESup.AutoLayoutTopPadding = topPadding;
			Elements.Add(upcVersionESup);
			return upcVersionESup;
		}

		/// <summary>
		/// Creates the table element (CellSpanInfo) with full content bounds; Paginate detects it
		/// through GetElementType and uses the table branch, which can split it across pages.
		/// </summary>
		public CellSpanInfo AddTable2(bool newPage = false, float? topPadding = null)
		{
			CellSpanInfo table = new CellSpanInfo(0f, 0f, contentWidth, contentHeight);
			table.NewPage = newPage;
			table.AutoLayoutTopPadding = topPadding;
			Elements.Add(table);
			return table;
		}

		/// <summary>
		/// pageNumber and filePath are passed unchanged to the element, which does the importing.
		/// </summary>
		public ImportedPageElement AddImportedPage(string filePath, int pageNumber, bool newPage = false, float? topPadding = null)
		{
			ImportedPageElement importedPage = new ImportedPageElement(filePath, pageNumber, 0f, 0f);
			importedPage.NewPage = newPage;
			importedPage.AutoLayoutTopPadding = topPadding;
			Elements.Add(importedPage);
			return importedPage;
		}

		public ImportedPageElement AddImportedPage(ImportedPageContents contents, bool newPage = false, float? topPadding = null)
		{
			ImportedPageElement importedPage = new ImportedPageElement(contents, 0f, 0f);
			importedPage.NewPage = newPage;
			importedPage.AutoLayoutTopPadding = topPadding;
			Elements.Add(importedPage);
			return importedPage;
		}

		public ImportedPageElement AddImportedPage(ConditionalPdfPage pdfPage, bool newPage = false, float? topPadding = null)
		{
			ImportedPageElement importedPage = new ImportedPageElement(pdfPage, 0f, 0f);
			importedPage.NewPage = newPage;
			importedPage.AutoLayoutTopPadding = topPadding;
			Elements.Add(importedPage);
			return importedPage;
		}

		/// <summary>
		/// Runs Paginate and appends all resulting pages to a new document object. Calling it twice
		/// paginates again starting from the page and cursor the first run left behind.
		/// </summary>
		public PdfResources GetDocument()
		{
			PdfResources document = new PdfResources();
			PageCollection pageCollection = Paginate();
			document.Pages.AppendPages(pageCollection);
			return document;
		}

		/// <summary>
		/// Walks Elements once in order, moving currentY down the content area of currentPage and
		/// closing a page into the collection whenever an element asks for a new page or does not
		/// fit. State is not reset at entry, so currentPage and currentY continue from any earlier
		/// call.
		/// </summary>
		internal PageCollection Paginate()
		{
			PageCollection pageCollection = new PageCollection();
			foreach (DocumentElement element in Elements)
			{
				// A new-page request only closes the current page when it holds something, so an
				// element flagged NewPage at the start of a page does not leave an empty page
				// behind.
				if (element.NewPage && currentPage.Elements.Count > 0)
				{
					pageCollection.Add(currentPage);
					currentY = 0f;
					currentPage = CreatePage();
				}
				// An element's own AutoLayoutTopPadding wins over the shared padding. Example:
				// padding 10 and an element with top padding 0 gives spacing 0; with no top
				// padding, spacing is 10.
				float spacing = 0f;
				if (element.AutoLayoutTopPadding.HasValue)
				{
					spacing = element.AutoLayoutTopPadding.Value;
				}
				else
				{
					spacing = padding;
				}

				if (element is FlowableElement)
				{
					FlowableElement flowable = (FlowableElement)element;
					// Argument order is height then width. The flowable first gets the whole
					// content area so its required height and leading can be measured before it is
					// fitted.
					flowable.Resize(contentHeight, contentWidth);
					bool resized = false;
					// Space left on the page below the cursor after the gap. Example:
					// contentHeight 700, currentY 650, spacing 10 gives 40.
					float remaining = contentHeight - currentY - spacing;
					if (currentY != 0f)
					{
						if (!element.AutoLayoutTopPadding.HasValue)
						{
							remaining = contentHeight - currentY - padding;
						}
					}

					bool overflows = false;
					// Starts a new page when nothing is left or the element's leading does not fit
					// in what is left. Example: contentHeight 700, currentY 695, spacing 10 gives
					// remaining -5, so the page closes and remaining becomes 690.
					if (remaining <= 0f || flowable.LeadingExceeds(remaining))
					{
						pageCollection.Add(currentPage);
						currentY = 0f;
						remaining = contentHeight - spacing;
						// Resized to the fresh page height minus the gap, the height a first
						// segment may use on the new page.
						flowable.Resize(remaining, contentWidth);
						currentPage = CreatePage();
					}

					// Below existing content, an element that would extend past the bottom is
					// shrunk to the remaining space and flagged to split; either way its top is
					// set to the cursor plus the gap.
					if (currentY != 0f)
					{
						// Example: currentY 500, spacing 10, required 300, contentHeight 700: 810
						// exceeds 700, so the element is resized to the remaining 190 and marked
						// as overflowing.
						if (currentY + spacing + flowable.GetRequiredHeight() > contentHeight)
						{
							flowable.Resize(remaining, contentWidth);
							overflows = true;
							resized = true;
						}
						// The value passed is the element's top offset in the content area; the
						// cursor moves past the gap here, and the element's own height is added
						// after placement.
						element.SetRemainingHeight(currentY + spacing);
						currentY += spacing;
					}
					else if (element.AutoLayoutTopPadding.HasValue)
					{
						// At the top of a page only an explicit top padding shifts the element
						// down; with default padding a flowable starts at 0 with no gap. Setting
						// resized makes later split pieces get resized too.
						flowable.Resize(remaining, contentWidth);
						element.SetRemainingHeight(spacing);
						currentY = spacing;
						resized = true;
					}

					// Tables follow their own splitting rules; the flowable is cast to
					// CellSpanInfo to read its required width and box Height.
					if (element.GetElementType() == ModeKind.Table)
					{
						// A table wider than the content area starts on a fresh page when it sits
						// below other content, less than half the page is left and it does not fit
						// there. Example: contentHeight 700, remaining 300 (under 350) and
						// required height 400 moves it.
						if (currentY != 0f && ((CellSpanInfo)flowable).GetRequiredWidth() > contentWidth && remaining < 0.5f * contentHeight && remaining < flowable.GetRequiredHeight())
						{
							pageCollection.Add(currentPage);
							currentY = 0f;
							currentPage = CreatePage();
							flowable.Resize(contentHeight, contentWidth);
							flowable.SetY(0f);
						}

						bool breakPage = true;
						// The cursor advances by the smaller of the table's required height and
						// its box Height. Example: required 900 with Height 690 advances by 690,
						// the part that fits on this page.
						float segmentHeight = flowable.GetRequiredHeight();
						if (segmentHeight > ((CellSpanInfo)flowable).Height)
						{
							remaining = contentHeight - currentY - ((CellSpanInfo)flowable).Height;
							currentY += ((CellSpanInfo)flowable).Height;
						}
						else
						{
							remaining = contentHeight - currentY - segmentHeight;
							currentY += segmentHeight;
						}

						// Each pass places the current segment on the page, then asks for the
						// overflow beyond one content height. A following segment shorter than
						// what is left stays on the same page, offset by padding; otherwise it is
						// set to 0 and goes to a new page.
						do
						{
							currentPage.Elements.Add(flowable.GetElement());
							flowable = flowable.GetOverflow(contentHeight);
							if (flowable != null)
							{
								segmentHeight = ((CellSpanInfo)flowable).GetRequiredHeight();
								// Strictly less, so a segment exactly equal to remaining goes to
								// the next page. Example: remaining 200, segment 150, padding 10:
								// placed at currentY plus 10, the cursor grows by 160 and
								// remaining drops to 40.
								if (segmentHeight < remaining)
								{
									breakPage = false;
									flowable.SetY(currentY + padding);
									currentY += segmentHeight + padding;
									remaining -= segmentHeight + padding;
								}
								else
								{
									flowable.SetY(0f);
									breakPage = true;
								}
							}
							else
							{
								// No overflow left: the loop ends without closing the page, so the
								// following elements continue below the table.
								breakPage = false;
							}

							// After a break, the cursor is set to the smaller of required height
							// and box Height of the segment that the next pass places on the new
							// page.
							if (breakPage)
							{
								pageCollection.Add(currentPage);
								currentY = 0f;
								currentPage = CreatePage();
								if (flowable.GetRequiredHeight() > ((CellSpanInfo)flowable).Height)
								{
									remaining = contentHeight - currentY - ((CellSpanInfo)flowable).Height;
									currentY = ((CellSpanInfo)flowable).Height;
								}
								else
								{
									remaining = contentHeight - currentY - flowable.GetRequiredHeight();
									currentY = flowable.GetRequiredHeight();
								}
							}
						}
						while (flowable != null);
					}
					else if (overflows || flowable.GetRequiredHeight() > remaining)
					{
						// Non-table split, taken when the element was flagged to overflow or needs
						// more height than remains. While firstSegment is true, each piece is
						// added and its page closed at once; once a leftover piece is shorter than
						// contentHeight, that piece stays on the new page with the cursor below
						// it.
						bool firstSegment = true;
						do
						{
							currentPage.Elements.Add(flowable.GetElement());
							if (firstSegment)
							{
								pageCollection.Add(currentPage);
								currentY = 0f;
								currentPage = CreatePage();
							}
							// When the element was resized earlier, each overflow piece is resized
							// to the full content area and moved to the top; otherwise the
							// overflow is used exactly as the element returns it.
							if (resized)
							{
								flowable = flowable.GetOverflow();
								if (flowable != null)
								{
									flowable.Resize(contentHeight, contentWidth);
									flowable.SetY(0f);
								}
							}
							else
							{
								flowable = flowable.GetOverflow();
							}

							if (flowable != null)
							{
								float requiredHeight = flowable.GetRequiredHeight();
								// A piece of contentHeight or more keeps firstSegment true, so its
								// page is closed right after it is added; a shorter piece moves
								// the cursor down from 0 by its height.
								if (requiredHeight < contentHeight)
								{
									firstSegment = false;
									currentY += requiredHeight;
								}
							}
						}
						while (flowable != null);
					}
					else
					{
						// Fits in the space left: placed as is, and the cursor moves down by its
						// required height.
						currentPage.Elements.Add(flowable.GetElement());
						currentY += flowable.GetRequiredHeight();
					}

				}
				else
				{
					// Elements that do not flow are placed whole and never split; one taller than
					// contentHeight is still placed on a new page at the gap offset.
					float elementHeight = 0f;
					float top = 0f;
					if (element is ISizedElement)
					{
						ISizedElement sized = (ISizedElement)element;
						// A non-zero GetRemainingHeight result, measured against contentWidth, is
						// used and written into the element's Height; zero means the element's own
						// Height is kept.
						if (element.GetRemainingHeight(contentWidth) == 0f)
						{
							elementHeight = sized.Height;
						}
						else
						{
							elementHeight = element.GetRemainingHeight(contentWidth);
							sized.Height = elementHeight;
						}

						// Unlike flowables, these elements get the gap even at the top of a page.
						// Example: contentHeight 700, currentY 660, spacing 10, height 50: 720
						// exceeds 700, so a new page starts with top 10 and the cursor ends at 60.
						if (currentY != 0f)
						{
							if (currentY + spacing + elementHeight > contentHeight)
							{
								pageCollection.Add(currentPage);
								currentPage = CreatePage();
								currentY = 0f;
								top = spacing;
							}
							else
							{
								top = currentY + spacing;
							}
						}
						else
						{
							top = currentY + spacing;
						}

						// The top offset is handed to the element; the cursor is moved to its
						// bottom once it is added.
						element.SetRemainingHeight(top);
					}
					else
					{
						DocumentElement other = element;
						// These elements report their height only through GetRemainingHeight; the
						// fit test and top offset work as in the sized branch.
						elementHeight = other.GetRemainingHeight(contentWidth);
						if (currentY != 0f)
						{
							if (currentY + spacing + elementHeight > contentHeight)
							{
								pageCollection.Add(currentPage);
								currentPage = CreatePage();
								currentY = 0f;
								top = spacing;
							}
							else
							{
								top = currentY + spacing;
							}
						}
						else
						{
							top = currentY + spacing;
						}

						other.SetRemainingHeight(top);
					}

					currentPage.Elements.Add(element);
					// The cursor is set rather than incremented, so it equals the bottom of the
					// last placed element including its gap.
					currentY = top + elementHeight;
				}
			}
			// The final page is added only if it received elements, so a trailing page with
			// nothing on it is dropped.
			if (currentPage.Elements.Count > 0)
			{
				pageCollection.Add(currentPage);
			}
			return pageCollection;
		}

		/// <summary>
		/// Without layoutDimensions, a new page copies width and height from currentPage and
		/// applies pageMargins on every side; with it, every page shares the one PageDimensions
		/// instance.
		/// </summary>
		private PdfPage CreatePage()
		{
			if (layoutDimensions == null)
			{
				return new PdfPage(new PageDimensions(currentPage.Dimensions.Width, currentPage.Dimensions.Height, pageMargins));
			}
			return new PdfPage(layoutDimensions);
		}

		/// <summary>
		/// Changing Padding affects only later Paginate calls, since the value is read during
		/// pagination, not when elements are added.
		/// </summary>
		public float Padding
		{
			get
			{
				return padding;
			}
			set
			{
				padding = value;
			}
		}
	}
}
