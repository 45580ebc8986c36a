/*
 * Collects border width, style and color for each of the four sides in a small hash-keyed table of
 * BorderValueBase entries. Apply either parses one longhand or per-side shorthand through
 * ParseSubProperty, or treats the whole block as the border shorthand and feeds each token to
 * ParseSingleValue. Every path ends in SetEntry, which replaces the slot with the same hash or
 * appends at entryCount. The hiddenStyle and widthSet flags carry state between calls so a hidden
 * style forces zero widths, and a negative shorthand token restores the table saved before
 * parsing. ResolveInherited, ExcludeOverridden and MergeEntries combine tables across
 * declarations.
 */
#pragma warning disable 0108, 0612, 0639, 0693, 0693, 0693, 0693, 0114, 0109

using System;

namespace App.Html.Styling
{
	internal class BorderDeclaration : AttributeSource
	{
		/// <summary>
		/// Fixed table of 20 slots, where a HashName of 0 marks a slot as empty. The parsing
		/// methods write at most 12 distinct hashes (four sides times width, style and color), so
		/// their appends stay inside the array.
		/// </summary>
		private HashedStyleEntry<BorderValueBase>[] entries;
		/// <summary>
		/// The table that was in use before the latest shorthand. It is put back when that
		/// shorthand held a negative token.
		/// </summary>
		private HashedStyleEntry<BorderValueBase>[] previousEntries;
		/// <summary>
		/// Index of the next free slot for SetEntry appends. It is reset to 0 with each new
		/// shorthand table.
		/// </summary>
		private int entryCount;
		private bool isSet;
		/// <summary>
		/// Set when a negative width is seen. In the shorthand path it causes the whole parse to be
		/// discarded.
		/// </summary>
		private bool hasNegativeValue;
		/// <summary>
		/// Set when a lone hidden style is applied. While it is set, numeric widths become zero.
		/// ApplySideValues and Apply clear it after use.
		/// </summary>
		private bool hiddenStyle;
		/// <summary>
		/// Set when one numeric width has been applied to all four sides. Together with hiddenStyle
		/// it triggers the final zeroing in Apply.
		/// </summary>
		private bool widthSet;
		#region Constructors And Destructors
		/// <summary>
		/// Empty table, used by ExcludeOverridden and MergeEntries to build their results.
		/// </summary>
		internal BorderDeclaration ()
		{
			entries = new HashedStyleEntry<BorderValueBase> [20];
		}

		internal BorderDeclaration (StyleBlock block)
		{
			entries = new HashedStyleEntry<BorderValueBase> [20];
			Apply (block);
		}
		#endregion

		#region Properties
		/// <summary>
		/// Exposes the live array, not a copy. The setter swaps the table without adjusting
		/// entryCount.
		/// </summary>
		internal HashedStyleEntry<BorderValueBase>[] ArrayValues {
			get { return entries; }
			set { entries = value; }
		}

		internal override int HashName {
			get { return 148235845; }
		}

		internal override bool IsSetProperty {
			get { return isSet; }
			set { isSet = value; }
		}

		internal override ValueBase CssValue {
			get { throw new System.Exception ("The method or operation is not implemented."); }
		}
		#endregion

		#region Methods
		/// <summary>
		/// Routes one shorthand token to widths, styles or colors, judged by its first character
		/// and its keyword class. Each call uses count 1, so the value goes to all four sides.
		/// </summary>
		private void ParseSingleValue (StyleBlock block, string value)
		{
			string[] values = new string [1];

			values [0] = value;

			// inherit goes to all three groups, so every side's width, style and color end up
			// flagged Inherited.
			if (value == "inherit") {
				ApplyWidths (block, values, 1);
				ApplyStyles (block, values, 1);
				ApplyColors (values, 1);
				return;
			}

			// A leading digit or sign means a length, as in 2px. Tokens matching neither keyword
			// list are taken as colors, so red or #abc fall through to ApplyColors.
			if ((char.IsNumber (values [0], 0)) || (value.StartsWith ("-")) || (value.StartsWith ("+"))) {
				ApplyWidths (block, values, 1);
			} else if (block.IsBorderWidthKeyword (values [0])) {
				ApplyWidths (block, values, 1);
			} else if (block.IsBorderStyleKeyword (values [0])) {
				ApplyStyles (block, values, 1);
			} else {
				ApplyColors (values, 1);
			}
		}

