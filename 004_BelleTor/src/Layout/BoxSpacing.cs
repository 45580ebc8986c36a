/*
 * Stores the four side lengths of a box edge (such as a margin or padding), with a per-side unit
 * and a flag recording whether that side was set explicitly. ApplyProperties fills these fields
 * from an array of hashed style entries; the copy constructor and Copy duplicate all twelve fields
 * into a new instance. Sides that no entry sets keep zero length, Points units and a false flag.
 */
using System.Drawing;
using App.Html.Styling;
using Units;
namespace Layout
{
	internal class BoxSpacing
	{
		private Length2 top = Length2.Zero;
		private Length2 right = Length2.Zero;
		private Length2 bottom = Length2.Zero;
		private Length2 left = Length2.Zero;
		private bool topGiven = false;
		private bool bottomGiven = false;
		private bool leftGiven = false;
		private bool rightGiven = false;
		private LengthUnit topMetricType = LengthUnit.Points;
		private LengthUnit rightMetricType = LengthUnit.Points;
		private LengthUnit bottomMetricType = LengthUnit.Points;
		private LengthUnit leftMetricType = LengthUnit.Points;
		internal BoxSpacing()
		{
		}

		/// <summary>
		/// Copies every length, flag and unit from source. source must not be null.
		/// </summary>
		internal BoxSpacing(BoxSpacing source)
		{
			top = source.Top;
			right = source.Right;
			bottom = source.Bottom;
			left = source.Left;
			topGiven = source.TopGiven;
			bottomGiven = source.BottomGiven;
			leftGiven = source.LeftGiven;
			rightGiven = source.RightGiven;
			topMetricType = source.TopMetricType;
			rightMetricType = source.RightMetricType;
			bottomMetricType = source.BottomMetricType;
			leftMetricType = source.LeftMetricType;
		}

		internal Length2 Top
		{
			get
			{
				return top;
			}

			set
			{
				top = value;
			}
		}

		internal Length2 Right
		{
			get
			{
				return right;
			}

			set
			{
				right = value;
			}
		}

		internal Length2 Bottom
		{
			get
			{
				return bottom;
			}

			set
			{
				bottom = value;
			}
		}

		internal Length2 Left
		{
			get
			{
				return left;
			}

			set
			{
				left = value;
			}
		}

		internal LengthUnit TopMetricType
		{
			get
			{
				return topMetricType;
			}

			set
			{
				topMetricType = value;
			}
		}

		internal LengthUnit RightMetricType
		{
			get
			{
				return rightMetricType;
			}

			set
			{
				rightMetricType = value;
			}
		}

		internal LengthUnit BottomMetricType
		{
			get
			{
				return bottomMetricType;
			}

			set
			{
				bottomMetricType = value;
			}
		}

		internal LengthUnit LeftMetricType
		{
			get
			{
				return leftMetricType;
			}

			set
			{
				leftMetricType = value;
			}
		}

		internal bool LeftGiven
		{
			set
			{
				leftGiven = value;
			}

			get
			{
				return leftGiven;
			}
		}

		internal bool RightGiven
		{
			set
			{
				rightGiven = value;
			}

			get
			{
				return rightGiven;
			}
		}

		internal bool TopGiven
		{
			set
			{
				topGiven = value;
			}

			get
			{
				return topGiven;
			}
		}

		internal bool BottomGiven
		{
			set
			{
				bottomGiven = value;
			}

			get
			{
				return bottomGiven;
			}
		}

		internal BoxSpacing Copy()
		{
			return new BoxSpacing(this);
		}

		/// <summary>
		/// Walks the entries in order. Each of the four side hashes marks its side as given, stores
		/// its length, and stores its unit as Percent when the value is a percentage, otherwise as
		/// the value's own MetricType. A later entry for the same side overwrites an earlier one,
		/// and entries with unmatched hashes are skipped. entries must not be null.
		/// </summary>
		internal void ApplyProperties(HashedStyleEntry<MetricLength>[] entries)
		{
			for (int i = 0; i < entries.Length; i++)
			{
				switch (entries[i].HashName)
				{
					case 136794:
					{
						topGiven = true;
						if (entries[i].PropertyValue.Percentage)
						{
							topMetricType = LengthUnit.Percent;
						}
						else
						{
							topMetricType = entries[i].PropertyValue.MetricType;
						}

						top = entries[i].PropertyValue.Length;
						break;
					}

					case 448574430:
					{
						rightGiven = true;
						if (entries[i].PropertyValue.Percentage)
						{
							rightMetricType = LengthUnit.Percent;
						}
						else
						{
							rightMetricType = entries[i].PropertyValue.MetricType;
						}

						right = entries[i].PropertyValue.Length;
						break;
					}

					case 426354259:
					{
						bottomGiven = true;
						if (entries[i].PropertyValue.Percentage)
						{
							bottomMetricType = LengthUnit.Percent;
						}
						else
						{
							bottomMetricType = entries[i].PropertyValue.MetricType;
						}

						bottom = entries[i].PropertyValue.Length;
						break;
					}

					case 7021096:
					{
						leftGiven = true;
						if (entries[i].PropertyValue.Percentage)
						{
							leftMetricType = LengthUnit.Percent;
						}
						else
						{
							leftMetricType = entries[i].PropertyValue.MetricType;
						}

						left = entries[i].PropertyValue.Length;
						break;
					}

					// An entry with hash 0 that has a non-inherited value ends the scan: setting i
					// to the array length stops the loop. For example, with [first-case entry,
					// hash-0 non-inherited, left-case entry], only top is set and leftGiven stays
					// false.
					case 0:
					{
						if (entries[i].PropertyValue != null && !entries[i].PropertyValue.Inherited)
						{
							i = entries.Length;
						}

						break;
					}
				}
			}
		}
	}
}
