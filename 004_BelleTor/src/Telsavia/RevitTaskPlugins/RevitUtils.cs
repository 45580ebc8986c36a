/*
 * Provides Revit document helpers for task plugins: naming views and output files from bracketed
 * templates, finding rooms, revisions, view family types and parameter values, and bulk clean-up
 * that purges unused elements, erases schemas, and deletes links, revisions and views. The
 * name-to-BuiltInParameter tables feed the template parser and the view-strip exception queries.
 * matchesName and CompareWithWildcards supply the case-insensitive wildcard matching used by
 * filters and exceptions. Some deleting methods open a Transaction only when the document is not
 * already modifiable; StripViews, EraseSchemas and the purge delegate always start their own. An
 * instance wraps one Document and lazily caches floor plans by level and phase.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using System.Collections.Generic;
using Telsavia.PluginAPI;
using Clarity.RevitTaskUtils;
using Clarity.SysUtils;
using Clarity.TaskPlugInUtility;

namespace Telsavia.RevitTaskPlugins
{
	internal class RevitUtils
	{
		/// <summary>
		/// Six unit axes keyed by direction name; GetViewDirectionName returns the key whose vector
		/// is angularly closest to a view's look direction.
		/// </summary>
		public static Dictionary<string, XYZ> _VectorNames = new Dictionary<string, XYZ>()
		{
			{"Up", XYZ.BasisZ},
			{"Down", XYZ.BasisZ.Negate()},
			{"North", XYZ.BasisY},
			{"South", XYZ.BasisY.Negate()},
			{"East", XYZ.BasisX},
			{"West", XYZ.BasisX.Negate()}
		};

		/// <summary>
		/// Document read by the instance members LookupViewFamilyTemplate and retrieveViews; set
		/// once by the constructor.
		/// </summary>
		private Document _doc;
		/// <summary>
		/// Floor plans grouped under the key "levelId_phaseId", filled on first use by
		/// retrieveViews and read by GetViewByInfo.
		/// </summary>
		private Dictionary<string, List<View>> _viewData = new Dictionary<string, List<View>>();

		// We will include a variety to help with lookups...
		internal static Dictionary<string, BuiltInParameter> BIPPDFNames = new Dictionary<string, BuiltInParameter>()
		{
			{"SheetNumber", BuiltInParameter.SHEET_NUMBER},
			{"SheetName", BuiltInParameter.SHEET_NAME},
			{"AppearsInSheetList", BuiltInParameter.SHEET_SCHEDULED},
			{"ApprovedBy", BuiltInParameter.SHEET_APPROVED_BY},
			{"CheckedBy", BuiltInParameter.SHEET_CHECKED_BY},
			{"DrawnBy", BuiltInParameter.SHEET_DRAWN_BY},
			{"CurrentRevision", BuiltInParameter.SHEET_CURRENT_REVISION},
			{"CurrentRevisionDate", BuiltInParameter.SHEET_CURRENT_REVISION_DATE},
			{"CurrentRevisionDescription", BuiltInParameter.SHEET_CURRENT_REVISION_DESCRIPTION},
			{"CurrentRevisionIssued", BuiltInParameter.SHEET_CURRENT_REVISION_ISSUED},
			{"CurrentRevisionIssuedBy", BuiltInParameter.SHEET_CURRENT_REVISION_ISSUED_BY},
			{"CurrentRevisionIssuedTo", BuiltInParameter.SHEET_CURRENT_REVISION_ISSUED_TO},
			{"SheetIssueDate", BuiltInParameter.SHEET_ISSUE_DATE},                  // Issue date of a sheet
			{"ProjectIssueDate", BuiltInParameter.PROJECT_ISSUE_DATE},
			{"ProjectStatus", BuiltInParameter.PROJECT_STATUS},
			{"ClientName", BuiltInParameter.CLIENT_NAME},
			{"ProjectAddress", BuiltInParameter.PROJECT_ADDRESS},
			{"ProjectName", BuiltInParameter.PROJECT_NAME},
			{"ProjectNumber", BuiltInParameter.PROJECT_NUMBER},
			{"TitleOnSheet", BuiltInParameter.VIEW_DESCRIPTION},
			{"Title On Sheet", BuiltInParameter.VIEW_DESCRIPTION}
		};
		/// <summary>
		/// Superset of BIPPDFNames that adds spaced spellings and the sheet collection entry.
		/// ParseViewFileName uses it to resolve bracketed tokens, and StripViews uses it for
		/// "Name=Value" exception queries, before falling back to lookups by parameter name.
		/// </summary>
		internal static Dictionary<string, BuiltInParameter> BIPNames = new Dictionary<string, BuiltInParameter>()
		{
			{"SheetNumber", BuiltInParameter.SHEET_NUMBER},
			{"Sheet Number", BuiltInParameter.SHEET_NUMBER},
			{"SheetName", BuiltInParameter.SHEET_NAME},
			{"Sheet Name", BuiltInParameter.SHEET_NAME},
			{"AppearsInSheetList", BuiltInParameter.SHEET_SCHEDULED},
			{"ApprovedBy", BuiltInParameter.SHEET_APPROVED_BY},
			{"CheckedBy", BuiltInParameter.SHEET_CHECKED_BY},
			{"DrawnBy", BuiltInParameter.SHEET_DRAWN_BY},
			{"CurrentRevision", BuiltInParameter.SHEET_CURRENT_REVISION},
			{"CurrentRevisionDate", BuiltInParameter.SHEET_CURRENT_REVISION_DATE},
			{"CurrentRevisionDescription", BuiltInParameter.SHEET_CURRENT_REVISION_DESCRIPTION},
			{"CurrentRevisionIssued", BuiltInParameter.SHEET_CURRENT_REVISION_ISSUED},
			{"CurrentRevisionIssuedBy", BuiltInParameter.SHEET_CURRENT_REVISION_ISSUED_BY},
			{"CurrentRevisionIssuedTo", BuiltInParameter.SHEET_CURRENT_REVISION_ISSUED_TO},
			{"SheetIssueDate", BuiltInParameter.SHEET_ISSUE_DATE},                  // Issue date of a sheet
			{"ProjectIssueDate", BuiltInParameter.PROJECT_ISSUE_DATE},
			{"ProjectStatus", BuiltInParameter.PROJECT_STATUS},
			{"ClientName", BuiltInParameter.CLIENT_NAME},
			{"ProjectAddress", BuiltInParameter.PROJECT_ADDRESS},
			{"ProjectName", BuiltInParameter.PROJECT_NAME},
			{"ProjectNumber", BuiltInParameter.PROJECT_NUMBER},
			{"TitleOnSheet", BuiltInParameter.VIEW_DESCRIPTION},
			{"Title On Sheet", BuiltInParameter.VIEW_DESCRIPTION},
			{"SheetCollection", BuiltInParameter.SHEET_SHEET_COLLECTION},
			{"Sheet Collection", BuiltInParameter.SHEET_SHEET_COLLECTION}
		};

		public RevitUtils(Document doc)
		{
			_doc = doc;
		}

		/// <summary>
		/// Sheets are described as number and name, e.g. "A101: Ground Floor"; every other view
		/// type is named by ViewNameHelper.
		/// </summary>
		internal static string GetViewDescription(View v, Document doc)
		{
			if (v is ViewSheet)
			{
				ViewSheet vs = v as ViewSheet;
				return vs.SheetNumber + ": " + vs.Name;
			}
			
			return ViewNameHelper.ViewName(v, doc);
		}

		/// <summary>
		/// Public entry point to the private matchesName, so outside callers get the same
		/// exact-or-wildcard rules that StripViews applies to its exceptions.
		/// </summary>
		public static bool MatchesName(string name, IList<string> matchOptions)
		{
			return matchesName(name, matchOptions);
		}

		public static string GetViewDirectionName(View v)
		{
			// Each axis in _VectorNames is compared with the reversed ViewDirection, and the
			// smallest angle wins. The 999999 start value guarantees that the first axis is taken
			// before any comparison. For example, an elevation with ViewDirection (0,-1,0) becomes
			// (0,1,0), which is 0 radians from BasisY, so the result is "North". Because the test
			// is a strict "<", an exact tie keeps the axis enumerated first.
			XYZ dir = v.ViewDirection.Negate();//mirror the direction since its the origin->direction vector
			double minAngle = 999999;
			string retDir = "Unknown";
			foreach (KeyValuePair<string, XYZ> kp in _VectorNames)
			{
				double angle = Math.Abs(dir.AngleTo(kp.Value));
				if (angle < minAngle)
				{
					minAngle = angle;
					retDir = kp.Key;
				}
			}
			return retDir;
		}

		internal static Autodesk.Revit.DB.Architecture.Room GetViewRoom(View v)
		{
			XYZ point = null;
			Phase phase = null;
			// A view without a phase parameter, or with one that points at no Phase, yields null,
			// since GetRoomAtPoint needs a phase to pick which rooms exist.
			Parameter parm = v.get_Parameter(BuiltInParameter.VIEW_PHASE);
			if (parm == null) return null;
			phase = v.Document.GetElement(parm.AsElementId()) as Phase;
			if (phase == null) return null;
			if (v is View3D)
			{
				View3D threeD = v as View3D;
				if (threeD.IsSectionBoxActive)
				{
					// The section box corners are in the box's own coordinates, so the midpoint is
					// taken there and then mapped through bb.Transform into model space. For
					// example, Min (0,0,0) and Max (10,20,4) give a local midpoint of (5,10,2)
					// before the transform.
					BoundingBoxXYZ bb = threeD.GetSectionBox();
					//Get midpoint:
					point = new XYZ((bb.Max.X + bb.Min.X) / 2, (bb.Max.Y + bb.Min.Y) / 2, (bb.Max.Z + bb.Min.Z) / 2);
					//translate to that point:
					point = bb.Transform.OfPoint(point);
				}
				else
				{
					// Without a section box, the saved camera eye position stands in for the
					// view's location.
					point = threeD.GetSavedOrientation().EyePosition;
				}
			}
			else
			{
				// Plans, sections and other non-3D views use their Origin as the sample point.
				point = v.Origin;
			}
			return v.Document.GetRoomAtPoint(point, phase);

		}

		public ElementId LookupViewFamilyTemplate(ViewFamily vf)
		{
			// Returns the Id of the first ViewFamilyType in collector order whose ViewFamily
			// matches, or null when none does. The result is a type id, which is what
			// View3D.CreateIsometric expects.
			var vfCollector = new FilteredElementCollector(_doc);
			vfCollector.OfClass(typeof(ViewFamilyType));
			var listVFT = vfCollector.Cast<ViewFamilyType>().ToList();
			if (listVFT == null || listVFT.Count == 0) return null;
			foreach (var vft in listVFT)
			{
				if (vft.ViewFamily == vf)
				{
					return vft.Id;
				}
			}

			return null;
		}

		// used in Revit plugin tasks when they have a doc handy but no instance of the actual class to perform
		// some utility work. We could create one, but this is fine for this one method.
		public static ElementId LookupViewFamilyTemplate(Document doc, ViewFamily vf)
		{
			// Same lookup as the instance overload, but against an explicit document, so static
			// code such as StripViews can call it without a RevitUtils instance.
			var vfCollector = new FilteredElementCollector(doc);
			vfCollector.OfClass(typeof(ViewFamilyType));
			var listVFT = vfCollector.Cast<ViewFamilyType>().ToList();
			if (listVFT == null || listVFT.Count == 0) return null;
			foreach (var vft in listVFT)
			{
				if (vft.ViewFamily == vf)
				{
					return vft.Id;
				}
			}

			return null;
		}

		public List<View> GetViewByInfo(ElementId phase, ElementId level)
		{
			// The cache is built only when empty. A document with no qualifying floor plans
			// therefore rescans on every call.
			if (_viewData.Count == 0) retrieveViews();

			// Key order (level, then phase) and format must match retrieveViews exactly, or
			// lookups silently return null.
			string key = level + "_" + phase;
			if (!_viewData.ContainsKey(key)) return null;
			// Returns the cached list itself, so a caller that modifies it changes the cache for
			// later calls.
			return _viewData[key];
		}

		//This method checks whether a given element matches a set of criteria ("opts") where the element must have ALL criteria
		//defined in the same string as "&" - and the string could specify as many opts as we want as long as they are
		//separated by ","
		//
		// Parameters
		// opts = "CONST_PARM1 = xxx , CONST_PARM2 = yyy", eg "CONSTRUCTION_WORK_PHASE_PARAM = New Technologies"
		//        "Width=4,Length=6,Height=1'-2.5"" for walls, "Family = Sink"
		public static bool CheckElementParameterFilterString(Element e, string expression)
		{
			// An empty expression matches everything. Otherwise each comma-separated clause must
			// hold. Every clause must split into exactly two parts on '=', so values containing
			// ',' or '=' cannot be expressed, and a malformed clause throws instead of returning
			// false.
			if (string.IsNullOrEmpty(expression)) return true;
			string[] singleOpts = expression.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			foreach (var singleOpt in singleOpts)
			{
				var opt = singleOpt.Split(new[] { '=' });
				if (opt.Length != 2)
					throw new ArgumentException("Did not understand the element parameter expression: " + singleOpt);

				// Only the first parameter with the given name is tested, even when several share
				// it.
				var parmMatches = e.GetParameters(opt[0].Trim());
				var parmsString = opt[1].Trim();
				if (parmMatches != null && parmMatches.Count >= 1)
				{
					var parm = parmMatches[0];
					switch (parm.StorageType)
					{
						// Text values are compared whole and case-insensitively; there is no
						// wildcard support here, unlike CompareWithWildcards.
						case StorageType.String:
							if (string.Equals(parmsString, parm.AsString(), StringComparison.OrdinalIgnoreCase))
								continue;
							return false;
						case StorageType.ElementId:
							// Element id parameters are compared by their display string, such as
							// a phase or type name, not by numeric id.
							if (string.Equals(parmsString, parm.AsValueString(), StringComparison.OrdinalIgnoreCase))
								continue;
							return false;
						case StorageType.Integer:
							int ival = -1;
							// A numeric filter value is compared directly. For example, "Count=3"
							// passes only when AsInteger() returns 3.
							if (int.TryParse(parmsString, out ival))
							{
								if (parm.AsInteger() == ival) continue;
								return false;
							}

							// A non-numeric value is treated as a yes/no word. A stored 1 fails
							// only on "NO" or "FALSE", and a stored 0 fails only on "YES" or
							// "TRUE". Any other word, such as "Maybe", passes.
							ival = parm.AsInteger();
							if (ival == 1)
							{
								if (parmsString.ToUpper() == "NO" || parmsString.ToUpper() == "FALSE") return false;
							}
							if (ival == 0)
							{
								if (parmsString.ToUpper() == "YES" || parmsString.ToUpper() == "TRUE") return false;
							}

							continue;
						default:
							// Double and other storage types are not compared, so a clause like
							// "Width=4" on a length parameter always passes.
							continue;
					}
				}
				else
				{
					// A missing parameter fails the whole filter, and the journal notes which
					// element lacked it.
					e.Document.Application.WriteJournalComment($"=> Note: The element {e.GetType().Name} {e.Id} {e.Name} does not have parameter {opt[0]}", false);
					return false;
				}
			}

			return true;
		}

		public static int PurgeUnused(Document doc, Action<string> log)
		{
			// Runs at most one deletion batch of every unused element reported by
			// GetUnusedElements (an empty category set means no category restriction). After a
			// successful batch the loop breaks at once. A failed batch (-1) sets
			// eliminateDependencies and loops back; the re-query then skips deletion because of
			// the flag and breaks. Returns the number of ids submitted for deletion, or 0.
			bool eliminateDependencies = false;
			int total = 0;
			int lastCount = -1;
			do
			{
				try
				{
					ICollection<ElementId> unused = doc.GetUnusedElements(new HashSet<ElementId>());
					if (unused.Count != lastCount && unused.Count > 0)
					{
						// we don't want to keep bothering elements that we can't delete across iterative tries:
						if (!eliminateDependencies)
						{
							int result = deleteItemCollection(new PurgeDetails(doc, unused, "All Unused Elements", log));
							if (result == -1)
							{
								lastCount = 0;
								eliminateDependencies = true;
								continue;
							}
							total += result;
						}
					}
				}
				catch (Exception e)
				{
					// Only an exception before anything was deleted is logged; later exceptions
					// end the loop silently with the running total.
					if (total == 0 && !eliminateDependencies) // first attempt - probably deletion order issue
					{
						log("Revit delete threw exception : " + e.Message + ". Will try to delete each category separately.");
						eliminateDependencies = true;
					}
				}
				break;
			} while (true);

			return total;
		}

		public static int EraseSchemas(Document doc, IList<string> toErase, Action<string> log)
		{
			int deleted = 0;
			// "[ALL]" anywhere in toErase selects every writable schema; other entries are matched
			// as GUID strings against each schema.
			bool all = toErase.Contains("[ALL]");
			// ListSchemas covers the schemas loaded in the session, not only those with data in
			// doc, which is why the log heading says "IN MEMORY".
			var list = Schema.ListSchemas();
			log($"NOTE: {list.Count} Existing schemas IN MEMORY:");
			foreach (var sch in list)
			{
				if (sch != null)
				{
					log($"  Schema: {sch.GUID} - {sch.SchemaName} - {sch.VendorId}");
				}
				else
				{
					log("Null schema skipped");
				}
			}

			// All erasures share one transaction, so any exception rolls back every schema erased
			// so far. The returned count still reflects the erase calls made before the failure.
			using (Transaction t = new Transaction(doc, "AuditAndCompact"))
			{
				t.Start();
				try
				{
					foreach (var sch in list)
					{
						// Schemas that are null, invalid, or not writable by this add-in are
						// skipped, and nothing is erased for them.
						if (sch != null && sch.IsValidObject && sch.WriteAccessGranted())
						{
							foreach (string id in toErase)
							{
								if (!string.IsNullOrEmpty(id))
								{
									Guid g;
									// An id that does not parse as a GUID cannot match a schema,
									// so only "[ALL]" erases anything for such an entry.
									Guid.TryParse(id, out g);
									if (all || g.Equals(sch.GUID))
									{
										log($"Attempting to delete schema: {sch.GUID} - {sch.SchemaName} - {sch.VendorId}");
										doc.EraseSchemaAndAllEntities(sch);
										log("=> Attempt appears successful?");
										// Counts erase calls, not distinct schemas.
										deleted++;
									}
									else
									{
										log("Schema to delete: " + id + " is not in the expected GUID form?");
									}
								}
							}
						}
						else
						{
							log("Null schema skipped");
						}
					}

					t.Commit();
				}
				catch (Exception e)
				{
					log("Encountered an error, rolling back schema deletion. Error: " + e.Message + ", Stack: " + e.StackTrace);
					t.RollBack();
				}
				return deleted;
			}
		}

		internal static string getViewTypeName(View v, Action<string> log)
		{
			// Ten view types get friendly display names; any other type falls back to its enum
			// name, with an optional log note.
			switch (v.ViewType)
			{
				case ViewType.AreaPlan:
					return "Area Plan";
				case ViewType.CeilingPlan: return "Reflected Ceiling Plan";
				case ViewType.Detail: return "Detail View";
				case ViewType.DraftingView: return "Drafting View";
				case ViewType.DrawingSheet: return "Sheet";
				case ViewType.Elevation: return "Elevation";
				case ViewType.FloorPlan: return "Floor Plan";
				case ViewType.Legend: return "Legend";
				case ViewType.Section: return "Section";
				case ViewType.ThreeD: return "3D View";
			}

			if (log != null) log("NOTE: Not sure on proper name for view type: " + v.ViewType.ToString() + " using itself.");

			return v.ViewType.ToString();
		}

		public static ViewSet GetViewSetCopy(Document doc, ViewSet vs)
		{
			// Builds a new ViewSet holding each view of vs, so the caller can add or remove
			// entries without altering the original set.
			ViewSet retVS = new ViewSet();
			foreach (View v in vs)
			{
				View v2 = doc.GetElement(v.Id) as View;
				retVS.Insert(v);
			}
			return retVS;
		}

		// This parce method supports tokens where template can be:
		// [PROJECTNAME]:[VIEWNAME], so we have overall name first, a colon, and the name of the thing to get from the document (as opposed to the view name).
		public static string ParseViewFileName(string template, View view, Document doc, string originalDocTitle, TaskProxy t = null)
		{
			// ORIGINALDOCNAME-ViewType-ViewName.ext
			if (view == null) throw new System.NullReferenceException("ParseViewFileName has a null view parameter.");
			// Works in a fixed order: literal keywords first, then sheet-only number and revision,
			// then dates, then any remaining bracketed tokens resolved as parameters on the view
			// (or on project info with "PROJECT:"), then task-level "[CLARITYPROJECT" settings,
			// and finally filename cleaning. Tokens that resolve to nothing stay in the text.
			string working = template;
			if (originalDocTitle == null) originalDocTitle = "";
			string docOnly = KeywordReplacer.ReplaceKeyword(originalDocTitle, ".rvt", "");
			string file = docOnly + "-" + view.ViewType.ToString() + "-" + ViewNameHelper.ViewName(view, doc);
			// When the template is just "[document]", optionally with an extension, the token
			// expands to document, view type and view name, so each view gets a distinct file. For
			// example, "Tower.rvt" with the floor plan "Level 1" and template "[document].pdf"
			// yields "Tower-FloorPlan-Level 1.pdf" when ViewNameHelper returns "Level 1".
			if (template.ToUpper().Trim() == "[DOCUMENT]" || (template.Contains(".") && template.Substring(0, template.IndexOf(".")).ToUpper() == "[DOCUMENT]")) docOnly = file;
			working = KeywordReplacer.ReplaceKeyword(working, "[document]", docOnly);
			working = KeywordReplacer.ReplaceKeyword(working, "[documentWithView]", file);
			working = KeywordReplacer.ReplaceKeyword(working, "[name]", ViewNameHelper.ViewName(view, doc));
			working = KeywordReplacer.ReplaceKeyword(working, "[viewname]", ViewNameHelper.ViewName(view, doc));
			working = KeywordReplacer.ReplaceKeyword(working, "[view name]", ViewNameHelper.ViewName(view, doc));
			working = KeywordReplacer.ReplaceKeyword(working, "[viewtype]", view.ViewType.ToString());
			if (view is ViewSheet)
			{
				ViewSheet sheet = view as ViewSheet;
				working = KeywordReplacer.ReplaceKeyword(working, "[number]", sheet.SheetNumber);
				// The revision parameter is read only when the token is present; a sheet without
				// it leaves "[rev]" in place.
				if ((FileHelper.ContainsKeyword(working, "[rev]")))
				{
					Parameter revP = sheet.get_Parameter(BuiltInParameter.SHEET_CURRENT_REVISION);
					if (revP != null) working = KeywordReplacer.ReplaceKeyword(working, "[rev]", revP.AsString());
				}

			}
			working = KeywordReplacer.ReplaceKeyword(working, "[date]", DateTime.Now.ToString("yyyy-MM-dd"));
			working = KeywordReplacer.ReplaceKeyword(working, "[fulldate]", DateTime.Now.ToString("yyyy-MM-dd-HH-mm"));
			working = KeywordReplacer.ReplaceCustomDate(working, (m) => doc.Application.WriteJournalComment(m, false));
			// Matches a bracket pair with no brackets inside, capturing the text between them.
			// Every match is collected before any replacement, and string.Replace then swaps all
			// copies of that token at once.
			var regex = new Regex(@"\[([^\]\[]*?)\]");
			var mc = regex.Matches(working);
			foreach (Match m in mc)
			{
				string parmName = m.Groups[1].Value.Trim();
				Parameter p = null;
				Element e = view;
				// "PROJECT:" is eight characters. For example, "[PROJECT:Project Number]" looks up
				// "Project Number" on the ProjectInfo element instead of on the view.
				if (parmName.ToUpper().StartsWith("PROJECT:"))
				{
					parmName = parmName.Substring(8);
					e = getProjectInfo(view.Document);
				}
				if (e != null)
				{
					// The lookup tries three ways in turn: the BIPNames table (covering spellings
					// like "Sheet Number"), an exact parameter-name lookup, and finally a
					// case-insensitive scan of the ordered parameters.
					if (BIPNames.ContainsKey(parmName)) p = e.get_Parameter(BIPNames[parmName]);
					if (p == null) p = System.Linq.Enumerable.FirstOrDefault(e.GetParameters(parmName));
					if (p == null)
					{
						e.Document.Application.WriteJournalComment("Not initially finding parameter " + parmName + " - one last look...", false);
						p = e.GetOrderedParameters().FirstOrDefault(d => d.Definition.Name.ToUpper() == parmName.ToUpper());
					}
					if (p != null)
					{
						// Values are rendered by GetParameterAsString, so element ids become
						// element names and numbers use their formatted display strings.
						working = working.Replace(m.Groups[0].Value, GetParameterAsString(e, p));
					}
					else
					{
						e.Document.Application.WriteJournalComment("NOTE: Could not find parameter: " + parmName + " on element: " + e.GetType().Name + ": " + e.Name, false);
					}
				}

			}

			if (working.ToUpper().Contains("[CLARITYPROJECT") && t != null)
			{
				// ToDictionary throws if two task parameters share a name, whereas ParseFileName
				// keeps the last one.
				var dcParmValues = t.TaskParameters.Select(p => new { p.Name, p.Value }).ToDictionary(d => d.Name, d => d.Value);
				working = KeywordReplacer.ReplaceClarityProjectSetting(working, dcParmValues, msg => t.AddToLog(msg, false));
			}

			working = FileHelper.CleanFileName(working);
			// Only a journal note is written when brackets remain after cleaning; the name is
			// still returned.
			if (working.Contains("[") && !(view is ViewSheet))
			{
				view.Document.Application.WriteJournalComment("NOTE: View element is not a ViewSheet. It is: " + view.GetType().Name, false);
			}
			return working;
		}

		public static Dictionary<string, string> GetProjectParameters(Document doc)
		{
			// Maps each project information parameter name to its display string. Parameters
			// sharing a name overwrite earlier ones, so the last one in the ordered list wins.
			var retVal = new Dictionary<string, string>();
			try
			{
				if (doc == null)
				{
					return retVal;
				}

				var pInfo = doc.ProjectInformation;
				foreach (Parameter p in pInfo.GetOrderedParameters())
				{
					retVal[p.Definition.Name] = GetParameterAsString(pInfo, p);
				}
			}
			catch (Exception e)
			{
				// A failure partway through is journaled, and the entries collected so far are
				// still returned.
				doc.Application.WriteJournalComment("ERROR: Unable to retrieve ProjectInfo for Document? " + e.GetType().Name + ": " + e.Message, false);
			}

			return retVal;
		}

		public static string ParseFileName(string name, Document doc, string originalTitle, bool cleanUpCharacters = true, TaskProxy t = null)
		{
			// Does the same substitutions as ParseViewFileName without a view. "[document]"
			// becomes the title with its last extension removed (for example, "Tower.rvt" gives
			// "Tower"), dates are filled in, and only "PROJECT:" tokens are resolved, against
			// project information. Other bracketed tokens are left as they are.
			Action<string> log = m => { };
			string filename = name;
			if (originalTitle != null) filename = KeywordReplacer.ReplaceKeyword(filename, "[document]", Path.ChangeExtension(originalTitle, null));
			filename = KeywordReplacer.ReplaceKeyword(filename, "[date]", DateTime.Now.ToString("yyyy-MM-dd"));
			filename = KeywordReplacer.ReplaceKeyword(filename, "[fulldate]", DateTime.Now.ToString("yyyy-MM-dd-HH-mm"));
			// With no document, messages from custom-date parsing go to the do-nothing log instead
			// of the journal.
			filename = KeywordReplacer.ReplaceCustomDate(filename, doc != null ? m => doc.Application.WriteJournalComment(m, false) : log);

			if (doc != null)
			{
				var regexP = new Regex(@"\[([^\]\[]*?)\]");
				var pMC = regexP.Matches(filename);
				Element pInfo = null;
				// Project information is looked up only when the name contains at least one
				// bracketed token.
				if (pMC != null && pMC.Count > 0)
				{
					pInfo = getProjectInfo(doc);
				}
				if (pInfo != null)
				{
					foreach (Match m in pMC)
					{
						string parmName = m.Groups[1].Value;
						Parameter p = null;
						// Unlike ParseViewFileName, the captured name is not trimmed, so "[
						// PROJECT:Name]" is not treated as a project token.
						if (parmName.ToUpper().StartsWith("PROJECT:"))
						{
							parmName = parmName.Substring(8);
							p = pInfo.GetParameters(parmName).FirstOrDefault();

							if (p != null)
							{
								filename = filename.Replace(m.Groups[0].Value, GetParameterAsString(pInfo, p));
							}
							else doc.Application.WriteJournalComment("Project parameter : " + parmName + " was not found in the parameters list for the target.", false);
						}
					}
				}
			}

			if (filename.ToUpper().Contains("[CLARITYPROJECT") && t != null)
			{
				var dcParmValues = new Dictionary<string, string>();
				foreach (var pj in t.TaskParameters)
				{
					dcParmValues[pj.Name] = pj.Value;
				}
				filename = KeywordReplacer.ReplaceClarityProjectSetting(filename, dcParmValues, msg => t.AddToLog(msg, false));
			}

			// Pass false to keep characters that CleanFileName would otherwise strip, for names
			// that are not file paths.
			if (cleanUpCharacters) filename = FileHelper.CleanFileName(filename);
			return filename;
		}

		public static string GetParameterAsString(Element e, Parameter p)
		{
			// Text parameters return AsString() as is, which can be null for an unset value.
			if (p.StorageType == StorageType.String) return p.AsString();
			// Non-text values prefer Revit's formatted string, which carries units and display
			// formatting. The raw fallbacks below are used only when that string is empty.
			string val = p.AsValueString();
			if (!string.IsNullOrEmpty(val)) return val;
			switch (p.StorageType)
			{
				// Raw doubles are in Revit internal units and use the current culture's number
				// formatting.
				case StorageType.Double: return p.AsDouble().ToString();
				case StorageType.Integer: return p.AsInteger().ToString();
				case StorageType.ElementId:
					ElementId id = p.AsElementId();
					// An unset reference gives "(none)", a dangling one "(error)", and otherwise
					// the referenced element's name.
					if (id == ElementId.InvalidElementId) return "(none)";
					Element e2 = e.Document.GetElement(id);
					if (e2 == null) return "(error)";
					return e2.Name;
			}

			return "(unknown)";
		}

		public static IList<MissingModel> GetMissingModels(Document doc)
		{
			// Collects unloaded Revit links in two passes. The first pass covers external file
			// references; the second covers external resource references not already seen in the
			// first, to catch links reported only there. Non-link resources are only journaled
			// when their in-session path is empty and are never added.
			List<MissingModel> retVal = new List<MissingModel>();
			ICollection<ElementId> links = ExternalFileUtils.GetAllExternalFileReferences(doc);
			ICollection<ElementId> links2 = ExternalResourceUtils.GetAllExternalResourceReferences(doc);
			if ((links == null || links.Count == 0) && (links2 == null || links2.Count == 0)) return retVal;

			foreach (ElementId id in links)
			{
				ExternalFileReference extRef = ExternalFileUtils.GetExternalFileReference(doc, id);
				// Only Revit links whose status is Unloaded count as missing; loaded links and
				// other reference types are skipped.
				if (extRef.ExternalFileReferenceType != ExternalFileReferenceType.RevitLink) continue;
				if (extRef.GetLinkedFileStatus() != LinkedFileStatus.Unloaded) continue;
				retVal.Add(new MissingModel() { Name = ModelPathUtils.ConvertModelPathToUserVisiblePath(extRef.GetPath()), PathType = extRef.PathType.ToString() });
			}

			foreach (ElementId id in links2)
			{
				Element e = doc.GetElement(id);
				// Ids already handled by the file-reference pass are skipped, so a link is never
				// listed twice.
				if (links.Contains(id)) continue;
				if (e is RevitLinkType)
				{
					// in case the file reference list did not report this link:
					if ((e as RevitLinkType).GetLinkedFileStatus() == LinkedFileStatus.Unloaded)
					{
						retVal.Add(new MissingModel { Name = GetLinkPath(e), PathType = "RevitLink" });
					}
				}
				else
				{
					try
					{
						foreach (KeyValuePair<ExternalResourceType, ExternalResourceReference> kp in e.GetExternalResourceReferences())
						{
							if (string.IsNullOrEmpty(kp.Value.InSessionPath))
							{
								doc.Application.WriteJournalComment($"=> not positive if this {e.GetType().Name} element ({e.Name}) is missing - it has an empty InSessionPath. VersionStatus: {kp.Value.GetResourceVersionStatus()}", false);
							}
						}
					}
					catch (Exception ex)
					{
						e.Document.Application.WriteJournalComment($"Unexpected problem attempting to determine linked element name? {e.GetType().Name}:{e.Name}:{e.Id} - Exception: {ex.Message}", false);
					}
				}
			}

			return retVal;
		}

		public static string GetLinkPath(Element e)
		{
			// Returns the first resource reference's in-session path or, failing that, its short
			// display name. If neither is available from any reference, the element name is used.
			try
			{
				foreach (KeyValuePair<ExternalResourceType, ExternalResourceReference> kp in e.GetExternalResourceReferences())
				{
					string val = kp.Value.InSessionPath;
					if (string.IsNullOrEmpty(val))
					{
						try
						{
							val = kp.Value.GetResourceShortDisplayName();
						}
						catch
						{

						}
					}
					if (!string.IsNullOrEmpty(val))
					{
						return val;
					}
				}
			}
			catch (Exception ex)
			{
				e.Document.Application.WriteJournalComment($"Unexpected problem attempting to determine linked element name? {e.GetType().Name}:{e.Name}:{e.Id} - Exception: {ex.GetType().Name}:{ex.Message}", true);
			}

			return e.Name;
		}

		public static Revision GetRevisionByNumber(Document doc, string number)
		{
			// Compares the revision number text case-insensitively and returns the first match in
			// collector order, or null if none matches.
			FilteredElementCollector rCollector = new FilteredElementCollector(doc);
			rCollector.OfCategory(BuiltInCategory.OST_Revisions);
			IList<Element> revisions = rCollector.Cast<Element>().ToList();
			foreach (Element revElem in revisions)
			{
				Parameter seqNumP = revElem.get_Parameter(BuiltInParameter.PROJECT_REVISION_REVISION_NUM);
				if (seqNumP != null && seqNumP.AsString().ToUpper() == number.ToUpper())
					return revElem as Revision;
			}
			return null;
		}

		//Get the last issued revision or null if none of them is issued
		public static Revision GetLatestRevision(Document doc, bool issuedOnly)
		{
			// Picks the revision with the highest sequence number, optionally only among issued
			// ones. For example, sequences 1, 3 and 2 return the revision with 3.
			FilteredElementCollector rCollector = new FilteredElementCollector(doc);
			rCollector.OfCategory(BuiltInCategory.OST_Revisions);
			IList<Element> revisions = rCollector.Cast<Element>().ToList();
			if (revisions.Count == 0) return null;
			int highSeq = -1;
			Revision maxRev = null;
			foreach (Element revElem in revisions)
			{
				if ((issuedOnly) && (!((Revision)revElem).Issued)) continue;
				Parameter seqNumP = revElem.get_Parameter(BuiltInParameter.PROJECT_REVISION_SEQUENCE_NUM);
				if (seqNumP != null)
				{
					int seqNum = seqNumP.AsInteger();
					if (seqNum > highSeq)
					{
						highSeq = seqNum;
						maxRev = revElem as Revision;
					}
				}
			}
			// No sequence number was read. With issuedOnly this means nothing is issued, so the
			// result is null; otherwise the revision with the highest element id is used.
			if (highSeq == -1)
			{
				if (issuedOnly) return null;
				doc.Application.WriteJournalComment("Weird issue looking up latest Revision. Taking the one with the highest Id", false);
				return revisions.OrderByDescending(r => r.Id).First() as Revision;
			}
			else
				return maxRev;
		}  //end last revision

		// Input the revision as an element - true/false sheets only, optional.
		public static IList<View> GetViewsByRevision(Element revision, bool sheetsOnly)
		{
			// Collects the sheets, and unless sheetsOnly is set the unplaced views, that carry
			// this revision through clouds, tags or additional revisions, then keeps only the ids
			// that resolve to View elements.
			IList<ElementId> result = getRevisionRelatedViews(revision.Document, new List<Element>(new Element[] { revision }), sheetsOnly);
			var views = new List<View>();
			foreach (ElementId id in result)
			{
				Element e = revision.Document.GetElement(id);
				if (e is View)
				{
					views.Add(e as View);
				}
			}

			return views;
		}

		public static int DeleteLinks(Document doc)
		{
			// Deletes link and external-resource elements in two passes and returns the number of
			// references found, not the number deleted. A transaction is opened only when the
			// document is not already modifiable, so inside a caller's transaction the deletions
			// join it. Anything thrown outside the per-element try blocks rolls back the
			// transaction opened here and is rethrown.
			ICollection<ElementId> links = ExternalFileUtils.GetAllExternalFileReferences(doc);
			ICollection<ElementId> links2 = ExternalResourceUtils.GetAllExternalResourceReferences(doc);
			if ((links == null || links.Count == 0) && (links2 == null || links2.Count == 0)) return 0;
			int deletedElementsCount = 0;
			Transaction t = null;
			try
			{
				if (!doc.IsModifiable)
				{
					t = new Transaction(doc, "Delete Links");
					t.Start();
				}
				int linkCount = 0;
				List<ElementId> deletedIds = new List<ElementId>();
				foreach (ElementId id in links)
				{
					ExternalFileReference extRef = ExternalFileUtils.GetExternalFileReference(doc, id);
					// Remove RFAs and ImageAppearanceAssets (incidental RFAs loaded are included in file refs list)
					// Remove other external refs but not ProjectModelInUse or 'Toposurface' link.
					if (extRef.ExternalFileReferenceType == ExternalFileReferenceType.ProjectModelInUse
						|| extRef.ExternalFileReferenceType == ExternalFileReferenceType.TopographyLinkedToolsSurfaceModel)
						continue;
					Element e = doc.GetElement(id);
					// Invalid elements and those DocumentValidation refuses are skipped and
					// journaled instead of failing the whole run.
					if (!e.IsValidObject)
					{
						doc.Application.WriteJournalComment($"The element {e.Name} (id:{id}) is not a valid element. Skipping?", false);
						continue;
					}
					if (!DocumentValidation.CanDeleteElement(doc, id))
					{
						doc.Application.WriteJournalComment($"The element {e.Name} (id:{id}) is not allowed to be deleted! Skipping!", false);
						continue;
					}
					// extra logging
					doc.Application.WriteJournalComment("Deleting Link Element: " + extRef.ExternalFileReferenceType.ToString() + ": " + e.Name, false);
					try
					{
						// Delete also removes dependent elements, so deletedElementsCount can
						// exceed the number of links.
						ICollection<ElementId> deletedIdsLocal = doc.Delete(id);
						deletedElementsCount += deletedIdsLocal.Count;
						linkCount++;
						// Recorded so that the resource pass below does not try to delete the same
						// element again.
						deletedIds.Add(id);
					}
					catch (Exception e2)
					{
						doc.Application.WriteJournalComment("Unable to delete link element: " + e.Name + " Error: " + e2.GetType().Name + ": " + e2.Message, false);
					}
				}

				doc.Application.WriteJournalComment("Deleted " + linkCount.ToString() + " link(s), resulting in deleting " + deletedElementsCount.ToString() + " element(s).", false);
				doc.Application.WriteJournalComment("Deleting External Resources...", false);
				foreach (ElementId id in links2)
				{
					Element e = doc.GetElement(id);
					// Assembly code and keynote tables are kept, as are elements already removed
					// in the first pass.
					if (e != null && !(e is AssemblyCodeTable) && !(e is KeynoteTable) && !deletedIds.Contains(id))
					{
						if (!e.IsValidObject)
						{
							doc.Application.WriteJournalComment($"The element {e.Name} (id:{id}) is not a valid element. Skipping?", false);
							continue;
						}
						if (!DocumentValidation.CanDeleteElement(doc, id))
						{
							doc.Application.WriteJournalComment($"The element {e.Name} (id:{id}) is not allowed to be deleted! Skipping!", false);
							continue;
						}
						try
						{
							doc.Application.WriteJournalComment("Deleting Link Resource Element: " + e.Name, false);
							try
							{
								ICollection<ElementId> w = doc.Delete(id);
								deletedElementsCount += w.Count;
								// linkCount keeps counting from the first pass, so the final
								// journal line gives totals for both passes.
								linkCount++;
							}
							catch (Exception e2)
							{
								doc.Application.WriteJournalComment("Unable to delete link resource: " + e.Name + " Error: " + e2.GetType().Name + ": " + e2.Message, false);
							}
						}
						catch (Exception e2)
						{
							doc.Application.WriteJournalComment("Error attempting to delete link resource: " + e.Name + ": " + e2.GetType().Name + ": " + e2.Message, false);
						}
					}
				}

				doc.Application.WriteJournalComment("Deleted " + linkCount.ToString() + " link(s), resulting in deleting " + deletedElementsCount.ToString() + " element(s).", false);
				if (t != null) t.Commit();
			}
			catch (Exception e)
			{
				// rethrown so that the right document name can be noted.
				doc.Application.WriteJournalComment("Exception while deleting elements..." + e.GetType().Name + ": " + e.Message, true);
				if (t != null) t.RollBack();
				throw;
			}
			return links.Count + links2.Count;
		}   // end DeleteLinks

		public static int DeleteRevisions(Document doc)
		{
			// Deletes every revision, returning the number found. The transaction starts before
			// the try, so an exception rolls back only a transaction opened here; the exception is
			// journaled, not rethrown, and the count is returned anyway.
			ICollection<ElementId> ids = (new FilteredElementCollector(doc)).OfCategory(BuiltInCategory.OST_Revisions).ToElementIds();
			if (ids.Count == 0) return 0;
			Transaction t = null;
			if (!doc.IsModifiable)
			{
				t = new Transaction(doc, "Delete Revisions");
				t.Start();
			}
			int deletedElementsCount = 0;
			try
			{
				// A new revision is created first so that one revision remains once all the
				// originals are removed; its description records how many were removed.
				Revision.Create(doc).Description = "Blank Revision: Removed " + ids.Count.ToString();
				foreach (ElementId id in ids)
				{
					doc.Application.WriteJournalComment("Deleting Revision Id: " + id, false);
					ICollection<ElementId> w = doc.Delete(id);
					deletedElementsCount += w.Count;
				}
				doc.Application.WriteJournalComment("Deleted " + ids.Count.ToString() + " revisions(s), resulting in deleting " + deletedElementsCount.ToString() + " element(s).", false);
				if (t != null) t.Commit();
			}
			catch (Exception e)
			{
				doc.Application.WriteJournalComment("Exception while attempting to delete revision(s) " + e.GetType().Name + ": " + e.Message, true);
				if (t != null) t.RollBack();
			}
			return ids.Count;
		}  // end DeleteRevisions

		// takes in a list of elements and a list of name matching patterns.
		public static IList<Element> FilterByNameWithWildcard(IList<Element> elements, IList<string> names)
		{
			// Keeps the elements whose Name passes matchesName against any pattern. A null element
			// list yields an empty result.
			var retVal = new List<Element>();
			if (elements == null) return retVal;
			foreach (Element e in elements)
			{
				if (matchesName(e.Name, names))
				{
					retVal.Add(e);
				}
			}
			return retVal;
		}

		/// <summary>
		/// Selects what StripViews deletes: every eligible view, only sheets, only views not placed
		/// on any sheet, or nothing.
		/// </summary>
		public enum StripViewsOption { All, AllSheets, AllViewsNotOnSheets, None }
		public static int StripViews(Document doc, StripViewsOption option, IList<string> exceptions)
		{
			// None returns before any transaction is opened.
			if (option == StripViewsOption.None) return 0;
			Transaction t = null;
			try
			{
				// Always starts its own transaction, rolled back when nothing qualifies for
				// deletion or when an exception occurs. Returns the number of views deleted.
				t = new Transaction(doc, "Strip Views");
				t.Start();
				FilteredElementCollector collector = new FilteredElementCollector(doc);
				var views = collector.OfClass(typeof(View)).Cast<View>().ToList();
				List<ElementId> ids = new List<ElementId>();

				IList<ScheduleSheetInstance> vSchedules = null;
				HashSet<ElementId> viewsPlaced = new HashSet<ElementId>();
				// For AllViewsNotOnSheets, collects every view placed on a sheet, the template
				// each placed view uses, and every schedule placed on a sheet. These are protected
				// from deletion.
				if (option == StripViewsOption.AllViewsNotOnSheets)
				{

					// build up database of views on sheets which we don't want to delete.
					FilteredElementCollector colSchedules = new FilteredElementCollector(doc);
					colSchedules.OfClass(typeof(ScheduleSheetInstance));
					vSchedules = colSchedules.ToElements().Cast<ScheduleSheetInstance>().ToList();

					FilteredElementCollector col = new FilteredElementCollector(doc);
					IList<ViewSheet> viewSheets = col.OfCategory(BuiltInCategory.OST_Sheets).Cast<ViewSheet>().ToList();
					doc.Application.WriteJournalComment("Determining what views exist on what sheets...", false);
					foreach (ViewSheet sheet in viewSheets)
					{
						ISet<ElementId> placedOnSheet = sheet.GetAllPlacedViews();
						if (placedOnSheet != null)
						{
							foreach (ElementId id in placedOnSheet)
							{
								if (!viewsPlaced.Contains(id))
								{
									viewsPlaced.Add(id);
									// Keeping the template stops a placed view from losing its
									// template when templates would otherwise be removed.
									Parameter templateP = doc.GetElement(id).get_Parameter(BuiltInParameter.VIEW_TEMPLATE);
									if (templateP != null)
									{
										ElementId tid = templateP.AsElementId();
										if (tid != ElementId.InvalidElementId)
											viewsPlaced.Add(tid);
									}
								}
							}
						}
					}

					foreach (ScheduleSheetInstance schedule in vSchedules)
					{
						if (!viewsPlaced.Contains(schedule.ScheduleId))
						{
							viewsPlaced.Add(schedule.ScheduleId);
						}
					}
				}

				// Counts views that are kept. Zero after deletion means no ordinary view survived,
				// which triggers creating a new 3D view below.
				int allCount = 0;
				foreach (View v in views)
				{
					// Templates and browser, internal or undefined views are never touched and are
					// not counted as kept.
					if (v.IsTemplate) continue;
					if (v.ViewType == ViewType.SystemBrowser) continue;

					if (v.ViewType == ViewType.ProjectBrowser) continue;
					if (v.ViewType == ViewType.Undefined) continue;
					if (v.ViewType == ViewType.Internal) continue;
					// The active view cannot be deleted, so it is always kept.
					if (doc.ActiveView != null)
					{
						if (v.Id == doc.ActiveView.Id)
						{
							allCount++;
							continue;
						}
					}

					// next we need to check for the rule:
					if (option == StripViewsOption.AllViewsNotOnSheets)
					{
						// In this mode sheets themselves are always kept.
						if (v.ViewType == ViewType.DrawingSheet)
						{
							allCount++;
							continue;
						}

						// do no delete this if it is on the sheet or is a ViewSchedule on a sheet.
						if (viewsPlaced.Contains(v.Id))
						{
							allCount++;
							continue;
						}

						// A parent view is kept when any of its dependent views is placed on a
						// sheet, since deleting the parent would remove the dependents too.
						ICollection<ElementId> depIds = v.GetDependentViewIds();
						if (depIds.Count > 0)
						{
							bool foundDep = false;
							foreach (ElementId id in depIds)
							{
								if ((viewsPlaced.Contains(id)))
								{
									doc.Application.WriteJournalComment("Note: did not strip view " + v.Name + " because dependent view was on a sheet.", false);
									foundDep = true;
									break;
								}
							}

							if (foundDep)
							{
								allCount++;
								continue;
							}
						}

						// ok, this view is not on any sheets and passed all the dependent stuff, too, so fall through to the nomral delete...
					}

					// when pruning AllSheets, only sheets are deleted.
					if (option == StripViewsOption.AllSheets && v.ViewType != ViewType.DrawingSheet)
					{
						allCount++;
						continue;
					}

					// This is true of all of the scenarios above (other than the ones that fell right through...)

					if (exceptions != null)
					{
						// Exceptions match the view name, and for sheets the sheet number too,
						// using exact-or-"*" wildcard rules. For example, "A1*" keeps sheet
						// "A101".
						if (matchesName(v.Name, exceptions) || (v is ViewSheet && matchesName((v as ViewSheet).SheetNumber, exceptions)))
						{
							allCount++;
							continue;
						}
					}

					// Experimental Query-based exceptions:  syntax is a text-search key value pair: [VIEWTYPE]=ViewWorking,Title on Sheet=XYZ
					bool match = false;
					// Query exceptions: "[FloorPlan]" keeps every view of that ViewType (parsed
					// case-insensitively), while "Name=Value" compares a parameter's display
					// string through CompareWithWildcards, so "~" regex and anchored "*" patterns
					// work. A "Name=Value" value cannot contain '='.
					if (exceptions != null)
					{
						foreach (var ex in exceptions)
						{
							if (ex.Trim().StartsWith("[") && ex.Trim().EndsWith("]"))
							{
								// Brackets are stripped and the text parsed as a ViewType. A
								// bracketed entry that is not a view type falls through to the "="
								// test.
								var tkEx = ex.Trim().Replace("[", "").Replace("]", "");
								if (Enum.TryParse(tkEx, true, out ViewType vt) && v.ViewType == vt)
								{
									match = true;
									continue;
								}
								//else try parameter value						
							}
							if (ex.Contains("="))
							{
								var qry = ex.Split('=');
								if (qry.Length == 2)
								{
									Parameter parm = null;
									if (BIPNames.ContainsKey(qry[0])) //parm is special builtin:
									{
										doc.Application.WriteJournalComment("Found special builtin parameter: " + BIPNames[qry[0]].ToString(), false);
										parm = v.get_Parameter(BIPNames[qry[0]]);
									}
									else parm = v.GetParameters(qry[0]).FirstOrDefault();  //regular lookup
									if (parm != null)
									{
										string vv = GetParameterAsString(v, parm);
										if (CompareWithWildcards(qry[1], vv))
											match = true;
									}
								}
								else
								{
									doc.Application.WriteJournalComment("Did not understand exception expression: " + ex, false);
								}
							}
						}

						if (match)
						{
							allCount++;
							continue;
						}
					}

					// If we get here, the view should be deleted.
					ids.Add(v.Id);
				}

				// views and sheets that carry issued revisions are kept.
				FilteredElementCollector cRevs = new FilteredElementCollector(doc);
				// Issued revisions are collected so that the sheets, and the unplaced views, that
				// carry them are removed from the deletion list whatever the option. Views placed
				// on such sheets are not protected by this step.
				cRevs.OfCategory(BuiltInCategory.OST_Revisions).WhereElementIsNotElementType();
				var rc = cRevs.ToElements().Where(r => r.get_Parameter(BuiltInParameter.PROJECT_REVISION_REVISION_ISSUED).AsInteger() == 1).ToList();
				if (rc.Count > 0)
				{
					var relatedViewIds = getRevisionRelatedViews(doc, rc);
					if (relatedViewIds != null && relatedViewIds.Count > 0)
					{
						foreach (ElementId id in relatedViewIds)
						{
							ids.Remove(id);
						}
					}
				}

				if (ids.Count > 0)
				{
					doc.Application.WriteJournalComment("About to delete " + (ids.Count) + " view(s)", false);
					foreach (ElementId eid in ids)
					{
						Element ve = doc.GetElement(eid);
						if (ve == null)
						{
							doc.Application.WriteJournalComment("ViewId has already been deleted: " + eid, false);
						}
						else
						{
							View viewToDelete = ve as View;
							if (viewToDelete != null)
							{
								doc.Application.WriteJournalComment("About to delete view: " + viewToDelete.ViewType.ToString() + ": " + ViewNameHelper.ViewName(viewToDelete, doc) + " Id: " + (viewToDelete.Id), false);
							}
							else
							{
								doc.Application.WriteJournalComment("WEIRD: Not a VIEW: " + eid, false);
							}
						}
					}

					// One batched Delete, so Revit also removes dependent views and any elements
					// that rely on the deleted views.
					doc.Delete(ids);
					// if we have killed off all the views, we must create a new 3D view other things will not do well
					// (not the least of which is being able to export as ifc...)

					// This is optional as we usually keep a view we are working with.
					if (allCount == 0)
					{
						// Creates an isometric 3D view when every ordinary view was deleted. It
						// needs a 3D ViewFamilyType; if none exists, no view is created and the
						// commit still happens.
						var id = LookupViewFamilyTemplate(doc, ViewFamily.ThreeDimensional);
						if (id != null && id != ElementId.InvalidElementId)
						{
							var td = View3D.CreateIsometric(doc, id);
						}
					}
					t.Commit();
					return ids.Count;
				}
				else t.RollBack();
			}
			catch (Exception e)
			{
				// An exception rolls back whatever this method changed and is rethrown to the
				// caller.
				if (t != null && t.HasStarted()) t.RollBack();
				throw;
			}

			return 0;
		}

		public static void StripViews(Document doc)
		{
			// Unconditional variant: deletes every non-template view except browser, internal and
			// undefined types and the active view. It applies no exceptions, revision protection
			// or 3D replacement, and always starts its own transaction.
			Transaction t = null;
			try
			{
				t = new Transaction(doc, "Strip Views");
				t.Start();
				FilteredElementCollector collector = new FilteredElementCollector(doc);
				var views = collector.OfClass(typeof(View)).Cast<View>().ToList();
				List<ElementId> ids = new List<ElementId>();
				foreach (View v in views)
				{
					if (v.IsTemplate) continue;
					if (v.ViewType == ViewType.SystemBrowser) continue;
					if (v.ViewType == ViewType.ProjectBrowser) continue;
					if (v.ViewType == ViewType.Undefined) continue;
					if (v.ViewType == ViewType.Internal) continue;
					if (doc.ActiveView != null)
					{
						if (v.Id == doc.ActiveView.Id)
						{
							continue;
						}
					}

					// If we get here, the view should be deleted.
					ids.Add(v.Id);
				}
				if (ids.Count > 0)
				{
					doc.Delete(ids);
					t.Commit();
				}
				else
				{
					t.RollBack();
				}
			}
			catch (Exception e)
			{
				if (t != null && t.HasStarted()) t.RollBack();
				throw;
			}
		}

		internal static View3D GetDefault3D(Document doc, out bool created)
		{
			// Returns an existing non-template 3D view, preferring one named "{3D}", then the
			// per-user default built from the application's Username. Otherwise it creates an
			// isometric view and sets created to true so the caller knows it added an element.
			created = false;
			FilteredElementCollector collector = new FilteredElementCollector(doc);
			collector.OfClass(typeof(View3D));
			var allThreeD = collector.Cast<View3D>().Where(v => v.IsTemplate == false).ToList();
			View3D v3DfromList = allThreeD.FirstOrDefault(v => v.Name == "{3D}");
			if (v3DfromList != null) return v3DfromList;
			View3D v3Du = allThreeD.FirstOrDefault(v => v.Name.ToUpper() == "{3D-" + doc.Application.Username + "}");
			if (v3Du != null) return v3Du;
			ViewFamilyType vft = getDefaultViewFamily(doc, ViewFamily.ThreeDimensional);
			// A model with no 3D view family type cannot get a default 3D view, so this throws
			// instead of returning null.
			if (vft == null) throw new ApplicationException("There is no 3D View Family available in this model?");
			doc.Application.WriteJournalComment("Must create a default 3D View...", false);
			Transaction t = null;
			// A transaction is opened and committed here only when the caller has none open;
			// inside a caller's transaction, creating the view joins it.
			if (!doc.IsModifiable)
			{
				t = new Transaction(doc, "Create Default View");
				t.Start();
			}
			created = true;
			var view = View3D.CreateIsometric(doc, vft.Id);
			if (t != null) t.Commit();
			return view;
		}

		private static ViewFamilyType getDefaultViewFamily(Document doc, ViewFamily family)
		{
			// First ViewFamilyType in collector order with the requested family, or null.
			FilteredElementCollector collector = new FilteredElementCollector(doc);
			var all = collector.OfClass(typeof(ViewFamilyType)).Cast<ViewFamilyType>().ToList();
			foreach (ViewFamilyType vft in all)
			{
				if (vft.ViewFamily == family) return vft;
			}
			return null;
		}

		//This method create a bounding box with a buffer around it
		//We use it for cropping sections, plans, details, legends and schedules.
		private BoundingBoxXYZ getBiggerBox(View v, BoundingBoxXYZ box, double buffer)
		{
			// Grows the box by buffer on every side and shifts X and Y, but not Z, by the view
			// origin. For example, Min (2,3,0), Max (5,6,1), buffer 1 and origin (1,1,0) give Min
			// (0,1,-1) and Max (5,6,2).
			BoundingBoxXYZ retVal = new BoundingBoxXYZ();

			retVal.Min = new XYZ(
					box.Min.X - buffer - v.Origin.X,
					box.Min.Y - buffer - v.Origin.Y,
					box.Min.Z - buffer);
			retVal.Max = new XYZ(
					box.Max.X + buffer - v.Origin.X,
					box.Max.Y + buffer - v.Origin.Y,
					box.Max.Z + buffer);

			return retVal;

		}

		private static IList<ElementId> getRevisionRelatedViews(Document doc, List<Element> issuedRevs, bool sheetsOnly = false)
		{
			// Finds the views tied to the given revisions, in two steps. First, each revision
			// cloud or cloud tag on one of them contributes its owner sheet, or the first sheet
			// showing its owner view, or, when not sheetsOnly, the unplaced owner view itself.
			// Second, any sheet that lists one of the revisions among its additional revisions is
			// added. Sheets reached through several clouds placed directly on them may appear more
			// than once.
			List<ElementId> targets = new List<ElementId>();
			FilteredElementCollector c = new FilteredElementCollector(doc);
			c.WherePasses(new LogicalOrFilter(new ElementCategoryFilter(BuiltInCategory.OST_RevisionClouds), new ElementCategoryFilter(BuiltInCategory.OST_RevisionCloudTags)));
			c.WhereElementIsNotElementType();
			IList<Element> clouds = c.ToElements();
			FilteredElementCollector col = new FilteredElementCollector(doc);
			col.OfCategory(BuiltInCategory.OST_Sheets);
			var sheets = col.Cast<ViewSheet>().ToList();
			foreach (Element cloudE in clouds)
			{
				Parameter revP = cloudE.get_Parameter(BuiltInParameter.REVISION_CLOUD_REVISION);
				if (revP != null)
				{
					var revId = revP.AsElementId();
					// Only clouds whose revision id belongs to the given list are considered;
					// other clouds are ignored.
					if (issuedRevs.FirstOrDefault(r => r.Id == revId) != null)
					{
						// revision issued on this item by our system:
						if (cloudE.OwnerViewId != ElementId.InvalidElementId)
						{
							// Clouds with no owner view contribute nothing.
							var v = doc.GetElement(cloudE.OwnerViewId) as View;
							if (v is ViewSheet) targets.Add(cloudE.OwnerViewId);
							else
							{
								bool found = false;
								// Scans every sheet's placed views for each cloud, so cost grows
								// with clouds times sheets. The search stops at the first sheet
								// that newly adds a match.
								foreach (ViewSheet sheet in sheets)
								{
									foreach (ElementId eid in sheet.GetAllPlacedViews())
									{
										if (eid == v.Id && (!targets.Contains(sheet.Id)))
										{
											found = true;
											targets.Add(sheet.Id);
										}
									}
									if (found) break;
								}

								if (!found)
								{
									doc.Application.WriteJournalComment("NOTE: for RevisionCloud item: " + revId + " it is only found on view: " + v.ViewType.ToString() + ": " + v.Name, false);
									if (sheetsOnly)
									{
										doc.Application.WriteJournalComment(" => Specified Sheets Only, so we will NOT include this view.", false);
									}
									else
									{
										doc.Application.WriteJournalComment(" => The view with the revision " + v.ViewType.ToString() + ": " + v.Name + " is not on any sheet. We are skipping it.", false);
										targets.Add(cloudE.OwnerViewId);
									}
								}
							}
						}
					}
				}
			}

			// special case IMPORTANT final bit - if an issued revision is entered on the title block directly, it will be an attribute
			// of the sheet, but NOT shown as a revision cloud, or tag, so we must go thru the list of sheets and find revisions
			// that way, too.
			foreach (ViewSheet sheet in sheets)
			{
				try
				{
					var ars = sheet.GetAdditionalRevisionIds();
					// Sheets that fail to report additional revisions are journaled and skipped,
					// and the rest are still checked.
					foreach (Element e in issuedRevs)
					{
						if (ars.Contains(e.Id))
						{
							if (!targets.Contains(sheet.Id))
								targets.Add(sheet.Id);
						}
					}
				}
				catch (Exception e)
				{
					doc.Application.WriteJournalComment("Exception getting the revisions for sheet: " + sheet.SheetNumber + ": " + e.GetType().Name + ": " + e.Message, false);
				}
			}
			return targets;
		}

		private static bool matchesName(string name, IList<string> matches)
		{
			// A null or empty name, a null or empty list, or a list holding a single empty pattern
			// never matches.
			if (string.IsNullOrEmpty(name)) return false;
			if (matches == null) return false;
			if (matches.Count == 0) return false;
			if (matches.Count == 1 && string.IsNullOrEmpty(matches[0])) return false;

			foreach (string m in matches)
			{
				// A plain case-insensitive comparison is tried first, so patterns without '*' must
				// equal the whole name.
				if (name.ToUpper() == m.ToUpper()) return true;
				if (m.Contains("*"))
				{
					// we use this odd transformation so that "*" in search text means .+ in the regex string literal
					Regex regex = new Regex(Regex.Escape(m).Replace("\\*", ".+"), RegexOptions.IgnoreCase);
					// The pattern is not anchored and each '*' needs at least one character. For
					// example, "Level*" matches "Level 1" and also "Old Level 2", but not "Level"
					// alone.
					if (regex.IsMatch(name)) return true;
				}
			}
			return false;
		}

		internal static bool HasRegex(string s1)
		{
			// A leading "~" marks a pattern that CompareWithWildcards treats as a regular
			// expression.
			if (string.IsNullOrEmpty(s1)) return false;
			if (s1.StartsWith("~")) return true;
			return false;
		}

		internal static bool CompareWithWildcards(string s1, string s2)
		{
			// Compares pattern s1 against value s2. Two nulls match and one null does not.
			// Otherwise it tries a case-insensitive exact match, then a "~" regex, then a '*'
			// wildcard.
			if (s1 == null && s2 == null) return true;
			if (s1 == null || s2 == null) return false;
			if (s1.ToUpper() == s2.ToUpper()) return true;
			if (s1.StartsWith("~"))
			{
				// this is a regex
				// we have to remove the first '~' character, though first
				string rgx1 = s1.Substring(1);
				try
				{
					// The regex is not anchored, so "~^A" or "~A$" must supply anchors; "~Lev"
					// matches anywhere in "Level 1".
					return Regex.IsMatch(s2, rgx1, RegexOptions.IgnoreCase);
				}
				catch (Exception e)
				{
					// A bad pattern is reported as an ApplicationException naming the pattern,
					// with the regex error as inner exception.
					throw new ApplicationException("Invalid regular expression pattern configured in expression: " + rgx1, e);
				}
			}

			if (s1.Contains("*"))
			{
				string rgx1 = Regex.Escape(s1);
				rgx1 = rgx1.Replace(@"\*", ".+");
				// Unlike matchesName, the wildcard is anchored at both ends and '*' needs at least
				// one character. For example, "A*" matches "A1" but neither "BA1" nor "A".
				rgx1 = "^" + rgx1 + "$";
				var pattern = new Regex(rgx1, RegexOptions.IgnoreCase);
				if (pattern.IsMatch(s2)) return true;
			}

			return false;
		}

		private class PurgeDetails
		{
			/// <summary>
			/// Bundles the document, the ids to delete, a label for log messages and an optional
			/// log, for deleteItemCollection.
			/// </summary>
			public PurgeDetails(Document acadDoc, ICollection<ElementId> elementsSet, string typeName)
			{
				doc = acadDoc;
				elements = elementsSet;
				TypeName = typeName;
			}

			public PurgeDetails(Document acadDoc, ICollection<ElementId> elementsSet, string typeName, Action<string> log) : this(acadDoc, elementsSet, typeName)
			{
				this.log = log;
			}

			public Document doc { get; set; }
			public ICollection<ElementId> elements { get; set; }
			public string TypeName { get; set; }
			public Action<string> log { get; set; }
		}

		private static ICollection<ElementId> callPurgeMethod(Document doc, string method, bool runPurgeNow, Action<string> log)
		{
			// Finds a non-public instance method of the Document's runtime type by name through
			// reflection and calls it with no arguments. A missing method throws, and an exception
			// inside the method surfaces wrapped by Invoke.
			System.Reflection.MethodInfo purge = doc.GetType().GetMethod(method, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			if (purge == null) throw new SystemException("There is no Purge Method: " + method);
			var p = purge.Invoke(doc, null);
			if (p == null)
			{
				// can't think of a reason why it would do this if the method exists?
				if (log != null) log("No element object returned from invoke " + method);
				return null;
			}
			// A non-null result that is not an ICollection<ElementId> becomes null here.
			var retVal = p as ICollection<ElementId>;
			if (runPurgeNow)
			{
				if (retVal == null)
				{
					if (log != null) log("No collection of elements returned from invoke " + method);
					return new List<ElementId>();
				}
				// With runPurgeNow, the collection is returned only if deletion reported at least
				// one id; a failed or empty deletion gives an empty list. The log label is the
				// method name with "GetUnused" removed.
				if (deleteItemCollection(new PurgeDetails(doc, retVal, method.Replace("GetUnused", ""), log)) > 0) return retVal;
				return new List<ElementId>();
			}
			else
				return retVal;
		}

		private void retrieveViews()
		{
			// Only floor plans with a generating level are cached. Each is keyed by level id, then
			// phase id, matching the key that GetViewByInfo builds.
			FilteredElementCollector collector = new FilteredElementCollector(_doc);
			collector.OfClass(typeof(View));
			var views = collector.ToElements().Cast<View>().ToList();
			foreach (View v in views)
			{
				if (v.ViewType != ViewType.FloorPlan) continue;
				if (v.GenLevel == null) continue;
				ElementId phaseId = v.get_Parameter(BuiltInParameter.VIEW_PHASE).AsElementId();
				string key = v.GenLevel.Id + "_" + phaseId;
				if (_viewData.ContainsKey(key))
					_viewData[key].Add(v);
				else
				{
					_viewData.Add(key, new List<View>());
					_viewData[key].Add(v);
				}
			}
		}

		/// <summary>
		/// Deletes the given ids in a transaction of its own. It returns 0 for null or empty input,
		/// -1 after logging any failure, and otherwise the number of ids requested, not including
		/// dependents Revit removes along with them.
		/// </summary>
		private static Func<PurgeDetails, int> deleteItemCollection = (purgeDetails) =>
		{
			if (purgeDetails == null || purgeDetails.elements == null) return 0;
			if (purgeDetails.elements.Count <= 0)
			{
				if (purgeDetails.log != null) purgeDetails.log("No " + purgeDetails.TypeName + " elements to delete.");
				return 0;
			}
			if (purgeDetails.log != null) purgeDetails.log($"Purging {purgeDetails.elements.Count} {purgeDetails.TypeName} elements");
			int companyTotal = 0;
			Transaction t = new Transaction(purgeDetails.doc, "Purge Element(s)");
			try
			{
				companyTotal = purgeDetails.elements.Count;
				t.Start();
				purgeDetails.doc.Delete(purgeDetails.elements);
				t.Commit();
			}
			catch (Autodesk.Revit.Exceptions.ApplicationException appEx)
			{
				// Revit exceptions are logged with their inner message and, when present, the
				// function, line and file the API reports.
				string msg = appEx.InnerException == null ? appEx.Message : appEx.Message + " --> " + appEx.InnerException.Message;
				if (appEx.FunctionId != null)
				{
					string where = string.Format("Function {0} ({1}) in {2}", appEx.FunctionId.Function, appEx.FunctionId.Line, appEx.FunctionId.File);
					msg = msg + " : " + where;
				}
				if (purgeDetails.log != null)
					purgeDetails.log("Error purging " + purgeDetails.TypeName + " elements set(s). Details: " + msg);
				return -1;
			}
			catch (Exception e)
			{
				if (purgeDetails.log != null)
					purgeDetails.log("Error purging " + purgeDetails.TypeName + " elements set(s). Details: " + e.Message);
				return -1;

			}
			finally
			{
				// A transaction still started after a failed Delete or Commit is rolled back here.
				if (t != null && t.HasStarted()) t.RollBack();
			}
			return companyTotal;
		};

		private static ProjectInfo getProjectInfo(Document doc)
		{
			if (doc == null) return null;
			if (doc.ProjectInformation != null) return doc.ProjectInformation;
			doc.Application.WriteJournalComment("NOTE: This RevitDocument has NULL for Document.ProjectInformation! Attempting to work-around.", false);
			FilteredElementCollector collector = new FilteredElementCollector(doc);
			Element e = collector.OfClass(typeof(ProjectInfo)).FirstElement();
			if (e != null)
			{
				return e as ProjectInfo;
			}
			doc.Application.WriteJournalComment("WARNING: The RevitDocument HAS NO ProjectInformation Elements at ALL?!?!?", false);
			return null;
		}
	}
}
