/*
 * Builds one ConditionalBranch per condition, in list order, all sharing the same inherited
 * elements. Each SelectBranch overload evaluates the conditions in that order and returns the
 * first branch that matches, so earlier conditions take precedence. Null means no condition
 * matched.
 */
using Core.BelleTor.IO;
using BelleTor.LayoutEngine;
using Layout.PageBreaks;

namespace ReportRendering;

internal class ConditionalBranchSet
{
	private ConditionalBranch[] branches;

	internal int Count => this.branches.Length;

	internal ConditionalBranchSet(LayoutContext context, ElementCollection inheritedElements, ConditionList conditions)
	{
		this.branches = new ConditionalBranch[conditions.Count];
		for (int i = 0; i < conditions.Count; i++)
		{
			this.branches[i] = new ConditionalBranch(context, inheritedElements, conditions[i]);
		}
	}

	/// <summary>
	/// index is written only when a branch matches. On no match it keeps the caller's value and the
	/// result is null.
	/// </summary>
	internal ConditionalBranch SelectBranch(PageTemplateContainer container, ContentWriter writer, ref int index)
	{
		for (int i = 0; i < this.branches.Length; i++)
		{
			if (this.branches[i].Condition.Evaluate(container, writer))
			{
				index = i;
				return this.branches[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Evaluates against a page number instead of a content writer and does not report which index
	/// matched.
	/// </summary>
	internal ConditionalBranch SelectBranch(PageTemplateContainer container, PdfWriter writer, int pageNumber)
	{
		for (int i = 0; i < this.branches.Length; i++)
		{
			if (this.branches[i].Condition.Evaluate(container, writer, pageNumber))
			{
				return this.branches[i];
			}
		}
		return null;
	}

	internal ConditionalBranch SelectBranch(SubReportElement subReport, ContentWriter writer, ref int index)
	{
		for (int i = 0; i < this.branches.Length; i++)
		{
			if (this.branches[i].Condition.Evaluate(subReport, writer))
			{
				index = i;
				return this.branches[i];
			}
		}
		return null;
	}
}
