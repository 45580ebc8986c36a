using System;
using Units;
using Graphics.BelleTor;
using Core.BelleTor.Merger;
using BelleTor.LayoutEngine;
using PdfMerging;

namespace Native.Constants {

/// <summary>
/// Reads the child tags of the current tag, one by one, until its end tag: read is called with
/// the reader on each child's start tag and must leave it on that child's last tag. The reader is
/// left on the end tag.
/// </summary>
internal static class ChildTags {
   internal static void Read(DlexReader reader, Action<int> read) {
      int terminator = reader.TagName;
      reader.CloseTag();
      while(reader.TagName != terminator && reader.TagName != 0) {
         read(reader.TagName);
         reader.CloseTag();
      }
   }

   /// <summary>
   /// Reads the path and page number attributes of a PDF page used as a background and loads
   /// that page through the layout's resource provider.
   /// </summary>
   internal static ConditionalPdfPage ReadPdfPage(DlexReader reader, string filePath, int pageNumber) {
      if(filePath == null) {
         return null;
      }
      MergeDocument document = reader.DlexFile.ResourceProvider != null
         ? reader.DlexFile.ResourceProvider.GetPdfDocument(filePath)
         : new MergeDocument(filePath);
      return document.GetPage(pageNumber < 1 ? 1 : pageNumber);
   }
}

/// <summary>
/// A header, footer or template part of a report: its id, height and elements (read as a
/// HeaderFooterPart), and the parts shown instead of it when their condition holds. The part
/// reader accepts element tags only, so parts read from a layout have no conditional parts.
/// </summary>
internal class PartInfo {
   string id;
   Length2 height;
   bool autoSplit;
   ElementList2 elements;
   ConditionalPartList conditionalParts;
   
   /// <summary>
   /// An empty part, for a report that has none of this kind.
   /// </summary>
   internal PartInfo() {
      this.elements = new ElementList2();
   }
   
   internal PartInfo(DlexReader reader) {
      HeaderFooterPart part = new HeaderFooterPart(reader);
      this.id = part.Id;
      this.height = part.Height;
      this.autoSplit = part.AutoSplit;
      this.elements = part.Elements;
   }
   
   internal string Id {
      get { return id; }
   }
   
   internal Length2 Height {
      get { return height; }
   }
   
   internal bool AutoSplit {
      get { return autoSplit; }
   }
   
   internal ElementList2 DefaultElements {
      get { return elements; }
   }
   
   internal ConditionalPartList ConditionalParts {
      get { return conditionalParts; }
   }
}

/// <summary>
/// The header of a report, shown at the top of each of its pages.
/// </summary>
internal class PageHeaderInfo : PartInfo {
   internal PageHeaderInfo() {}
   
   internal PageHeaderInfo(DlexReader reader) : base(reader) {}
   
   internal ConditionalPartList ConditionalHeaders {
      get { return ConditionalParts; }
   }
}

/// <summary>
/// The footer of a report, shown at the bottom of each of its pages.
/// </summary>
internal class PageFooterInfo : PartInfo {
   internal PageFooterInfo() {}
   
   internal PageFooterInfo(DlexReader reader) : base(reader) {}
   
   internal ConditionalPartList ConditionalFooters {
      get { return ConditionalParts; }
   }
}

/// <summary>
/// The header of a sub-report (a group).
/// </summary>
internal class GroupHeaderInfo : PartInfo {
   internal GroupHeaderInfo() {}
   
   internal GroupHeaderInfo(DlexReader reader) : base(reader) {}
   
   internal ConditionalPartList ConditionalHeaders {
      get { return ConditionalParts; }
   }
}

/// <summary>
/// The footer of a sub-report (a group).
/// </summary>
internal class GroupFooterInfo : PartInfo {
   internal GroupFooterInfo() {}
   
   internal GroupFooterInfo(DlexReader reader) : base(reader) {}
   
