using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using Appearance;
using DataBinding;
using Graphics.BelleTor;
using PdfMerging;

namespace BelleTor.LayoutEngine
{
	/// <summary>
	/// Reads a DLEX layout one tag at a time. The whole file is taken in when the reader is
	/// built (the caller may close the stream afterwards). Element and attribute names are
	/// handed out as int hashes (TagName, AttributeName), made with the scheme of the layout's
	/// name constants: each character adds its code mod 64 as six bits, and every fifth character
	/// the group is folded into the result by XOR.
	/// The reader stands on a tag: on a start tag its attributes are read one by one while
	/// WithinTag is true (each Read* call takes the current attribute's value and moves to the
	/// next); TagClosed then tells whether the tag closed itself. CloseTag moves to the next start
	/// or end tag; on an end tag just reached it first takes that end tag, staying on it.
	/// </summary>
	internal class DlexReader
	{
		private List<Token> tokens = new List<Token>();
		private int index;
		private int attributeIndex;
		private bool endTagTaken;
		private DlexDocument dlexFile;
		private bool allowPageAggregateFunctions = true;
		private string defaultScope;

		internal DlexReader(Stream stream, DlexDocument dlexFile)
		{
			this.dlexFile = dlexFile;
			this.Load(stream);
		}

		internal DlexReader(byte[] data, DlexDocument dlexFile)
		{
			this.dlexFile = dlexFile;
			this.Load(new MemoryStream(data, false));
		}

		private void Load(Stream stream)
		{
			XmlReaderSettings settings = new XmlReaderSettings();
			settings.IgnoreComments = true;
			settings.IgnoreProcessingInstructions = true;
			settings.DtdProcessing = DtdProcessing.Prohibit;
			using (XmlReader reader = XmlReader.Create(stream, settings))
			{
				while (reader.Read())
				{
					switch (reader.NodeType)
					{
						case XmlNodeType.Element:
							Token start = new Token(TokenKind.Start, reader.LocalName);
							start.SelfClosed = reader.IsEmptyElement;
							if (reader.MoveToFirstAttribute())
							{
								do
								{
									if (reader.Prefix != "xmlns" && reader.LocalName != "xmlns")
									{
										start.Attributes.Add(new KeyValuePair<string, string>(reader.LocalName, reader.Value));
									}
								}
								while (reader.MoveToNextAttribute());
								reader.MoveToElement();
							}
							this.tokens.Add(start);
							break;
						case XmlNodeType.EndElement:
							this.tokens.Add(new Token(TokenKind.End, reader.LocalName));
							break;
						case XmlNodeType.Text:
						case XmlNodeType.CDATA:
						case XmlNodeType.SignificantWhitespace:
						case XmlNodeType.Whitespace:
							Token text = new Token(TokenKind.Text, null);
							text.Value = reader.Value;
							this.tokens.Add(text);
							break;
					}
				}
			}
			this.index = -1;
			this.MoveToNextTag();
		}

		private Token Current
		{
			get { return this.index < this.tokens.Count ? this.tokens[this.index] : null; }
		}

		private void MoveToNextTag()
		{
			do
			{
				this.index++;
			}
			while (this.index < this.tokens.Count && this.tokens[this.index].Kind == TokenKind.Text);
			this.attributeIndex = 0;
			this.endTagTaken = false;
		}

		/// <summary>
		/// The layout being read (for its resources and fonts).
		/// </summary>
		internal DlexDocument DlexFile
		{
			get { return this.dlexFile; }
		}

		/// <summary>
		/// Whether the expressions read now may use page-level aggregate functions (set while a
		/// header or footer is read).
		/// </summary>
		internal bool AllowPageAggregateFunctions
		{
			get { return this.allowPageAggregateFunctions; }
			set { this.allowPageAggregateFunctions = value; }
		}

		/// <summary>
		/// The id of the report part being read: the scope and query of the aggregate functions
		/// that name none.
		/// </summary>
		internal string DefaultScope
		{
			get { return this.defaultScope; }
			set { this.defaultScope = value; }
		}

		/// <summary>
		/// Hash of the current tag's name (start or end tag); 0 past the end of the file.
		/// </summary>
		internal int TagName
		{
			get
			{
				Token token = this.Current;
				return token == null ? 0 : token.Hash;
			}
		}

		/// <summary>
		/// True while the current start tag has an attribute left to read.
		/// </summary>
		internal bool WithinTag
		{
			get
			{
				Token token = this.Current;
				return token != null && token.Kind == TokenKind.Start && this.attributeIndex < token.Attributes.Count;
			}
		}

