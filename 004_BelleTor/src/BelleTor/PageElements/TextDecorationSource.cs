namespace BelleTor.PageElements
{
	/// <summary>
	/// Text whose decoration StructureElement.ApplyTextDecoration records in the structure tree's
	/// layout attributes: whether it is underlined and how far it is raised or lowered.
	/// </summary>
	internal interface ITextDecorationSource
	{
		bool Underline { get; }

		float TextRise { get; }
	}
}
