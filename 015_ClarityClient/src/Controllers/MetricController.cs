/*
 * Gathers model-health metrics from an open Revit document, builds an HTML report from them, and
 * passes them to a Clarity controller for upload. Run collects metrics from two sources, in a
 * fixed order. The first is a series of model-metric collectors that append to one shared list.
 * The second is the Revit Performance Adviser, whose failure messages are grouped into one result
 * per rule. Warning metrics look up a severity for each document warning from the Clarity
 * controller, using id-to-name tables built by reflection over BuiltInFailures. Each collector
 * catches its own errors, logs them and records a category label in _issueTypes, so one failing
 * category does not stop the rest.
 */
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.ExtensibleStorage;
using ClarityClient.Objects;
using ClarityClient.Objects.Glue;
using ClarityClient.Helpers;
using Clarity.Core.ServiceContract;
using System.Text;
using System.Xml.Serialization;
using System.IO.Compression;
using Autodesk.Revit.DB.DirectContext3D;

namespace ClarityClient.Controllers
{
    public class MetricController
    {
        /// <summary>
        /// Clarity controller used to send metric data and to read and record Revit warning
        /// severities.
        /// </summary>
        private Controller _clarityController;
        /// <summary>
        /// Optional feedback target; when null, log writes only to the Revit journal.
        /// </summary>
        private IFeedback _view;
        private Document _doc;
        /// <summary>
        /// Each metric collector that fails appends a category label here, such as "Family" or
        /// "Revit Warnings".
        /// </summary>
        private List<string> _issueTypes = new List<string>();
        /// <summary>
        /// Maps each built-in failure id to the name of its BuiltInFailures property; filled by
        /// initWarnings and used to name warnings.
        /// </summary>
        Dictionary<FailureDefinitionId, string> _allBuiltInFailures = new Dictionary<FailureDefinitionId, string>();
        /// <summary>
        /// Maps each built-in failure id to the name of the nested BuiltInFailures class that
        /// declares it.
        /// </summary>
        Dictionary<FailureDefinitionId, string> _allBuiltInTypes = new Dictionary<FailureDefinitionId, string>();
        internal MetricController(Controller c, Document doc, IFeedback view)
        {
            _clarityController = c;
            _doc = doc;
            _view = view;
        }

        /// <summary>
        /// Runs model metrics first and Performance Adviser metrics second, so results keep that
        /// order. It throws when neither source is requested, and the logged count is the number of
        /// results actually produced.
        /// </summary>
        internal IList<MetricResult> Run(bool modelMetrics, bool perfAdvisorMetrics)
        {
            if (!modelMetrics && !perfAdvisorMetrics) { throw new Exception("Must specify something to run!"); }
            DateTime start = DateTime.Now;
            int totalMetrics = 0;
            int metricCount = 0;
            if (modelMetrics) { totalMetrics += 34; }
            if (perfAdvisorMetrics) { totalMetrics += 19; }

            List<MetricResult> metricResults = new List<MetricResult>();

            if (modelMetrics)
            {
                IList<MetricResult> rmm = runModelMetrics();
                metricResults.AddRange(rmm);
            }

            if (perfAdvisorMetrics)
            {
                IList<MetricResult> rpa = runPerfAdvisor();
                metricResults.AddRange(rpa);
            }
            metricCount = metricResults.Count;
            TimeSpan diff = DateTime.Now - start;
            log("Completed checking on " + metricCount.ToString() + " metrics, time elapsed: " + diff.ToString(), true);
            return metricResults;
        }

        /// <summary>
        /// Decides whether a result element can be located in the model. Element types are
        /// excluded. View-specific elements are accepted, and so are spatial elements that have a
        /// location. Anything else needs a model bounding box (the null view argument asks for
        /// one).
        /// </summary>
        internal bool CanShow(ResultElement result)
        {
            Element elem = _doc.GetElement(result.Id);
            if (elem is ElementType) return false;

            if (elem.ViewSpecific)
                return true;

            if (elem is SpatialElement && (elem as SpatialElement).Location != null)
                return true;

            BoundingBoxXYZ bb = elem.get_BoundingBox(null);
            if (bb != null) return true;
            return false;
        }

        /// <summary>
        /// Name checks are case-insensitive because both sides are compared in upper case; unplaced
        /// rooms have no location to show.
        /// </summary>
        internal bool CanShow(MetricResult result)
        {
            if (result.Name.ToUpper() == "# OF UNPLACED ROOMS")
                return false;

            return true;
        }

        /// <summary>
        /// Rejects metrics whose elements cannot be shown together, plus any metric whose elements
        /// are all views. Because All is true on an empty sequence, a metric with no elements is
        /// also rejected here.
        /// </summary>
        internal bool CanShowAll(MetricResult result)
        {
            string str = result.Name.ToUpper();
            if (str == "# OF UNPLACED ROOMS" || str == "# OF VIEWS NOT ON SHEETS" || str == "# OF UNUSED MATERIALS")
            {
                return false;
            }
            if (IsAllViews(result)) return false;
            return true;
        }

        /// <summary>
        /// True when every element description starts with "Views"; this is also true when the
        /// metric has no elements.
        /// </summary>
        internal bool IsAllViews(MetricResult result)
        {
            string label = "Views";
            return result.Elements.All(r => r.Description.StartsWith(label));
        }

        /// <summary>
        /// Hands the document, its application and the results to the Clarity controller, which
        /// performs the upload.
        /// </summary>
        internal void Send(string modelId, string server, IList<MetricResult> results)
        {
            _clarityController.SendMetricData(_doc.Application, _doc, modelId, server, results);
        }