		/// <summary>
		/// True when the current start tag closed itself ("/>"): it has no content and no end tag.
		/// </summary>
		internal bool TagClosed
		{
			get
			{
				Token token = this.Current;
				return token == null || (token.Kind == TokenKind.Start && token.SelfClosed);
			}
		}

		/// <summary>
		/// Hash of the current attribute's name.
		/// </summary>
		internal int AttributeName
		{
			get { return NameObjectBase.ComputeKey(this.Current.Attributes[this.attributeIndex].Key); }
		}

		/// <summary>
		/// On an end tag just reached, takes it and stays there; otherwise moves to the next start
		/// or end tag.
		/// </summary>
		internal void CloseTag()
		{
			Token token = this.Current;
			if (token != null && token.Kind == TokenKind.End && !this.endTagTaken)
			{
				this.endTagTaken = true;
				return;
			}
			this.MoveToNextTag();
		}

		/// <summary>
		/// Passes over the current attribute.
		/// </summary>
		internal void SkipAttribute()
		{
			this.attributeIndex++;
		}

		private string ReadValue()
		{
			string value = this.Current.Attributes[this.attributeIndex].Value;
			this.attributeIndex++;
			return value;
		}

		internal string ReadString()
		{
			return this.ReadValue();
		}

		internal float ReadFloat()
		{
			string value = this.ReadValue();
			try
			{
				return float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
			}
			catch (FormatException)
			{
				throw new FormulaException("Invalid number \"" + value + "\" in the layout.");
			}
		}

		internal int ReadInt()
		{
			string value = this.ReadValue();
			try
			{
				return int.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture);
			}
			catch (FormatException)
			{
				throw new FormulaException("Invalid integer \"" + value + "\" in the layout.");
			}
		}

		internal bool ReadBoolean()
		{
			string value = this.ReadValue().Trim();
			if (string.Compare(value, "true", true) == 0 || value == "1")
			{
				return true;
			}
			if (string.Compare(value, "false", true) == 0 || value == "0" || value.Length == 0)
			{
				return false;
			}
			throw new FormulaException("Invalid boolean \"" + value + "\" in the layout.");
		}

		/// <summary>
		/// Reads an enum value by its name, in any letter case.
		/// </summary>
		private T ReadEnum<T>(string what)
		{
			string value = this.ReadValue().Trim();
			try
			{
				return (T)Enum.Parse(typeof(T), value, true);
			}
			catch (ArgumentException)
			{
				throw new FormulaException("Invalid " + what + " \"" + value + "\" in the layout.");
			}
		}

		internal HorizontalAlignment ReadHorizontalAlign()
		{
			return this.ReadEnum<HorizontalAlignment>("horizontal alignment");
		}

		internal VerticalAlign ReadVerticalAlign()
		{
			return this.ReadEnum<VerticalAlign>("vertical alignment");
		}

		internal TextAlignment ReadTextAlignment()
		{
			return this.ReadEnum<TextAlignment>("text alignment");
		}

		internal LineCapStyle ReadLineCap()
		{
			return this.ReadEnum<LineCapStyle>("line cap");
		}

		internal BarcodeSymbology ReadBarcodeType()
		{
			return this.ReadEnum<BarcodeSymbology>("barcode type");
		}

		internal AlternateRowKind ReadShowAlternateRow()
		{
			return this.ReadEnum<AlternateRowKind>("alternate row setting");
		}

		internal CheckMarkStyle ReadSymbolType()
		{
			return this.ReadEnum<CheckMarkStyle>("symbol type");
		}

		/// <summary>
		/// A line's dash pattern: solid, dash, dots or none.
		/// </summary>
		internal DashPattern ReadDashStyle()
		{
			string value = this.ReadValue().Trim().ToLowerInvariant();
			switch (value)
			{
				case "solid":
					return DashPattern.Solid;
				case "dash":
				case "dashed":
					return DashPattern.Dash;
				case "dots":
				case "dot":
				case "dotted":
					return DashPattern.Dots;
				case "none":
					return DashPattern.None;
				default:
					throw new FormulaException("Invalid line style \"" + value + "\" in the layout.");
			}
		}

		/// <summary>
		/// The value as chars with a terminating zero, so the expression parser's scans stop at
		/// the end.
		/// </summary>
		private static char[] Terminated(string value)
		{
			char[] chars = new char[value.Length + 1];
			value.CopyTo(0, chars, 0, value.Length);
			return chars;
		}

