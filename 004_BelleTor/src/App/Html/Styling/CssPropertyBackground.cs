/*
 * Parses CSS length and keyword values into style rule objects: four-sided margin and padding
 * rules, maximum and minimum width and height rules, a visibility keyword and a page-break value.
 * Each rule's Apply reads from a StyleBlock. Numeric text goes through block.ParseLength and
 * UnitResolver.GetValueInPoints, so the stored Length2 is in points, while MetricType keeps the
 * unit kind where it matters. The margin and padding rules keep up to four entries keyed by hash.
 * These are filled either from a shorthand list of one to four tokens or from a single
 * sub-property, and merge, combine and inheritance helpers work on those entry arrays. Flags such
 * as Inherited, Auto, None and Percentage mark values that are not plain lengths.
 */
using System;
using System.Drawing;

using Layout;
using Units;

namespace App.Html.Styling
{
	/// <summary>
	/// Holds margin lengths as up to four hash-keyed entries, each a LengthWithAuto; the merge and
	/// inheritance helpers treat an entry whose HashName is 0 as an empty slot.
	/// </summary>
	internal class MarginArrayRule : AttributeSource
	{
		/// <summary>
		/// Always four slots; Apply with a shorthand value replaces the whole array before parsing,
		/// so sides set earlier are dropped.
		/// </summary>
		private HashedStyleEntry<LengthWithAuto>[] entries;

		/// <summary>
		/// Next free slot used by SetSide when a hash is not yet present; reset to 0 together with
		/// entries on a shorthand Apply.
		/// </summary>
		private int count;

		/// <summary>
		/// Set only by the shorthand path of Apply; applying a single sub-property leaves it
		/// unchanged.
		/// </summary>
		private bool isSet;

		internal HashedStyleEntry<LengthWithAuto>[] Array
		{
			get
			{
				return this.entries;
			}
			set
			{
				this.entries = value;
			}
		}

		/// <summary>
		/// Fixed hash identifying this property among AttributeSource rules.
		/// </summary>
		internal override int HashName
		{
			get
			{
				return 254664735;
			}
		}

		internal override bool IsSetProperty
		{
			get
			{
				return this.isSet;
			}
			set
			{
				this.isSet = value;
			}
		}

		internal override ValueBase CssValue
		{
			get
			{
				throw new Exception("The method or operation is not implemented.");
			}
		}

		/// <summary>
		/// Collects up to four tokens, each trimmed and lower-cased, and passes their count to
		/// AssignSides. An empty block gives a count of 0, which sets no side at all.
		/// </summary>
		private void ParseValues(StyleBlock block)
		{
			string[] array = new string[4];
			int num = 0;
			if (block.HasValue())
			{
				array[num] = block.ReadToken().Trim().ToLower();
				num++;
				// MoveNext is evaluated before the count test, so after the fourth token is stored
				// the block is still advanced one more time.
				while (block.MoveNext() && block.HasValue() && num < 4)
				{
					array[num] = block.ReadToken().Trim().ToLower();
					num++;
				}
			}
			num = ((num > 4) ? 4 : num);
			this.AssignSides(num, array, block);
		}

		/// <summary>
		/// Handles one side given as a sub-property. Each of the four side hashes used by
		/// AssignSides reads one value and stores it under that same hash; any other hash just
		/// skips the value.
		/// </summary>
		private void ParseSide(StyleBlock block, int hash)
		{
			switch (hash)
			{
			case 136794:
			{
				string text = block.ReadValue();
				this.SetSide(136794, text, block);
				break;
			}
			case 448574430:
			{
				string text = block.ReadValue();
				this.SetSide(448574430, text, block);
				break;
			}
			case 426354259:
			{
				string text = block.ReadValue();
				this.SetSide(426354259, text, block);
				break;
			}
			case 7021096:
			{
				string text = block.ReadValue();
				this.SetSide(7021096, text, block);
				break;
			}
			default:
				block.SkipValue();
				break;
			}
		}