        /// <summary>
        /// Writes an HTML report to filename, replacing any existing file, and opens it with the
        /// shell's default handler. The table of contents links each metric that has elements to a
        /// details section with the matching anchor name.
        /// </summary>
        internal void Save(IList<MetricResult> metrics, string filename)
        {
            var sb = new StringBuilder();
            sb.AppendLine("<html>");
            sb.AppendLine("<body>");
            // An empty document title is shown as "(unnamed)".
            sb.AppendLine("<h2>Metrics Results for " + (string.IsNullOrEmpty(_doc.Title) ? "(unnamed)" : _doc.Title) + "</h2>");
            sb.AppendLine("<p>Run on: " + DateTime.Now.ToString() + "<br/>");
            // The version comes from this assembly; the null-conditional leaves the text blank if
            // no version is available.
            sb.AppendLine("Clarity Version: " + GetType().Assembly.GetName().Version?.ToString() + "</p>");
            sb.AppendLine("<H4><a name='toc'>Table-of-Contents</a></H4>");
            sb.AppendLine("<table border='1' style='border-collapse:true;'>");
            sb.AppendLine("<thead><tr><th>Type</th><th>Metric</th><th>Value</th><th>Element Info?</th></tr></thead>");

            foreach (MetricResult m in metrics) {
                bool hasElements = m.Elements.Count > 0;
                // Only metrics with elements get a link, since only they get a matching anchor in
                // the details table.
                string name = hasElements ? "<a href='#" + getMetricBookmark(m.Name)+ "'>" + m.Name + "</a>" : m.Name;
                sb.AppendLine("<tr><td>" + m.MetricType.ToString() + "</td><td>" + name + "</td><td>" + m.Value.ToString() + "</td><td>" + (hasElements ? "Yes" : "No") +  "</td></tr>");
            }
            sb.AppendLine("</table>");
            sb.AppendLine("<p>&nbsp;</p>");

            // The details table is written only when at least one metric lists elements.
            bool anyElements = metrics.Any(m => m.Elements.Count > 0);
            if (anyElements)
            {
                sb.AppendLine("<H4>Details</H4>");
                sb.AppendLine("<table border='1' style='border-collapse:true;'>");
                foreach (MetricResult m in metrics) {
                    if (m.Elements.Count > 0)
                    {
                        sb.AppendLine("<tr><td><b><a name='" + getMetricBookmark(m.Name) + "'>" + m.Name + "</a></b></td></tr>");
                        sb.AppendLine("<tr><td style='vertical-align:top'><ul>");
                        foreach (ResultElement re in m.Elements) {
                            sb.AppendLine("<li>" + re.Description + "</li>");
                        }
                        sb.AppendLine("</ul></td></tr>");
                    }
                }
                sb.AppendLine("</table>");
            }
            sb.AppendLine("</body>");
            sb.AppendLine("</html>");
            // File.WriteAllText creates the file or overwrites it.
            File.WriteAllText(filename, sb.ToString());
            Process myProcess = new Process();
            // UseShellExecute lets the OS open the .html file in the program registered for that
            // file type.
            myProcess.StartInfo.UseShellExecute = true;
            myProcess.StartInfo.FileName = filename;
            myProcess.Start();
        }

        /// <summary>
        /// Builds an anchor name by removing spaces and '#' characters, so "# of Views" becomes
        /// "ofViews". Both the link and its target use this method, so they always match.
        /// </summary>
        private string getMetricBookmark(string name)
        {
            return name.Replace(" ", "").Replace("#", "");
        }
        /// <summary>
        /// Runs every Performance Adviser rule on the document and groups the returned failure
        /// messages by a rule name derived from each description. Each group becomes one result,
        /// and results are kept in first-seen order.
        /// </summary>
        private IList<MetricResult> runPerfAdvisor()
        {
            List<MetricResult> results = new List<MetricResult>();

            PerformanceAdviser adviser = PerformanceAdviser.GetPerformanceAdviser();
            IList<PerformanceAdviserRuleId> rules = adviser.GetAllRuleIds();
            log("Executing " + rules.Count.ToString() + " Performance Advisor Rules...", true);

            IList<FailureMessage> result = adviser.ExecuteAllRules(_doc);
            Dictionary<string, MetricResult> ruleResults = new Dictionary<string, MetricResult>();
            foreach (FailureMessage fm in result)
            {
                string ruleName = getRuleName(fm);                
                // The dictionary keeps one result per rule name, while the list keeps the order in
                // which rules first appeared.
                if (!ruleResults.ContainsKey(ruleName))
                {
                    MetricResult mr = new MetricResult(MetricResult.MetricTypeEnum.PerformanceAdvisor, getRuleName(fm));
                    ruleResults[ruleName] = mr;
                    results.Add(mr);
                }
                addElementsToPerfAdv(ruleResults[ruleName], fm);
            }
            foreach (KeyValuePair<string, MetricResult> pair in ruleResults)
            {
                // A rule's value is its element count, with a floor of 1. Example: a rule whose
                // messages carried no failing elements still reports 1, and one with 7 elements
                // reports 7.
                pair.Value.Value = Math.Max(1, pair.Value.Elements.Count);
            }

            return results;
        }
  
        /// <summary>
        /// Derives a rule name from a failure description by cutting it at the first '.', then at
        /// the first '-', then trimming. Example: "Too many views - consider deleting. More text"
        /// becomes "Too many views". A cut only happens when the character is past position 0.
        /// </summary>
        private string getRuleName(FailureMessage fm)
        {
            string s = fm.GetDescriptionText();
            // Descriptions starting with "In-place" are kept whole, because cutting at the hyphen
            // would reduce them to "In".
            if (s.StartsWith("In-place")) return s;
            int idx = 0;
            idx = s.IndexOf(".");
            if (idx > 0) s = s.Substring(0, idx);
            idx = s.IndexOf("-");
            if (idx > 0) s = s.Substring(0, idx);
            return s.Trim();
        }
        /// <summary>
        /// Runs the model-metric collectors in a fixed order, all appending to one list. The report
        /// and the send order follow this sequence.
        /// </summary>
        private IList<MetricResult> runModelMetrics()
        {
            List<MetricResult> metrics = new List<MetricResult>();
            collectViewMetrics(metrics);
            collectFamilyMetrics(metrics);
            collectSpaceMetrics(metrics);
            collectLinkMetrics(metrics);
            collectGroupMetrics(metrics);
            collectMaterialMetrics(metrics);
            collectWarningMetrics(metrics);
            collectStyleMetrics(metrics);
            collectOtherMetrics(metrics);

            return metrics;
        }