		/// <summary>
		/// Handles one longhand identified by its hash. The hashes cover four per-side shorthands,
		/// twelve side-and-aspect longhands and three four-side lists. Any other hash makes the
		/// block skip the property.
		/// </summary>
		private void ParseSubProperty (int hash, StyleBlock block)
		{
			string value;
			string[] sideValues;
			int[] targets = null;
			switch (hash) {
				// These are the hashes BoxSideDeclaration maps to Top, Left, Bottom and Right.
				// Each reads up to three tokens and applies them to that side only.
				case 136794: 
				case 7021096: 
				case 426354259: 
				case 448574430: 
					sideValues = ReadSideValues (block);
					// A null from ReadSideValues means more than three tokens, and the break then
					// leaves the table untouched.
					if (sideValues != null) {
						switch (hash) {
							// Each target triple is ordered width, style, color, matching how
							// ApplySideValues indexes it.
							case 136794: 
								targets = new int [3]
									{
										663309508,
										548864878,
										83960424
									};

								break;
							case 448574430: 
								targets = new int [3]
									{
										789921929,
										1274012590,
										704614712
									};

								break;
							case 426354259: 
								targets = new int [3]
									{
										1930785673,
										1304279675,
										1235296202
									};

								break;
							case 7021096: 
								targets = new int [3]
									{
										1656587748,
										758017896,
										10890914
									};

								break;
						}

						ApplySideValues (block, targets, sideValues);
						return;
					}

					break;
				// Per-side color longhands. A color function is read whole and the rest of its
				// value is skipped.
				case 10890914: 
				case 83960424: 
				case 704614712: 
				case 1235296202: 
					if (!(block.IsColorFunction ())) {
						value = block.ReadValue ();
					}
					 else {
						value = block.ReadColorFunction ();
						block.SkipValue ();
					}

					// inherit does not start with #, so NormalizeColor returns it unchanged and it
					// is then flagged.
					BorderColorValue color = new BorderColorValue (NormalizeColor (value));
					if (value == "inherit") {
						color.Inherited = true;
					}

					SetEntry (hash, color);
					return;
				// Per-side style longhands. The text goes to ParseBorderStyle, and inherit is also
				// flagged.
				case 548864878: 
				case 758017896: 
				case 1274012590: 
				case 1304279675: 
					value = block.ReadValue ();
					BorderStyleValue style = new BorderStyleValue (block.ParseBorderStyle (value));
					if (value == "inherit") {
						style.Inherited = true;
					}

					SetEntry (hash, style);
					return;
				// Per-side width longhands. Numbers become lengths in points, inherit becomes a
				// flagged zero, and anything else is looked up as a width keyword.
				case 663309508: 
				case 789921929: 
				case 1656587748: 
				case 1930785673: 
					value = block.ReadValue ();
					int number;
					// The last two characters are dropped as the unit before parsing. For example,
					// -3px gives -3, which is nonzero, so the value is discarded and no entry is
					// written.
					if ((value.StartsWith ("-")) && int.TryParse (value.Substring (0, value.Length - 2), out number) && number != 0) {
						value = null;
						hasNegativeValue = true;
					}

					if (value != null) {
						// The stored width is already in points, while MetricType keeps the unit
						// the value was written in.
						if (char.IsNumber (value [0])) {
							StyleValueHolder holder = new StyleValueHolder (block.ParseLength(value));
							BorderWidthValue width = new BorderWidthValue (Layout.UnitResolver.GetValueInPoints (holder));
							width.MetricType = holder.Value.PropertyUnit;
							SetEntry (hash, width);
							return;
						}

						if (value == "inherit") {
							BorderWidthValue inheritedWidth = new BorderWidthValue (Units.Length2.Zero);
							inheritedWidth.Inherited = true;
							SetEntry (hash, inheritedWidth);
							return;
						}

						StyleValueHolder keywordHolder = block.ParseBorderWidthKeyword (value);
						BorderWidthValue keywordWidth = new BorderWidthValue (Layout.UnitResolver.GetValueInPoints (keywordHolder));
						keywordWidth.MetricType = keywordHolder.Value.PropertyUnit;
						SetEntry (hash, keywordWidth);
						return;
					}

					// Reached only for a rejected negative width, so the existing entry for that
					// side stays.
					break;
				// The width, style and color lists all go through ParseSideList, which picks its
				// applier by this same hash.
				case 795562982: 
					ParseSideList (block, hash);
					return;
				case 144877216: 
					ParseSideList (block, hash);
					return;
				case 510035525: 
					ParseSideList (block, hash);
					return;
				default: 
					block.SkipProperty ();
					break;
			}
		}

