/*
 * Parses one length into a LengthWithAuto under the same hash that BoxSideDeclaration maps to
 * Bottom. A numeric value is parsed by the StyleBlock, converted to points and tagged with its
 * unit. Any other value yields a zero length flagged Inherited for inherit, and Auto for
 * everything else, a missing value included.
 */
#pragma warning disable 0108, 0612, 0639, 0693, 0693, 0693, 0693, 0114, 0109

using System;

namespace App.Html.Styling
{
	internal class BottomLengthDeclaration : AttributeSource
	{
		private LengthWithAuto bottomLength;
		#region Constructors And Destructors
		internal BottomLengthDeclaration (StyleBlock block)
		{
			Apply (block);
		}
		#endregion

		#region Properties
		internal LengthWithAuto BottomLength {
			get { return bottomLength; }
		}

		internal override int HashName {
			get { return 426354259; }
		}

		internal override ValueBase CssValue {
			get { return bottomLength; }
		}
		#endregion

		#region Methods
		internal override void Apply (StyleBlock block)
		{
			string value = null;
			if (block.IsNumeric()) {
				value = block.ReadValue().Trim ();
				LengthValue2 metric = block.ParseLength(value);
				bottomLength = new LengthWithAuto (Layout.UnitResolver.GetValueInPoints (new StyleValueHolder (metric)));
				bottomLength.MetricType = metric.PropertyUnit;
				// A percent unit also sets Percentage. So 50% gives MetricType Percent and
				// Percentage true, while 12px leaves Percentage false.
				if (metric.PropertyUnit == LengthUnit.Percent) {
					bottomLength.Percentage = true;
				}
			}
			 else {
				value = block.ReadValue ();
				bottomLength = new LengthWithAuto (Units.Length2.FromSingle (0f));
				if (value != null) {
					// Matching is case-insensitive, and unknown keywords fall back to Auto just as
					// auto itself does.
					switch (value.ToLower ()) {
						case "inherit": 
							bottomLength.Inherited = true;
							return;
						case "auto": 
							bottomLength.Auto = true;
							return;
						default: 
							bottomLength.Auto = true;
							return;
					}
				}

				bottomLength.Auto = true;
			}
		}
		#endregion
	}
}