   internal ConditionalPartList ConditionalFooters {
      get { return ConditionalParts; }
   }
}

/// <summary>
/// The template of a report: elements drawn on every page, over an optional page of a PDF
/// file (pdfPath, pdfPageNumber attributes are read by the template's HeaderFooterPart reader
/// through TemplatePdfPage).
/// </summary>
internal class TemplateInfo : PartInfo {
   ConditionalPdfPage pdfPage;
   
   internal TemplateInfo(DlexReader reader, ConditionalPdfPage pdfPage) : base(reader) {
      this.pdfPage = pdfPage;
   }
   
   internal ConditionalPdfPage PdfPage {
      get { return pdfPage; }
   }
   
   internal ConditionalPartList ConditionalTemplates {
      get { return ConditionalParts; }
   }
}

/// <summary>
/// A part shown instead of the default one when its condition (FirstPage, LastPage, ...) holds:
/// its elements, whether the default elements are drawn too, and an optional PDF page.
/// </summary>
internal class ConditionalPartInfo {
   string id;
   Layout.PageBreaks.Condition condition;
   bool inheritElements;
   ElementList2 elements;
   ConditionalPdfPage pdfPage;
   ConditionalPartInfo next;
   
   internal ConditionalPartInfo(string id, Layout.PageBreaks.Condition condition, bool inheritElements, ElementList2 elements, ConditionalPdfPage pdfPage) {
      this.id = id;
      this.condition = condition;
      this.inheritElements = inheritElements;
      this.elements = elements;
      this.pdfPage = pdfPage;
   }
   
   internal string Id {
      get { return id; }
   }
   
   internal Layout.PageBreaks.Condition Condition {
      get { return condition; }
   }
   
   internal bool InheritElements {
      get { return inheritElements; }
   }
   
   internal ElementList2 Elements {
      get { return elements; }
   }
   
   internal ConditionalPdfPage PdfPage {
      get { return pdfPage; }
   }
   
   internal ConditionalPartInfo Next {
      get { return next; }
      set { next = value; }
   }
}

/// <summary>
/// The conditional parts of a header, footer or template, in document order.
/// </summary>
internal class ConditionalPartList {
   ConditionalPartInfo first;
   ConditionalPartInfo last;
   int count;
   
   internal void Add(ConditionalPartInfo part) {
      if(first == null) {
         first = last = part;
      }
      else {
         last = last.Next = part;
      }
      count++;
   }
   
   internal int Count {
      get { return count; }
   }
   
   internal ConditionalPartInfo First {
      get { return first; }
   }
}

/// <summary>
/// One part of a run of parts of the same tag (ElementList): a header/footer part read at the
/// reader, as a HeaderFooterSection for the section tag, else as a HeaderFooterPart.
/// </summary>
internal class ElementNode {
   ReportPartBase part;
   ElementNode next;
   
   internal ElementNode(DlexReader reader, bool section) {
      if(section) {
         part = new HeaderFooterSection(reader);
      }
      else {
         part = new HeaderFooterPart(reader);
      }
      reader.CloseTag();
   }
   
   internal ReportPartBase Part {
      get { return part; }
   }
   
   internal ElementNode Next {
      get { return next; }
      set { next = value; }
   }
}

/// <summary>
/// A report page area: its data, page size and margins, columns, template, header, detail and
/// footer. The children are read by tag name (template, header, detail, footer).
/// </summary>
internal class PageLayout : PageItem {
   string id;
   string dataName;
   PageSize pageSize = PageSize.Letter;
   PageOrientation orientation = PageOrientation.Portrait;
   float topMargin = 50f;
   float bottomMargin = 50f;
   float leftMargin = 50f;
   float rightMargin = 50f;
   int columnCount = 1;
   Length2 columnSpacing;
   Length2 rowSpacing;
   NativeCodes columnLayout = NativeCodes.Flowing;
   ConditionalPdfPage pdfPage;
   TemplateInfo template;
   PageHeaderInfo header;
   HeaderFooterPart detail;
   PageFooterInfo footer;
   
   internal PageLayout() {}
   