		private static bool IsConditional(string value)
		{
			return value.Length > 3 && string.Compare(value.Substring(0, 3), "if(", true) == 0;
		}

		/// <summary>
		/// A color ("#rrggbb", rgb(..), cmyk(..), gray(..) or a named color), or a condition
		/// IF(test,"color",...,"default") chosen for each record.
		/// </summary>
		internal ColorSource ReadColor()
		{
			string value = this.ReadValue().Trim();
			char[] chars = Terminated(value);
			if (IsConditional(value))
			{
				App.Pagination.ExpressionParser conditional = new App.Pagination.ExpressionParser(chars, 3, value.Length - 1);
				return new IfColorSource(conditional);
			}
			App.Pagination.ExpressionParser parser = new App.Pagination.ExpressionParser(chars, 0, value.Length);
			return new ConstantColorSource(parser.ParseColor());
		}

		/// <summary>
		/// A font (a name, optionally ":weight[italic]" or ":bold|italic|regular|bolditalic"), or
		/// a condition IF(test,"font",...,"default") chosen for each record.
		/// </summary>
		internal FontSource ReadFont()
		{
			string value = this.ReadValue().Trim();
			char[] chars = Terminated(value);
			if (IsConditional(value))
			{
				App.Pagination.ExpressionParser conditional = new App.Pagination.ExpressionParser(chars, 3, value.Length - 1);
				return new IfFontSource(conditional, this.dlexFile);
			}
			App.Pagination.ExpressionParser parser = new App.Pagination.ExpressionParser(chars, 0, value.Length);
			return new ConstantFontSource(parser.ParseFont(this.dlexFile));
		}

		/// <summary>
		/// Template text with "#expression#" parts, its aggregate functions allowed at page level
		/// as AllowPageAggregateFunctions says.
		/// </summary>
		internal SegmentParser ReadSegmentParser()
		{
			string value = this.ReadValue();
			App.Pagination.ReportOptions options = new App.Pagination.ReportOptions(this.defaultScope, this.allowPageAggregateFunctions);
			return new SegmentParser(options, Terminated(value), 0, value.Length);
		}

		/// <summary>
		/// A field (or expression operand) the element's data comes from.
		/// </summary>
		internal VariableReference ReadDataDefinition()
		{
			string value = this.ReadValue().Trim();
			return new VariableReference(Terminated(value), 0, value.Length);
		}

		/// <summary>
		/// A condition deciding whether the element is shown.
		/// </summary>
		internal global::Layout.PageBreaks.ExpressionEvaluator ReadScripting()
		{
			string value = this.ReadValue().Trim();
			return new global::Layout.PageBreaks.ExpressionEvaluator(Terminated(value), 0, value.Length);
		}

		/// <summary>
		/// The text content of the current start tag, up to its end tag (which is taken), as a
		/// template with "#expression#" parts.
		/// </summary>
		internal SegmentParser ReadText()
		{
			string value = this.ReadContent();
			App.Pagination.ReportOptions options = new App.Pagination.ReportOptions(this.defaultScope, this.allowPageAggregateFunctions);
			return new SegmentParser(options, Terminated(value), 0, value.Length);
		}

		private string ReadContent()
		{
			Token token = this.Current;
			if (token == null || token.Kind != TokenKind.Start || token.SelfClosed)
			{
				return string.Empty;
			}
			StringBuilder text = new StringBuilder();
			int depth = 0;
			for (this.index++; this.index < this.tokens.Count; this.index++)
			{
				Token next = this.tokens[this.index];
				if (next.Kind == TokenKind.Text)
				{
					text.Append(next.Value);
				}
				else if (next.Kind == TokenKind.Start)
				{
					if (!next.SelfClosed)
					{
						depth++;
					}
				}
				else if (depth == 0)
				{
					break;
				}
				else
				{
					depth--;
				}
			}
			this.attributeIndex = 0;
			this.endTagTaken = true;
			return text.ToString();
		}

		private enum TokenKind
		{
			Start,
			End,
			Text
		}

		private class Token
		{
			internal TokenKind Kind;
			internal int Hash;
			internal bool SelfClosed;
			internal string Value;
			internal List<KeyValuePair<string, string>> Attributes = new List<KeyValuePair<string, string>>();

			internal Token(TokenKind kind, string name)
			{
				this.Kind = kind;
				if (name != null)
				{
					this.Hash = NameObjectBase.ComputeKey(name);
				}
			}
		}
	}
}