		/// <summary>
		/// Spreads one to four values over the four side hashes in shorthand order, calling SetSide
		/// for the first, second, third and fourth hash in turn. For example "1px 2px 3px" gives
		/// the first hash 1px, the second and fourth 2px and the third 3px; with two values the
		/// first and third share values[0]. A count outside 1 to 4 sets nothing.
		/// </summary>
		private void AssignSides(int valueCount, string[] values, StyleBlock block)
		{
			int num = valueCount;
			if (num != 1)
			{
				if (num != 2)
				{
					if (num != 3)
					{
						if (num == 4)
						{
							this.SetSide(136794, values[0], block);
							this.SetSide(448574430, values[1], block);
							this.SetSide(426354259, values[2], block);
							this.SetSide(7021096, values[3], block);
						}
					}
					else
					{
						this.SetSide(136794, values[0], block);
						this.SetSide(448574430, values[1], block);
						this.SetSide(426354259, values[2], block);
						this.SetSide(7021096, values[1], block);
					}
				}
				else
				{
					this.SetSide(136794, values[0], block);
					this.SetSide(448574430, values[1], block);
					this.SetSide(426354259, values[0], block);
					this.SetSide(7021096, values[1], block);
				}
			}
			else
			{
				this.SetSide(136794, values[0], block);
				this.SetSide(448574430, values[0], block);
				this.SetSide(426354259, values[0], block);
				this.SetSide(7021096, values[0], block);
			}
		}

		/// <summary>
		/// Turns one token into a LengthWithAuto and stores it under the hash, overwriting an
		/// existing entry with that hash or appending at count otherwise. A null token is ignored
		/// and leaves the entries as they were.
		/// </summary>
		private void SetSide(int hash, string text, StyleBlock block)
		{
			int num = 0;
			if (text != null)
			{
				LengthWithAuto length;
				// Sign prefixes and a leading "." count as numeric, so negative and fractional
				// margins are parsed as lengths. Anything else is treated as a keyword.
				if (char.IsNumber(text[0]) || text.StartsWith("+") || text.StartsWith("-") || text.StartsWith("."))
				{
					num = this.IndexOf(hash);
					// The parsed length is converted to points for storage, while MetricType keeps
					// the unit as parsed, and a percent unit also sets Percentage.
					LengthValue2 value = block.ParseLength(text);
					StyleValueHolder cuserUnitInfo = new StyleValueHolder(value);
					Length2 value2 = UnitResolver.GetValueInPoints(cuserUnitInfo);
					length = new LengthWithAuto(value2);
					length.MetricType = value.PropertyUnit;
					if (value.PropertyUnit == LengthUnit.Percent)
					{
						length.Percentage = true;
					}
				}
				else
				{
					num = this.IndexOf(hash);
					// Non-numeric text gives a zero length; only auto and inherit set a flag, and
					// any other keyword stays a plain zero.
					length = new LengthWithAuto(Length2.FromSingle(0f));
					switch (text.ToLower())
					{
					case "auto":
						length.Auto = true;
						break;
					case "inherit":
						length.Inherited = true;
						break;
					}
				}
				// Only a hash not yet present takes a new slot, so repeated sub-properties for one
				// side reuse its entry instead of advancing count.
				if (num < 0)
				{
					this.entries[this.count++] = new HashedStyleEntry<LengthWithAuto>(hash, length);
				}
				else
				{
					this.entries[num].HashName = hash;
					this.entries[num].PropertyValue = length;
				}
			}
		}

		/// <summary>
		/// Linear scan of all four slots, returning -1 when the hash is absent. Empty slots hold
		/// HashName 0, so a non-zero hash never matches them.
		/// </summary>
		private int IndexOf(int hash)
		{
			int i = 0;
			while (i < this.entries.Length)
			{
				if (this.entries[i].HashName == hash)
				{
					return i;
				}
				i++;
			}
			return -1;
		}

		/// <summary>
		/// Writes entry into target's slot at index and advances index, unless target already holds
		/// that hash; the Inherited flag is copied along with the value.
		/// </summary>
		private void CopyEntry(HashedStyleEntry<LengthWithAuto> entry, ref MarginArrayRule target, ref int index)
		{
			if (!this.ContainsHash(entry.HashName, target.Array))
			{
				target.Array[index].HashName = entry.HashName;
				target.Array[index].PropertyValue = entry.PropertyValue;
				target.Array[index].PropertyValue.Inherited = entry.PropertyValue.Inherited;
				index++;
			}
		}