   /// <summary>
   /// Reads the page area at the reader, leaving it on the area's end tag.
   /// </summary>
   internal void Read(DlexReader reader) {
      string pdfPath = null;
      int pdfPageNumber = 1;
      while(reader.WithinTag) {
         int name = reader.AttributeName;
         if(name == 2660 /*ID*/) {
            id = reader.ReadString();
         }
         else if(name == NameObjectBase.ComputeKey("dataName")) {
            dataName = reader.ReadString();
         }
         else if(name == NameObjectBase.ComputeKey("pageSize")) {
            pageSize = PageSizeFromCode(NameObjectBase.ComputeKey(reader.ReadString()));
         }
         else if(name == NameObjectBase.ComputeKey("pageOrientation")) {
            orientation = string.Compare(reader.ReadString(), "landscape", true) == 0 ? PageOrientation.Landscape : PageOrientation.Portrait;
         }
         else if(name == NameObjectBase.ComputeKey("topMargin")) {
            topMargin = reader.ReadFloat();
         }
         else if(name == NameObjectBase.ComputeKey("bottomMargin")) {
            bottomMargin = reader.ReadFloat();
         }
         else if(name == NameObjectBase.ComputeKey("leftMargin")) {
            leftMargin = reader.ReadFloat();
         }
         else if(name == NameObjectBase.ComputeKey("rightMargin")) {
            rightMargin = reader.ReadFloat();
         }
         else if(name == NameObjectBase.ComputeKey("columns")) {
            columnCount = reader.ReadInt();
         }
         else if(name == NameObjectBase.ComputeKey("columnSpacing")) {
            columnSpacing = Length2.FromSingle(reader.ReadFloat());
         }
         else if(name == NameObjectBase.ComputeKey("rowSpacing")) {
            rowSpacing = Length2.FromSingle(reader.ReadFloat());
         }
         else if(name == NameObjectBase.ComputeKey("columnLayout")) {
            columnLayout = (NativeCodes)NameObjectBase.ComputeKey(reader.ReadString());
         }
         else if(name == NameObjectBase.ComputeKey("pdfPath")) {
            pdfPath = reader.ReadString();
         }
         else if(name == NameObjectBase.ComputeKey("pdfPageNumber")) {
            pdfPageNumber = reader.ReadInt();
         }
         else {
            throw new FormulaException("A report element contains an invalid attribute.");
         }
      }
      pdfPage = ChildTags.ReadPdfPage(reader, pdfPath, pdfPageNumber);
      reader.DefaultScope = id;
      if(!reader.TagClosed) {
         ChildTags.Read(reader, tag => {
            if(tag == NameObjectBase.ComputeKey("template")) {
               template = new TemplateInfo(reader, null);
            }
            else if(tag == NameObjectBase.ComputeKey("header")) {
               header = new PageHeaderInfo(reader);
            }
            else if(tag == NameObjectBase.ComputeKey("detail")) {
               reader.AllowPageAggregateFunctions = false;
               detail = new HeaderFooterPart(reader);
               reader.AllowPageAggregateFunctions = true;
            }
            else if(tag == NameObjectBase.ComputeKey("footer")) {
               footer = new PageFooterInfo(reader);
            }
            else {
               throw new FormulaException("Invalid report part.");
            }
         });
      }
      if(detail == null) {
         throw new FormulaException("The report " + id + " has no detail.");
      }
      if(header == null) {
         header = new PageHeaderInfo();
      }
      if(footer == null) {
         footer = new PageFooterInfo();
      }
   }
   
   internal override void Render(LayoutSectionList driver) {
      driver.AddSection(this);
   }
   
   internal string Id {
      get { return id; }
   }
   
   internal string DataName {
      get { return dataName; }
   }
   
   internal PageDimensions PageDimensions {
      get {
         PageDimensions dimensions = new PageDimensions(pageSize, orientation);
         dimensions.SetMargins(leftMargin, topMargin, rightMargin, bottomMargin);
         return dimensions;
      }
   }
   