        /// <summary>
        /// Status text reaches the view only when a view exists and isPublic is true; every message
        /// is also written to the Revit journal.
        /// </summary>
        private void log(string msg, bool isPublic = true)
        {
            if (_view != null)
            {
                if (isPublic) { _view.ShowStatus(msg); }
            }
            _doc.Application.WriteJournalComment(msg, false);
        }

        /// <summary>
        /// Adds family metrics: total families, families with at least one instance, and in-place
        /// families together with their instances. It also counts hosted or curve-based families
        /// among the used ones and families the document reports as unused.
        /// </summary>
        private void collectFamilyMetrics(IList<MetricResult> metrics)
        {
            try
            {
                log("Collecting Family Metrics", true);
                FilteredElementCollector elementCollector = new FilteredElementCollector(_doc);
                IList<Family> families = elementCollector.OfClass(typeof(Family)).Cast<Family>().ToList();

                FilteredElementCollector famInstCol = new FilteredElementCollector(_doc);
                IList<FamilyInstance> famInsts = famInstCol.OfClass(typeof(FamilyInstance)).Cast<FamilyInstance>().ToList();

                metrics.Add(new MetricResult(MetricResult.MetricTypeEnum.ModelMetric, "# of Families", families.Count));

                // getUsedFamilies works from instances, so a family counts as used only if at
                // least one FamilyInstance refers to one of its types.
                IList<Family> usedFamilies = getUsedFamilies(famInsts);
                metrics.Add(new MetricResult(MetricResult.MetricTypeEnum.ModelMetric, "# of Families Used", usedFamilies.Count));

                IList<Family> inPlaceFams = families.Where(f => f.IsInPlace).ToList();
                // A hash set of in-place family ids, so each instance's family can be checked
                // quickly.
                HashSet<ElementId> inPlaceFrowIds = new HashSet<ElementId>();
                foreach (Family f in inPlaceFams)
                {
                    inPlaceFrowIds.Add(f.Id);
                }

                List<Element> inPlaceElems = new List<Element>();
                // The scan over instances is skipped when there are no in-place families.
                if (inPlaceFrowIds.Count > 0)
                {
                    foreach (FamilyInstance fi in famInsts)
                    {
                        ElementId ftypeId = fi.GetTypeId();
                        // An instance reaches its family through its type; instances whose type is
                        // not a FamilySymbol, or has no family, are skipped.
                        FamilySymbol fs = (_doc.GetElement(ftypeId) as FamilySymbol);
                        if (fs != null && fs.Family != null)
                        {
                            if (inPlaceFrowIds.Contains(fs.Family.Id))
                            {
                                inPlaceElems.Add(fi);
                            }
                        }
                    }
                }
                // The value is the number of in-place families, while the attached elements are
                // their instances; the two counts can differ.
                metrics.Add(new MetricResult(MetricResult.MetricTypeEnum.ModelMetric, "# of InPlace Families", inPlaceFams.Count, inPlaceElems));

                // Only used families are counted, and only these four placement types count as
                // hosted.
                int hostedCount = usedFamilies.Count(f => f.FamilyPlacementType == FamilyPlacementType.OneLevelBasedHosted || f.FamilyPlacementType == FamilyPlacementType.CurveBased
                     || f.FamilyPlacementType == FamilyPlacementType.CurveBasedDetail || f.FamilyPlacementType == FamilyPlacementType.CurveDrivenStructural);

                metrics.Add(new MetricResult(MetricResult.MetricTypeEnum.ModelMetric, "# of Hosted Families", hostedCount));

                int ppFamilies = 0;
                log("Retrieving Unused, looking for families...", false);
                // Takes the document's unused elements and keeps only those that are Family
                // elements.
                ICollection<ElementId> unusedElements = _doc.GetUnusedElements(new HashSet<ElementId>());
                foreach (ElementId eid in unusedElements)
                {
                    if (_doc.GetElement(eid) is Family) ppFamilies++;
                }
                log("Completed retrieving Families", false);
                metrics.Add(new MetricResult(MetricResult.MetricTypeEnum.ModelMetric, "# of Purgeable Families", ppFamilies));
            }
            catch (Exception ex)
            {
                log("Error retrieving family metrics: " + ex.GetType().Name + ": " + ex.Message, true);
                log(ex.StackTrace, false);
                _issueTypes.Add("Family");
            }
        }