		/// <summary>
		/// Applies up to three tokens of one side's shorthand to the width, style and color hashes
		/// in targets. Each aspect is taken from the first token that fits. Aspects left
		/// unspecified get defaults at the end.
		/// </summary>
		private void ApplySideValues (StyleBlock block, int[] targets, string[] values)
		{
			bool hasWidth = false;
			bool hasStyle = false;
			bool hasColor = false;
			// inherit in the first slot flags all three aspects. The style and color still pass
			// through their parsers, and the width is zero.
			if (values [0] == "inherit") {
				BorderWidthValue inheritedWidth = new BorderWidthValue (Units.Length2.Zero);
				inheritedWidth.Inherited = true;
				BorderStyleValue inheritedStyle = new BorderStyleValue (block.ParseBorderStyle (values [0]));
				inheritedStyle.Inherited = true;
				BorderColorValue inheritedColor = new BorderColorValue (NormalizeColor (values [0]));
				inheritedColor.Inherited = true;
				SetEntry (targets [0], inheritedWidth);
				SetEntry (targets [1], inheritedStyle);
				SetEntry (targets [2], inheritedColor);
				return;
			}

			for (int index = 0; index < values.Length; index++) {
				// ReadSideValues leaves unused slots null, so the first null ends the list.
				if (values [index] == null) {
					break;
				}

				// Numeric tokens are not guarded by hasWidth, so a second number replaces the
				// first width.
				if ((char.IsNumber (values [index], 0))) {
					// A hidden token anywhere in the list forces this width to zero. For example,
					// 3px hidden stores a zero width with the px unit.
					foreach (string item in values) {
						if (item == "hidden") {
							hiddenStyle = true;
						}
					}

					hasWidth = true;
					StyleValueHolder holder = new StyleValueHolder (block.ParseLength(values [index]));
					BorderWidthValue width = new BorderWidthValue (Units.Length2.Zero);
					if (hiddenStyle) {
						width = new BorderWidthValue (Units.Length2.Zero);
						hiddenStyle = false;
					}
					 else {
						width = new BorderWidthValue (Layout.UnitResolver.GetValueInPoints (holder));
					}

					width.MetricType = holder.Value.PropertyUnit;
					SetEntry (targets [0], width);
				}
				 else if ((!hasWidth) && (block.IsBorderWidthKeyword (values [index]))) {
					hasWidth = true;
					StyleValueHolder keywordHolder = block.ParseBorderWidthKeyword (values [index]);
					BorderWidthValue keywordWidth = new BorderWidthValue (Layout.UnitResolver.GetValueInPoints (keywordHolder));
					keywordWidth.MetricType = keywordHolder.Value.PropertyUnit;
					SetEntry (targets [0], keywordWidth);
				}
				 else if ((!hasStyle) && (block.IsBorderStyleKeyword (values [index]))) {
					hasStyle = true;
					SetEntry (targets [1], new BorderStyleValue (block.ParseBorderStyle (values [index])));
				}
				 else if (!hasColor) {
					hasColor = true;
					SetEntry (targets [2], new BorderColorValue (NormalizeColor (values [index])));
				}
			}

			// With a style given, a missing color defaults to none and a missing width to
			// Length2.FromSingle(1f). So solid alone yields that width, solid and none.
			if (hasStyle) {
				if (!hasColor) {
					SetEntry (targets [2], new BorderColorValue ("none"));
				}

				if (!hasWidth) {
					SetEntry (targets [0], new BorderWidthValue (Units.Length2.FromSingle (1f)));
				}
			}
			 else {
				SetEntry (targets [1], new BorderStyleValue (BorderStyleKind.None));
				if (!hasColor) {
					SetEntry (targets [2], new BorderColorValue ("none"));
				}

				if (!hasWidth) {
					SetEntry (targets [0], new BorderWidthValue (Units.Length2.Zero));
				}
			}
		}