   internal ConditionalPdfPage PdfPage {
      get { return pdfPage; }
   }
   
   internal int ColumnCount {
      get { return columnCount; }
   }
   
   internal Length2 ColumnSpacing {
      get { return columnSpacing; }
   }
   
   internal Length2 RowSpacing {
      get { return rowSpacing; }
   }
   
   internal NativeCodes ColumnLayout {
      get { return columnLayout; }
   }
   
   internal TemplateInfo Template {
      get { return template; }
   }
   
   internal PageHeaderInfo Header {
      get { return header; }
   }
   
   internal HeaderFooterPart Detail {
      get { return detail; }
   }
   
   internal PageFooterInfo Footer {
      get { return footer; }
   }
}

/// <summary>
/// A page area without data: one page of the given size with its elements, over an optional
/// page of a PDF file.
/// </summary>
internal class ColumnLayout : PageItem {
   string id;
   PageSize pageSize = PageSize.Letter;
   PageOrientation orientation = PageOrientation.Portrait;
   float margins = 50f;
   ConditionalPdfPage pdfPage;
   ElementList2 elements = new ElementList2();
   
   internal ColumnLayout() {}
   
   /// <summary>
   /// Reads the page area at the reader and moves on to the tag after it.
   /// </summary>
   internal void Read(DlexReader reader) {
      string pdfPath = null;
      int pdfPageNumber = 1;
      while(reader.WithinTag) {
         int name = reader.AttributeName;
         if(name == 2660 /*ID*/) {
            id = reader.ReadString();
         }
         else if(name == NameObjectBase.ComputeKey("pageSize")) {
            pageSize = PageSizeFromCode(NameObjectBase.ComputeKey(reader.ReadString()));
         }
         else if(name == NameObjectBase.ComputeKey("pageOrientation")) {
            orientation = string.Compare(reader.ReadString(), "landscape", true) == 0 ? PageOrientation.Landscape : PageOrientation.Portrait;
         }
         else if(name == NameObjectBase.ComputeKey("margins")) {
            margins = reader.ReadFloat();
         }
         else if(name == NameObjectBase.ComputeKey("pdfPath")) {
            pdfPath = reader.ReadString();
         }
         else if(name == NameObjectBase.ComputeKey("pdfPageNumber")) {
            pdfPageNumber = reader.ReadInt();
         }
         else {
            throw new FormulaException("A page element contains an invalid attribute.");
         }
      }
      pdfPage = ChildTags.ReadPdfPage(reader, pdfPath, pdfPageNumber);
      reader.DefaultScope = id;
      if(!reader.TagClosed) {
         // The page's elements are the children of its one elements tag.
         reader.CloseTag();
         if(reader.TagName == NameObjectBase.ComputeKey("elements")) {
            elements = new HeaderFooterPart(reader).Elements;
            reader.CloseTag();
         }
         reader.CloseTag();
      }
      reader.CloseTag();
   }
   
   internal override void Render(LayoutSectionList driver) {
      driver.AddSection(this);
   }
   
   internal string Id {
      get { return id; }
   }
   
   internal PageDimensions PageDimensions {
      get { return new PageDimensions(pageSize, orientation); }
   }
   
   internal float Margins {
      get { return margins; }
   }
   
   internal ConditionalPdfPage PdfPage {
      get { return pdfPage; }
   }
   
   internal ElementList2 Elements {
      get { return elements; }
   }
}

/// <summary>
/// A sub-report: its own data (dataName), position and width, columns, header, detail and
/// footer, and the field it groups its records by (groupBy).
/// </summary>
internal class FieldElement : ReportElement {
   string id;
   string dataName;
   Length2 x;
   Length2 y;
   Length2 width;
   int columnCount = 1;
   Length2 columnSpacing;
   Length2 rowSpacing;
   NativeCodes columnLayout = NativeCodes.Flowing;
   GroupHeaderInfo header;
   HeaderFooterPart detail;
   GroupFooterInfo footer;
   DataBinding.VariableReference groupByField;
   