        /// <summary>
        /// Adds area totals and counts for rooms, MEP spaces and areas, counts of unplaced and
        /// unenclosed ones, and the total area of floors that have not been demolished. Areas are
        /// summed in Revit internal units and converted only when the document displays metric
        /// units.
        /// </summary>
        private void collectSpaceMetrics(IList<MetricResult> metrics)
        {
            try
            {
                log("Collecting Space Metrics", true);
                List<Room> rooms = (from Room r in new FilteredElementCollector(_doc).OfCategory(BuiltInCategory.OST_Rooms).OfClass(typeof(SpatialElement)) select r).ToList();
                List<Autodesk.Revit.DB.Mechanical.Space> spaces = (from Autodesk.Revit.DB.Mechanical.Space s in new FilteredElementCollector(_doc).OfCategory(BuiltInCategory.OST_MEPSpaces).OfClass(typeof(SpatialElement)) select s).ToList();
                List<Area> areas = (from Area a in new FilteredElementCollector(_doc).OfCategory(BuiltInCategory.OST_Areas).OfClass(typeof(SpatialElement)) select a).ToList();

                double roomArea = rooms.Sum(r => r.Area);
                double spaceArea = spaces.Sum(s => s.Area);
                double areaArea = areas.Sum(a => a.Area);

                // Internal areas are in square feet; 0.092903 converts them to square meters.
                // Example: 1000 sq ft becomes 92.903, which Convert.ToInt32 rounds to 93.
                if (_doc.DisplayUnitSystem == DisplayUnit.METRIC)
                {
                    roomArea *= 0.092903;
                    spaceArea *= 0.092903;
                    areaArea *= 0.092903;
                }
                metrics.Add(new MetricResult(MetricResult.MetricTypeEnum.ModelMetric, "Room Area", Convert.ToInt32(roomArea)));
                metrics.Add(new MetricResult(MetricResult.MetricTypeEnum.ModelMetric, "Space Area", Convert.ToInt32(spaceArea)));
                metrics.Add(new MetricResult(MetricResult.MetricTypeEnum.ModelMetric, "Area of Areas", Convert.ToInt32(areaArea)));

                metrics.Add(new MetricResult(MetricResult.MetricTypeEnum.ModelMetric, "# of Rooms", rooms.Count));
                metrics.Add(new MetricResult(MetricResult.MetricTypeEnum.ModelMetric, "# of Spaces", spaces.Count));
                metrics.Add(new MetricResult(MetricResult.MetricTypeEnum.ModelMetric, "# of Areas", areas.Count));
                // A room with no location has not been placed in a plan; these rooms are listed as
                // the metric's elements.
                metrics.Add(new MetricResult(MetricResult.MetricTypeEnum.ModelMetric, "# of Unplaced Rooms", rooms.Count(r => r.Location == null), rooms.Where(r => r.Location == null).Cast<Element>().ToList()));
                // A placed room with an area under 0.01 is treated as unenclosed; unplaced rooms
                // are left out so they are not counted twice.
                List<Room> unenclosedRooms = rooms.Where(r => r.Location != null && r.Area < 0.01).ToList();
                metrics.Add(new MetricResult(MetricResult.MetricTypeEnum.ModelMetric, "# of Unenclosed Rooms", unenclosedRooms.Count, unenclosedRooms.Cast<Element>().ToList()));
                List<Autodesk.Revit.DB.Mechanical.Space> unenclosedSpaces = spaces.Where(r => r.Location != null && r.Area < 0.01).ToList();
                metrics.Add(new MetricResult(MetricResult.MetricTypeEnum.ModelMetric, "# of Unenclosed Spaces", unenclosedSpaces.Count, unenclosedSpaces.Cast<Element>().ToList()));
                List<Area> unenclosedAreas = areas.Where(r => r.Location != null && r.Area < 0.01).ToList();
                metrics.Add(new MetricResult(MetricResult.MetricTypeEnum.ModelMetric, "# of Unenclosed Areas", unenclosedAreas.Count, unenclosedAreas.Cast<Element>().ToList()));
                // Add Floor Area
                List<Floor> floors = (from Floor f in new FilteredElementCollector(_doc).OfCategory(BuiltInCategory.OST_Floors).WhereElementIsNotElementType().OfType<Floor>() select f).ToList();
                // Floors with a demolished phase are excluded from the floor area.
                var floorND = from Floor f in floors where f.DemolishedPhaseId == ElementId.InvalidElementId select f;
                double floorArea = 0.0;

                foreach (Floor f in floorND)
                {
                    // Floors without the computed area parameter add nothing to the total.
                    Parameter para = f.get_Parameter(BuiltInParameter.HOST_AREA_COMPUTED);
                    if (para != null)
                    {
                        floorArea += para.AsDouble();
                    }
                }
                if (_doc.DisplayUnitSystem == DisplayUnit.METRIC)
                {
                    floorArea *= 0.092903;
                }

                metrics.Add(new MetricResult(MetricResult.MetricTypeEnum.ModelMetric, "Floor Area", Convert.ToInt32(floorArea)));
            }
            catch (Exception ex)
            {
                log("Error getting space metrics: " + ex.GetType().Name + ": " + ex.Message, true);
                log(ex.StackTrace, false);
                _issueTypes.Add("Space");
            }
        }

        /// <summary>
        /// Adds view metrics, leaving out view templates. These are the count of views (sheets
        /// included), the count of sheets, the placeholder sheets among them, and the views that
        /// are not on any sheet, with those views as elements.
        /// </summary>
        private void collectViewMetrics(IList<MetricResult> metrics)
        {
            try
            {
                log("Collecting View Metrics", true);
                FilteredElementCollector elementCollector = new FilteredElementCollector(_doc);
                IList<View> views = elementCollector.OfClass(typeof(View)).Cast<View>().Where(v => !v.IsTemplate).ToList();
                metrics.Add(new MetricResult(MetricResult.MetricTypeEnum.ModelMetric, "# of Views") { Value = views.Count });
                metrics.Add(new MetricResult(MetricResult.MetricTypeEnum.ModelMetric, "# of Sheets") { Value = views.Count(s => s.ViewType == ViewType.DrawingSheet) });

                // Views of type DrawingSheet are cast to ViewSheet so the placeholder flag can be
                // read.
                metrics.Add(new MetricResult(MetricResult.MetricTypeEnum.ModelMetric, "# of Placeholder Sheets") { Value = views.Where(s => s.ViewType == ViewType.DrawingSheet).Cast<ViewSheet>().Where(s => s.IsPlaceholder).Count() });

                IList<View> notOnSheet = getViewsNotOnSheets(views);
                metrics.Add(new MetricResult(MetricResult.MetricTypeEnum.ModelMetric, "# of Views Not On Sheets", notOnSheet.Count, notOnSheet.ToList<Element>()));
            }
            catch (Exception ex)
            {
                log("Error collecting view metrics: " + ex.GetType().Name, true);
                log(ex.StackTrace, false);
                _issueTypes.Add("View");
            }
        }
        /// <summary>
        /// Counts group types and group instances separately, each split by the model, detail and
        /// attached-detail group categories; elements without a category are skipped.
        /// </summary>
        private void collectGroupMetrics(IList<MetricResult> metrics)
        {
            try
            {
                log("Collecting Group Metrics", true);
                FilteredElementCollector fec = new FilteredElementCollector(_doc);
                List<Element> groupTypes = fec.OfClass(typeof(GroupType)).ToList();
                metrics.Add(new MetricResult(MetricResult.MetricTypeEnum.ModelMetric, "# of Model Groups", groupTypes.Count(g => g.Category != null && g.Category.Id.IsBuiltInCategory(BuiltInCategory.OST_IOSModelGroups))));
                metrics.Add(new MetricResult(MetricResult.MetricTypeEnum.ModelMetric, "# of Detail Groups", groupTypes.Count(g => g.Category != null && g.Category.Id.IsBuiltInCategory(BuiltInCategory.OST_IOSDetailGroups))));
                metrics.Add(new MetricResult(MetricResult.MetricTypeEnum.ModelMetric, "# of Attached Detail Groups", groupTypes.Count(g => g.Category != null && g.Category.Id.IsBuiltInCategory(BuiltInCategory.OST_IOSAttachedDetailGroups))));

                FilteredElementCollector fec2 = new FilteredElementCollector(_doc);
                List<Element> groups = fec2.OfClass(typeof(Group)).ToList();
                metrics.Add(new MetricResult(MetricResult.MetricTypeEnum.ModelMetric, "# of Model Group Instances", groups.Count(g => g.Category != null && g.Category.Id.IsBuiltInCategory(BuiltInCategory.OST_IOSModelGroups))));
                metrics.Add(new MetricResult(MetricResult.MetricTypeEnum.ModelMetric, "# of Detail Group Instances", groups.Count(g => g.Category != null && g.Category.Id.IsBuiltInCategory(BuiltInCategory.OST_IOSDetailGroups))));
                metrics.Add(new MetricResult(MetricResult.MetricTypeEnum.ModelMetric, "# of Attached Detail Group Instances", groups.Count(g => g.Category != null && g.Category.Id.IsBuiltInCategory(BuiltInCategory.OST_IOSAttachedDetailGroups))));
            }
            catch (Exception ex)
            {
                log("Error extracting Group Metrics: " + ex.GetType().Name + ": " + ex.Message, true);
                log(ex.StackTrace, false);
                _issueTypes.Add("Group");
            }
        }

