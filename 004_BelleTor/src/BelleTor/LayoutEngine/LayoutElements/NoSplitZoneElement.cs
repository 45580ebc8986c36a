namespace BelleTor.LayoutEngine.LayoutElements
{
	/// <summary>
	/// Marks a vertical band of a section that is kept together. The zone is added only after
	/// related elements have been attached through Apply.
	/// </summary>
	internal class NoSplitZoneElement : ReportElement
	{
		private Units.Length2 top;
		private Units.Length2 bottom;
		private App.Pagination.RelationshipSet relationships;

		internal NoSplitZoneElement(ILayoutItem scope, Native.Constants.PageBreakElement noSplitZone)
		{
			// Reversed bounds are swapped so that top never exceeds bottom after construction.
			// SetTop, SetBottom and the properties do not check this again.
			if (Units.Length2.GreaterThan(noSplitZone.Top, noSplitZone.Bottom))
			{
				this.top = noSplitZone.Bottom;
				this.bottom = noSplitZone.Top;
			}
			else
			{
				this.top = noSplitZone.Top;
				this.bottom = noSplitZone.Bottom;
			}

			scope.LayoutPart.DocumentLayout.RegisterElement(noSplitZone.Id, this);
		}

		internal override void Arrange(ReportRendering.ElementCollection fedSection, LayoutContext layoutWriter)
		{
			if (fedSection.NoSplitZones == null)
				fedSection.NoSplitZones = new global::Layout.PageBreaks.NoSplitZoneList();
			// A zone is added only when both bounds exceed Length2.MinValue and at least one
			// relationship has been applied.
			if (Units.Length2.GreaterThan(this.top, Units.Length2.MinValue) && Units.Length2.GreaterThan(this.bottom, Units.Length2.MinValue) && (this.relationships != null))
				fedSection.NoSplitZones.AddZone(this.top, this.bottom, this.relationships);
		}

		internal override void Apply(short relationshipId, App.Pagination.ElementRelationship link)
		{
			// The set is created on first use, so a zone with no relationships keeps it null.
			if (relationships == null)
				relationships= new App.Pagination.RelationshipSet();
			relationships.AddTabStop(relationshipId, link);
		}

		internal override Units.Length2 TopY
		{
			get
			{
				return top;
			}
		}


		internal override Units.Length2 BottomY
		{
			get
			{
				return bottom;
			}
		}

		/// <summary>
		/// Sets the starting top position for the NoSplitZone.
		/// </summary>
		internal void SetTop(Units.Length2 value)
		{
			this.top = value;
		}

		/// <summary>
		/// Sets the starting bottom position for the NoSplitZone.
		/// </summary>
		internal void SetBottom(Units.Length2 value)
		{
			this.bottom = value;
		}
		
		internal override ushort ElementTypeId
		{
			get
			{
				return 0xF003;
			}
		}
		/// <summary>
		/// Gets or sets the top position of the zone.
		/// </summary>
		/// <value>
		/// The top of the zone.
		/// </value>
		public float Top
		{
			get{return (float)Units.Length2.ToDouble(top);}
			set{top = Units.Length2.FromSingle(value);}
		}

		/// <summary>
		/// Gets or sets the bottom position of the zone.
		/// </summary>
		/// <value>
		/// The bottom of the zone.
		/// </value>
		public float Bottom
		{
			get{return (float)Units.Length2.ToDouble(bottom);}
			set{bottom = Units.Length2.FromSingle(value);}
		}
	}
}