   internal FieldElement(DlexReader reader) {
      while(reader.WithinTag) {
         int name = reader.AttributeName;
         if(name == 2660 /*ID*/) {
            id = reader.ReadString();
         }
         else if(name == 56 /*X*/) {
            x = Length2.FromSingle(reader.ReadFloat());
         }
         else if(name == 57 /*Y*/) {
            y = Length2.FromSingle(reader.ReadFloat());
         }
         else if(name == 933645608 /*WIDTH*/) {
            width = Length2.FromSingle(reader.ReadFloat());
         }
         else if(name == NameObjectBase.ComputeKey("dataName")) {
            dataName = reader.ReadString();
         }
         else if(name == NameObjectBase.ComputeKey("columns")) {
            columnCount = reader.ReadInt();
         }
         else if(name == NameObjectBase.ComputeKey("columnSpacing")) {
            columnSpacing = Length2.FromSingle(reader.ReadFloat());
         }
         else if(name == NameObjectBase.ComputeKey("rowSpacing")) {
            rowSpacing = Length2.FromSingle(reader.ReadFloat());
         }
         else if(name == NameObjectBase.ComputeKey("columnLayout")) {
            columnLayout = (NativeCodes)NameObjectBase.ComputeKey(reader.ReadString());
         }
         else if(name == NameObjectBase.ComputeKey("groupBy")) {
            groupByField = reader.ReadDataDefinition();
         }
         else {
            throw new FormulaException("A subReport element contains an invalid attribute.");
         }
      }
      if(!reader.TagClosed) {
         bool allowPage = reader.AllowPageAggregateFunctions;
         string parentScope = reader.DefaultScope;
         reader.DefaultScope = id;
         ChildTags.Read(reader, tag => {
            if(tag == NameObjectBase.ComputeKey("header")) {
               header = new GroupHeaderInfo(reader);
            }
            else if(tag == NameObjectBase.ComputeKey("detail")) {
               reader.AllowPageAggregateFunctions = false;
               detail = new HeaderFooterPart(reader);
               reader.AllowPageAggregateFunctions = allowPage;
            }
            else if(tag == NameObjectBase.ComputeKey("footer")) {
               footer = new GroupFooterInfo(reader);
            }
            else {
               throw new FormulaException("Invalid sub-report part.");
            }
         });
         // Takes the sub-report's end tag, as the element readers of a part do.
         reader.CloseTag();
         reader.DefaultScope = parentScope;
      }
      if(detail == null) {
         throw new FormulaException("The sub-report " + id + " has no detail.");
      }
      if(header == null) {
         header = new GroupHeaderInfo();
      }
      if(footer == null) {
         footer = new GroupFooterInfo();
      }
   }
   
   internal override BelleTor.LayoutEngine.ReportElement CreateLayoutElement(ILayoutItem layoutItem) {
      return new BelleTor.LayoutEngine.LayoutElements.LayoutBody(layoutItem, this);
   }
   
   internal override string Id {
      get { return id; }
   }
   
   internal string DataName {
      get { return dataName; }
   }
   
   internal Length2 X {
      get { return x; }
   }
   
   internal Length2 Y {
      get { return y; }
   }
   
   internal Length2 Width {
      get { return width; }
   }
   
   internal int ColumnCount {
      get { return columnCount; }
   }
   
   internal Length2 ColumnSpacing {
      get { return columnSpacing; }
   }
   
   internal Length2 RowSpacing {
      get { return rowSpacing; }
   }
   
   internal NativeCodes ColumnLayout {
      get { return columnLayout; }
   }
   
   internal GroupHeaderInfo Header {
      get { return header; }
   }
   
   internal HeaderFooterPart Detail {
      get { return detail; }
   }
   
   internal GroupFooterInfo Footer {
      get { return footer; }
   }
   
   internal DataBinding.VariableReference GroupByField {
      get { return groupByField; }
   }
}
}