        /// <summary>
        /// Counts external references from the saved transmission data (total, CAD links and Revit
        /// links) and counts import instances that are not links. If the transmission data cannot
        /// be read, it returns early, adds no link metrics and records no issue type.
        /// </summary>
        private void collectLinkMetrics(IList<MetricResult> metrics)
        {
            try
            {
                log("Collecting Link Metrics", true);
                TransmissionData transData = null;
                try
                {
                    // Transmission data is read from the document's saved path, so it reflects the
                    // last saved file.
                    transData = TransmissionData.ReadTransmissionData(ModelPathUtils.ConvertUserVisiblePathToModelPath(_doc.PathName));
                }
                catch (Exception e)
                {
                    log("Error Reading Transmission data of: " + _doc.PathName, true);
                    log("Error: " + e.GetType().Name + ": " + e.Message, true);
                    // This return stays inside the outer try, so the outer catch never sees this
                    // failure.
                    return;
                }
                int total = 0;
                int cad = 0;
                int rvt = 0;
                int imports = 0;
                IList<ImportInstance> imps = null;
                if (transData != null)
                {
                    ICollection<ElementId> externalRefKeys = transData.GetAllExternalFileReferenceIds();
                    foreach (ElementId refKey in externalRefKeys)
                    {
                        // Every reference id counts toward the total, even when its saved data is
                        // missing or is neither CAD nor Revit.
                        total++;
                        ExternalFileReference extRef = transData.GetLastSavedReferenceData(refKey);
                        if (extRef != null)
                        {
                            if (extRef.ExternalFileReferenceType == ExternalFileReferenceType.CADLink) { cad++; }
                            if (extRef.ExternalFileReferenceType == ExternalFileReferenceType.RevitLink) { rvt++; }
                        }
                    }
                    FilteredElementCollector collector = new FilteredElementCollector(_doc);
                    imps = collector.OfClass(typeof(ImportInstance)).Cast<ImportInstance>().ToList();

                    foreach (ImportInstance ii in imps)
                    {
                        // ImportInstance covers both linked and imported CAD; only the ones that
                        // are not linked count as imports.
                        if (!ii.IsLinked) { imports++; }
                    }
                }
                metrics.Add(new MetricResult(MetricResult.MetricTypeEnum.ModelMetric, "# of Links", total));
                metrics.Add(new MetricResult(MetricResult.MetricTypeEnum.ModelMetric, "# of CAD Links", cad));
                metrics.Add(new MetricResult(MetricResult.MetricTypeEnum.ModelMetric, "# of Revit Links", rvt));
                metrics.Add(new MetricResult(MetricResult.MetricTypeEnum.ModelMetric, "# of Imports", imports, imps.Where(c => c.IsLinked == false).Cast<Element>().ToList()));
            }
            catch (Exception ex)
            {
                log("Error collecting link metrics: " + ex.GetType().Name + ": " + ex.Message, true);
                log(ex.StackTrace, false);
                _issueTypes.Add("Link");
            }
        }

