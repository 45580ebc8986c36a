/*
 * Builds a throwaway Revit model for space-planning tests. The constructor writes a JSON model to
 * a uniquely named temp file and opens and activates it through the fixture's UIApplication. It
 * then clears cached controller data and empties three shared program lists. When linked, it saves
 * space settings into the model before signing in. Tests run commands through Run, and Dispose
 * must follow: it clears the cache, closes the model, reactivates the earlier document and deletes
 * the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using CentralServerStandIn;
using ClarityClient.Controllers.Space;
using ClarityClient.Objects.Space;
using Newtonsoft.Json.Linq;

namespace Clarity.Tests.ClientSpace
{
    /// <summary>
    /// A small clinic model (one level, an exam room, a waiting room and a storage room, each carrying
    /// its requirement id) opened in the client fixture's Revit session and linked to the stand-in's
    /// "Hospital Wing" project, whose program asks for two exam rooms, one waiting room within 20 ft of
    /// them, and one storage room (unlinked and without settings when asked; workshared when asked).
    /// Disposing closes it and brings back the fixture's own model.
    /// </summary>
    internal sealed class SpaceSession : IDisposable
    {
        /// <summary>
        /// Program looks this id up with First, so it must match a project in the server state or
        /// every access throws; it is also saved as ProjectExternalId.
        /// </summary>
        public const string ProjectId = "0f8fad5b-d9cb-469f-a165-70867728950e";

        private readonly Clarity.Tests.Client.ClientFixture _f;
        /// <summary>
        /// Captured before the new model is opened, so Dispose can reactivate it; it is null when
        /// nothing was active.
        /// </summary>
        private readonly UIDocument _previous;
        private readonly string _file;

        public UIDocument UIDoc { get; }
        public Document Doc => UIDoc.Document;
        /// <summary>
        /// Read from the server state on each access, so changes made by commands during a test
        /// show up here.
        /// </summary>
        public SpaceProgramRecord Program => _f.Server.State.Projects.First(p => p.Id == ProjectId).SpacePlanning;

        public SpaceSession(Clarity.Tests.Client.ClientFixture f, string extraElements = "", bool linked = true, bool workshared = false)
        {
            _f = f;
            _previous = f.UIApp.ActiveUIDocument;
            _file = Path.Combine(Path.GetTempPath(), "clarity-space-" + Guid.NewGuid().ToString("N") + ".json");
            // Rooms reference level 311 and phase 321. Exam 1 spans x 0..10, Waiting 35..55 and
            // Storage 60..69. extraElements is appended straight after the storage room, so a
            // non-empty value must begin with a comma.
            File.WriteAllText(_file, "{\"title\":\"Clinic_ARCH\",\"workshared\":" + (workshared ? "true" : "false") + ",\"activeView\":500," +
                "\"bindings\":[{\"name\":\"RequirementId\",\"type\":\"integer\",\"categories\":[\"OST_Rooms\",\"OST_Areas\",\"OST_Mass\",\"OST_GenericModel\"]}]," +
                "\"elements\":[" +
                "{\"id\":311,\"class\":\"Level\",\"name\":\"Level 1\",\"elevation\":0}," +
                "{\"id\":321,\"class\":\"Phase\",\"name\":\"New Construction\"}," +
                "{\"id\":500,\"class\":\"ViewPlan\",\"name\":\"Level 1\",\"level\":311,\"viewType\":\"FloorPlan\",\"phase\":321}," +
                room(601, "Exam 1", 1, 0, 10) + "," + room(602, "Waiting", 2, 35, 20) + "," + room(603, "Storage", 3, 60, 9) + extraElements + "]}");
            UIDoc = f.UIApp.OpenAndActivateDocument(_file);
            // Cleared before any command runs, so the session starts without cached controller
            // data for this document.
            SpaceController.ClearCache(Doc);
            // The server state outlives a session, so these lists are emptied to keep one test's
            // results out of the next.
            Program.Lists["Actuals"].Clear();
            Program.Lists["ActualsFFE"].Clear();
            Program.Lists["CADModels"].Clear();

            // An unlinked session signs in without any settings saved in the model.
            if (!linked)
            {
                f.SignIn();
                return;
            }
            var level = new FilteredElementCollector(Doc).OfClass(typeof(Level)).First();
            // Starts from empty settings, then maps the program's level to the model's first level
            // by its UniqueId.
            var settings = SpaceSettings.FromJson("{}");
            settings.ProjectName = "Hospital Wing";
            settings.ProjectExternalId = ProjectId;
            settings.LevelMappings.Add(new LevelMapping { ProgramLevelId = "lev-1", ProgramLevelName = "Level 1", Ordinal = 1, LevelName = "Level 1", LevelUniqueId = level.UniqueId });
            // Adds one Department mapping each for Rooms and Areas, in the Clarity-to-Revit
            // direction.
            foreach (var category in new[] { "Rooms", "Areas" })
                settings.ParameterMappings.Add(new ParameterMapping { CategoryName = category, CategoryId = ParameterMapping.GetCategoryId(category), ClarityParam = "Department", RevitParam = "Department", Direction = ParameterMapping.MappingDirectionEnum.ClarityToRevit });
            new SpaceSettingsController().SaveSettingsToModel(Doc, settings);
            f.SignIn();
        }

        /// <summary>A square room of the given side at x, with its requirement id.</summary>
        private static string room(long id, string name, int reqId, double x, double side)
        {
            // Example: room(601, "Exam 1", 1, 0, 10) gives point [5,5,0] and corners (0,0),
            // (10,0), (10,10), (0,10). Every room starts at y 0, so all of them sit on one row.
            return "{\"id\":" + id + ",\"class\":\"Room\",\"category\":\"OST_Rooms\",\"name\":\"" + name + "\",\"level\":311,\"phase\":321," +
                "\"point\":[" + (x + side / 2) + "," + (side / 2) + ",0],\"boundary\":[[" + x + ",0],[" + (x + side) + ",0],[" + (x + side) + "," + side + "],[" + x + "," + side + "]]," +
                "\"params\":[{\"name\":\"RequirementId\",\"integer\":" + reqId + "}]}";
        }

        /// <summary>
        /// Executes the command as Revit would, with new ExternalCommandData over the fixture's
        /// application and an empty element set; any message the command sets is dropped.
        /// </summary>
        public Result Run(IExternalCommand command)
        {
            string message = null;
            return command.Execute(new ExternalCommandData(_f.UIApp), ref message, new ElementSet());
        }

        public void Dispose()
        {
            // Runs before closing, while Doc still refers to the open document.
            SpaceController.ClearCache(Doc);
            _f.UIApp.CloseActiveDocument();
            if (_previous != null)
                typeof(UIApplication).GetMethod("Activate", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(_f.UIApp, new object[] { _previous });
            File.Delete(_file);
        }
    }
}