		/// <summary>
		/// Collects at most three side tokens into a three-slot array and returns null when there
		/// are more. A token with a # after its first character is split in two, so solid#fff
		/// counts as solid and #fff.
		/// </summary>
		private string[] ReadSideValues (StyleBlock block)
		{
			string[] values = new string [3];
			int count = 0;
			bool tooMany = false;
			string text = null;
			if (block.HasValue ()) {
				if (!block.IsColorFunction ()) {
					text = block.ReadValue ();
					int hashIndex = text.IndexOf ('#');
					if (hashIndex > 0) {
						values [count++] = text.Substring (0, hashIndex);
						values [count] = text.Substring (hashIndex, text.Length - hashIndex);
					}
					else {
						values [count] = text;
					}
				}
				 else {
					values [count] = block.ReadColorFunction ();
				}

				while ((block.MoveToNextValue ()) && (block.HasValue ()))
				{
					count++;
					// A fourth token marks the list as too long, but it is still consumed.
					if (count > 2) {
						block.ReadValue ();
						tooMany = true;
					}
					else if (!block.IsColorFunction ()) {
						text = block.ReadValue ();
						int hashIndex = text.IndexOf ('#');
						// A joined token is accepted only while two slots remain. As the third
						// token it would need a fourth slot, so it marks the list as too long.
						if ((hashIndex > 0) && (count > 1)) {
							tooMany = true;
						}
						else if (hashIndex > 0) {
							values [count++] = text.Substring (0, hashIndex);
							values [count] = text.Substring (hashIndex, text.Length - hashIndex);
						}
						else {
							values [count] = text;
						}
					}
					 else {
						values [count] = block.ReadColorFunction ();
					}
				}	
			}

			if (tooMany) {
				return null;
			}

			return values;
		}

		/// <summary>
		/// Reads the tokens of a four-side list and hands them to the applier chosen by hash. Only
		/// four slots exist: a fifth or later token overwrites the last slot while count keeps
		/// rising. The appliers have no case above four, so five tokens change nothing.
		/// </summary>
		private void ParseSideList (StyleBlock block, int hash)
		{
			string[] values = new string [4];
			int count = 0;
			if (block.HasValue ()) {
				if (!block.IsColorFunction ()) {
					values [count] = block.ReadValue ();
				}
				 else {
					values [count] = block.ReadColorFunction ();
				}

				count++;
				while ((block.MoveToNextValue ()) && (block.HasValue ()))
				{
					if (!block.IsColorFunction ()) {
						values [Math.Min (count, 3)] = block.ReadValue ();
					}
					 else {
						values [Math.Min (count, 3)] = block.ReadColorFunction ();
					}

					count++;
				}	
			}

			switch (hash) {
				case 144877216: 
					ApplyStyles (block, values, count);
					return;
				case 510035525: 
					ApplyColors (values, count);
					return;
				case 795562982: 
					ApplyWidths (block, values, count);
					return;
				default: 
					break;
			}
		}

