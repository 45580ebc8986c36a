/*
 * Builds three result tables from the rooms and the furniture found per room, and shows each in a
 * grid on its own tab. Each room whose requirement has a room type is compared against that room
 * type's FFE items, which are fetched once per room type and cached. Each item gives a row of
 * required against placed quantity. Found furniture whose code the room type lacks gives one row
 * per instance. Modeled items whose family file is not among the folder families are recorded once
 * per FFE code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.UI;
using ClarityAPI.Space;
using ClarityClient.Controllers.Space;
using ClarityClient.Helpers;
using ClarityClient.ViewModels;

namespace ClarityClient.UI.Space
{
    /// <summary>
    /// The FFE check's results: per room and FFE code the quantity required by the room type against
    /// the quantity placed, the placed furniture whose code the room type does not ask for, and the
    /// required families that are not in the configured FFE folders.
    /// </summary>
    internal class FFEResultForm : Form
    {
        private readonly FFEForm _checkForm;

        internal List<FFEActualRequirementVM> Required { get; }
        internal List<FFEUnidentifiedFamilyVM> NotRequired { get; }
        internal List<FFEMissingFamilyVM> MissingFamilies { get; }

        public FFEResultForm(UIDocument uiDoc, SpaceController controller, List<ActualRoom> rooms, Dictionary<long, List<FFEElement>> result, FFEForm checkForm)
        {
            _checkForm = checkForm;
            SpaceFormLayout.Setup(this, "FFE Results", 900, 480);

            var required = new List<FFEActualRequirementVM>();
            var unidentified = new List<FFEUnidentifiedFamilyVM>();
            var missing = new Dictionary<string, FFEMissingFamilyVM>();
            var itemsByRoomType = new Dictionary<string, List<FFERoomTypeItem>>();
            // These are matched below against the lowercased file name of each item's RevitFamily
            // path.
            var families = new HashSet<string>(controller.GetFamiliesInFolders(uiDoc.Document));

            foreach (var room in rooms ?? new List<ActualRoom>())
            {
                // The requirement is found by its external id. A room without one, or whose room
                // type id is empty, is skipped and appears in no table.
                var req = controller.Program.ActualRequirements.FirstOrDefault(r => r.Requirement.ExternalId == room.RequirementId);
                var roomTypeId = req?.Requirement.RoomTypeId;
                if (string.IsNullOrEmpty(roomTypeId))
                    continue;
                // Rooms that share a room type reuse one fetched item list. A null from the
                // controller is stored as an empty list.
                if (!itemsByRoomType.ContainsKey(roomTypeId))
                    itemsByRoomType[roomTypeId] = controller.GetFFEItemsForRoom(roomTypeId) ?? new List<FFERoomTypeItem>();
                var expected = itemsByRoomType[roomTypeId];

                var roomElement = uiDoc.Document.GetElement(ElemIdUtils.FromLong(room.ElementId));
                // Falls back to the id as text when the document has no element with that id.
                var roomName = roomElement?.Name ?? room.ElementId.ToString();
                List<FFEElement> found;
                // A null result, or a room absent from it, counts as having nothing placed.
                if (result == null || !result.TryGetValue(room.ElementId, out found))
                    found = new List<FFEElement>();

                foreach (var item in expected)
                {
                    // Only the first group with the item's code is counted. For example, 4
                    // required and 3 placed give a difference of 1, and 2 required and 5 placed
                    // give -3.
                    var placed = found.FirstOrDefault(f => f.FFECode == item.FFECode);
                    // The first placed instance supplies the symbol and category. When none is
                    // placed, both stay null.
                    var symbol = placed?.Elements.FirstOrDefault()?.Symbol;
                    required.Add(new FFEActualRequirementVM
                    {
                        Room = roomName,
                        FFECode = item.FFECode,
                        Name = item.Name,
                        Category = symbol?.Category?.Name,
                        QuantityRequired = item.Quantity,
                        ActualQuantity = placed?.Elements.Count ?? 0,
                        QuantityDifference = item.Quantity - (placed?.Elements.Count ?? 0),
                        Symbol = symbol,
                        RoomElement = roomElement,
                        FamilyFileName = item.RevitFamily
                    });

                    // Keyed by FFE code, so a family missing for several rooms is listed once.
                    // Items that are not modeled or have no family path are never reported.
                    if (item.IsModeled && !string.IsNullOrEmpty(item.RevitFamily) && !missing.ContainsKey(item.FFECode)
                        && !families.Contains(System.IO.Path.GetFileName(item.RevitFamily).ToLower()))
                    {
                        missing[item.FFECode] = new FFEMissingFamilyVM { FFECode = item.FFECode, Name = item.Name, RevitFamily = item.RevitFamily, Status = "Not found in the FFE family folders" };
                    }
                }

                // Groups whose code no expected item has, including an empty code, add one row per
                // instance. The reason text tells these two cases apart.
                foreach (var f in found.Where(f => !expected.Any(item => item.FFECode == f.FFECode)))
                {
                    foreach (var instance in f.Elements)
                    {
                        unidentified.Add(new FFEUnidentifiedFamilyVM
                        {
                            Room = roomName,
                            Family = instance.Symbol?.FamilyName,
                            Category = instance.Category?.Name,
                            TypeName = instance.Symbol?.Name,
                            Id = instance.Id.AsLong(),
                            FFECode = f.FFECode,
                            Reason = string.IsNullOrEmpty(f.FFECode) ? "No FFE code" : "Not required for this room type"
                        });
                    }
                }
            }

            Required = required;
            NotRequired = unidentified;
            MissingFamilies = missing.Values.ToList();
            var tabs = new TabControl { Dock = DockStyle.Fill };
            // Each list is bound to a grid on its own tab, in the order the tabs are added.
            SpaceFormLayout.Bind(SpaceFormLayout.Grid(addTab(tabs, "Required vs. Placed")), Required);
            SpaceFormLayout.Bind(SpaceFormLayout.Grid(addTab(tabs, "Not Required")), NotRequired);
            SpaceFormLayout.Bind(SpaceFormLayout.Grid(addTab(tabs, "Missing Families")), MissingFamilies);
            Controls.Add(tabs);
            SpaceFormLayout.Buttons(this, SpaceFormLayout.Button("Close", (s, e) => Close(), DialogResult.Cancel));
        }

        private static TabPage addTab(TabControl tabs, string text)
        {
            var page = new TabPage(text);
            tabs.TabPages.Add(page);
            return page;
        }
    }
}
