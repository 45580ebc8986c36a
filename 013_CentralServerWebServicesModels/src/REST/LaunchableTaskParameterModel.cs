/*
 * Shapes a task input parameter for REST output. The constructor copies the descriptive fields of
 * a stored schedule input parameter, then lets the schedule's own saved parameter values override
 * the default. ViewSheetSelectionGridViewModel and ViewSheetSelectionGridModel form a nested list,
 * with each model entry holding its sheet names and counts. Models, Selections,
 * FilenameSelections, ViewSheets, TaskId and TaskName are not set by the constructor and stay at
 * their defaults until a caller fills them.
 */
using System;
using System.Collections.Generic;
using AdministratorConsole.Core.Models.DB;

namespace CentralServerWebServices.Models.REST
{
	public class LaunchableTaskParameterModel
	{
		public string Type { get; set; }
		public string Name { get; set; }
		public string DisplayName { get; set; }
		public string Dialog { get; set; }
		public string HintTip { get; set; }
		public string ParameterDefault { get; set; }
		public string Autocomplete { get; set; }
		public IList<string> AutocompleteOptions { get; set; }
		public List<string> Options { get; set; }
		public bool ReadOnly { get; set; }
		public bool Required { get; set; }
		public string IsViewExpressionAvailable { get; set; }
		public string IsFilename { get; set; }
		public string FilenameWholeModel { get; set; }
		public string ProjectType { get; set; }
		public string Scope { get; set; }
		public string Parent { get; set; }
		public string ChildAction { get; set; }
		public string ParentCondition { get; set; }
		public string ParentValue { get; set; }

		public IDictionary<string, IList<KeyValuePair>> FilenameSelections { get; set; }

		/// <summary>
		/// Written as the framework's generic KeyValuePair because the unqualified name
		/// KeyValuePair in this file resolves to a different, non-generic type, the one used by
		/// Selections and FilenameSelections.
		/// </summary>
		public IList<System.Collections.Generic.KeyValuePair<int, string>> Models { get; set; }
		public IList<KeyValuePair> Selections { get; set; }//filename selections
		public List<ViewSheetSelectionGridViewModel> ViewSheets	{ get; set; }

		public int? TaskId { get; set; }
		public string TaskName { get; set; }

		public LaunchableTaskParameterModel(TaskScheduleInputParameter scheduleInputParameter, TaskSchedule taskSchedule)
		{
			if (null == scheduleInputParameter)
			{
				throw new ArgumentNullException("scheduleInputParameter");
			}

			Type = scheduleInputParameter.Type;
			Name = scheduleInputParameter.Name;
			DisplayName = scheduleInputParameter.DisplayName;
			Dialog = scheduleInputParameter.Dialog;
			HintTip = scheduleInputParameter.HintTip;
			ParameterDefault = scheduleInputParameter.ParameterDefault;
			Autocomplete = scheduleInputParameter.Autocomplete;
			AutocompleteOptions = scheduleInputParameter.AutocompleteOptions;
			Options = scheduleInputParameter.Options;
			ReadOnly = scheduleInputParameter.ReadOnly;
			Required = scheduleInputParameter.Required;
			IsViewExpressionAvailable = scheduleInputParameter.IsViewExpressionAvailable;
			IsFilename = scheduleInputParameter.IsFilename;
			FilenameWholeModel = scheduleInputParameter.FilenameWholeModel;
			ProjectType = scheduleInputParameter.ProjectType;
			Scope = scheduleInputParameter.Scope;
			Parent = scheduleInputParameter.Parent;
			ChildAction = scheduleInputParameter.ChildAction;
			ParentCondition = scheduleInputParameter.ParentCondition;
			ParentValue = scheduleInputParameter.ParentValue;

			// Only the first schedule parameter with the same Name and a non-empty Value is used.
			// For example, with a stored default of "A" and schedule entries Output="" then
			// Output="B", the empty entry is skipped and ParameterDefault becomes "B". Names are
			// compared with string equality, so the match is case-sensitive.
			foreach (TaskScheduleParameter tsp in taskSchedule.TaskScheduleParameters)
			{
				if (null != tsp && tsp.Name == Name && !string.IsNullOrEmpty(tsp.Value))
				{
					ParameterDefault = tsp.Value;
					break;
				}
			}
		}
	}

	public class ViewSheetSelectionGridViewModel
	{
		public string projectId { get; set; }
		public int modelId { get; set; }
		public List<ViewSheetSelectionGridModel> Sheets { get; set; }
    }

	public class ViewSheetSelectionGridModel
	{
		public string ViewSheetName { get; set; }
		public int NumberOfViewSheets { get; set; }
	}
}
