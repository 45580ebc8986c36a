/*
 * Builds an input tag description by reading attribute-name hashes from the tokenizer until the
 * tag ends, then skipping to the tag close. The type value is lowercased and mapped to an
 * InputKind; it falls back to Text when the type is absent, has no value or is not recognised. ID,
 * class list, inline style, type, size and value keep their first match, while the cases setting
 * alt and src overwrite on every match. Disabled and checked are set by presence alone, and other
 * names go to the base ReadAttribute.
 */
using Units;
using System.Drawing;
using App.Html.Styling;
using System;

namespace HtmlElements;

internal class InputTag : HtmlTagBase
{
	private string typeName;

	private string src;

	private bool disabled;

	private string alt;

	private string inputValue;

	private bool isChecked;

	/// <summary>
	/// Computed as the tokenizer position right after reading the value minus the value's length;
	/// e.g. position 120 after a 5-character value gives 115.
	/// </summary>
	private int textValueStartPosition;

	/// <summary>
	/// int.MinValue marks that no size was read, and Size then reports 20.
	/// </summary>
	private int size = int.MinValue;

	private InputKind inputType = InputKind.None;

	internal override int HashName => 445520207;

	internal override string Name => "input";

	internal InputKind InputElementType => inputType;

	internal int Size
	{
		get
		{
			if (size == int.MinValue)
			{
				return 20;
			}
			return size;
		}
	}

	internal string Value => inputValue;

	internal int TextValueStartPosition => textValueStartPosition;

	internal string Src => src;

	internal bool Disabled => disabled;

	internal bool Checked => isChecked;

	internal string Alt => alt;

	internal InputTag(HtmlTokenizer parser, StyleContext htmlBody)
	{
		while (!parser.IsTagEnd())
		{
			switch (parser.ReadAttributeName())
			{
			case 3407:
				if (ID == null)
				{
					ID = parser.ReadIdentifierValue();
				}
				break;
			case 545266181:
				if (ClassRule == null)
				{
					ClassRule = parser.ReadClassList();
				}
				break;
			case 144877216:
				if (InlineStyle == null)
				{
					string text = parser.ReadAttributeValueUntilQuote();
					if (text != null)
					{
						InlineStyle = new StyleEntry2(htmlBody.ParseInline(text.ToCharArray(), 0, text.Length));
					}
				}
				break;
			case 2235034:
				if (typeName == null)
				{
					// A null value stays null and matches no case; lowercasing lets e.g. "Radio"
					// map to InputKind.Radio.
					typeName = parser.ReadAttributeValue()?.ToLower();
					switch (typeName)
					{
					case "text":
						inputType = InputKind.Text;
						break;
					case "password":
						inputType = InputKind.Password;
						break;
					case "button":
						inputType = InputKind.Button;
						break;
					case "reset":
						inputType = InputKind.Reset;
						break;
					case "submit":
						inputType = InputKind.Submit;
						break;
					case "checkbox":
						inputType = InputKind.Checkbox;
						break;
					case "radio":
						inputType = InputKind.Radio;
						break;
					case "image":
						inputType = InputKind.Image;
						break;
					case "file":
						inputType = InputKind.File;
						break;
					case "hidden":
						inputType = InputKind.Hidden;
						break;
					}
				}
				break;
			case 109057:
				alt = parser.ReadAttributeValue();
				break;
			case 956344229:
				disabled = true;
				break;
			case 2163680:
				if (size == int.MinValue)
				{
					size = parser.ReadIntegerAttribute();
				}
				break;
			case 22432:
				src = parser.ReadRawAttributeValue();
				break;
			case 303337813:
				isChecked = true;
				break;
			case 143556695:
				if (inputValue == null)
				{
					inputValue = parser.ReadAttributeValue();
					if (inputValue != null)
					{
						textValueStartPosition = parser.Position - inputValue.Length;
					}
				}
				break;
			default:
				ReadAttribute(parser);
				break;
			}
		}
		// Covers a missing type attribute, one with no value and an unrecognised name alike.
		if (typeName == null || inputType == InputKind.None)
		{
			inputType = InputKind.Text;
		}
		parser.SkipToTagClose();
	}
}