		private bool ContainsHash(int hash, HashedStyleEntry<LengthWithAuto>[] items)
		{
			for (int i = 0; i < items.Length; i++)
			{
				if (items[i].HashName == hash)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Scans from index until it finds the hash or reaches the first empty slot. On a false
		/// result index is left at that empty slot, or at the array length, and CombineEntries uses
		/// it as the place to write.
		/// </summary>
		private bool ContainsHash(int hash, HashedStyleEntry<LengthWithAuto>[] items, ref int index)
		{
			while (index < items.Length)
			{
				if (items[index].HashName != 0 && items[index].HashName == hash)
				{
					return true;
				}
				if (items[index].HashName == 0)
				{
					return false;
				}
				index++;
			}
			return false;
		}

		internal MarginArrayRule()
		{
			this.entries = new HashedStyleEntry<LengthWithAuto>[4];
		}

		internal MarginArrayRule(StyleBlock block)
		{
			this.entries = new HashedStyleEntry<LengthWithAuto>[4];
			this.Apply(block);
		}

		/// <summary>
		/// A sub-property updates one side in place and keeps the others; a full value discards all
		/// entries, reparses the shorthand and then marks the rule as set.
		/// </summary>
		internal override void Apply(StyleBlock block)
		{
			if (block.IsSubProperty())
			{
				int num = block.ReadSubPropertyHash();
				// A zero hash is not passed to ParseSide, so no value is read for it.
				if (num != 0)
				{
					this.ParseSide(block, num);
				}
			}
			else
			{
				this.entries = new HashedStyleEntry<LengthWithAuto>[4];
				this.count = 0;
				this.ParseValues(block);
				this.isSet = true;
			}
		}

		/// <summary>
		/// Returns true when any used slot, one with a non-zero HashName, is flagged Inherited.
		/// </summary>
		internal bool HasInheritedEntry()
		{
			bool result = false;
			for (int i = 0; i < this.Array.Length; i++)
			{
				if (this.Array[i].HashName != 0 && this.Array[i].PropertyValue.Inherited)
				{
					result = true;
					i = this.Array.Length;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// For each used slot flagged Inherited, looks up the parent's entry with the same hash
		/// and, if that entry is not itself inherited, takes its value and clears Inherited. Slots
		/// with no match in the parent, or whose parent entry is also inherited, keep their flag.
		/// Changes this rule and returns it.
		/// </summary>
		internal MarginArrayRule ResolveInherited(MarginArrayRule parent)
		{
			HashedStyleEntry<LengthWithAuto>[] array = parent.Array;
			for (int i = 0; i < this.Array.Length; i++)
			{
				if (this.Array[i].HashName != 0)
				{
					for (int j = 0; j < array.Length; j++)
					{
						if (this.Array[i].HashName == array[j].HashName)
						{
							if (!this.Array[i].PropertyValue.Inherited || array[j].PropertyValue.Inherited)
							{
								break;
							}
							this.Array[i].PropertyValue = array[j].PropertyValue;
							this.Array[i].PropertyValue.Inherited = false;
							break;
						}
					}
				}
			}
			return this;
		}

		/// <summary>
		/// Builds a new rule with this rule's used entries first, packed from slot 0, then each of
		/// other's entries whose hash this rule lacks. Entries from this rule therefore win when
		/// both have the same hash.
		/// </summary>
		internal MarginArrayRule MergeEntries(MarginArrayRule other)
		{
			MarginArrayRule result = new MarginArrayRule();
			int num = 0;
			HashedStyleEntry<LengthWithAuto>[] array = other.Array;
			for (int i = 0; i < this.Array.Length; i++)
			{
				if (this.Array[i].HashName != 0)
				{
					result.Array[num].HashName = this.Array[i].HashName;
					result.Array[num].PropertyValue = this.Array[i].PropertyValue;
					num++;
				}
			}
			bool flag = false;
			for (int j = 0; j < array.Length; j++)
			{
				flag = false;
				if (array[j].HashName != 0)
				{
					for (int k = 0; k < this.Array.Length; k++)
					{
						if (this.Array[k].HashName == array[j].HashName)
						{
							flag = true;
							break;
						}
					}
					if (!flag)
					{
						this.CopyEntry(array[j], ref result, ref num);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Adds each used entry of second whose hash first lacks into first's next empty slot;
		/// entries already in first keep their values. The array is not copied: result gets first's
		/// array itself, so first is changed too.
		/// </summary>
		internal MarginArrayRule CombineEntries(MarginArrayRule first, MarginArrayRule second)
		{
			MarginArrayRule result = new MarginArrayRule();
			HashedStyleEntry<LengthWithAuto>[] array = first.Array;
			HashedStyleEntry<LengthWithAuto>[] array2 = second.Array;
			for (int i = 0; i < array2.Length; i++)
			{
				int num = 0;
				if (!this.ContainsHash(array2[i].HashName, array, ref num) && array2[i].HashName != 0)
				{
					array[num].HashName = array2[i].HashName;
					array[num].PropertyValue = array2[i].PropertyValue;
				}
			}
			result.Array = array;
			return result;
		}
	}
	/// <summary>
	/// Holds a max-height value as an AbsoluteLength: a length in points, a percentage, or the None
	/// or Inherited state.
	/// </summary>
	internal class MaxHeightRule : AttributeSource
	{
		private AbsoluteLength height;

		internal AbsoluteLength HeightValue
		{
			get
			{
				return this.height;
			}
		}

		internal override int HashName
		{
			get
			{
				return 445130693;
			}
		}

		internal override ValueBase CssValue
		{
			get
			{
				return this.height;
			}
		}

		internal MaxHeightRule(StyleBlock block)
		{
			this.Apply(block);
		}

		/// <summary>
		/// Numeric values are parsed and converted to points. MetricType keeps Percent, Ems or Exs
		/// as parsed and records any other unit as Points, because the stored length is already in
		/// points; Percent also sets Percentage. For example "50%" gives Percentage true and
		/// MetricType Percent.
		/// </summary>
		internal override void Apply(StyleBlock block)
		{
			string text = null;
			if (block.IsNumeric())
			{
				text = block.ReadValue().Trim();
				LengthValue2 value = block.ParseLength(text);
				StyleValueHolder cuserUnitInfo = new StyleValueHolder(value);
				Length2 value2 = UnitResolver.GetValueInPoints(cuserUnitInfo);
				this.height = new AbsoluteLength(value2);
				LengthUnit propertyUnit = value.PropertyUnit;
				if (propertyUnit != LengthUnit.Percent)
				{
					if (propertyUnit != LengthUnit.Ems)
					{
						if (propertyUnit != LengthUnit.Exs)
						{
							this.height.MetricType = LengthUnit.Points;
							return;
						}
					}
					this.height.MetricType = value.PropertyUnit;
					return;
				}
				this.height.Percentage = true;
				this.height.MetricType = value.PropertyUnit;
				return;
			}
			else
			{
				// For text that is not numeric the length is zero. Only inherit sets Inherited;
				// none, any other keyword and a null value all end with None set.
				text = block.ReadValue();
				this.height = new AbsoluteLength(Length2.FromSingle(0f));
				if (text != null)
				{
					string text2 = text.ToLower();
					if (text2 != null)
					{
						if (text2 != "none")
						{
							if (text2 == "inherit")
							{
								this.height.Inherited = true;
								return;
							}
						}
						else
						{
							this.height.None = true;
						}
					}
				}
				this.height.None = true;
				return;
			}
		}
	}
	/// <summary>
	/// Length value for the maximum size rules: the converted Length2 plus flags for percentage and
	/// none, with MetricType recording the unit kind. LengthValue returns the instance itself.
	/// </summary>
	internal class AbsoluteLength : LengthHolder
	{
		private bool none;

		private bool percentage;

		private Length2 length;

		private LengthUnit metricType;

		internal bool Percentage
		{
			get
			{
				return this.percentage;
			}
			set
			{
				this.percentage = value;
			}
		}

		internal bool None
		{
			get
			{
				return this.none;
			}
			set
			{
				this.none = value;
			}
		}

		internal Length2 Length
		{
			get
			{
				return this.length;
			}
		}

		internal override AbsoluteLength LengthValue
		{
			get
			{
				return this;
			}
		}

		internal LengthUnit MetricType
		{
			get
			{
				return this.metricType;
			}
			set
			{
				this.metricType = value;
			}
		}

		internal AbsoluteLength(Length2 length)
		{
			this.length = length;
		}
	}
	/// <summary>
	/// Parses max-width exactly as MaxHeightRule parses its value, storing the result in width.
	/// </summary>
	internal class MaxWidthRule : AttributeSource
	{
		private AbsoluteLength width;

		internal AbsoluteLength WidthValue
		{
			get
			{
				return this.width;
			}
		}

		internal override int HashName
		{
			get
			{
				return 663362251;
			}
		}

		internal override ValueBase CssValue
		{
			get
			{
				return this.width;
			}
		}

		internal MaxWidthRule(StyleBlock block)
		{
			this.Apply(block);
		}

		internal override void Apply(StyleBlock block)
		{
			string text = null;
			if (block.IsNumeric())
			{
				text = block.ReadValue().Trim();
				LengthValue2 value = block.ParseLength(text);
				StyleValueHolder cuserUnitInfo = new StyleValueHolder(value);
				Length2 value2 = UnitResolver.GetValueInPoints(cuserUnitInfo);
				this.width = new AbsoluteLength(value2);
				LengthUnit propertyUnit = value.PropertyUnit;
				if (propertyUnit != LengthUnit.Percent)
				{
					if (propertyUnit != LengthUnit.Ems)
					{
						if (propertyUnit != LengthUnit.Exs)
						{
							this.width.MetricType = LengthUnit.Points;
							return;
						}
					}
					this.width.MetricType = value.PropertyUnit;
					return;
				}
				this.width.Percentage = true;
				this.width.MetricType = value.PropertyUnit;
				return;
			}
			else
			{
				text = block.ReadValue();
				this.width = new AbsoluteLength(Length2.FromSingle(0f));
				if (text != null)
				{
					string text2 = text.ToLower();
					if (text2 != null)
					{
						if (text2 != "none")
						{
							if (text2 == "inherit")
							{
								this.width.Inherited = true;
								return;
							}
						}
						else
						{
							this.width.None = true;
						}
					}
				}
				this.width.None = true;
				return;
			}
		}
	}
	/// <summary>
	/// Holds a min-height as a RelativeLength; unlike the maximum rules it has no None state.
	/// </summary>
	internal class MinHeightRule : AttributeSource
	{
		private RelativeLength height;

		internal RelativeLength HeightValue
		{
			get
			{
				return this.height;
			}
		}

		internal override int HashName
		{
			get
			{
				return 445330501;
			}
		}

		internal override ValueBase CssValue
		{
			get
			{
				return this.height;
			}
		}

		internal MinHeightRule(StyleBlock block)
		{
			this.Apply(block);
		}

		/// <summary>
		/// Text starting with a digit, '+' or '-' is parsed as a length with the same unit handling
		/// as MaxHeightRule.Apply; a leading '.' does not count as numeric here. inherit, compared
		/// without regard to case, gives a zero length flagged Inherited. Any other text leaves
		/// height as it was, which is null right after construction.
		/// </summary>
		internal override void Apply(StyleBlock block)
		{
			string text = null;
			text = block.ReadValue().Trim();
			if (char.IsNumber(text[0]) || text[0] == '+' || text[0] == '-')
			{
				LengthValue2 value = block.ParseLength(text);
				StyleValueHolder cuserUnitInfo = new StyleValueHolder(value);
				Length2 value2 = UnitResolver.GetValueInPoints(cuserUnitInfo);
				this.height = new RelativeLength(value2);
				LengthUnit propertyUnit = value.PropertyUnit;
				if (propertyUnit != LengthUnit.Percent)
				{
					if (propertyUnit != LengthUnit.Ems)
					{
						if (propertyUnit != LengthUnit.Exs)
						{
							this.height.MetricType = LengthUnit.Points;
							return;
						}
					}
					this.height.MetricType = value.PropertyUnit;
					return;
				}
				this.height.Percentage = true;
				this.height.MetricType = value.PropertyUnit;
				return;
			}
			else if (string.Compare(text, "inherit", true) == 0)
			{
				this.height = new RelativeLength(Length2.FromSingle(0f));
				this.height.Inherited = true;
			}
		}
	}
	/// <summary>
	/// Same shape as AbsoluteLength but without the None flag; LengthValue returns the instance
	/// itself.
	/// </summary>
	internal class RelativeLength : AlternateLengthHolder
	{
		private bool percentage;

		private Length2 length;

		private LengthUnit metricType;

		internal bool Percentage
		{
			get
			{
				return this.percentage;
			}
			set
			{
				this.percentage = value;
			}
		}

		internal Length2 Length
		{
			get
			{
				return this.length;
			}
		}

		internal override RelativeLength LengthValue
		{
			get
			{
				return this;
			}
		}

		internal LengthUnit MetricType
		{
			get
			{
				return this.metricType;
			}
			set
			{
				this.metricType = value;
			}
		}

		internal RelativeLength(Length2 length)
		{
			this.length = length;
		}
	}
	/// <summary>
	/// Parses min-width exactly as MinHeightRule parses its value; text that is neither numeric nor
	/// inherit leaves width unchanged.
	/// </summary>
	internal class MinWidthRule : AttributeSource
	{
		private RelativeLength width;

		internal RelativeLength WidthValue
		{
			get
			{
				return this.width;
			}
		}

		internal override int HashName
		{
			get
			{
				return 663292235;
			}
		}

		internal override ValueBase CssValue
		{
			get
			{
				return this.width;
			}
		}

		internal MinWidthRule(StyleBlock block)
		{
			this.Apply(block);
		}

		internal override void Apply(StyleBlock block)
		{
			string text = null;
			text = block.ReadValue().Trim();
			if (char.IsNumber(text[0]) || text[0] == '+' || text[0] == '-')
			{
				LengthValue2 value = block.ParseLength(text);
				StyleValueHolder cuserUnitInfo = new StyleValueHolder(value);
				Length2 value2 = UnitResolver.GetValueInPoints(cuserUnitInfo);
				this.width = new RelativeLength(value2);
				LengthUnit propertyUnit = value.PropertyUnit;
				if (propertyUnit != LengthUnit.Percent)
				{
					if (propertyUnit != LengthUnit.Ems)
					{
						if (propertyUnit != LengthUnit.Exs)
						{
							this.width.MetricType = LengthUnit.Points;
							return;
						}
					}
					this.width.MetricType = value.PropertyUnit;
					return;
				}
				this.width.Percentage = true;
				this.width.MetricType = value.PropertyUnit;
				return;
			}
			else if (string.Compare(text, "inherit", true) == 0)
			{
				this.width = new RelativeLength(Length2.FromSingle(0f));
				this.width.Inherited = true;
			}
		}
	}
	/// <summary>
	/// Reads the keyword hash and stores a new KeywordValue2 in each case; the only case that
	/// differs is hash 505607249, which also sets Inherited.
	/// </summary>
	internal class VisibilityProperty : AttributeSource
	{
		private KeywordValue2 value;

		internal override int HashName
		{
			get
			{
				return 847005961;
			}
		}

		internal override ValueBase CssValue
		{
			get
			{
				return this.value;
			}
		}

		internal VisibilityProperty(StyleBlock block)
		{
			this.Apply(block);
		}

		internal override void Apply(StyleBlock block)
		{
			switch (block.ReadKeywordHash())
			{
			case 6662337:
				this.value = new KeywordValue2();
				return;
			case 148329381:
				this.value = new KeywordValue2();
				return;
			case 677765424:
				this.value = new KeywordValue2();
				break;
			case 960366471:
				this.value = new KeywordValue2();
				return;
			case 505607249:
				this.value = new KeywordValue2();
				this.value.Inherited = true;
				return;
			default:
				this.value = new KeywordValue2();
				break;
			}
		}
	}
	/// <summary>
	/// Keyword value with no data of its own; Type returns the instance itself.
	/// </summary>
	internal class KeywordValue2 : TypeHolder
	{
		internal KeywordValue2()
		{
		}

		internal override KeywordValue2 Type
		{
			get
			{
				return this;
			}
		}
	}
	/// <summary>
	/// Same four-slot, hash-keyed structure as MarginArrayRule, holding MetricLength values; the
	/// differences are in how tokens are parsed and a slot limit when merging.
	/// </summary>
	internal class PaddingArrayRule : AttributeSource
	{
		private HashedStyleEntry<MetricLength>[] entries;

		private int count;

		private bool isSet;

		internal HashedStyleEntry<MetricLength>[] Array
		{
			get
			{
				return this.entries;
			}
			set
			{
				this.entries = value;
			}
		}

		internal override int HashName
		{
			get
			{
				return 265770411;
			}
		}

		internal override bool IsSetProperty
		{
			get
			{
				return this.isSet;
			}
			set
			{
				this.isSet = value;
			}
		}

		/// <summary>
		/// Unlike the margin version, tokens are trimmed but not lower-cased before AssignSides
		/// sees them.
		/// </summary>
		private void ParseValues(StyleBlock block)
		{
			string[] array = new string[4];
			int num = 0;
			if (block.HasValue())
			{
				array[num] = block.ReadToken().Trim();
				num++;
				while (block.MoveNext() && block.HasValue() && num < 4)
				{
					if (num < 4)
					{
						array[num] = block.ReadToken().Trim();
						num++;
					}
					else
					{
						block.ReadToken().Trim();
					}
				}
			}
			num = ((num > 4) ? 4 : num);
			this.AssignSides(num, array, block);
		}

		private void ParseSide(StyleBlock block, int hash)
		{
			switch (hash)
			{
			case 136794:
			{
				string text = block.ReadValue();
				this.SetSide(136794, text, block);
				break;
			}
			case 448574430:
			{
				string text = block.ReadValue();
				this.SetSide(448574430, text, block);
				break;
			}
			case 426354259:
			{
				string text = block.ReadValue();
				this.SetSide(426354259, text, block);
				break;
			}
			case 7021096:
			{
				string text = block.ReadValue();
				this.SetSide(7021096, text, block);
				break;
			}
			default:
				block.SkipValue();
				break;
			}
		}

		private void AssignSides(int valueCount, string[] values, StyleBlock block)
		{
			int num = valueCount;
			if (num != 1)
			{
				if (num != 2)
				{
					if (num != 3)
					{
						if (num == 4)
						{
							this.SetSide(136794, values[0], block);
							this.SetSide(448574430, values[1], block);
							this.SetSide(426354259, values[2], block);
							this.SetSide(7021096, values[3], block);
						}
					}
					else
					{
						this.SetSide(136794, values[0], block);
						this.SetSide(448574430, values[1], block);
						this.SetSide(426354259, values[2], block);
						this.SetSide(7021096, values[1], block);
					}
				}
				else
				{
					this.SetSide(136794, values[0], block);
					this.SetSide(448574430, values[1], block);
					this.SetSide(426354259, values[0], block);
					this.SetSide(7021096, values[1], block);
				}
			}
			else
			{
				this.SetSide(136794, values[0], block);
				this.SetSide(448574430, values[0], block);
				this.SetSide(426354259, values[0], block);
				this.SetSide(7021096, values[0], block);
			}
		}

		/// <summary>
		/// A token counts as a length when it starts with a digit, '+' or '.', but not with '-'. A
		/// negative token therefore takes the keyword branch and is stored as a zero length. There
		/// is no auto handling: only inherit sets a flag.
		/// </summary>
		private void SetSide(int hash, string text, StyleBlock block)
		{
			int num = 0;
			MetricLength length = null;
			if (text != null)
			{
				if (!text.StartsWith("-") && (char.IsNumber(text[0]) || text.StartsWith("+") || text.StartsWith(".")))
				{
					num = this.IndexOf(hash);
					LengthValue2 value = block.ParseLength(text);
					StyleValueHolder cuserUnitInfo = new StyleValueHolder(value);
					Length2 value2 = UnitResolver.GetValueInPoints(cuserUnitInfo);
					length = new MetricLength(value2);
					length.MetricType = value.PropertyUnit;
					if (value.PropertyUnit == LengthUnit.Percent)
					{
						length.Percentage = true;
					}
				}
				else
				{
					num = this.IndexOf(hash);
					length = new MetricLength(Length2.FromSingle(0f));
					if (text.ToLower() == "inherit")
					{
						length.Inherited = true;
					}
				}
				// Same store-or-overwrite rule as the margin version: a new hash takes the slot at
				// count, a known one is overwritten.
				if (num < 0)
				{
					this.entries[this.count++] = new HashedStyleEntry<MetricLength>(hash, length);
				}
				else
				{
					this.entries[num].HashName = hash;
					this.entries[num].PropertyValue = length;
				}
			}
		}

		private int IndexOf(int hash)
		{
			int i = 0;
			while (i < this.entries.Length)
			{
				if (this.entries[i].HashName == hash)
				{
					return i;
				}
				i++;
			}
			return -1;
		}

		private void CopyEntry(HashedStyleEntry<MetricLength> entry, ref PaddingArrayRule target, ref int index)
		{
			if (!this.ContainsHash(entry.HashName, target.Array))
			{
				target.Array[index].HashName = entry.HashName;
				target.Array[index].PropertyValue = entry.PropertyValue;
				target.Array[index].PropertyValue.Inherited = entry.PropertyValue.Inherited;
				index++;
			}
		}

		private bool ContainsHash(int hash, HashedStyleEntry<MetricLength>[] items)
		{
			for (int i = 0; i < items.Length; i++)
			{
				if (items[i].HashName == hash)
				{
					return true;
				}
			}
			return false;
		}

		private bool ContainsHash(int hash, HashedStyleEntry<MetricLength>[] items, ref int index)
		{
			while (index < items.Length)
			{
				if (items[index].HashName != 0 && items[index].HashName == hash)
				{
					return true;
				}
				if (items[index].HashName == 0)
				{
					return false;
				}
				index++;
			}
			return false;
		}

		internal PaddingArrayRule()
		{
			this.entries = new HashedStyleEntry<MetricLength>[4];
		}

		internal PaddingArrayRule(StyleBlock block)
		{
			this.entries = new HashedStyleEntry<MetricLength>[4];
			this.Apply(block);
		}

		/// <summary>
		/// Unlike the margin version, the sub-property hash is passed on even when it is zero;
		/// ParseSide then skips the value in its default case.
		/// </summary>
		internal override void Apply(StyleBlock block)
		{
			if (block.IsSubProperty())
			{
				int attribName = block.ReadSubPropertyHash();
				this.ParseSide(block, attribName);
				return;
			}
			this.entries = new HashedStyleEntry<MetricLength>[4];
			this.count = 0;
			this.ParseValues(block);
			this.isSet = true;
		}

		internal override ValueBase CssValue
		{
			get
			{
				throw new Exception("The method or operation is not implemented.");
			}
		}

		internal bool HasInheritedEntry()
		{
			bool result = false;
			for (int i = 0; i < this.Array.Length; i++)
			{
				if (this.Array[i].HashName != 0 && this.Array[i].PropertyValue.Inherited)
				{
					result = true;
					i = this.Array.Length;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Same in-place behaviour as MarginArrayRule.CombineEntries: first's array is filled and
		/// then shared with the result.
		/// </summary>
		internal PaddingArrayRule CombineEntries(PaddingArrayRule first, PaddingArrayRule second)
		{
			PaddingArrayRule result = new PaddingArrayRule();
			HashedStyleEntry<MetricLength>[] array = first.Array;
			HashedStyleEntry<MetricLength>[] array2 = second.Array;
			for (int i = 0; i < array2.Length; i++)
			{
				int num = 0;
				if (!this.ContainsHash(array2[i].HashName, array, ref num) && array2[i].HashName != 0)
				{
					array[num].HashName = array2[i].HashName;
					array[num].PropertyValue = array2[i].PropertyValue;
				}
			}
			result.Array = array;
			return result;
		}

		/// <summary>
		/// Same inheritance lookup as MarginArrayRule.ResolveInherited: inherited slots take the
		/// parent's value for the same hash unless that value is inherited too.
		/// </summary>
		internal PaddingArrayRule ResolveInherited(PaddingArrayRule parent)
		{
			HashedStyleEntry<MetricLength>[] array = parent.Array;
			for (int i = 0; i < this.Array.Length; i++)
			{
				if (this.Array[i].HashName != 0)
				{
					for (int j = 0; j < array.Length; j++)
					{
						if (this.Array[i].HashName == array[j].HashName)
						{
							if (!this.Array[i].PropertyValue.Inherited || array[j].PropertyValue.Inherited)
							{
								break;
							}
							this.Array[i].PropertyValue = array[j].PropertyValue;
							this.Array[i].PropertyValue.Inherited = false;
							break;
						}
					}
				}
			}
			return this;
		}

		/// <summary>
		/// Merges like MarginArrayRule.MergeEntries, with this rule's entries first and then
		/// other's entries whose hash this rule lacks.
		/// </summary>
		internal PaddingArrayRule MergeEntries(PaddingArrayRule other)
		{
			PaddingArrayRule result = new PaddingArrayRule();
			int num = 0;
			HashedStyleEntry<MetricLength>[] array = other.Array;
			for (int i = 0; i < this.Array.Length; i++)
			{
				if (this.Array[i].HashName != 0)
				{
					result.Array[num].HashName = this.Array[i].HashName;
					result.Array[num].PropertyValue = this.Array[i].PropertyValue;
					num++;
				}
			}
			bool flag = false;
			for (int j = 0; j < array.Length; j++)
			{
				flag = false;
				if (array[j].HashName != 0)
				{
					for (int k = 0; k < this.Array.Length; k++)
					{
						if (this.Array[k].HashName == array[j].HashName)
						{
							flag = true;
							break;
						}
					}
					// The num < 4 test stops copying once all four result slots are taken, a bound
					// the margin version does not check.
					if (!flag && num < 4)
					{
						this.CopyEntry(array[j], ref result, ref num);
					}
				}
			}
			return result;
		}
	}
	/// <summary>
	/// Stores a PageBreakValue chosen from the keyword hash. Each known hash maps to one
	/// PageBreakKind, hash 505607249 gives Auto flagged Inherited, and an unknown hash falls back
	/// to Auto.
	/// </summary>
	internal class DisplayProperty : AttributeSource
	{
		private PageBreakValue after;

		internal override int HashName
		{
			get
			{
				return 272801619;
			}
		}

		internal PageBreakValue After
		{
			get
			{
				return this.after;
			}
		}

		internal override ValueBase CssValue
		{
			get
			{
				return this.after;
			}
		}

		internal DisplayProperty(StyleBlock block)
		{
			this.Apply(block);
		}

		internal override void Apply(StyleBlock block)
		{
			switch (block.ReadKeywordHash())
			{
			case 6662337:
				this.after = new PageBreakValue(PageBreakKind.Auto);
				return;
			case 705063489:
				this.after = new PageBreakValue(PageBreakKind.Always);
				return;
			case 893228481:
				this.after = new PageBreakValue(PageBreakKind.Avoid);
				return;
			case 7021096:
				this.after = new PageBreakValue(PageBreakKind.Left);
				return;
			case 448574430:
				this.after = new PageBreakValue(PageBreakKind.Right);
				return;
			case 505607249:
				this.after = new PageBreakValue(PageBreakKind.Auto);
				this.after.Inherited = true;
				return;
			default:
				this.after = new PageBreakValue(PageBreakKind.Auto);
				break;
			}
		}
	}
}
