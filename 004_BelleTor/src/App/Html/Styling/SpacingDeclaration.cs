/*
 * Reads one or two lengths into a LengthPair under hash 200780672, each converted to points by
 * UnitResolver. A single value applies to both directions, two values give horizontal then
 * vertical, and inherit gives a zero pair marked Inherited.
 */
#pragma warning disable 0108, 0612, 0639, 0693, 0693, 0693, 0693, 0114, 0109

using System;

namespace App.Html.Styling
{
	internal class SpacingDeclaration : AttributeSource
	{
		private LengthPair spacing;
		#region Constructors And Destructors
		internal SpacingDeclaration ()
		{
		}

		internal SpacingDeclaration (StyleBlock block)
		{
			Apply (block);
		}
		#endregion

		#region Properties
		internal LengthPair Spacing {
			get { return spacing; }
		}

		internal override int HashName {
			get { return 200780672; }
		}

		internal override ValueBase CssValue {
			get { return spacing; }
		}
		#endregion

		#region Methods
		internal override void Apply (StyleBlock block)
		{
			int count = 0;
			string value = null;
			Units.Length2 horizontal = Units.Length2.Zero;
			Units.Length2 vertical = Units.Length2.Zero;
			if (block.HasValue ()) {
				value = block.ReadValue();
				// A leading plus sign is stripped from the first value only, so +4px parses as
				// 4px, while a later +2px is not numeric and is skipped.
				value = value.TrimStart (new char [1] { '+' });
				if ((value != null) && (char.IsNumber (value [0]))) {
					horizontal = Layout.UnitResolver.GetValueInPoints (new StyleValueHolder (block.ParseLength(value)));
					count++;
				}
				 else {
					// A non-numeric first value still counts, which lets inherit reach the
					// count-one case. Other words leave horizontal at zero and so give a zero
					// pair.
					count++;
				}

				// Later values count only when they start with a digit. For example, 1px 2px 3px
				// gives count 3, which matches no case and leaves spacing unchanged.
				while (block.MoveToNextValue ())
				{
					value = block.ReadValue();
					if ((value != null && char.IsNumber (value [0]))) {
						vertical = Layout.UnitResolver.GetValueInPoints (new StyleValueHolder (block.ParseLength(value)));
						count++;
					}
				}	
			}

			switch (count) {
				case 1: 
					if (string.Compare (value, "inherit", true) == 0) {
						spacing = new LengthPair (horizontal, vertical);
						spacing.Inherited = true;
					}
					else {
						vertical = horizontal;
						spacing = new LengthPair (horizontal, vertical);
					}

					return;
				case 2: 
					spacing = new LengthPair (horizontal, vertical);
					return;
			}
		}
		#endregion
	}
}
