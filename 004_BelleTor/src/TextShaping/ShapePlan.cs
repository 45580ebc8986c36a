namespace TextShaping
{
	/// <summary>
	/// When a shaper zeroes the advance of marks: never, before the GPOS positioning (1), or after
	/// it (2), as ShapeExecutor.PositionComplex tests.
	/// </summary>
	internal enum MarkBehavior
	{
		None = 0,

		ByGdefEarly = 1,

		ByGdefLate = 2
	}

	/// <summary>
	/// How a shaper wants the text normalized before shaping.
	/// </summary>
	internal enum NormalizationMode
	{
		HB_OT_SHAPE_NORMALIZATION_MODE_NONE = 0,

		HB_OT_SHAPE_NORMALIZATION_MODE_DECOMPOSED = 1,

		HB_OT_SHAPE_NORMALIZATION_MODE_COMPOSED_DIACRITICS = 2
	}

	/// <summary>
	/// The glyph class ShapeExecutor synthesizes when the font has no GDEF classes: 2 for a base
	/// glyph, 8 for a mark.
	/// </summary>
	internal enum JoiningMask
	{
		Base = 2,

		Mark = 8
	}

	/// <summary>
	/// The shaper for scripts without their own: every hook does nothing, and subclasses
	/// (IndicShaper) override what their script needs.
	/// </summary>
	internal class ComplexShaperBase
	{
		internal static int MakeTag(char a, char b, char c, char d)
		{
			return (a << 24) | (b << 16) | (c << 8) | d;
		}

		internal virtual NormalizationMode Normalization_preference { get; set; } = NormalizationMode.HB_OT_SHAPE_NORMALIZATION_MODE_COMPOSED_DIACRITICS;

		internal virtual int Gpos_tag { get; set; }

		internal virtual MarkBehavior Zero_width_marks { get; set; } = MarkBehavior.ByGdefLate;

		internal virtual bool Fallback_position { get; set; } = true;

		internal virtual bool CanCompose(int codepoint, ref int first, ref int second)
		{
			return UnicodeNormalizer.TryDecompose(codepoint, ref first, ref second);
		}

		internal virtual bool Compose(ShapeContext context, int first, int second, ref int composed)
		{
			return UnicodeNormalizer.TryCompose(ref composed, (uint)first, (uint)second);
		}

		internal virtual void CollectFeatures(ShapePlan plan)
		{
		}

		internal virtual void OverrideFeatures(ShapePlan plan)
		{
		}

		internal virtual void InitPlan(ShapePlan plan)
		{
		}

		/// <summary>
		/// Called once the plan's feature map is compiled.
		/// </summary>
		internal void InitializeData(ShapePlan plan)
		{
			InitPlan(plan);
		}

		internal virtual void SetData(object data)
		{
		}

		internal virtual void PreprocessText(ShapeContext context)
		{
		}

		internal virtual void AssignCategories(ShapeContext context)
		{
		}

		internal virtual void SetupMasks(ShapePlan plan, GlyphBuffer buffer, int start, int end)
		{
		}

		internal virtual void ReleaseBuffer(ShapeContext context)
		{
		}

		/// <summary>
		/// Runs the named pause step that the shaper added between GSUB stages.
		/// </summary>
		internal virtual void ApplyPhase(ShapeContext context, string phase)
		{
		}
	}

	/// <summary>
	/// What shaping a run needs: its direction and script, the shaper for the script, the compiled
	/// feature map and the masks and switches ShapeExecutor reads from it.
	/// </summary>
	internal class ShapePlan
	{
		private readonly Fonts.OpenTypeFont font;

		internal ShapePlan(Fonts.OpenTypeFont font, SegmentProperties props)
		{
			this.font = font;
			Props = props;
			Map_Builder = new FeatureMapBuilder(font, props);
			Shaper = CreateShaper(props.Script);
		}

		private static ComplexShaperBase CreateShaper(ScriptTag script)
		{
			switch (script)
			{
				case ScriptTag.Deva:
				case ScriptTag.Beng:
				case ScriptTag.Guru:
				case ScriptTag.Gujr:
				case ScriptTag.Orya:
				case ScriptTag.Taml:
				case ScriptTag.Telu:
				case ScriptTag.Knda:
				case ScriptTag.Mlym:
					return new IndicShaper();
				default:
					return new ComplexShaperBase();
			}
		}

		internal SegmentProperties Props { get; }

		internal ComplexShaperBase Shaper { get; }

		internal FeatureMapBuilder Map_Builder { get; }

		internal FeatureMap Map { get; } = new FeatureMap();

		internal int RtlmMask { get; private set; }

		internal int FracMask { get; private set; }

		internal int NumrMask { get; private set; }

		internal int DnomMask { get; private set; }

		internal bool HasFrac { get; private set; }

		internal int KernMask { get; private set; }

		/// <summary>
		/// Kerning from the kern table, for fonts whose kerning GPOS does not give.
		/// </summary>
		internal bool ApplyFallbackKern { get; private set; }

		internal bool ZeroMarks { get; private set; }

		/// <summary>
		/// Marks are placed without GPOS when the font has none.
		/// </summary>
		internal bool FallbackMarkPositioning { get; private set; }

		internal FeatureMapBuilder GetMapBuilder()
		{
			return Map_Builder;
		}

		internal void CompileMap()
		{
			Map_Builder.CompileMap(Map);
			int shift = 0;
			RtlmMask = Map.GetFeatureMask((uint)ComplexShaperBase.MakeTag('r', 't', 'l', 'm'), ref shift);
			FracMask = Map.GetFeatureMask((uint)ComplexShaperBase.MakeTag('f', 'r', 'a', 'c'), ref shift);
			NumrMask = Map.GetFeatureMask((uint)ComplexShaperBase.MakeTag('n', 'u', 'm', 'r'), ref shift);
			DnomMask = Map.GetFeatureMask((uint)ComplexShaperBase.MakeTag('d', 'n', 'o', 'm'), ref shift);
			HasFrac = FracMask != 0 || (NumrMask != 0 && DnomMask != 0);
			KernMask = Map.GetFeatureMask((uint)ComplexShaperBase.MakeTag('k', 'e', 'r', 'n'), ref shift);
			bool gpos = GlyphInfoHelper.HasGposFeatures(font);
			ApplyFallbackKern = KernMask != 0 && !gpos && GlyphInfoHelper.HasKernTable(font);
			ZeroMarks = true;
			FallbackMarkPositioning = !gpos;
		}
	}
}