		/// <summary>
		/// Spreads width tokens over the sides in box order. One value goes to all four sides; two
		/// go to top/bottom and right/left; three go to top, right/left, bottom; four go to top,
		/// right, bottom, left. Side hashes follow the target triples in ParseSubProperty. A token
		/// starting with a digit is a length, anything else a width keyword, and each is stored in
		/// points with its unit in MetricType.
		/// </summary>
		private void ApplyWidths (StyleBlock block, string[] values, int count)
		{
			BorderWidthValue width;
			switch (count) {
				case 0: 
					return;
				// One BorderWidthValue object is stored for every side it covers, so changing that
				// entry changes all those sides.
				case 1: 
					width = null;
					if (char.IsNumber (values [0], 0)) {
						StyleValueHolder holder = new StyleValueHolder (block.ParseLength(values [0]));
						// A hidden style seen earlier zeroes the width but keeps the parsed unit.
						if (hiddenStyle) {
							width = new BorderWidthValue (Units.Length2.Zero);
						}
						 else {
							width = new BorderWidthValue (Layout.UnitResolver.GetValueInPoints (holder));
						}

						width.MetricType = holder.Value.PropertyUnit;
						SetEntry (663309508, width);
						SetEntry (789921929, width);
						SetEntry (1930785673, width);
						SetEntry (1656587748, width);
						// Only this single-number case records widthSet. Apply uses it to zero the
						// widths again when hidden comes after the number.
						widthSet = true;
						return;
					}

					// inherit shares one flagged zero-width object across all four sides.
					if (values [0] == "inherit") {
						width = new BorderWidthValue (Units.Length2.Zero);
						width.Inherited = true;
						SetEntry (663309508, width);
						SetEntry (789921929, width);
						SetEntry (1930785673, width);
						SetEntry (1656587748, width);
						return;
					}

					StyleValueHolder keywordHolder = block.ParseBorderWidthKeyword (values [0]);
					width = new BorderWidthValue (Layout.UnitResolver.GetValueInPoints (keywordHolder));
					width.MetricType = keywordHolder.Value.PropertyUnit;
					SetEntry (663309508, width);
					SetEntry (789921929, width);
					SetEntry (1930785673, width);
					SetEntry (1656587748, width);
					return;
				// With two values, the first covers top and bottom and the second covers right and
				// left. inherit gets no special handling here.
				case 2: 
					for (int index = 0; index < count; index++) {
						StyleValueHolder holder;
						if (char.IsNumber (values [index], 0)) {
							holder = new StyleValueHolder (block.ParseLength(values [index]));
						}
						 else {
							holder = block.ParseBorderWidthKeyword (values [index]);
						}

						BorderWidthValue sideWidth = new BorderWidthValue (Layout.UnitResolver.GetValueInPoints (holder));
						sideWidth.MetricType = holder.Value.PropertyUnit;
						switch (index) {
							case 0: 
								SetEntry (663309508, sideWidth);
								SetEntry (1930785673, sideWidth);
								break;
							case 1: 
								SetEntry (789921929, sideWidth);
								SetEntry (1656587748, sideWidth);
								break;
						}
					}

					return;
				// With three values: top, then right and left together, then bottom.
				case 3: 
					for (int index = 0; index < count; index++) {
						StyleValueHolder holder;
						if (char.IsNumber (values [index], 0)) {
							holder = new StyleValueHolder (block.ParseLength(values [index]));
						}
						 else {
							holder = block.ParseBorderWidthKeyword (values [index]);
						}

						BorderWidthValue sideWidth = new BorderWidthValue (Layout.UnitResolver.GetValueInPoints (holder));
						sideWidth.MetricType = holder.Value.PropertyUnit;
						switch (index) {
							case 0: 
								SetEntry (663309508, sideWidth);
								break;
							case 1: 
								SetEntry (789921929, sideWidth);
								SetEntry (1656587748, sideWidth);
								break;
							case 2: 
								SetEntry (1930785673, sideWidth);
								break;
						}
					}

					return;
				case 4: 
					for (int index = 0; index < count; index++) {
						StyleValueHolder holder;
						if (char.IsNumber (values [index], 0)) {
							holder = new StyleValueHolder (block.ParseLength(values [index]));
						}
						 else {
							holder = block.ParseBorderWidthKeyword (values [index]);
						}

						BorderWidthValue sideWidth = new BorderWidthValue (Layout.UnitResolver.GetValueInPoints (holder));
						sideWidth.MetricType = holder.Value.PropertyUnit;
						switch (index) {
							case 0: 
								SetEntry (663309508, sideWidth);
								break;
							case 1: 
								SetEntry (789921929, sideWidth);
								break;
							case 2: 
								SetEntry (1930785673, sideWidth);
								break;
							case 3: 
								SetEntry (1656587748, sideWidth);
								break;
						}
					}

					return;
			}
		}