        /// <summary>
        /// Counts materials, then unused materials. It first asks the document for unused elements
        /// in the Materials category. If that throws, it falls back to collecting material ids from
        /// model elements and subtracting their count from the total.
        /// </summary>
        private void collectMaterialMetrics(IList<MetricResult> metrics)
        {
            try
            {
                log("Collecting Material Metrics", true);
                #region Material Calculations
                FilteredElementCollector matCol = new FilteredElementCollector(_doc);
                matCol.OfClass(typeof(Material));
                int materialCount = matCol.GetElementCount();
                metrics.Add(new MetricResult(MetricResult.MetricTypeEnum.ModelMetric, "# of Materials", materialCount));
                #endregion

                try
                {
                    List<Element> mats = new List<Element>();
                    int unusedCount = 0;
                    // Despite its name, usedElements holds the ids the document reports as unused,
                    // restricted to the Materials category.
                    ISet<ElementId> usedElements = _doc.GetUnusedElements(new HashSet<ElementId>() { new ElementId(BuiltInCategory.OST_Materials) });

        
                    unusedCount = usedElements.Count;
                    foreach (ElementId eid in usedElements)
                    {
                        mats.Add(_doc.GetElement(eid));
                    }
                    metrics.Add(new MetricResult(MetricResult.MetricTypeEnum.ModelMetric, "# of Unused Materials", unusedCount, mats));
                    // This return skips the fallback once the direct query has succeeded.
                    return;
                }
                catch (Exception e)
                {
                    log("Issue: Unable to fast find the unused materials: " + e.Message, true);
                }

                // Fallback: gathers every material id, paint included, from instances that are not
                // view-specific, in categories that have material quantities.
                log("Trying the hard way to get material usage...", true);
                {
                    FilteredElementCollector classCollector = new FilteredElementCollector(_doc);
                    classCollector.WhereElementIsNotElementType().WhereElementIsViewIndependent();
                    IList<Element> elementCollector = classCollector.ToElements();
                    HashSet<ElementId> usedMaterials = new HashSet<ElementId>();
                    foreach (Element elem in elementCollector)
                    {
                        if (elem.Category != null && elem.Category.HasMaterialQuantities)
                        {
                            ICollection<ElementId> mIds = elem.GetMaterialIds(false);
                            ICollection<ElementId> mPaintIds = elem.GetMaterialIds(true);
                            foreach (ElementId e in mIds) { usedMaterials.Add(e); }
                            foreach (ElementId e in mPaintIds) { usedMaterials.Add(e); }
                        }


                    }

                    // Example: 40 materials with 25 distinct ids found in use gives 15 unused. No
                    // element list is attached in this branch.
                    int unusedCount = materialCount - usedMaterials.Count;
                    metrics.Add(new MetricResult(MetricResult.MetricTypeEnum.ModelMetric, "# of Unused Materials", unusedCount));
                }
            }
            catch (Exception ex)
            {
                log("Error collecting material metrics: " + ex.GetType().Name + ": " + ex.Message, true);
                log(ex.StackTrace, false);
                _issueTypes.Add("Material");
            }
        }
        /// <summary>
        /// Counts line styles (subcategories of Lines), line patterns, fill patterns, dimension
        /// types, model curves in a fixed set of categories, and room separation lines. The line
        /// style metric is left out when the Lines category is missing.
        /// </summary>
        private void collectStyleMetrics(IList<MetricResult> metrics)
        {
            try
            {
                log("Collecting Style Metrics", true);
                // Note* some styles are actually custom types.

                Category lineCat = _doc.Settings.Categories.get_Item(BuiltInCategory.OST_Lines);
                if (lineCat != null)
                {
                    int count = 0;
                    // SubCategories is counted by iterating over it, one per subcategory.
                    foreach (Category c in lineCat.SubCategories) { count++; }
                    metrics.Add(new MetricResult(MetricResult.MetricTypeEnum.ModelMetric, "# of Line Styles", count));
                }

                FilteredElementCollector fec = new FilteredElementCollector(_doc);
                metrics.Add(new MetricResult(MetricResult.MetricTypeEnum.ModelMetric, "# of Line Patterns", fec.OfClass(typeof(LinePatternElement)).GetElementCount()));

                FilteredElementCollector fec2 = new FilteredElementCollector(_doc);
                metrics.Add(new MetricResult(MetricResult.MetricTypeEnum.ModelMetric, "# of Fill Patterns", fec2.OfClass(typeof(FillPatternElement)).GetElementCount()));

                FilteredElementCollector fec3 = new FilteredElementCollector(_doc);
                metrics.Add(new MetricResult(MetricResult.MetricTypeEnum.ModelMetric, "# of Dimension Styles", fec3.OfClass(typeof(DimensionType)).GetElementCount()));


                // # of Model Lines
                FilteredElementCollector fec4 = new FilteredElementCollector(_doc);
                // Collects all curve elements, then keeps only ModelCurve instances; the category
                // set below narrows which of them count.
                IEnumerable<ModelCurve> curves = fec4.OfClass(typeof(CurveElement)).ToElements().OfType<ModelCurve>();
                int c2 = 0;
                HashSet<long> validCategories = new HashSet<long>();
                validCategories.Add((long)BuiltInCategory.OST_Lines);
                validCategories.Add(-2000286L);
                validCategories.Add(-2000078L);
                validCategories.Add(-2000043L);
                validCategories.Add(-2000042L);
                validCategories.Add(-2000044L);

                foreach (ModelCurve mc in curves)
                {
                    // A curve counts only if its category id, as a long, is in validCategories.
                    if (validCategories.Contains(mc.Category.Id.AsLong())) { c2++; }
                }
                metrics.Add(new MetricResult(MetricResult.MetricTypeEnum.ModelMetric, "# of Model Lines", c2));

                // # of RoomSepLines
                FilteredElementCollector fec5 = new FilteredElementCollector(_doc);
                metrics.Add(new MetricResult(MetricResult.MetricTypeEnum.ModelMetric, "# of Room Sep Lines", fec5.OfCategory(BuiltInCategory.OST_RoomSeparationLines).GetElementCount()));

            }
            catch (Exception ex)
            {
                log("Error collecting Style Metrics: " + ex.GetType().Name + ": " + ex.Message, true);
                log(ex.StackTrace, false);
                _issueTypes.Add("Style");
            }
        }

        /// <summary>
        /// Counts reference planes, design options, user worksets, and closed worksets.
        /// </summary>
        private void collectOtherMetrics(IList<MetricResult> metrics)
        {
            try
            {
                log("Collecting Other Metrics", true);
                FilteredElementCollector fec = new FilteredElementCollector(_doc);
                List<ElementId> refPlanes = fec.OfClass(typeof(ReferencePlane)).ToElementIds().ToList();
                metrics.Add(new MetricResult(MetricResult.MetricTypeEnum.ModelMetric, "# of Reference Planes", refPlanes.Count));

                FilteredElementCollector fec2 = new FilteredElementCollector(_doc);
                int designOptionCount = fec2.OfClass(typeof(DesignOption)).GetElementCount();
                metrics.Add(new MetricResult(MetricResult.MetricTypeEnum.ModelMetric, "# of Design Options", designOptionCount));


                FilteredWorksetCollector fec3 = new FilteredWorksetCollector(_doc);
                ICollection<WorksetId> worksetIds = fec3.OfKind(WorksetKind.UserWorkset).ToWorksetIds();
                metrics.Add(new MetricResult(MetricResult.MetricTypeEnum.ModelMetric, "# of User Worksets", worksetIds.Count));

                // fec3 is the same collector that OfKind has already narrowed to user worksets, so
                // the closed count is taken over user worksets.
                int closedWorksetCounter = fec3.ToWorksets().Count(w => w.IsOpen == false);
                metrics.Add(new MetricResult(MetricResult.MetricTypeEnum.ModelMetric, "# of Closed Worksets", closedWorksetCounter));
            }
            catch (Exception ex)
            {
                log("Error collecting Other Metrics: " + ex.GetType().Name + ": " + ex.Message, true);
                log(ex.StackTrace, false);
                _issueTypes.Add("Other");
            }
        }

