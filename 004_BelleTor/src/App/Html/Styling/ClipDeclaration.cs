/*
 * Builds a four-entry array of LengthValue items, keyed by the same hashes BoxSideDeclaration maps
 * to Top, Right, Bottom and Left. A rect value supplies four lengths, each parsed by the
 * StyleBlock and converted to points. Otherwise the auto path fills all sides with one zero
 * length. When neither path assigns clipArray, it keeps its previous value, which is null for a
 * new instance.
 */
#pragma warning disable 0108, 0612, 0639, 0693, 0693, 0693, 0693, 0114, 0109

using System;

namespace App.Html.Styling
{
	internal class ClipDeclaration : AttributeSource
	{
		private HashedStyleEntry<LengthValue>[] clipArray;
		#region Constructors And Destructors
		internal ClipDeclaration (StyleBlock block)
		{
			Apply (block);
		}
		#endregion

		#region Properties
		internal HashedStyleEntry<LengthValue>[] ClipArray {
			get { return clipArray; }
		}

		internal override int HashName {
			get { return 8714757; }
		}

		internal override ValueBase CssValue {
			get { throw new System.Exception ("The method or operation is not implemented."); }
		}
		#endregion

		#region Methods
		internal override void Apply (StyleBlock block)
		{
			if (block.IsRectValue ()) {
				clipArray = new HashedStyleEntry<LengthValue> [4];
				string[] values = block.ReadRectValues ();
				// The rect values are taken in the order top, right, bottom, left: values[0] lands
				// under the Top hash and values[3] under the Left hash.
				clipArray [0] = new HashedStyleEntry<LengthValue> (136794, new LengthValue (Layout.UnitResolver.GetValueInPoints (new StyleValueHolder (block.ParseLength(values [0])))));
				clipArray [1] = new HashedStyleEntry<LengthValue> (448574430, new LengthValue (Layout.UnitResolver.GetValueInPoints (new StyleValueHolder (block.ParseLength(values [1])))));
				clipArray [2] = new HashedStyleEntry<LengthValue> (426354259, new LengthValue (Layout.UnitResolver.GetValueInPoints (new StyleValueHolder (block.ParseLength(values [2])))));
				clipArray [3] = new HashedStyleEntry<LengthValue> (7021096, new LengthValue (Layout.UnitResolver.GetValueInPoints (new StyleValueHolder (block.ParseLength(values [3])))));
				return;
			}

			// A case-insensitive match on auto creates the array. A second ReadValue then decides
			// its content, so any text other than auto or inherit leaves all four slots empty.
			if (string.Compare (block.ReadValue (), "auto", true) == 0) {
				clipArray = new HashedStyleEntry<LengthValue> [4];
				string value = block.ReadValue ();
				LengthValue length = new LengthValue (Units.Length2.FromSingle (0f));
				if (value != null) {
					switch (value.ToLower ()) {
						case "auto": 
							// All four sides share one LengthValue instance, so setting Inherited
							// on one entry, as the inherit branch does, affects every side.
							clipArray [0] = new HashedStyleEntry<LengthValue> (136794, length);
							clipArray [1] = new HashedStyleEntry<LengthValue> (448574430, length);
							clipArray [2] = new HashedStyleEntry<LengthValue> (426354259, length);
							clipArray [3] = new HashedStyleEntry<LengthValue> (7021096, length);
							break;
						case "inherit": 
							length.Inherited = true;
							clipArray [0] = new HashedStyleEntry<LengthValue> (136794, length);
							clipArray [1] = new HashedStyleEntry<LengthValue> (448574430, length);
							clipArray [2] = new HashedStyleEntry<LengthValue> (426354259, length);
							clipArray [3] = new HashedStyleEntry<LengthValue> (7021096, length);
							break;
					}
				}
				 else {
					block.ReadValue();
				}
			}
		}
		#endregion
	}
}