		/// <summary>
		/// Spreads style tokens over the four sides with the same one-to-four pattern as
		/// ApplyWidths, each parsed by ParseBorderStyle. Only the single-value case flags inherit
		/// or records hidden.
		/// </summary>
		private void ApplyStyles (StyleBlock block, string[] values, int count)
		{
			BorderStyleValue style;
			BorderStyleValue firstStyle;
			BorderStyleValue secondStyle;
			switch (count) {
				case 0: 
					return;
				case 1: 
					style = new BorderStyleValue (block.ParseBorderStyle (values [0]));
					if (values [0] == "inherit") {
						style.Inherited = true;
					}

					// Remembering hidden here lets later numeric widths, and the end of Apply,
					// zero the widths.
					if (values [0] == "hidden") {
						hiddenStyle = true;
					}

					SetEntry (548864878, style);
					SetEntry (1274012590, style);
					SetEntry (1304279675, style);
					SetEntry (758017896, style);
					return;
				case 2: 
					firstStyle = new BorderStyleValue (block.ParseBorderStyle (values [0]));
					secondStyle = new BorderStyleValue (block.ParseBorderStyle (values [1]));
					SetEntry (548864878, firstStyle);
					SetEntry (1274012590, secondStyle);
					SetEntry (1304279675, firstStyle);
					SetEntry (758017896, secondStyle);
					return;
				case 3: 
					secondStyle = new BorderStyleValue (block.ParseBorderStyle (values [1]));
					SetEntry (548864878, new BorderStyleValue (block.ParseBorderStyle (values [0])));
					SetEntry (1274012590, secondStyle);
					SetEntry (1304279675, new BorderStyleValue (block.ParseBorderStyle (values [2])));
					SetEntry (758017896, secondStyle);
					return;
				case 4: 
					SetEntry (548864878, new BorderStyleValue (block.ParseBorderStyle (values [0])));
					SetEntry (1274012590, new BorderStyleValue (block.ParseBorderStyle (values [1])));
					SetEntry (1304279675, new BorderStyleValue (block.ParseBorderStyle (values [2])));
					SetEntry (758017896, new BorderStyleValue (block.ParseBorderStyle (values [3])));
					return;
			}
		}

		/// <summary>
		/// Uses the same one-to-four side pattern for colors, passing each through NormalizeColor.
		/// Only a single inherit value is flagged.
		/// </summary>
		private void ApplyColors (string[] values, int count)
		{
			BorderColorValue color;
			BorderColorValue firstColor;
			BorderColorValue secondColor;
			switch (count) {
				case 0: 
					return;
				case 1: 
					color = new BorderColorValue (NormalizeColor (values [0]));
					if (values [0] == "inherit") {
						color.Inherited = true;
					}

					SetEntry (83960424, color);
					SetEntry (704614712, color);
					SetEntry (1235296202, color);
					SetEntry (10890914, color);
					return;
				case 2: 
					firstColor = new BorderColorValue (NormalizeColor (values [0]));
					secondColor = new BorderColorValue (NormalizeColor (values [1]));
					SetEntry (83960424, firstColor);
					SetEntry (704614712, secondColor);
					SetEntry (1235296202, firstColor);
					SetEntry (10890914, secondColor);
					return;
				case 3: 
					secondColor = new BorderColorValue (NormalizeColor (values [1]));
					SetEntry (83960424, new BorderColorValue (NormalizeColor (values [0])));
					SetEntry (704614712, secondColor);
					SetEntry (1235296202, new BorderColorValue (NormalizeColor (values [2])));
					SetEntry (10890914, secondColor);
					return;
				case 4: 
					SetEntry (83960424, new BorderColorValue (NormalizeColor (values [0])));
					SetEntry (704614712, new BorderColorValue (NormalizeColor (values [1])));
					SetEntry (1235296202, new BorderColorValue (NormalizeColor (values [2])));
					SetEntry (10890914, new BorderColorValue (NormalizeColor (values [3])));
					return;
			}
		}

		/// <summary>
		/// Expands three-digit hex colors to six digits. For example, #f0c becomes #ff00cc. A
		/// 7-character value, or one not starting with #, is returned unchanged. Any other length
		/// after # becomes black, as with #abcd.
		/// </summary>
		private string NormalizeColor (string color)
		{
			if ((color.Length != 7) && (color [0] == '#')) {
				char[] expanded = new char [7];
				int source = 0;
				expanded [0] = color [0];
				source++;
				if (color.Length == 4) {
					// Odd positions copy the current digit, and even positions copy it again and
					// advance, which produces the doubled pairs.
					for (int index = 1; index < expanded.Length; index++) {
						if ((index % 2) == 0) {
							expanded [index] = color [source];
							source++;
						}
						 else {
							expanded [index] = color [source];
						}
					}

					color = new string (expanded);
				}
				 else {
					color = "black";
				}
			}

			return color;
		}

		/// <summary>
		/// Writes value under hash, replacing the value in an existing slot or appending at
		/// entryCount. A zero hash or a null value is ignored, so an entry can't be cleared through
		/// this method.
		/// </summary>
		private void SetEntry (int hash, BorderValueBase value)
		{
			int index = 0;
			if ((hash != 0) && (value != null)) {
				index = FindEntry (hash);
				if (index < 0) {
					entries [entryCount++] = new HashedStyleEntry<BorderValueBase> (hash, value);
				}
				 else {
					entries [index].HashName = hash;
					entries [index].PropertyValue = value;
				}
			}
		}