        /// <summary>
        /// Builds total, high, medium and low warning metrics from the document's warnings, using
        /// severities from the Clarity controller. The built-in failure tables are filled first.
        /// Nothing is added unless a Clarity host is known and GetWarnings returns a list. Every
        /// warning is reported back to the controller as encountered, whether known or new.
        /// </summary>
        private void collectWarningMetrics(IList<MetricResult> metrics)
        {
            try
            {
                log("Collecting Warning Metrics", true);
                // Fills the id-to-name and id-to-class tables used to name failures below.
                initWarnings();
                string hostServer = CoreController.GetLastHost();
                IList<RevitWarning> severities = new List<RevitWarning>();
                MetricResult lowMr;
                MetricResult medMr;
                MetricResult highMr;
                MetricResult total;

                if (String.IsNullOrEmpty(hostServer))
                {
                    log("No Clarity host server name was inputted for acquiring the Clarity warning severity.", true);
                }
                else
                {
                    log("Retrieving Warning Severity Standards", true);
                    severities = _clarityController.GetRevitWarnings(null);
                    if (severities.Count == 0)
                    {
                        log("No Revit warnings were found in the database.", false);
                    }

                    log("Collecting Warning Metrics", true);
                    lowMr = new MetricResult(MetricResult.MetricTypeEnum.ModelMetric, "# of Warnings - Low Severity");
                    medMr = new MetricResult(MetricResult.MetricTypeEnum.ModelMetric, "# of Warnings - Medium Severity");
                    highMr = new MetricResult(MetricResult.MetricTypeEnum.ModelMetric, "# of Warnings - High Severity");
                    total = new MetricResult(MetricResult.MetricTypeEnum.ModelMetric, "# of Warnings");

                    IList<FailureMessage> warnings = _doc.GetWarnings();
                    int high = 0;
                    int med = 0;
                    int low = 0;
                    int totalWarnings = 0;

                    if (warnings != null)
                    {
                        foreach (FailureMessage fm in warnings)
                        {
                            // Matches a warning to a stored RevitWarning by comparing the failure
                            // definition's GUID as a string.
                            RevitWarning rw = severities.Where(x => x.Guid == fm.GetFailureDefinitionId().Guid.ToString()).FirstOrDefault();
                            if (rw != null)
                            {
                                // Comparison is in upper case. LOW and HIGH map directly, and any
                                // other stored severity counts as medium.
                                switch (rw.ClaritySeverity.ToUpper())
                                {
                                    case "LOW":
                                        low++;
                                        addElementsToWarning(lowMr, fm);
                                        break;
                                    case "HIGH":
                                        high++;
                                        addElementsToWarning(highMr, fm);
                                        break;
                                    default:
                                        med++;
                                        addElementsToWarning(medMr, fm);
                                        break;
                                }
                                // A known warning is counted once in its severity bucket and once
                                // in the total.
                                addElementsToWarning(total, fm);
                                totalWarnings++;

                                log("Setting revit warning encountered for existing. " + rw.Guid, false);
                                _clarityController.SetRevitWarningEncountered(rw, 1, null);
                            }
                            else
                            {
                                // A warning with no stored severity is sent as a new RevitWarning
                                // built from Revit's own severity, the built-in name and the
                                // declaring class. It counts only toward the total, not toward any
                                // severity bucket.
                                string severity = fm.GetSeverity().ToString();
                                string failureName = string.Empty;
                                if(_allBuiltInFailures.ContainsKey(fm.GetFailureDefinitionId()))
                                {
                                    failureName = _allBuiltInFailures[fm.GetFailureDefinitionId()];
                                }
                                string failureType = string.Empty;
                                if (_allBuiltInTypes.ContainsKey(fm.GetFailureDefinitionId()))
                                {
                                    failureType = _allBuiltInTypes[fm.GetFailureDefinitionId()];
                                }

                                RevitWarning rwNew = new RevitWarning(fm.GetFailureDefinitionId().Guid.ToString(), failureName, fm.GetDescriptionText(), failureType, severity);

                                _clarityController.SetRevitWarningEncountered(rwNew, 1, null);
                                addElementsToWarning(total, fm);
                                totalWarnings++;
                            }
                        }
                        // Values are set after the loop, and the metrics are appended in the order
                        // total, high, medium, low.
                        total.Value = totalWarnings;
                        highMr.Value = high;
                        medMr.Value = med;
                        lowMr.Value = low;

                        metrics.Add(total);
                        metrics.Add(highMr);
                        metrics.Add(medMr);
                        metrics.Add(lowMr);
                    }
                }
            }
            catch (Exception ex)
            {
                log("Error collecting Revit Warning Metrics: " + ex.GetType().Name + ": " + ex.Message, true);
                log(ex.StackTrace, false);
                _issueTypes.Add("Revit Warnings");
            }
        }

        /// <summary>
        /// Attaches only the first failing element of a warning, tagged with the built-in failure
        /// name, or an empty name when the id is not in the table. Warnings with no failing
        /// elements, or whose first element is not found, add nothing.
        /// </summary>
        private void addElementsToWarning(MetricResult result, FailureMessage fm)
        {
            ICollection<ElementId> ids = fm.GetFailingElements();
            if (ids == null || ids.Count == 0) return;
            string failureName = string.Empty;
            if (_allBuiltInFailures.ContainsKey(fm.GetFailureDefinitionId()))
            {
                failureName = _allBuiltInFailures[fm.GetFailureDefinitionId()];
            }
            Element elem = _doc.GetElement(ids.First());
            if (elem != null)
            {
                ResultElement re = new ResultElement(elem);
                re.ElementGroup = failureName;
                result.Elements.Add(re);
            }
        }

