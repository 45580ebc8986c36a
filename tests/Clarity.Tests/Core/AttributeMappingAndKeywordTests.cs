/*
 * Tests three behaviours. An attribute-mapping XML is parsed and applied to model metadata.
 * Relative file paths are keyed under folder renames. Bracketed keywords in folder templates are
 * filled from a task built by CoreTestTasks, and the date keywords are compared with DateTime.Now.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Clarity.FileAccessor;
using Clarity.TaskPlugInUtility;
using Xunit;

namespace Clarity.Tests.Core
{
	public class AttributeMappingAndKeywordTests
	{
		/// <summary>
		/// TOWER's lower-case doc_title must replace Default's DOC_TITLE. MultipleSheet's MapOption
		/// is not a valid option name.
		/// </summary>
		private const string Mapping =
			"<AttributeMapping>" +
			"<GeneralBehavior><SingleSheet Map=\"true\" MapOption=\"All\"/><MultipleSheet Map=\"False\" MapOption=\"Nonsense\"/></GeneralBehavior>" +
			"<ProjectMapping Name=\"Default\">" +
			"<Attribute To=\"DOC_TITLE\" Source=\"Project\" From=\"Project Name\"/>" +
			"<Attribute To=\"SHEET\" Source=\"View\" From=\"Sheet Number\"/>" +
			"</ProjectMapping>" +
			"<ProjectMapping Name=\"TOWER\">" +
			"<Attribute To=\"doc_title\" Source=\"Project\" From=\"Client Name\"/>" +
			"</ProjectMapping>" +
			"</AttributeMapping>";

		private const string Metadata =
			"<Document>" +
			"<ProjectInfo><Parameter Name=\"Client Name\" Value=\"ACME\"/><Parameter Name=\"Project Name\" Value=\"Tower\"/></ProjectInfo>" +
			"<Views><View><Parameter Name=\"Sheet Number\" Value=\"A-101\"/></View></Views>" +
			"</Document>";

		[Fact]
		public void ProjectMapping_OverridesTheDefault_AndRenamesTheModelsAttributes()
		{
			// The lower-case project name still selects the TOWER mapping. That mapping merges
			// with Default to give two attributes: the overridden DOC_TITLE and SHEET.
			var config = AttributeMappingConfig.Parse(Mapping, "tower");

			Assert.True(config.SingleSheetOption.Map);
			Assert.Equal(MapSettings.MapOptionEnum.All, config.SingleSheetOption.MapOption);
			// An unknown option keeps the default.
			Assert.False(config.MultiSheetOption.Map);
			Assert.Equal(MapSettings.MapOptionEnum.ProjectInfo, config.MultiSheetOption.MapOption);
			Assert.Equal(2, config.AttributeMap.Count);

			var data = AttributeMappingReader.GetEnvironmentDataFromXMLString(Metadata, config);
			// DOC_TITLE now comes from Client Name. Project Name is no longer mapped, so it stays
			// under its own name.
			Assert.Equal("ACME", data["DOC_TITLE"]);
			Assert.Equal("Tower", data["Project Name"]);
			Assert.Equal("A-101", data["SHEET"]);
		}

		[Fact]
		public void BrokenMapping_IsReportedAsAParseError()
		{
			// An Attribute lacking Source and From makes Parse throw exactly SystemException.
			Assert.Throws<SystemException>(() => AttributeMappingConfig.Parse("<AttributeMapping><ProjectMapping Name=\"Default\"><Attribute To=\"X\"/></ProjectMapping></AttributeMapping>"));
		}

		[Fact]
		public void FolderMapping_AppliesOnlyToWholeFolderNames()
		{
			var mappings = new Dictionary<string, string> { { "New", "Old" } };

			// The mapping Old→New leaves "Older" untouched, because only whole folder names are
			// replaced.
			Assert.Equal(@"Older\x.rvt", new RelativeFilePath(@"Older\x.rvt").GetPath(new Dictionary<string, string> { { "Old", "New" } }));
			// A key is the path upper-cased, with the extension's dot turned into an underscore.
			Assert.Equal(@"OLDER\X_RVT", new RelativeFilePath(@"Older\x.rvt").GetKey(mappings));
			// GetKey replaces a folder that matches a mapping's value, ignoring case, by that
			// mapping's key. So "old" keys the same as "New".
			Assert.Equal(RelativeFilePath.sGetRelativePathKey(Path.Combine("New", "x.rvt")), new RelativeFilePath(@"old\x.rvt").GetKey(mappings));
		}

		[Fact]
		public void FolderKeywords_AreFilledFromTheTask()
		{
			var t = CoreTestTasks.Create(42, 40, ("Clarity.Project", "Tower: North"), ("CLARITYPROJECT:Phase", "CD"));

			// Keyword names match regardless of case. Clarity.Project passes through
			// CleanFileName, the task ids give 42-40, and [user] becomes the Windows user name.
			var folder = FileHelper.ParseFolder(@"out\[PROJECT]\[taskid]-[parenttaskId]\[ClarityProject:Phase]\[user]", t, null);

			Assert.Equal(@"out\" + FileHelper.CleanFileName("Tower: North") + @"\42-40\CD\" + Environment.UserName, folder);
		}

		[Fact]
		public void CustomDateKeyword_RestartsFromTheInput()
		{
			var t = CoreTestTasks.Create(42, null);

			// [custom:yyyy] formats the current date with the given pattern, and the rest of the
			// template must still be filled after it.
			var folder = FileHelper.ParseFolder("[custom:yyyy]/[taskId]", t, null);

			Assert.Equal(DateTime.Now.ToString("yyyy") + "/42", folder);
		}

		[Fact]
		public void CustomDateKeyword_KeepsTheKeywordsFilledBeforeIt()
		{
			var t = CoreTestTasks.Create(42, null, ("Clarity.Project", "Tower"));

			// [date] gives yyyyMMdd. The custom keyword after it must not discard the already
			// filled [project] and [date].
			var folder = FileHelper.ParseFolder(@"[project]\[date]\[custom:yyyy]", t, null);

			Assert.Equal(@"Tower\" + DateTime.Now.ToString("yyyyMMdd") + @"\" + DateTime.Now.ToString("yyyy"), folder);
		}
	}
}