		/// <summary>
		/// Linear search over all slots, empty ones included. It returns the first index whose
		/// HashName matches, or -1.
		/// </summary>
		private int FindEntry (int hash)
		{
			int index = 0;
			for (; index < entries.Length; index++) {
				if (entries [index].HashName == hash) {
					return index;
				}
			}

			index = -1;
			return index;
		}

		/// <summary>
		/// Copies entry into target at index when ContainsEntry finds no match from index onward,
		/// then advances index. ExcludeOverridden passes the first free slot, so ContainsEntry
		/// meets an empty slot at once and the entry is appended.
		/// </summary>
		private void AddEntry (HashedStyleEntry<BorderValueBase> entry, ref BorderDeclaration target, ref int index)
		{
			if (!ContainsEntry (entry.HashName, target.ArrayValues, ref index)) {
				target.ArrayValues [index].HashName = entry.HashName;
				target.ArrayValues [index].PropertyValue = entry.PropertyValue;
				target.ArrayValues [index].PropertyValue.Inherited = entry.PropertyValue.Inherited;
				index = index + 1;
			}
		}

		/// <summary>
		/// Scans list from the given index and stops early: true on a matching hash, false at the
		/// first empty slot or at the end. Index is left where the scan stopped, so the caller can
		/// write there.
		/// </summary>
		private bool ContainsEntry (int hash, HashedStyleEntry<BorderValueBase>[] list, ref int index)
		{
			for (; index < list.Length; ) {
				if ((list [index].HashName != 0) && (list [index].HashName == hash)) {
					return true;
				}

				if (list [index].HashName == 0) {
					return false;
				}

				index = index + 1;
			}

			return false;
		}

		/// <summary>
		/// True if any non-empty slot holds a value flagged Inherited. Setting index to the length
		/// as well as breaking ends the scan at the first hit.
		/// </summary>
		internal bool HasInheritedEntry ()
		{
			int index;
			bool found;
			found = false;
			for (index = 0; index < ArrayValues.Length; index++) {
				if (ArrayValues [index].HashName != 0) {
					if (ArrayValues [index].PropertyValue.Inherited) {
						found = true;
						index = ArrayValues.Length;
						break;
					}
				}
			}

			return found;
		}

		/// <summary>
		/// Replaces, in place, each inherited value in this table with the parent's value for the
		/// same hash, provided the parent's value is not itself inherited. Entries that the parent
		/// lacks or also inherits stay flagged. The value object is shared with the parent, not
		/// copied, and this instance is returned.
		/// </summary>
		internal BorderDeclaration ResolveInherited (BorderDeclaration parent)
		{
			int index;
			int parentIndex;
			HashedStyleEntry<BorderValueBase>[] parentValues;
			parentValues = parent.ArrayValues;
			for (index = 0; index < ArrayValues.Length; index++) {
				if (ArrayValues [index].HashName != 0) {
					for (parentIndex = 0; parentIndex < parentValues.Length; parentIndex++) {
						if (ArrayValues [index].HashName == parentValues [parentIndex].HashName) {
							if ((ArrayValues [index].PropertyValue.Inherited) && (parentValues [parentIndex].PropertyValue.Inherited != true)) {
								ArrayValues [index].PropertyValue = parentValues [parentIndex].PropertyValue;
								// Clearing Inherited acts on the shared object, which the parent
								// already had unflagged.
								ArrayValues [index].PropertyValue.Inherited = false;
							}

							break;
						}
					}
				}
			}

			return this;
		}