        /// <summary>
        /// Unlike warnings, every failing element of a Performance Adviser message is added; ids
        /// that resolve to no element are skipped.
        /// </summary>
        private void addElementsToPerfAdv(MetricResult result, FailureMessage fm)
        {
            ICollection<ElementId> ids = fm.GetFailingElements();
            if (ids == null || ids.Count == 0) return;
            foreach(ElementId id in ids)
            {
                Element elem = _doc.GetElement(id);
                if (elem != null)
                {
                    ResultElement re = new ResultElement(elem);
                    result.Elements.Add(re);
                }
            }
        }

        /// <summary>
        /// Writes only to the journal, because isPublic is false.
        /// </summary>
        private void logToJournal(string s)
        {
            log(s, false);
        }
 

        /// <summary>
        /// Uses reflection over BuiltInFailures' public nested types that are abstract (static
        /// classes are abstract in metadata). From each, it reads every public static
        /// FailureDefinitionId property. The first name seen for an id is kept, so repeated calls
        /// add nothing new and cause no duplicate-key errors.
        /// </summary>
        private void initWarnings()
        {

            foreach (Type t in typeof(BuiltInFailures).GetNestedTypes(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
            {
                if (t.IsAbstract == false) continue;
                foreach (PropertyInfo pi in t.GetProperties(BindingFlags.Public | BindingFlags.Static))
                {
                    if (pi.PropertyType == typeof(FailureDefinitionId))
                    {
                        FailureDefinitionId fid = pi.GetValue(null) as FailureDefinitionId;
                        if (!_allBuiltInFailures.ContainsKey(fid))
                        {
                            _allBuiltInFailures.Add(fid, pi.Name);
                        }
                        if (!_allBuiltInTypes.ContainsKey(fid))
                        {
                            _allBuiltInTypes.Add(fid, t.Name);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the distinct families behind the given instances. Every FamilySymbol is indexed
        /// by id, and each instance is mapped through its type id to a family, keeping one entry
        /// per family id.
        /// </summary>
        private IList<Family> getUsedFamilies(IList<FamilyInstance> allInstances)
        {
            Dictionary<ElementId, Family> families = new Dictionary<ElementId, Family>();
            Dictionary<ElementId, FamilySymbol> familySymbols = new Dictionary<ElementId, FamilySymbol>();

            FilteredElementCollector col = new FilteredElementCollector(_doc);
            foreach (FamilySymbol fs in col.OfClass(typeof(FamilySymbol)).Cast<FamilySymbol>().ToList())
            {
                familySymbols[fs.Id] = fs;
            }

            foreach (FamilyInstance fi in allInstances)
            {
                ElementId fti = fi.GetTypeId();
                Family f = familySymbols[fti].Family;
                if (!families.ContainsKey(f.Id))
                {
                    families.Add(f.Id, f);
                }
            }
            return families.Values.ToList<Family>();
        }

        /// <summary>
        /// Returns the views that no sheet shows. Sheets, browser, internal and undefined views are
        /// skipped. A view also counts as placed when its id is a placed view, when it is a
        /// schedule placed via a ScheduleSheetInstance, or when one of its dependent views is
        /// placed.
        /// </summary>
        private IList<View> getViewsNotOnSheets(IList<View> allViews)
        {
            List<View> result = new List<View>();

            List<ViewSheet> sheets = allViews.Where(v => v.ViewType == ViewType.DrawingSheet).Cast<ViewSheet>().ToList();
            HashSet<ElementId> allPlacedViewIds = new HashSet<ElementId>();
            foreach (ViewSheet vs in sheets)
            {
                // Ids of every view placed on this sheet are merged into one set for quick lookup.
                ISet<ElementId> placedViews = vs.GetAllPlacedViews();
                if (placedViews != null && placedViews.Count > 0)
                {
                    foreach (ElementId e in placedViews)
                    {
                        allPlacedViewIds.Add(e);
                    }
                }
            }

            FilteredElementCollector psCollector = new FilteredElementCollector(_doc);
            psCollector.OfClass(typeof(ScheduleSheetInstance));
            // Placed schedules are recorded by their schedule view id, so schedules on sheets are
            // not reported.
            foreach (ScheduleSheetInstance ssi in psCollector.ToElements().Cast<ScheduleSheetInstance>().ToList())
            {
                allPlacedViewIds.Add(ssi.ScheduleId);

            }


            foreach (View v in allViews)
            {
                switch (v.ViewType)
                {
                    case ViewType.Undefined:
                    case ViewType.DrawingSheet:
                    case ViewType.ProjectBrowser:
                    case ViewType.SystemBrowser:
                    case ViewType.Internal:
                        continue;

                }
                if (allPlacedViewIds.Contains(v.Id)) { continue; }

                //Let's see if this view is dependent on a view that is on the sheet, like Level 1 and Level 1 Dependent 0, e.g., Floor Plan A-110
                ICollection<ElementId> dependentViewIds = v.GetDependentViewIds();
                if (dependentViewIds.Count > 0)
                {
                    bool foundDependentViewIdOnSheet = false;
                    foreach (ElementId dependentViewId in dependentViewIds)
                    {
                        if (allPlacedViewIds.Contains(dependentViewId))
                        {
                            foundDependentViewIdOnSheet = true;
                            break;
                        }
                    }
                    if (foundDependentViewIdOnSheet) { continue; }
                }
                result.Add(v);
            }

            return result;
        }

        /// <summary>
        /// Looks up a non-public instance method by name on the document's runtime type and invokes
        /// it with no arguments. It throws SystemException when no such method exists, and the
        /// result is returned as an ElementId collection, or null if it is not one.
        /// </summary>
        private static ICollection<ElementId> callPurgeMethod(Document doc, string method)
        {
            MethodInfo methodInfo = doc.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic);
            if (methodInfo == null)
            {
                throw new SystemException("There is no Purge Method: " + method);
            }

            return methodInfo.Invoke(doc, null) as ICollection<ElementId>;
        }

        
    }
}
