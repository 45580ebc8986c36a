/*
 * Scans an Html character buffer with one cursor (_xBegin) that runs up to a logical end
 * (_testInt). It sorts what lies at the cursor into a start or end tag, a comment or declaration,
 * or text, and reports the result through flags and the hash of the tag name. The caller drives
 * it. ReadNextToken classifies the cursor position; the caller then reads attributes, text runs,
 * preformatted lines or style blocks, and moves on with SkipToTagClose, SkipToEndOfTag or
 * SetPosition, which also clear the tag flags. Character entities and whitespace runs are
 * rewritten inside the shared buffer, so later characters shift left and _testInt shrinks. Text
 * reaches ElementList objects as TextFragment or TextNode entries, each built from the buffer plus
 * a start and a length.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using App.Html.Styling;
using Core.BelleTor.PageElements.Html;
using Layout;

namespace HtmlElements
{
	/// <summary>
	/// Walks through the characters of an Html text, recognises tags, comments and text
	/// and hands the text content over to the element lists.
	/// </summary>
	internal class HtmlTokenizer
	{
		/// <summary>
		/// Decoded values of numeric entities are searched here with Array.IndexOf. A match sets
		/// HasDejaVuFontEntity on the fragment that ParseEntity emits.
		/// </summary>
		private static readonly int[] SymbolFontCodePoints =
		{
			8465, 8472, 8476, 8501, 8629, 8656, 8657, 8658, 8659, 8660,
			8704, 8707, 8709, 8711, 8712, 8713, 8715, 8727, 8733, 8736,
			8743, 8744, 8746, 8756, 8764, 8773, 8834, 8835, 8836, 8838,
			8839, 8853, 8855, 8869, 8901, 8968, 8969, 8970, 8971, 9001,
			9002
		};

		/// <summary>
		/// Shared by every HashTags call. It is reset after each hash, so each name is hashed on
		/// its own.
		/// </summary>
		private HashAccumulator _hasher = new HashAccumulator();
		/// <summary>
		/// Starts at 1. Nothing in this class reads it except the ParentCount property.
		/// </summary>
		private int _tagValue = 1;
		/// <summary>
		/// The array passed to the constructor is kept, not copied. Entity decoding and space
		/// collapsing therefore edit the caller's array.
		/// </summary>
		private char[] _bytes;
		/// <summary>
		/// The single cursor that every reader moves. Most methods leave it on the first character
		/// they did not consume.
		/// </summary>
		private int _xBegin;
		/// <summary>
		/// Hash of the last name read by ReadTagName. TagString sets it back to 0.
		/// </summary>
		private int _tagName;
		private bool _hasStartTag;
		private bool _hasEndTag;
		private bool _isTextContent;
		private bool _isPreText;
		/// <summary>
		/// Number of non-empty preformatted lines emitted so far. TokenizeHardReturn emits an empty
		/// line entry only when this is above zero.
		/// </summary>
		private int _preTextLineCount;
		/// <summary>
		/// Set when a newline is consumed in preformatted text with nothing before it on the line.
		/// Each reader consumes the flag once, so one blank line produces one entry.
		/// </summary>
		private bool _keepPreLine;
        private HtmlArea _htmlAreaRef;

		/// <summary>
		/// Logical end of the content. It starts at the array length and RemoveRange lowers it by
		/// the number of characters removed. Bounds checks use it rather than _bytes.Length.
		/// </summary>
		private int _testInt;
		private int _tagLength;
		/// <summary>
		/// Together with _len, records the span hashed most recently, for GetTokenText.
		/// </summary>
		private int _offset;
		private int _len;
		/// <summary>
		/// True after ParseEntity emitted a fragment, and until a text run ends on something else.
		/// A space before the next entity is then kept with that entity.
		/// </summary>
		private bool _lastWasEntity;

		/// <summary>
		/// Position starts at 0 and the logical end starts at the full array length.
		/// </summary>
		internal HtmlTokenizer(char[] bytes, HtmlArea htmlRef)
		{
			_bytes = bytes;
			_testInt = _bytes.Length;
			_htmlAreaRef = htmlRef;
		}

		/// <summary>
		/// True after a tag opener without '/' has been read. The skip and position methods clear
		/// it.
		/// </summary>
		internal bool StartTag
		{
			get
			{
				return _hasStartTag;
			}
		}

		/// <summary>
		/// Set for "&lt;/name" and by IsTagEnd on "/&gt;". While it is true, ReadNextToken does
		/// nothing, so the caller must clear it through the setter or one of the skip methods.
		/// </summary>
		internal bool TagClosed
		{
			get
			{
				return _hasEndTag;
			}
			set
			{
				_hasEndTag = value;
			}
		}

		/// <summary>
		///	Hash value of the name of the last tag that was read.
		/// </summary>
		internal int TagName
		{
			// Reads 0 after a comment or declaration has been consumed, because TagString clears
			// it.
			get
			{
				return _tagName;
			}
		}

		/// <summary>
		/// Current position of cursor
		/// </summary>
		internal int Position
		{
			get
			{
				return _xBegin;
			}
		}

		/// <summary>
		/// Returns the whole array. After removals, the slots past the logical end still hold old
		/// characters.
		/// </summary>
		internal char[] Buffer
		{
			get
			{
				return _bytes;
			}
		}

        internal HtmlArea HtmlAreaRef
		{
			get
			{
				return _htmlAreaRef;
			}
		}

		/// <summary>
		/// Set and get a flag for judging the current position is on content or not.
		/// </summary>
		internal bool TextContent
		{
			// Set by ParseContentElement for plain text and by ReadNextToken in preformatted mode.
			// The text readers clear it when they finish.
			get
			{
				return _isTextContent;
			}
			set
			{
				_isTextContent = value;
			}
		}

		/// <summary>
		/// Set and get a flag for judging the current position is in Pre or not.
		/// </summary>
		internal bool IsPreText
		{
			// Switches ReadNextToken between skipping whitespace and treating newlines, tabs and
			// spaces as content.
			get
			{
				return _isPreText;
			}
			set
			{
				_isPreText = value;
			}
		}

		/// <summary>
		/// Set and get a count for the current position's parent content.
		/// </summary>
		internal int ParentCount
		{
			get
			{
				return _tagValue;
			}
			set
			{
				_tagValue = value;
			}
		}

		/// <summary>
		/// Set and get a count for the current position's length of tag name.
		/// </summary>
		internal int TagNameLength
		{
			// Holds 0 when the name started with '?', because ReadTagName reads nothing in that
			// case.
			get
			{
				return _tagLength;
			}
		}

		/// <summary>
		/// True when the cursor has reached the end of the content.
		/// </summary>
		internal bool IsEmpty
		{
			get
			{
				// Compares against the logical end, not the array length, because removals shrink
				// the content without shrinking the array.
				if (_xBegin >= _testInt)
					return true;
				return false;
			}
		}

		/// <summary>
		/// Set the number of preformatted lines read so far.
		/// </summary>
		internal int PreTextLineCount
		{
			// Lets the caller restart the line count, which decides whether blank preformatted
			// lines are emitted.
			set
			{
				_preTextLineCount = value;
			}
		}

		/// <summary>
		/// Called by ReadNextToken when the cursor is on a visible character. "&lt;!" is checked
		/// first because HasElement would also accept '!' as a tag start.
		/// </summary>
		private void ParseContentElement()
		{
			// comment or declaration
			if (_xBegin + 1 < _testInt
				&& _bytes[_xBegin] == '<'
				&& _bytes[_xBegin + 1] == '!')
			{
				ParseComments();
				return;
			}

			// A '<' that cannot open a tag, such as "< " or "<>", falls through and is treated as
			// text.
			if (HasElement())
			{
				GetTagBeginAndEndInfo();
				return;
			}

			// Nothing is consumed here. The caller sees TextContent and picks a text reader, which
			// starts at this same position.
			_isTextContent = true;
		}

		/// <summary>
		/// Check the current byte is start char or not
		/// </summary>
		/// <returns>boolean value</returns>
		private bool IsCanBeStartataChar()
		{
			// Used by ReadIdentifierValue on each character of the value. It accepts ASCII
			// letters, digits and the four marks '-', '_', ':' and '.'.
			return Isa2z(_bytes[_xBegin])
				|| IsNumber()
				|| _bytes[_xBegin] == '-'
				|| _bytes[_xBegin] == '_'
				|| _bytes[_xBegin] == ':'
				|| _bytes[_xBegin] == '.';
		}

		/// <summary>
		/// Check a number or not
		/// </summary>
		/// <returns>boolean value</returns>
		private bool IsNumber()
		{
			return _bytes[_xBegin] >= '0' && _bytes[_xBegin] <= '9';
		}

		/// <summary>
		/// Check a between 'a' to 'z' or 'A' to 'Z' or not
		/// </summary>
		/// <param name="by">char value</param>
		/// <returns>bool</returns>
		private bool Isa2z(char by)
		{
			return (by >= 'a' && by <= 'z') || (by >= 'A' && by <= 'Z');
		}

		/// <summary>
		/// Check content can be division for element or not
		/// </summary>
		/// <returns>bool</returns>
		private bool HasElement()
		{
			// True for "</" or for '<' followed by a visible character other than '>' or '<'. For
			// example, "<a" and "</" pass, while "< a" and "<<" fail. '!' also passes, so callers
			// test for comments before this.
			return _bytes[_xBegin] == '<' && _xBegin + 1 < _testInt
					&& ( _bytes[_xBegin + 1] == '/'
						|| (_bytes[_xBegin + 1] > ' '
							&& _bytes[_xBegin + 1] != '>'
							&& _bytes[_xBegin + 1] != '<'));
		}

		/// <summary>
		/// Get a info of begin tag position, name, end tag position etc..
		/// </summary>
		private void GetTagBeginAndEndInfo()
		{
			// Steps over the '<' that HasElement matched.
			_xBegin++;
			if ((_xBegin < _testInt && _bytes[_xBegin] != '<') || _bytes[_xBegin] != '>')
			{
				// For "</p", the flags mark an end tag and the cursor moves past '/', so
				// ReadTagName starts on 'p'.
				if (_bytes[_xBegin] == '/')
				{
					_hasStartTag = false;
					_hasEndTag = true;
					_xBegin++;
				}
				else
				{
					_hasStartTag = true;
					_hasEndTag = false;
				}

				// Leaves the cursor just after the name, on whitespace, '/' or '>', with _tagName
				// holding its hash.
				ReadTagName();
			}
		}

		/// <summary>
		/// Parse type html comment
		/// </summary>
		private void ParseComments()
		{
			// HasCDataSection sets this flag only for the "<!--" form. The flag then limits which
			// closers CDataTag accepts.
			bool cdataFlg = false;

			// comment section from content
			if(HasCDataSection(ref cdataFlg))
			{
				// Clears the tag flags and name first, so that after a comment the caller sees no
				// stale tag from before it.
				TagString();
				CDataTag(cdataFlg);
			}
			// declaration such as a document type
			else if(HasChara())
			{
				TagString();
				CharaTag();
			}
		}

		/// <summary>
		/// Stop test for the text loops. Any "&lt;!" opener already satisfies HasElement, so the
		/// short-circuit returns before HasCDataSection could move the cursor.
		/// </summary>
		private bool HasParse()
		{
			bool cdataFlg = false;
			return HasElement()
				|| (HasCDataSection(ref cdataFlg) || HasChara());
		}

		/// <summary>
		/// Check the current position starts a character entity.
		/// </summary>
		private bool IsEntityStart()
		{
			// True for '&' followed by a visible character other than '&' or '<'. For example,
			// "&amp;" passes, while "& " and "&&" fail.
			return _bytes[_xBegin] == '&' && _xBegin + 1 < _testInt
				&& _bytes[_xBegin + 1] > ' '
				&& _bytes[_xBegin + 1] != '&'
				&& _bytes[_xBegin + 1] != '<';
		}

		/// <summary>
		/// Decode the character entity at the current position in place.
		/// </summary>
		/// <param name="target">element that receives the decoded character</param>
		/// <param name="addFragment">add the decoded character to the target</param>
		/// <returns>true if the entity was recognised</returns>
		private bool ParseEntity(SpanElement target, bool addFragment)
		{
			// Steps over '&' so that nameStart is the first character of the name.
			_xBegin++;
			bool resolved = true;
			int nameStart = _xBegin;
			int nameLength = 0;
			bool isSymbol = false;
			// The scan goes to the next ';' wherever it is, so the name length counts every
			// character up to it, whatever they are.
			while (_xBegin < _testInt && _bytes[_xBegin] != ';')
			{
				_xBegin++;
				nameLength++;
			}

			// An entity that reaches the end of the content without ';' has no slot for the
			// decoded character, so it is left unresolved and stays literal text.
			if (_xBegin == _testInt)
				resolved = false;
			// Numeric entity. nameLength includes '#' and, for the hex form, 'x', so end lands on
			// ';'. For example, in "&#65;" index starts at '6' and end stops at ';'.
			else if (_bytes[nameStart] == '#')
			{
				int index = nameStart + 1;
				int end = index + nameLength - 1;
				int code = 0;
				// Hex form. For "&#x41;", the 'x' is skipped and the digits 4 and 1 give 4 << 4 |
				// 1 = 65.
				if (_bytes[index] == 'x' || _bytes[index] == 'X')
				{
					index++;
					while (index < end)
					{
						char digit = _bytes[index];
						if (digit >= '0' && digit <= '9')
							code = code << 4 | digit - '0';
						else if (digit >= 'A' && digit <= 'F')
							code = code << 4 | digit - 'A' + 10;
						else if (digit >= 'a' && digit <= 'f')
							code = code << 4 | digit - 'a' + 10;
						index++;
					}
				}
				else
				{
					// Decimal form. Characters that are not digits are skipped, so for "&#6a5;"
					// the code is still 65.
					while (index < end)
					{
						if (_bytes[index] >= '0' && _bytes[index] <= '9')
							code = code * 10 + _bytes[index] - '0';
						index++;
					}
				}
				// The decoded character overwrites the ';' slot. RemoveRange later drops
				// everything from '&' up to that slot.
				_bytes[_xBegin] = (char)code;
				isSymbol = Array.IndexOf(SymbolFontCodePoints, code) >= 0;
			}
			else
			{
				// Hash of the name alone, without '&' and ';'. The case values below are compared
				// against this result.
				int hash = HashTags(nameStart, nameLength);
				bool known = true;
				char decoded = '\0';
				// Each case value is a HashTags result and depends only on HashAccumulator. Cases
				// that call ByInitial or ByDoubleArrow pick their character from the first letters
				// of the name.
				switch (hash)
				{
					case 552: decoded = '≤'; break;
					case 523: decoded = '≥'; break;
					case 1704: decoded = '<'; break;
					case 1675: decoded = '>'; break;
					case 136513: decoded = '&'; break;
					case 428722206: decoded = '\''; break;
					case 6920412: decoded = '"'; break;
					case 8493121: decoded = '\''; break;
					case 8785509: decoded = '\u00A0'; break;
					case 11146821: decoded = '©'; break;
					case 1370: decoded = '™'; break;
					case 148117402: decoded = '™'; break;
					case 45598: decoded = '®'; break;
					case 6678728: decoded = '€'; break;
					case 6967813: decoded = '¢'; break;
					case 899036769: decoded = '£'; break;
					case 152106: decoded = '¥'; break;
					case 45621: decoded = '°'; break;
					case 445403217: decoded = ByInitial(nameStart, 'A', 'Á', 'á'); break;
					case 386261713: decoded = ByInitial(nameStart, 'A', 'À', 'à'); break;
					case 91812161: decoded = ByInitial(nameStart, 'A', 'Â', 'â'); break;
					case 899741329: decoded = ByInitial(nameStart, 'A', 'Ã', 'ã'); break;
					case 194312065: decoded = ByInitial(nameStart, 'A', 'Å', 'å'); break;
					case 10574017: decoded = ByInitial(nameStart, 'A', 'Ä', 'ä'); break;
					case 188645889: decoded = ByInitial(nameStart, 'A', 'Æ', 'æ'); break;
					case 265584917: decoded = ByInitial(nameStart, 'C', 'Ç', 'ç'); break;
					case 445403224: decoded = ByInitial(nameStart, 'E', 'É', 'é'); break;
					case 386261720: decoded = ByInitial(nameStart, 'E', 'È', 'è'); break;
					case 91812168: decoded = ByInitial(nameStart, 'E', 'Ê', 'ê'); break;
					case 10574024: decoded = ByInitial(nameStart, 'E', 'Ë', 'ë'); break;
					case 445403231: decoded = ByInitial(nameStart, 'I', 'Í', 'í'); break;
					case 386261727: decoded = ByInitial(nameStart, 'I', 'Ì', 'ì'); break;
					case 91812175: decoded = ByInitial(nameStart, 'I', 'Î', 'î'); break;
					case 10574031: decoded = ByInitial(nameStart, 'I', 'Ï', 'ï'); break;
					case 194184: decoded = ByInitial(nameStart, 'E', 'Ð', 'ð'); break;
					case 899741365: decoded = ByInitial(nameStart, 'N', 'Ñ', 'ñ'); break;
					case 445403209: decoded = ByInitial(nameStart, 'O', 'Ó', 'ó'); break;
					case 386261705: decoded = ByInitial(nameStart, 'O', 'Ò', 'ò'); break;
					case 91812185: decoded = ByInitial(nameStart, 'O', 'Ô', 'ô'); break;
					case 899741321: decoded = ByInitial(nameStart, 'O', 'Õ', 'õ'); break;
					case 10574041: decoded = ByInitial(nameStart, 'O', 'Ö', 'ö'); break;
					case 537299015: decoded = ByInitial(nameStart, 'O', 'Ø', 'ø'); break;
					case 445403251: decoded = ByInitial(nameStart, 'U', 'Ú', 'ú'); break;
					case 386261747: decoded = ByInitial(nameStart, 'U', 'Ù', 'ù'); break;
					case 91812195: decoded = ByInitial(nameStart, 'U', 'Û', 'û'); break;
					case 10574051: decoded = ByInitial(nameStart, 'U', 'Ü', 'ü'); break;
					case 445403258: decoded = ByInitial(nameStart, 'Y', 'Ý', 'ý'); break;
					case 628726746: decoded = ByInitial(nameStart, 'T', 'Þ', 'þ'); break;
					case 188646432: decoded = 'ß'; break;
					case 428723560: decoded = '“'; break;
					case 428723550: decoded = '”'; break;
					// Cases that set isSymbol give the fragment HasDejaVuFontEntity. The numeric
					// branch decides the same flag through SymbolFontCodePoints.
					case 9762831: decoded = '∈'; isSymbol = true; break;
					case 10490398: decoded = 'ℜ'; isSymbol = true; break;
					case 10651897: decoded = '•'; break;
					case 262308461: decoded = '…'; break;
					case 139786145: decoded = ByInitial(nameStart, 'P', '″', '′'); break;
					case 143981081: decoded = '‾'; break;
					case 679483314: decoded = '⁄'; break;
					case 505475684: decoded = '℘'; isSymbol = true; break;
					case 137106767: decoded = 'ℑ'; isSymbol = true; break;
					case 550013525: decoded = 'ℵ'; isSymbol = true; break;
					case 7987304: decoded = ByDoubleArrow(nameStart, 'l', '⇐', '←'); isSymbol = true; break;
					case 7987299: decoded = ByDoubleArrow(nameStart, 'u', '⇑', '↑'); isSymbol = true; break;
					case 7987294: decoded = ByDoubleArrow(nameStart, 'r', '⇒', '→'); isSymbol = true; break;
					case 7987317: decoded = ByDoubleArrow(nameStart, 'd', '⇓', '↓'); isSymbol = true; break;
					case 7987311: decoded = ByDoubleArrow(nameStart, 'h', '⇔', '↔'); isSymbol = true; break;
					case 511186821: decoded = '↵'; isSymbol = true; break;
					case 671475234: decoded = '∀'; isSymbol = true; break;
					case 6938721: decoded = '∂'; break;
					case 444658952: decoded = '∃'; isSymbol = true; break;
					case 711595336: decoded = '∅'; isSymbol = true; break;
					case 27496549: decoded = '∇'; isSymbol = true; break;
					case 624797285: decoded = '∉'; isSymbol = true; break;
					case 997: decoded = '∋'; isSymbol = true; break;
					case 13997985: decoded = '∏'; break;
					case 88288: decoded = '∑'; break;
					case 546198485: decoded = '−'; break;
					case 537290332: decoded = '∗'; isSymbol = true; break;
					case 88035422: decoded = '√'; break;
					case 8755105: decoded = '∝'; isSymbol = true; break;
					case 624896335: decoded = '∞'; break;
					case 47425: decoded = '∠'; isSymbol = true; break;
					case 219457: decoded = '∧'; isSymbol = true; break;
					case 1945: decoded = '∨'; isSymbol = true; break;
					case 135237: decoded = '∩'; break;
					case 137413: decoded = '∪'; isSymbol = true; break;
					case 108879: decoded = '∫'; break;
					case 142117810: decoded = '∴'; isSymbol = true; break;
					case 87008: decoded = '∼'; isSymbol = true; break;
					case 3036741: decoded = '≅'; isSymbol = true; break;
					case 559327233: decoded = '≈'; break;
					case 549: decoded = '≠'; break;
					case 389953288: decoded = '≡'; break;
					case 235744: decoded = '⊂'; isSymbol = true; break;
					case 137440: decoded = '⊃'; isSymbol = true; break;
					case 15087653: decoded = '⊄'; isSymbol = true; break;
					case 2332896: decoded = '⊆'; isSymbol = true; break;
					case 2234592: decoded = '⊇'; isSymbol = true; break;
					case 546211929: decoded = '⊕'; isSymbol = true; break;
					case 139785945: decoded = '⊗'; isSymbol = true; break;
					case 8774177: decoded = '⊥'; isSymbol = true; break;
					case 6921568: decoded = '⋅'; isSymbol = true; break;
					case 675053928: decoded = '⌈'; isSymbol = true; break;
					case 675053918: decoded = '⌉'; isSymbol = true; break;
					case 426151060: decoded = '⌊'; isSymbol = true; break;
					case 426151074: decoded = '⌋'; isSymbol = true; break;
					case 3035240: decoded = '〈'; isSymbol = true; break;
					case 3035230: decoded = '〉'; isSymbol = true; break;
					case 67176: decoded = '◊'; break;
					case 148117536: decoded = '♠'; break;
					case 551959045: decoded = '♣'; break;
					case 444076655: decoded = '♥'; break;
					case 542381045: decoded = '♦'; break;
					case 539055066: decoded = '×'; break;
					case 672481807: decoded = '¡'; break;
					case 142207119: decoded = '¤'; break;
					case 31815557: decoded = '¦'; break;
					case 6836768: decoded = '§'; break;
					case 165219: decoded = '¨'; break;
					case 13326233: decoded = 'ª'; break;
					case 428720232: decoded = '«'; break;
					case 108133: decoded = '¬'; break;
					case 175072: decoded = '\u00AD'; break;
					case 7884885: decoded = '¯'; break;
					case 360856171: decoded = '±'; break;
					case 12720352: decoded = '²'; break;
					case 2758880: decoded = '³'; break;
					case 141177153: decoded = '´'; break;
					case 427316181: decoded = 'µ'; break;
					case 385121: decoded = '¶'; break;
					case 433542113: decoded = '·'; break;
					case 675238405: decoded = '¸'; break;
					case 3545312: decoded = '¹'; break;
					case 5724057: decoded = 'º'; break;
					case 428720222: decoded = '»'; break;
					case 219420634: decoded = '¼'; break;
					case 219420626: decoded = '½'; break;
					case 169088986: decoded = '¾'; break;
					case 539113275: decoded = '¿'; break;
					case 10574058: decoded = 'ÿ'; break;
					case 13212018: decoded = 'ƒ'; break;
					case 29235713: decoded = ByInitial(nameStart, 'A', 'Α', 'α'); break;
					case 369209: decoded = ByInitial(nameStart, 'B', 'Β', 'β'); break;
					case 22368331: decoded = ByInitial(nameStart, 'G', 'Γ', 'γ'); break;
					case 23757365: decoded = ByInitial(nameStart, 'D', 'Δ', 'δ'); break;
					case 675158778: decoded = ByInitial(nameStart, 'E', 'Ε', 'ε'); break;
					case 369168: decoded = ByInitial(nameStart, 'Z', 'Ζ', 'ζ'); break;
					case 5768: decoded = ByInitial(nameStart, 'E', 'Η', 'η'); break;
					case 23628762: decoded = ByInitial(nameStart, 'T', 'Θ', 'θ'); break;
					case 370255: decoded = ByInitial(nameStart, 'I', 'Ι', 'ι'); break;
					case 25563218: decoded = ByInitial(nameStart, 'K', 'Κ', 'κ'); break;
					case 904220778: decoded = ByInitial(nameStart, 'L', 'Λ', 'λ'); break;
					case 2261: decoded = ByInitial(nameStart, 'M', 'Μ', 'μ'); break;
					case 2277: decoded = ByInitial(nameStart, 'N', 'Ν', 'ν'); break;
					case 980: decoded = ByInitial(nameStart, 'X', 'Ξ', 'ξ'); break;
					case 504686571: decoded = ByInitial(nameStart, 'O', 'Ο', 'ο'); break;
					case 993: decoded = ByInitial(nameStart, 'P', 'Π', 'π'); break;
					case 105438: decoded = ByInitial(nameStart, 'R', 'Ρ', 'ρ'); break;
					case 22328288: decoded = ByInitial(nameStart, 'S', 'Σ', 'σ'); break;
					case 143450: decoded = ByInitial(nameStart, 'T', 'Τ', 'τ'); break;
					case 675158737: decoded = ByInitial(nameStart, 'U', 'Υ', 'υ'); break;
					case 64481: decoded = ByInitial(nameStart, 'P', 'Φ', 'φ'); break;
					case 64453: decoded = ByInitial(nameStart, 'C', 'Χ', 'χ'); break;
					case 63521: decoded = ByInitial(nameStart, 'P', 'Ψ', 'ψ'); break;
					case 19694937: decoded = ByInitial(nameStart, 'O', 'Ω', 'ω'); break;
					case 22328196: decoded = 'ς'; break;
					case 23740058: decoded = 'Ϗ'; break;
					case 792594531: decoded = 'ϒ'; break;
					case 95201: decoded = 'ϖ'; break;
					default:
						known = false;
						// For a name found in HtmlEntityTable.EntitiesByHash, the cursor and length also
						// take in the ';'. The whole entity is then removed with nothing left in
						// its place, and no fragment is added even when the caller asked for one.
						if (HtmlEntityTable.EntitiesByHash.ContainsKey(hash))
						{
							_xBegin++;
							nameLength++;
							addFragment = false;
						}
						else
						{
							resolved = false;
						}
						break;
				}

				// Only a matched case writes into the ';' slot. The EntitiesByHash path leaves the
				// buffer unchanged and simply removes the entity.
				if (known)
					_bytes[_xBegin] = decoded;
			}

			if (!resolved)
			{
				// Puts the cursor back on '&' (nameStart is '&' + 1 and the scan moved nameLength
				// further), so the entity stays literal text.
				_xBegin -= nameLength + 1;
			}
			else
			{
				// entityStart is the index of '&'. For "a&lt;b", '&' is at 1 and the cursor is on
				// ';' at 4 with nameLength 2, so 4 - 3 = 1. Removing 1..4 moves the decoded '<' to
				// index 1, which gives "a<b".
				int entityStart = _xBegin - (nameLength + 1);
				RemoveRange(entityStart, _xBegin);
				_xBegin = entityStart;
				// In fragment mode the decoded character becomes its own one-character
				// TextFragment inside target. This lets the caller keep it apart from the
				// surrounding text run.
				if (addFragment)
				{
					int fragmentStart = _xBegin;
					int fragmentLength = 1;
					// When a space sits just before the entity and the previous token was also an
					// entity, the fragment widens one place to the left. In "&lt; &gt;", the
					// second fragment is " >" and the space between them is kept.
					if (_xBegin > 1 && _bytes[_xBegin - 1] == ' ' && _lastWasEntity)
					{
						fragmentLength++;
						fragmentStart = _xBegin - 1;
					}
					target.HasDejaVuFontEntity = isSymbol;
					target.HasEntity = true;
					TextFragment fragment = new TextFragment(_bytes, fragmentStart, fragmentLength, target.TagList);
					fragment.HasDejaVuFontEntity = isSymbol;
					target.Contents.Add(fragment);
					_lastWasEntity = true;
					// Only fragment mode moves past the decoded character. Attribute readers call
					// with false, find the cursor on the decoded character, and advance
					// themselves.
					_xBegin++;
				}
			}

			return resolved;
		}

		/// <summary>
		/// Choose the upper or lower case form by the first letter of the entity name.
		/// </summary>
		private char ByInitial(int nameStart, char upperInitial, char upper, char lower)
		{
			// Compares the raw first letter, so a name starting with upperInitial gives the upper
			// form and any other gives the lower form.
			return _bytes[nameStart] == upperInitial ? upper : lower;
		}

		/// <summary>
		/// Choose the double or single arrow by the entity name.
		/// </summary>
		private char ByDoubleArrow(int nameStart, char initial, char doubleArrow, char singleArrow)
		{
			// A name whose first letter is initial and whose second is 'A' gives the double arrow;
			// any other gives the single arrow.
			if (nameStart + 1 < _bytes.Length && _bytes[nameStart] == initial && _bytes[nameStart + 1] == 'A')
				return doubleArrow;
			return singleArrow;
		}

		/// <summary>
		/// Remove the characters between two positions from the content.
		/// </summary>
		private void RemoveRange(int from, int to)
		{
			// The kept characters are built in a scratch array of the new logical length and
			// copied back to the start of _bytes. For _testInt 6, from 1 and to 4, rest holds 3
			// characters: index 0 and indexes 4 and 5.
			char[] rest = new char[_testInt - (to - from)];
			Array.Copy(_bytes, 0, rest, 0, from);
			Array.Copy(_bytes, to, rest, from, _testInt - to);
			Array.Copy(rest, 0, _bytes, 0, rest.Length);
			// The array keeps its size and its last (to - from) slots keep stale characters, so
			// every bound must use _testInt from here on.
			_testInt = rest.Length;
		}

		/// <summary>
		/// Check the text starts an html comment.
		/// </summary>
		/// <param name="cdataFlg">set when the comment starts with two dashes</param>
		/// <returns>boolean value</returns>
		private bool HasCDataSection( ref bool cdataFlg)
		{
			// On a match the opener is consumed: four characters for "<!--", or three for "<!-"
			// with cdataFlg left false.
			bool hasCDataTag = false;
			if (_xBegin + 3 < _testInt
				&& _bytes[_xBegin] == '<'
				&& _bytes[_xBegin + 1] == '!' 
				&& _bytes[_xBegin + 2] == '-' 
				&& _bytes[_xBegin+3] == '-')
			{
				hasCDataTag = true;
				cdataFlg = true;
				_xBegin += 4;
			}
			else if (_xBegin + 2 < _testInt
                && _bytes[_xBegin] == '<'
                && _bytes[_xBegin + 1] == '!'
                && _bytes[_xBegin + 2] == '-')
            {
                hasCDataTag = true;
                _xBegin += 3;
            }

            return hasCDataTag;
		}

		/// <summary>
		/// Move past the end of the current tag and reset the tag flags.
		/// </summary>
		private void SetTagClose()
		{
			// If the end flag is already set, the cursor stays where it is. Otherwise it moves to
			// the next '>'.
			while (_xBegin < _testInt 
				&& !(_bytes[_xBegin] == '>') 
				&& !_hasEndTag)
			{
				_xBegin++;
			}

			if (_xBegin < _testInt && _bytes[_xBegin] == '>')
				_xBegin++;

			// When both flags are set, both are cleared. Otherwise only one flag is cleared per
			// call, in the order start tag, end tag, text.
			if (_hasStartTag && _hasEndTag)
			{
				_hasStartTag = false;
				_hasEndTag = false;
				return;
			}

			if (_hasStartTag)
			{
				_hasStartTag = false;
				return;
			}

			if (_hasEndTag)
			{
				_hasEndTag = false;
				return;
			}

			if (_isTextContent)
				_isTextContent = false;
		}

		/// <summary>
		/// Check the text starts a declaration such as a document type.
		/// </summary>
		/// <returns>boolean value</returns>
		private bool HasChara()
		{
			// Matches "<!" followed by any character except '-', such as a document type
			// declaration. Comments are left to HasCDataSection.
			return _xBegin + 2 < _testInt
				&& _bytes[_xBegin] == '<' && _bytes[_xBegin + 1] == '!' && _bytes[_xBegin + 2] != '-';
		}

		/// <summary>
		/// Clear all attribute and tag value in html info.
		/// </summary>
		private void TagString()
		{
			// Resets the tag state so a comment or declaration leaves no start or end tag pending.
			_tagName = 0;
			_hasStartTag = false;
			_hasEndTag = false;
			_isTextContent = false;
		}

		/// <summary>
		/// Skip to the end of a comment.
		/// </summary>
		private void CDataTag(bool cdataFlg)
		{
			// Each pass jumps to the next '-' and tests it for a closer. A '-' that does not close
			// is stepped over and the search goes on.
			bool hasChk = true;
			while (hasChk)
			{
				while (_xBegin < _testInt && _bytes[_xBegin] != '-')
				{
					_xBegin++;
				}

				// "-->" closes both comment forms.
				if (_xBegin + 2 < _testInt && _bytes[_xBegin + 1] == '-' && _bytes[_xBegin + 2] == '>')
				{
					_xBegin += 3;
					hasChk = false;
				}
				else if (!cdataFlg && _xBegin + 2 < _testInt &&  _bytes[_xBegin + 1] == '!' && _bytes[_xBegin + 2] == '>' )
				{
					_xBegin += 3;
					hasChk = false;
				}
				else if (!cdataFlg && _xBegin + 1 < _testInt && _bytes[_xBegin + 1] == '>')
				{
					_xBegin += 2;
					hasChk = false;
				}
				else if (_xBegin < _testInt)
				{
					_xBegin++;
				}
				else
				{
					hasChk = false;
				}
			}

			// The recursion consumes any comment or declaration that follows after whitespace. It
			// stops when the cursor is not on "<!".
			SkipWhitespace();
			ParseComments();
		}

		/// <summary>
		/// Skip a declaration.
		/// </summary>
		private void CharaTag()
		{
			// A declaration ends at its first '>', with no special handling for quotes or
			// brackets.
			while (_xBegin < _testInt && _bytes[_xBegin] != '>')
			{
				_xBegin++;
			}

			_xBegin++;
			SkipWhitespace();
			ParseComments();
		}

		/// <summary>
		/// Length of the name at the current position, without moving the cursor.
		/// </summary>
		private int GetNameLength()
		{
			// Measures the name with the same stop characters as ReadTagName, then moves the
			// cursor back to where it began.
			int length = 0;
			while (_xBegin < _testInt
				&& _bytes[_xBegin] > ' '
				&& _bytes[_xBegin] != '>'
				&& _bytes[_xBegin] != '/')
			{
				_xBegin++;
				length++;
			}

			_xBegin -= length;
			return length;
		}

		/// <summary>
		/// Read the tag name at the current position and keep its hash.
		/// </summary>
		private int ReadTagName()
		{
			int start = _xBegin;
			int length = 0;
			_tagLength = 0;
			// A name starting with '?' is not read. The cursor stays on '?' and _tagName keeps its
			// previous value.
			if (_bytes[_xBegin] != '?')
			{
				// The name ends at whitespace or control characters, '>' or '/'. For "<br/>" this
				// gives "br" with length 2.
				while (_xBegin < _testInt
					&& _bytes[_xBegin] > ' '
					&& _bytes[_xBegin] != '>'
					&& _bytes[_xBegin] != '/')
				{
					_xBegin++;
					length++;
				}

				_tagName = HashTags(start, length);
				return _tagLength = length;
			}

			return 0;
		}

		/// <summary>
		///	Computes a hash value for the characters from the specified offset and length.
		/// </summary>
		private int HashTags(int offset, int length)
		{
			// Records the span so that GetTokenText can return the text of the last name hashed.
			_offset = offset;
			_len = length;
			for(int i = 0; i < length; i++)
			{
				_hasher.Append(_bytes[offset + i]);
			}
			int hash = _hasher.GetHash();
			_hasher.Reset();

			return hash;
		}

		/// <summary>
		/// Read the media list that follows an import rule.
		/// </summary>
		private string ReadMediaQuery()
		{
			// Reads up to ';' or '<' and consumes the ';'. It returns null when nothing is read,
			// which ReadAtRule treats as "print".
			int length = 0;
			SkipWhitespace();
			int start = _xBegin;
			while (_xBegin < _testInt && _bytes[_xBegin] != ';' && _bytes[_xBegin] != '<')
			{
				_xBegin++;
				length++;
			}

			if (_bytes[_xBegin] == ';')
				_xBegin++;

			if (length > 0)
				return new string(_bytes, start, length);
			return null;
		}

		/// <summary>
		/// Move past the next closing brace.
		/// </summary>
		private void SkipCssBlock()
		{
			// Moves to just after the first '}', without counting nested braces.
			int index = _xBegin;
			while (index < _testInt && _bytes[index] != '}')
			{
				index++;
			}

			index++;
			_xBegin = index;
		}

		/// <summary>
		/// Does nothing unless the cursor is on a space. A run of spaces is cut down to one, and
		/// the cursor ends just after that kept space.
		/// </summary>
		private void RemoveTwoOrMoreSpace()
		{
			int count = 0;
			if (_bytes[_xBegin] != ' ')
				return;

			while (_xBegin < _testInt && _bytes[_xBegin] == ' ')
			{
				_xBegin++;
				count++;
			}

			// For "a   b" with the cursor at 1: count is 3 and the cursor at 4. Keep is 2, so
			// indexes 2 and 3 go away, leaving "a b" with the cursor on 'b'.
			if (count > 1)
			{
				count--;
				int keep = _xBegin - count;
				RemoveRange(keep, _xBegin);
				_xBegin = keep;
			}
		}

		/// <summary>
		/// Replaces a run of control characters with a single space and leaves the cursor on that
		/// space.
		/// </summary>
		private void RemoveLineSeparator()
		{
			int count = 0;
			while (_xBegin < _testInt && _bytes[_xBegin] < ' ')
			{
				_xBegin++;
				count++;
			}

			int start = _xBegin - count;
			if (count > 0)
			{
				// Removes all but the first control character, then turns the first into a space.
				RemoveRange(start + 1, _xBegin);
				_bytes[start] = ' ';
				_xBegin = start;
			}

			// If a space comes just before the new one, the cursor steps back so the two merge. "a
			// \nb" becomes "a b" with the cursor on 'b'.
			if (_xBegin - 1 > 0 && _bytes[_xBegin - 1] == ' ')
			{
				_xBegin--;
				RemoveTwoOrMoreSpace();
			}
		}

        /// <summary>
        /// Empty runs and areas without a TagList add nothing. The fragment gets its own clone of
        /// the area's TagList.
        /// </summary>
        private void TokenizeText(int start, int length, ElementList htmlContentArea)
		{
			if (length > 0 && htmlContentArea.TagList != null)
				htmlContentArea.Add(new TextFragment(_bytes, start, length, htmlContentArea.TagList.Clone()));
		}

        /// <summary>
        /// A non-empty line becomes a TextNode carrying the hard-return flag.
        /// </summary>
        private void TokenizeHardReturn(int start, int length, ElementList htmlContentArea, bool isEndsWithHardReturn)
		{
			TextNode textHardReturnEntry = null;
			if (length > 0 && htmlContentArea.TagList != null)
			{
				textHardReturnEntry = new TextNode(_bytes, start, length, htmlContentArea.TagList.Clone());
				textHardReturnEntry.IsEndsWithHardReturn = isEndsWithHardReturn;
				htmlContentArea.Add(textHardReturnEntry);
				return;
			}

			// An empty line is emitted only after at least one real line, and only while a blank
			// line is pending. The entry has no characters and a null tag list.
			if (_preTextLineCount > 0 && _keepPreLine)
			{
				textHardReturnEntry = new TextNode(_bytes, 0, 0, null);
				textHardReturnEntry.IsEndsWithHardReturn = isEndsWithHardReturn;
				htmlContentArea.Add(textHardReturnEntry);
				_keepPreLine = false;
			}
		}

		/// <summary>
		/// Returns at once while an end tag is pending, so the caller must clear TagClosed (or use
		/// a skip method) before reading on.
		/// </summary>
		internal void ReadNextToken()
		{
			if (_hasEndTag)
				return;

			// A visible character hands over to ParseContentElement, which sets either tag flags
			// or TextContent.
			if (_xBegin < _testInt && _bytes[_xBegin] > ' ')
			{
				ParseContentElement();
				return;
			}

			// In preformatted mode, line breaks become content instead of being skipped.
			if (_isPreText)
			{
				// A CRLF pair is consumed and marks a possible blank line. A CRLF at the very end
				// fails the length check; the CR branch takes the CR and the next call takes the
				// LF.
				if (_xBegin + 2 < _testInt && _bytes[_xBegin] == '\r' && _bytes[_xBegin + 1] == '\n')
				{
					_xBegin += 2;
					_keepPreLine = true;
					_isTextContent = true;
					return;
				}

				if (_bytes[_xBegin] == '\n')
				{
					_xBegin++;
					_isTextContent = true;
					_keepPreLine = true;
					return;
				}

				// Tabs and spaces are not consumed. The line reader that runs next takes them into
				// the line.
				if (_bytes[_xBegin] == '\t' || _bytes[_xBegin] == ' ')
				{
					_isTextContent = true;
					_keepPreLine = false;
					return;
				}

				if (_bytes[_xBegin] == '\r')
				{
					_xBegin++;
				}
			}
			else
			{
				SkipWhitespace();
			}
		}

		/// <summary>
		/// Skips whitespace, control characters, quotes and ';' left over from attribute values
		/// before looking for the end of the tag.
		/// </summary>
		internal bool IsTagEnd()
		{
			while (_xBegin < _testInt
				&& (_bytes[_xBegin] < '!'
					|| _bytes[_xBegin] == '\''
					|| _bytes[_xBegin] == '"'
					|| _bytes[_xBegin] == ';'))
			{
				_xBegin++;
			}

			// Running out of content counts as the end of the tag.
			if (_xBegin >= _testInt)
				return true;

			// "/>" and "/ >" close a self-closing tag, set the end flag and leave the cursor on
			// '>'. A '/' followed by anything else returns false, with the cursor already past the
			// '/'.
			if (_bytes[_xBegin] == '/')
			{
				_xBegin++;
				SkipWhitespace();
				if (_bytes[_xBegin] == '>')
				{
					_hasEndTag = true;
					return true;
				}
				return false;
			}

			return _bytes[_xBegin] == '>';
		}

		internal void SkipWhitespace()
		{
			// Every character up to and including the space counts as whitespace, so this also
			// skips all control characters.
			while (_xBegin < _testInt && _bytes[_xBegin] <= ' ')
			{
				_xBegin++;
			}
		}

		/// <summary>
		/// Skips leading whitespace and control characters. It reads up to whitespace, '=', '/' or
		/// '&gt;', leaves the cursor on that stop character and returns the hash of the name.
		/// </summary>
		internal int ReadAttributeName()
		{
			int length = 0;
			while (_xBegin < _testInt && _bytes[_xBegin] < '!')
			{
				_xBegin++;
			}

			int start = _xBegin;
			while (_xBegin < _testInt
				&& _bytes[_xBegin] > ' '
				&& _bytes[_xBegin] != '='
				&& _bytes[_xBegin] != '/'
				&& _bytes[_xBegin] != '>')
			{
				_xBegin++;
				length++;
			}

			return HashTags(start, length);
		}

		/// <summary>
		/// End of an attribute value: the closing quote, or a space, slash or '>' when unquoted.
		/// </summary>
		private bool IsValueEnd(char quote)
		{
			// A quote of '\0' means the value is unquoted.
			char current = _bytes[_xBegin];
			if (quote != '\0')
				return current == quote;
			return current == ' ' || current == '/' || current == '>';
		}

		/// <summary>
		/// Searches forward for '='. It returns null when there is none, or when fewer than three
		/// characters remain from the '='.
		/// </summary>
		internal string[] ReadClassList()
		{
			while (_xBegin < _testInt && _bytes[_xBegin] != '=')
			{
				_xBegin++;
			}

			if (_xBegin + 2 < _testInt && _bytes[_xBegin] == '=')
			{
				_xBegin++;
				SkipWhitespace();
				// Starts at 255 characters. ReadClassChar doubles the buffer whenever it fills.
				char[] buffer = new char[255];
				int count = 0;
				// An opening quote is consumed. Without one, the value ends at a space, '/' or
				// '>'.
				char quote = _bytes[_xBegin];
				if (quote == '"' || quote == '\'')
					_xBegin++;
				else
					quote = '\0';

				while (_xBegin < _testInt && !IsValueEnd(quote))
				{
					ReadClassChar(ref buffer, ref count);
				}

				// Splits on single spaces after trimming, so a double space gives an empty entry.
				// For example, "a  b" gives "a", "" and "b". The cursor stays on the closing quote
				// or stop character.
				return new string(buffer, 0, count).Trim().Split(new char[] { ' ' });
			}

			return null;
		}

		private void ReadClassChar(ref char[] buffer, ref int count)
		{
			if (count == buffer.Length)
			{
				char[] larger = new char[buffer.Length * 2];
				Array.Copy(buffer, 0, larger, 0, buffer.Length);
				buffer = larger;
			}

			// After ParseEntity the cursor rests on the decoded character, or on '&' if the entity
			// was not recognised, and that character is copied.
			if (IsEntityStart())
			{
				ParseEntity(null, false);
				buffer[count] = _bytes[_xBegin];
			}
			else if (_bytes[_xBegin] == '\n')
			{
				// A newline separates class names, as a space does.
				buffer[count] = ' ';
			}
			else if (_bytes[_xBegin] == '\r' || _bytes[_xBegin] == '\t' || _bytes[_xBegin] == (char)17)
			{
				// Carriage return, tab and character 17 are also stored as separators.
				buffer[count] = ' ';
			}
			else
			{
				buffer[count] = _bytes[_xBegin];
			}

			count++;
			_xBegin++;
		}

		/// <summary>
		/// Searches forward for '='. It returns null when there is none or when fewer than three
		/// characters remain.
		/// </summary>
		internal string ReadIdentifierValue()
		{
			while (_xBegin < _testInt && _bytes[_xBegin] != '=')
			{
				_xBegin++;
			}

			if (_xBegin + 2 < _testInt && _bytes[_xBegin] == '=')
			{
				_xBegin++;
				SkipWhitespace();
				char quote = _bytes[_xBegin];
				if (quote == '"' || quote == '\'')
					_xBegin++;
				else
					quote = '\0';

				// A value that does not start with an ASCII letter is skipped to its end and gives
				// null.
				if (!Isa2z(_bytes[_xBegin]))
				{
					while (_xBegin < _testInt && !IsValueEnd(quote))
					{
						_xBegin++;
					}
					return null;
				}

				int start = _xBegin;
				int length = 0;
				bool valid = true;
				// Every character must pass IsCanBeStartataChar. For example, "x1" is returned,
				// while "x 1" in quotes gives null because of the space. Either way the cursor
				// ends on the closing quote or stop character.
				while (_xBegin < _testInt && !IsValueEnd(quote))
				{
					if (!IsCanBeStartataChar())
						valid = false;
					_xBegin++;
					length++;
				}

				if (valid)
					return new string(_bytes, start, length);
				return null;
			}

			return null;
		}

		internal string ReadAttributeValue()
		{
			return ReadAttributeValueCore(false);
		}

		internal string ReadAttributeValueWithEntities()
		{
			return ReadAttributeValueCore(true);
		}

		private bool IsUnquotedValueEnd(char current)
		{
			return current == '\n' || current == '\r' || current == ' ' || current == '/' || current == '>';
		}

		/// <summary>
		/// The search for '=' stops at '&gt;', so an attribute without a value does not take a
		/// value from later text.
		/// </summary>
		private string ReadAttributeValueCore(bool decodeEntities)
		{
			while (_xBegin < _testInt && _bytes[_xBegin] != '=' && _bytes[_xBegin] != '>')
			{
				_xBegin++;
			}

			if (_xBegin + 2 < _testInt && _bytes[_xBegin] == '=')
			{
				_xBegin++;
				SkipWhitespace();
				int length = 0;
				if (_bytes[_xBegin] == '"')
				{
					_xBegin++;
					int start = _xBegin;
					while (_xBegin < _testInt && _bytes[_xBegin] != '"')
					{
						// Entities are decoded in place while the value is read, so length counts
						// decoded characters. For example, "a&amp;b" gives a length of 3.
						if (decodeEntities && IsEntityStart())
							ParseEntity(null, false);
						_xBegin++;
						length++;
					}

					// An empty double-quoted value falls through and gives null.
					if (length > 0)
						return new string(_bytes, start, length);
				}
				else if (_bytes[_xBegin] == '\'')
				{
					_xBegin++;
					int start = _xBegin;
					while (_xBegin < _testInt && _bytes[_xBegin] != '\'')
					{
						_xBegin++;
						length++;
					}

					return new string(_bytes, start, length);
				}
				else
				{
					// An unquoted value ends at newline, carriage return, space, '/' or '>'.
					int start = _xBegin;
					while (_xBegin < _testInt && !IsUnquotedValueEnd(_bytes[_xBegin]))
					{
						_xBegin++;
						length++;
					}

					return new string(_bytes, start, length);
				}
			}

			return null;
		}

		/// <summary>
		/// After the search the cursor steps one past whatever stopped it, '=' or '&gt;'. An
		/// opening double quote is then skipped.
		/// </summary>
		internal string ReadUnquotedValue()
		{
			while (_xBegin < _testInt && _bytes[_xBegin] != '=' && _bytes[_xBegin] != '>')
			{
				_xBegin++;
			}

			_xBegin++;
			SkipWhitespace();
			int length = 0;
			if (_bytes[_xBegin] == '"')
				_xBegin++;

			int start = _xBegin;
			bool done = false;
			// The value ends at newline, carriage return, space, '"' or '>'. It gives null when
			// empty.
			while (_xBegin < _testInt && !done)
			{
				switch (_bytes[_xBegin])
				{
					case '\n':
					case '\r':
					case ' ':
					case '"':
					case '>':
						done = true;
						break;
					default:
						_xBegin++;
						length++;
						break;
				}
			}

			if (length > 0)
				return new string(_bytes, start, length);
			return null;
		}

		/// <summary>
		/// Decodes entities for both quote styles. An unquoted value ends only at a space or
		/// '&gt;', so '/' belongs to the value here.
		/// </summary>
		internal string ReadRawAttributeValue()
		{
			while (_xBegin < _testInt && _bytes[_xBegin] != '=')
			{
				_xBegin++;
			}

			if (_xBegin + 2 < _testInt && _bytes[_xBegin] == '=')
			{
				_xBegin++;
				SkipWhitespace();
				int length = 0;
				int start;
				if (_bytes[_xBegin] == '"' || _bytes[_xBegin] == '\'')
				{
					char quote = _bytes[_xBegin];
					_xBegin++;
					start = _xBegin;
					while (_xBegin < _testInt && _bytes[_xBegin] != quote)
					{
						if (IsEntityStart())
							ParseEntity(null, false);
						_xBegin++;
						length++;
					}

					return new string(_bytes, start, length);
				}

				start = _xBegin;
				while (_xBegin < _testInt && _bytes[_xBegin] != ' ' && _bytes[_xBegin] != '>')
				{
					if (IsEntityStart())
						ParseEntity(null, false);
					_xBegin++;
					length++;
				}

				return new string(_bytes, start, length);
			}

			return null;
		}

		/// <summary>
		/// A missing value gives int.MaxValue. A value that int.TryParse rejects gives 0, because
		/// TryParse sets its out argument to 0 on failure.
		/// </summary>
		internal int ReadIntegerAttribute()
		{
			string value = ReadAttributeValue();
			int result = int.MaxValue;
			if (value != null)
				int.TryParse(value, out result);
			return result;
		}

		/// <summary>
		/// Expects the cursor to be on '=' already and does not skip whitespace after it. A quoted
		/// value leaves the cursor on its closing quote.
		/// </summary>
		internal void SkipAttributeValue()
		{
			if (_xBegin + 2 < _testInt && _bytes[_xBegin] == '=')
			{
				_xBegin++;
				if (_bytes[_xBegin] == '"' || _bytes[_xBegin] == '\'')
				{
					char quote = _bytes[_xBegin];
					_xBegin++;
					while (_xBegin < _testInt && _bytes[_xBegin] != quote)
					{
						_xBegin++;
					}
				}
				else
				{
					while (_xBegin < _testInt
						&& _bytes[_xBegin] != ' '
						&& _bytes[_xBegin] != '/'
						&& _bytes[_xBegin] != '>')
					{
						_xBegin++;
					}
				}
			}
		}

		/// <summary>
		/// Lets a double-quoted value contain quotes. The value ends at the last '"' seen before
		/// the next '=' or '&gt;'.
		/// </summary>
		internal string ReadAttributeValueUntilQuote()
		{
			while (_xBegin < _testInt && _bytes[_xBegin] != '=')
			{
				_xBegin++;
			}

			if (_xBegin + 2 < _testInt && _bytes[_xBegin] == '=')
			{
				_xBegin++;
				SkipWhitespace();
				if (_bytes[_xBegin] == '"')
				{
					_xBegin++;
					int start = _xBegin;
					int length = 0;
					int index = start;
					int lastQuote = 0;
					// For title="say "hi"" x=1, the last quote before the '=' of x is the closing
					// one, so the value is say "hi" and the cursor rests on that quote.
					while (index < _testInt)
					{
						if (_bytes[index] == '"')
							lastQuote = index;
						index++;

						if (index < _testInt
							&& (_bytes[index] == '=' || _bytes[index] == '>')
							&& lastQuote != 0)
						{
							length = lastQuote - start;
							_xBegin = lastQuote;
							break;
						}
					}

					// When no later '=' or '>' follows a quote, length stays 0. The result is an
					// empty string and the cursor stays just after the opening quote.
					return new string(_bytes, start, length);
				}
			}

			return null;
		}

		/// <summary>
		/// Gives null for an empty span instead of a StyleContext.
		/// </summary>
		internal StyleContext CreateInlineElement(char[] chars, int start, int length)
		{
			if (length > 0)
				return new StyleContext(chars, start, length, _htmlAreaRef);
			return null;
		}

		/// <summary>
		/// Moves past the opening tag, then collects text up to the end tag whose hash equals the
		/// constant below. Whitespace runs that start with a space collapse to one space, and
		/// leading space is dropped.
		/// </summary>
		internal string ReadElementText()
		{
			SkipToTagClose();
			StringBuilder text = new StringBuilder();
			while (_xBegin < _testInt)
			{
				// Other end tags are copied literally as "</" plus the name. GetNameLength
				// measures without moving, and ReadTagName then moves past the name. The '>' is
				// copied later as an ordinary character.
				if (_bytes[_xBegin] == '<' && _bytes[_xBegin + 1] == '/')
				{
					int start = _xBegin;
					_xBegin += 2;
					int nameLength = GetNameLength();
					ReadTagName();
					if (_tagName == 144810970)
						break;

					text.Append(_bytes, start, nameLength + 2);
				}
				else
				{
					// The entity is decoded in place and the cursor rests on its character, which
					// the branches below append.
					if (IsEntityStart())
						ParseEntity(null, false);

					if (_bytes[_xBegin] == ' ')
					{
						SkipWhitespace();
						if (text.Length > 0)
							text.Append(' ');
					}
					else
					{
						text.Append(_bytes[_xBegin]);
						_xBegin++;
					}
				}
			}

			// The loop stopped after the end tag's name, so this consumes its '>'.
			SkipToTagClose();
			return text.ToString();
		}

		/// <summary>
		/// Moves past the opening tag and scans up to the end tag whose hash equals the constant
		/// below. It returns null if that tag is missing or nothing was counted.
		/// </summary>
		internal StyleBlock ReadCssBlock(ref List<string> imports)
		{
			SetTagClose();
			int start = _xBegin;
			int length = 0;
			int nameLength = 0;
			bool closed = false;
			bool hasFontFace = false;
			while (_xBegin < _testInt)
			{
				char current = _bytes[_xBegin];
				if (current == '<' && _bytes[_xBegin + 1] == '/')
				{
					_xBegin += 2;
					nameLength = GetNameLength();
					ReadTagName();
					if (_tagName == 144877216)
					{
						closed = true;
						break;
					}
					length += nameLength + 2;
				}
				else if (current == '<' && _bytes[_xBegin + 1] == '!' && _bytes[_xBegin + 2] == '-' && _bytes[_xBegin + 3] == '-')
				{
					_xBegin += 4;
				}
				else if (current == '-' && _bytes[_xBegin + 1] == '-' && _bytes[_xBegin + 2] == '>')
				{
					_xBegin += 3;
				}
				else if (current == '/' && _bytes[_xBegin + 1] == '/')
				{
					_xBegin += 2;
				}
				else if (current == '#' || current == '.' || current == ':' || current == '[')
				{
					if (length == 0)
						start = _xBegin;
					length++;
					_xBegin++;
				}
				else if (current == '@')
				{
					// At-rules may add imports, skip a font-face block or count a media block. A
					// non-print import resets the count to 0.
					ReadAtRule(imports, ref start, ref length, ref hasFontFace);
				}
				else
				{
					length++;
					_xBegin++;
				}
			}

			if (closed && length > 0)
			{
				// Without a font face, the block runs up to the '<' of the closing tag. The cursor
				// sits after the name, so it is nameLength + 2 places past that '<'.
				if (!hasFontFace)
					return new StyleBlock(_bytes, start, _xBegin - (nameLength + 2) - start);
				// With a font face, the block is start plus the counted length, which leaves out
				// the characters skipped above.
				return new StyleBlock(_bytes, start, length);
			}

			return null;
		}

		/// <summary>
		/// Handle an at-rule inside a style block: imports are collected, font faces are skipped
		/// and media blocks are kept in the block.
		/// </summary>
		private void ReadAtRule(List<string> imports, ref int blockStart, ref int blockLength, ref bool hasFontFace)
		{
			// blockStart serves as scratch space for the rule word and is restored at the end. The
			// @import path returns before that restore, leaving blockStart on the '@'.
			SkipWhitespace();
			int previousStart = blockStart;
			blockStart = _xBegin;
			int ruleLength = 0;
			// The rule word ends at a space or '{'. The comparisons below are case-sensitive, and
			// "@media" is matched only in all-lower or all-upper case.
			while (_xBegin < _testInt && _bytes[_xBegin] != ' ' && _bytes[_xBegin] != '{')
			{
				ruleLength++;
				_xBegin++;
			}

			SkipWhitespace();
			string rule = new string(_bytes, blockStart, ruleLength).Trim();
			if (string.Compare(rule, "@import", false) == 0)
			{
				string url = ReadImportUrl();
				// The import URL is resolved against the absolute path of the area's base
				// reference.
				url = ResourceUriHelper.ResolveRelativePath(url.Trim(), _htmlAreaRef.BaseRef.AbsolutePath);
				string media = ReadMediaQuery();
				// No media list counts as print. A list counts as print when any comma-separated
				// part is "print", "only print" or "all", in any letter case. For example, "print,
				// screen" counts as print and "screen" does not.
				if (media == null)
				{
					media = "print";
				}
				else
				{
					foreach (string part in media.Split(new char[] { ',' }))
					{
						if (Regex.IsMatch(part, "(^\\s*print\\s*$|^\\s*only\\s+print\\s*$|^\\s*all\\s*$)", RegexOptions.IgnoreCase))
						{
							media = "print";
							break;
						}
					}
				}

				// Only print imports with a non-empty URL are collected. Any other import zeroes
				// blockLength, so the caller restarts the block at the next selector.
				if ((media.Equals("") || media.Equals("print")) && !url.Equals(""))
				{
					imports.Add(url);
					return;
				}

				blockLength = 0;
				SkipWhitespace();
				return;
			}

			if (string.Compare(rule, "@font-face", false) == 0)
			{
				// The font-face body is skipped through its first '}' and is not counted. The flag
				// makes ReadCssBlock use the counted length.
				SkipCssBlock();
				hasFontFace = true;
			}
			else if (rule.Equals("@media") || rule.Equals("@MEDIA"))
			{
				// Counts brace depth and adds every character, braces included, to the block. It
				// stops just after the brace that returns the depth to zero.
				int depth = 0;
				bool done = false;
				while (_xBegin < _bytes.Length && !done)
				{
					if (_bytes[_xBegin] == '{')
					{
						depth++;
					}
					else if (_bytes[_xBegin] == '}')
					{
						depth--;
						if (depth == 0)
							done = true;
					}
					blockLength++;
					_xBegin++;
				}
			}

			blockStart = previousStart;
		}

		/// <summary>
		/// The first loop finds either a '"' (not consumed) or a '(' (consumed), noting whether a
		/// quote follows the '('.
		/// </summary>
		internal string ReadImportUrl()
		{
			SkipWhitespace();
			bool found = false;
			bool quoted = false;
			while (_xBegin < _testInt && !found)
			{
				char current = _bytes[_xBegin];
				if (current == '"')
				{
					quoted = true;
					found = true;
				}
				else if (current == '(')
				{
					_xBegin++;
					if (_xBegin < _testInt && _bytes[_xBegin] == '"')
						quoted = true;
					found = true;
				}
				else
				{
					_xBegin++;
				}
			}

			SkipWhitespace();
			int start = _xBegin;
			int length = 0;
			found = false;
			while (_xBegin < _testInt && !found)
			{
				// For url(a.css); the cursor is after '(', the characters a.css are counted, and
				// ')' and ';' are consumed. For "x.css"; the opening quote moves the start and the
				// text is read up to the closing quote.
				switch (_bytes[_xBegin])
				{
					case '"':
						_xBegin++;
						start = _xBegin;
						if (quoted)
						{
							while (_xBegin < _testInt && _bytes[_xBegin] != '"')
							{
								_xBegin++;
								length++;
							}
							// After a quoted URL, the closing quote and an optional ')' are
							// consumed.
							SkipWhitespace();
							if (_xBegin < _testInt && _bytes[_xBegin] == '"')
								_xBegin++;
							if (_xBegin < _testInt && _bytes[_xBegin] == ')')
								_xBegin++;
						}
						else if (_xBegin < _testInt && _bytes[_xBegin] == ')')
						{
							_xBegin++;
						}
						found = true;
						break;
					case ')':
						_xBegin++;
						found = true;
						break;
					// A '<' ends the URL without being consumed, so the scan never runs into the
					// closing style tag.
					case '<':
						found = true;
						break;
					default:
						_xBegin++;
						length++;
						break;
				}
			}

			if (_xBegin < _testInt && _bytes[_xBegin] == ';')
				_xBegin++;

			SkipWhitespace();
			return new string(_bytes, start, length);
		}

		/// <summary>
		/// At a comment opener, only the opener is consumed. Otherwise the cursor moves past the
		/// next '&gt;'.
		/// </summary>
		internal void SkipToTagClose()
		{
			bool isComment = false;
			if (!HasCDataSection(ref isComment))
			{
				// IsTagEnd leaves the cursor on '>' after setting the end flag, so this loop does
				// not run and the '>' is still consumed below.
				while (_xBegin < _testInt && _bytes[_xBegin] != '>' && !_hasEndTag)
				{
					_xBegin++;
				}

				if (_xBegin < _testInt && _bytes[_xBegin] == '>')
					_xBegin++;
			}

			// Flags are cleared in the same order as SetTagClose. Both are cleared only when both
			// are set.
			if (_hasStartTag && _hasEndTag)
			{
				_hasStartTag = false;
				_hasEndTag = false;
				return;
			}

			if (_hasStartTag)
			{
				_hasStartTag = false;
				return;
			}

			if (_hasEndTag)
			{
				_hasEndTag = false;
				return;
			}

			if (_isTextContent)
				_isTextContent = false;
		}

		/// <summary>
		/// When the cursor is on '&lt;' it does not move. Otherwise it moves past the next '&gt;'.
		/// </summary>
		internal void SkipToEndOfTag()
		{
			if (_xBegin < _testInt && _bytes[_xBegin] != '<')
			{
				while (_xBegin < _testInt && _bytes[_xBegin] != '>')
				{
					_xBegin++;
				}

				_xBegin++;
			}

			// Clears the start flag first. Unlike SkipToTagClose, when both flags are set the end
			// flag stays set, and ReadNextToken will do nothing until it is cleared.
			if (_hasStartTag)
			{
				_hasStartTag = false;
				return;
			}

			if (_hasEndTag)
			{
				_hasEndTag = false;
				return;
			}

			if (_isTextContent)
				_isTextContent = false;
		}

		/// <summary>
		/// Reads one run of normal text up to a tag, a comment or the first recognised entity.
		/// Whitespace is collapsed in place so the run stays one contiguous span from start.
		/// </summary>
		internal void ReadTextRun(ElementList htmlContentArea)
		{
			int start = _xBegin;
			int length = 0;
			SpanElement entities = new SpanElement();
			bool endedWithEntity = false;
			while (_xBegin < _testInt && !HasParse())
			{
				if (IsEntityStart())
				{
					endedWithEntity = AddEntity(entities);
					if (endedWithEntity)
					{
						// The cursor is just past the decoded character. A control character there
						// is turned into a space before the run ends.
						if (_bytes[_xBegin] >= ' ')
							break;
						RemoveLineSeparator();
						break;
					}
				}

				if (_bytes[_xBegin] == ' ')
				{
					// RemoveTwoOrMoreSpace leaves the cursor just after the one space it keeps,
					// and that space is counted here.
					RemoveTwoOrMoreSpace();
					length++;
				}
				else if (_bytes[_xBegin] < ' ')
				{
					// Not counted here. The cursor is left on the new space, or past a space
					// already counted. For "a \nb" the length stays 2 and the buffer becomes "a
					// b".
					RemoveLineSeparator();
				}
				else
				{
					_xBegin++;
					length++;
				}
			}

			// When the last tag read has the hash below, the text and any entity fragments are
			// dropped instead of being added.
			if (_tagName != 557703508)
			{
				if (length >= 1)
					TokenizeText(start, length, htmlContentArea);

				// Entity fragments are added after the text fragment, in their own SpanElement.
				if (entities.Contents.Count > 0)
					htmlContentArea.Contents.Add(entities);

				if (!endedWithEntity)
					_lastWasEntity = false;
			}

			_isTextContent = false;
		}

		private bool AddEntity(SpanElement entities)
		{
			return ParseEntity(entities, true);
		}

		/// <summary>
		/// Reads one preformatted line up to a line break, an entity or a tag, and emits it as a
		/// TextNode.
		/// </summary>
		internal void ReadParagraph(ElementList htmlContentArea)
		{
			int start = _xBegin;
			int length = 0;
			bool eachLineIsEnded_isHardReturn = false;
			bool entityFound = false;
			SpanElement entities = new SpanElement();
			// A pending blank line after earlier lines becomes a LineBreakBlock, and nothing else
			// is read in this call.
			if (_preTextLineCount > 0 && _keepPreLine)
			{
				LineBreakTag entry = new LineBreakTag(0x7b1);
				htmlContentArea.Add(new LineBreakBlock(entry));
				_keepPreLine = false;
			}
			else
			{
				_keepPreLine = false;
				// A space just before the cursor becomes the first character of the line.
				if (_xBegin > 0 && _xBegin - 1 < _testInt && _bytes[_xBegin - 1] == ' ')
				{
					start = _xBegin - 1;
					length += 1;
				}

				// The loop stops one character before the logical end.
				while (_xBegin + 1 < _testInt && !HasParse())
				{
					if (IsEntityStart())
					{
						entityFound = AddEntity(entities);
						if (entityFound)
							break;
					}

					// CRLF and LF are consumed and mark the line as ending with a hard return.
					if (_bytes[_xBegin] == '\r' && _bytes[_xBegin + 1] == '\n')
					{
						_xBegin += 2;
						eachLineIsEnded_isHardReturn = true;
						break;
					}

					if (_bytes[_xBegin] == '\n')
					{
						eachLineIsEnded_isHardReturn = true;
						_xBegin += 1;
						break;
					}

					_xBegin += 1;
					length += 1;
				}

				// Each non-empty line adds to the count that allows later blank lines to be
				// emitted.
				if (length >= 1)
				{
					_preTextLineCount += 1;
					TokenizeHardReturn(start, length, htmlContentArea, eachLineIsEnded_isHardReturn);
				}
				else if (!entityFound && _xBegin - 1 < _testInt && _bytes[_xBegin - 1] == '\n')
				{
					_keepPreLine = true;
					TokenizeHardReturn(start, length, htmlContentArea, eachLineIsEnded_isHardReturn);
				}

				if (entities.Contents.Count > 0)
					htmlContentArea.Contents.Add(entities);
			}

			_isTextContent = false;
		}

		/// <summary>
		/// Reads one preformatted line like ReadParagraph. Here, tags inside the line become part
		/// of its span, and only the end tag with the hash below ends the line.
		/// </summary>
		internal void ReadLine(ElementList htmlContentArea)
		{
			int start = _xBegin;
			int length = 0;
			bool eachLineIsEnded_isHardReturn = false;
			if (_preTextLineCount > 0 && _keepPreLine)
			{
				TokenizeHardReturn(start, 0, htmlContentArea, true);
				_keepPreLine = false;
			}
			else
			{
				_keepPreLine = false;
				if (_xBegin > 0 && _xBegin - 1 < _testInt && _bytes[_xBegin - 1] == ' ')
				{
					start = _xBegin - 1;
					length += 1;
				}

				bool reachedEnd = false;
				while (_xBegin + 1 < _testInt)
				{
					int tagLength = 0;
					// For "a<b>c", the tag call moves the cursor from '<' to '>' and tagLength is
					// 2. Counting '>' then adds 1 + 2, so the span covers "<b>".
					if (HasParse())
					{
						int tagStart = _xBegin;
						GetTagBeginAndEndInfo();
						if (_hasEndTag && _tagName == 23684646)
							reachedEnd = true;
						else
							tagLength = _xBegin - tagStart;
					}

					if (reachedEnd)
						break;

					// The entity is decoded in place, so the cursor rests on its character, which
					// is then counted into the line like any other.
					if (IsEntityStart())
					{
						ParseEntity(null, false);
						if (_xBegin >= _testInt || _bytes[_xBegin] <= ' ')
							break;
					}

					if (_bytes[_xBegin] == '\r' && _bytes[_xBegin + 1] == '\n')
					{
						_xBegin += 2;
						eachLineIsEnded_isHardReturn = true;
						break;
					}

					// A lone LF ends the line but is not consumed. Only CRLF is consumed and sets
					// the hard-return flag.
					if (_bytes[_xBegin] == '\n')
						break;

					_xBegin += 1;
					length += 1;
					length += tagLength;
				}

				// Lines longer than one character are always emitted and counted.
				if (length > 1)
				{
					_preTextLineCount += 1;
					TokenizeHardReturn(start, length, htmlContentArea, eachLineIsEnded_isHardReturn);
				}
				// A single character followed by a line break is only kept
				// when there is text before the line break.
				else if (length == 1 & eachLineIsEnded_isHardReturn)
				{
					// The CRLF pair has been consumed, so _xBegin - 3 is the character just before
					// the CR.
					if (_xBegin - 3 < _testInt && _bytes[_xBegin - 3] >= ' ')
						TokenizeHardReturn(start, length, htmlContentArea, eachLineIsEnded_isHardReturn);
				}
				else if (_xBegin - 1 < _testInt)
				{
					// Any other line is emitted if it ended on a visible character. An empty one
					// counts as a blank line when the previous character is a newline.
					if (_bytes[_xBegin - 1] > ' ')
					{
						if (length == 0)
							_keepPreLine = true;
						TokenizeHardReturn(start, length, htmlContentArea, eachLineIsEnded_isHardReturn);
					}
					else if (_bytes[_xBegin - 1] == '\n' && length == 0)
					{
						_keepPreLine = true;
						TokenizeHardReturn(start, length, htmlContentArea, eachLineIsEnded_isHardReturn);
					}
				}
			}

			_isTextContent = false;
		}

		/// <summary>
		/// Walks over a text run like ReadTextRun but emits nothing. Entities are still decoded and
		/// whitespace is still collapsed in the buffer.
		/// </summary>
		internal void SkipText()
		{
			while (_xBegin < _testInt && !HasParse())
			{
				if (IsEntityStart())
				{
					ParseEntity(null, false);
					if (_xBegin >= _testInt || _bytes[_xBegin] <= ' ')
						break;
				}

				if (_bytes[_xBegin] == ' ')
				{
					RemoveTwoOrMoreSpace();
				}
				else if (_bytes[_xBegin] < ' ')
				{
					RemoveLineSeparator();
				}
				else
				{
					_xBegin++;
				}
			}

			_isTextContent = false;
		}

		/// <summary>
		/// Moves the cursor and clears one flag: the start flag if set, otherwise the end flag.
		/// </summary>
		internal void SetPosition(int position)
		{
			_xBegin = position;
			if (_hasStartTag)
			{
				_hasStartTag = false;
				return;
			}

			if (_hasEndTag)
				_hasEndTag = false;
		}

		/// <summary>
		/// When skip is true, steps past a '&gt;' and then over whitespace up to '&lt;' or visible
		/// text. One StyleContextElement is added if at least one character was skipped.
		/// </summary>
		internal void SkipBlankLines(ElementList htmlContentArea, bool skip)
		{
			int count = 0;
			if (skip)
			{
				if (_xBegin < _testInt && _bytes[_xBegin] == '>')
					_xBegin++;

				while (_xBegin < _testInt && _bytes[_xBegin] != '<')
				{
					if (_bytes[_xBegin] > ' ')
						break;
					count++;
					_xBegin++;
				}
			}

			if (count >= 1)
				htmlContentArea.Add(new StyleContextElement());
		}

		/// <summary>
		/// Scans to the first end tag whose hash equals tagName, without counting nesting. The
		/// match leaves the cursor after the name with the end flag set.
		/// </summary>
		internal void SkipTagContents(int tagName)
		{
			bool done = false;
			while (_xBegin < _testInt && !done)
			{
				switch (_bytes[_xBegin])
				{
					case '<':
						if (HasElement() && _xBegin + 1 < _bytes.Length && _bytes[_xBegin + 1] == '/')
						{
							GetTagBeginAndEndInfo();
							// A different end tag is left behind, one character past its name, and
							// the scan goes on.
							if (_hasEndTag && tagName == _tagName)
								done = true;
							else
								_xBegin++;
						}
						else
						{
							_xBegin++;
						}
						break;
					case '?':
						_xBegin++;
						// With tagName 0, a '?' starts a block that ends at "?>". The cursor stops
						// on its '>'.
						if (tagName == 0)
						{
							while (_xBegin < _testInt && _bytes[_xBegin] != '?')
							{
								_xBegin++;
							}

							if (_xBegin + 1 < _testInt && _bytes[_xBegin] == '?' && _bytes[_xBegin + 1] == '>')
							{
								_xBegin++;
								done = true;
							}
						}
						break;
					default:
						_xBegin++;
						break;
				}
			}
		}

		/// <summary>
		/// Returns the text of the span last passed to HashTags, whether that was a tag name,
		/// attribute name or entity name. It reads the current buffer, so a removal since then
		/// shifts what it returns.
		/// </summary>
		internal string GetTokenText()
		{
			return new string(_bytes, _offset, _len);
		}
	}
}