		/// <summary>
		/// Returns a new declaration holding all of this table's entries, then those of other's
		/// entries whose hash this table lacks. This table therefore wins on every hash both
		/// contain. Value objects are shared with the inputs.
		/// </summary>
		internal BorderDeclaration ExcludeOverridden (BorderDeclaration other)
		{
			int index;
			int count;
			int otherIndex;
			BorderDeclaration result = new BorderDeclaration ();
			count = 0;
			HashedStyleEntry<BorderValueBase>[] otherValues = other.ArrayValues;
			for (index = 0; index < ArrayValues.Length; index++) {
				if (ArrayValues [index].HashName != 0) {
					result.ArrayValues [count].HashName = ArrayValues [index].HashName;
					result.ArrayValues [count].PropertyValue = ArrayValues [index].PropertyValue;
					count++;
				}
			}

			bool found;
			found = false;
			for (otherIndex = 0; otherIndex < otherValues.Length; otherIndex++) {
				found = false;
				if (otherValues [otherIndex].HashName != 0) {
					for (index = 0; index < ArrayValues.Length; index++) {
						if (ArrayValues [index].HashName == otherValues [otherIndex].HashName) {
							found = true;
							break;
						}
					}

					if (!found) {
						AddEntry (otherValues [otherIndex], ref result, ref count);
					}
				}
			}

			return result;
		}

		/// <summary>
		/// Adds second's entries that first lacks into first's own array, then wraps that same
		/// array in a new declaration. So first is modified and shares its table with the result.
		/// Entries already in first keep first's value.
		/// </summary>
		internal BorderDeclaration MergeEntries (BorderDeclaration first, BorderDeclaration second)
		{
			int index;
			HashedStyleEntry<BorderValueBase>[] firstValues;
			HashedStyleEntry<BorderValueBase>[] secondValues;
			int position = 0;
			BorderDeclaration result = new BorderDeclaration ();
			firstValues = first.ArrayValues;
			secondValues = second.ArrayValues;
			for (index = 0; index < secondValues.Length; index++) {
				// ContainsEntry scans first from slot 0 and stops at its first empty slot, leaving
				// position there as the write index. Position is reset for each entry of second.
				if (!ContainsEntry (secondValues [index].HashName, firstValues, ref position) && secondValues [index].HashName != 0) {
					firstValues [position].HashName = secondValues [index].HashName;
					firstValues [position].PropertyValue = secondValues [index].PropertyValue;
				}

				position = 0;
			}

			result.ArrayValues = firstValues;
			return result;
		}

		/// <summary>
		/// A sub-property block is parsed by its hash and edits the current table. Otherwise the
		/// block is the full shorthand: a fresh table is built from its tokens, each routed through
		/// ParseSingleValue or, for a color function, applied as one color to all sides.
		/// </summary>
		internal override void Apply (StyleBlock block)
		{
			if (block.IsSubProperty ()) {
				int hash = block.ReadSubPropertyHash ();
				if (hash != 0) {
					ParseSubProperty (hash, block);
				}
			}
			 else {
				// The old table is kept so a negative token can undo the whole shorthand.
				previousEntries = entries;
				entries = new HashedStyleEntry<BorderValueBase> [20];
				entryCount = 0;
				hasNegativeValue = false;
				string value;
				if (!block.IsColorFunction ()) {
					value = block.ReadValue ();
					if ((value != null) && (value != "")) {
						ParseSingleValue (block, value);
					}
				}
				 else {
					value = block.ReadColorFunction ();
					string[] colorValues = new string [1]
						{
							value
						};

					ApplyColors (colorValues, 1);
				}

				for (; (block.MoveToNextValue ()) && (block.HasValue ()); ) {
					if (!block.IsColorFunction ()) {
						value = block.ReadValue ();
						// Any later token starting with - is dropped and flags the shorthand for
						// rollback. For example, 1px solid -2px leaves the table from before this
						// call in place.
						if (value.StartsWith ("-")) {
							value = null;
							hasNegativeValue = true;
						}

						if ((value != null) && (value != "")) {
							ParseSingleValue (block, value);
						}
					}
					 else {
						value = block.ReadColorFunction ();
						string[] nextColorValues = new string [1]
							{
								value
							};

						ApplyColors (nextColorValues, 1);
					}
				}

				// isSet is raised even when the shorthand is rolled back.
				isSet = true;
				if (hasNegativeValue) {
					entries = previousEntries;
				}
			}

			// After either path, a hidden style combined with a single applied width zeroes all
			// four widths. For 3px hidden, the widths are first stored as 3px, hidden then sets
			// the flag, and this step rewrites them as zero before both flags are cleared.
			if (hiddenStyle && widthSet) {
				string[] zeroValues = new string [1]
					{
						"0"
					};

				ApplyWidths (block, zeroValues, 1);
				hiddenStyle = false;
				widthSet = false;
			}
		}
		#endregion
	}
}
