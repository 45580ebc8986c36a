/*
 * Groups furniture family instances by the room they stand in and by an FFE code read from their
 * type. Only rooms the caller passes in that also match a requirement in the space program are
 * kept. Rooms come either from the host document, using the active view's phase, or from a linked
 * model. For a linked model, each element's point is moved into the link's coordinates and the
 * view phase is translated through a phase map. When the link type cannot supply that map, one is
 * guessed from phase order or phase names.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using ClarityAPI.Space;
using ClarityClient.Helpers;
using ClarityClient.Objects.Space;

namespace ClarityClient.Controllers.Space
{
    public class FurnitureController
    {
        private UIDocument _uiDoc;
        private SpaceController _spaceController;
        /// <summary>
        /// The SpaceController supplies the Program and Settings that CheckRoomsFFE reads.
        /// </summary>
        internal FurnitureController(SpaceController sc,UIDocument uiDoc)
        {
            _uiDoc = uiDoc;
            _spaceController = sc;
        }

        /// <summary>
        /// Returns a map from room element id to one FFEElement per distinct FFE code in that room.
        /// For example, two chairs coded C1 and one desk coded D1 in room 101 give key 101 with two
        /// entries, the first holding both chairs. Rooms with no matched furniture get no key.
        /// Passing inView limits the search to the active view; a null otherModel looks rooms up in
        /// the host document.
        /// </summary>
        public Dictionary<long, List<FFEElement>> CheckRoomsFFE(List<ActualRoom> roomsToCheck, bool inView,RevitLinkInstance otherModel)
        {
            FilteredElementCollector furnitureCollector;
            if (inView)
            {
                furnitureCollector = new FilteredElementCollector(_uiDoc.Document, _uiDoc.ActiveView.Id)
                    .OfClass(typeof(FamilyInstance));
            }
            else
            {
                furnitureCollector = new FilteredElementCollector(_uiDoc.Document)
                    .OfClass(typeof(FamilyInstance));
            }
            var furnishingElemCollection = furnitureCollector.Cast<FamilyInstance>();

            var ffeElemsDict = new Dictionary<long, List<FFEElement>>();

            foreach (var element in furnishingElemCollection)
            {
                // Elements without phases, and view-specific ones, cannot be placed in a room and
                // are skipped.
                if (element.HasPhases() && element.ViewSpecific == false)
                {
                    Autodesk.Revit.DB.Architecture.Room elementRoom = null;
                    // Any exception from the room lookup skips just this element, including the
                    // one thrown for an unmapped phase.
                    try
                    {
                        elementRoom = GetRoomForElement(_uiDoc.ActiveView, element, otherModel);
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                    if (elementRoom != null)
                    {
                        var actualRoom = roomsToCheck
                                .FirstOrDefault(ar => ar.ElementId == elementRoom.Id.AsLong());
                        if (actualRoom != null)
                        {
                            // A room whose RequirementId matches no requirement ExternalId in the
                            // program contributes nothing.
                            var actualReq = _spaceController.Program.ActualRequirements
                                .FirstOrDefault(ar => ar.Requirement.ExternalId == actualRoom.RequirementId);
                            if (actualReq != null)
                            {
                                // The code is read from the family type, so every instance of a
                                // type shares it. Elements whose type lacks the parameter are
                                // ignored.
                                var ffeCodeParam = element.Symbol.LookupParameter(_spaceController.Settings.FFECodeParameter);
                                if (ffeCodeParam != null)
                                {
                                    var ffeCode = ffeCodeParam.AsString();
                                    if (!ffeElemsDict.ContainsKey(actualRoom.ElementId))
                                    {
                                        ffeElemsDict.Add(actualRoom.ElementId, new List<FFEElement> { new FFEElement { FFECode = ffeCode, Elements = new List<FamilyInstance> { element } } });
                                    }
                                    else
                                    {
                                        var furnituresInRoom = ffeElemsDict[actualRoom.ElementId];
                                        // Codes are compared by exact, case-sensitive string
                                        // equality.
                                        var ffeItem = furnituresInRoom.FirstOrDefault(ffeItem => ffeItem.FFECode == ffeCode);
                                        if (ffeItem != null)
                                        {
                                            ffeItem.Elements.Add(element);
                                        }
                                        else
                                        {
                                            furnituresInRoom.Add(new FFEElement { FFECode = ffeCode, Elements = new List<FamilyInstance> { element } });
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return ffeElemsDict;
        }

        /// <summary>
        /// Returns null when the view phase has no mapped link phase or the element has no point
        /// location.
        /// </summary>
        private Autodesk.Revit.DB.Architecture.Room GetRoomForElement(View activeView, FamilyInstance element, RevitLinkInstance otherModel)
        {
            if (otherModel == null)
            {
                var elemPhaseId = activeView.get_Parameter(BuiltInParameter.VIEW_PHASE).AsElementId();
                var phase = activeView.Document.GetElement(elemPhaseId) as Phase;
                return element.get_Room(phase);
            }
            else
            {
                var typeId = otherModel.GetTypeId();
                var linkType = _uiDoc.Document.GetElement(typeId) as RevitLinkType;
                var linkDoc = otherModel.GetLinkDocument();

                IDictionary<ElementId, ElementId> phaseMap;
                try
                {
                    // The link type's map goes from host phase ids to link phase ids. If it throws
                    // InvalidOperationException, a guessed map is used instead.
                    phaseMap = linkType.GetPhaseMap();
                }
                catch (InvalidOperationException)
                {
                    phaseMap = guessPhaseMaps(_uiDoc.Document, linkDoc);
                }
                var activePhaseId = activeView.get_Parameter(BuiltInParameter.VIEW_PHASE).AsElementId();
                // A view phase missing from the map means the element is treated as being in no
                // room.
                if (!phaseMap.ContainsKey(activePhaseId))
                {
                    return null;
                }
                var equivalentPhaseId = phaseMap[activePhaseId];

                // guessPhaseMaps stores InvalidElementId for a host phase with no name match. That
                // case throws here, and CheckRoomsFFE catches it and skips the element.
                if (equivalentPhaseId == ElementId.InvalidElementId)
                {
                    throw new ApplicationException(@"Unable to identify the phase mapping in this version of Revit. You may need to ensure that Phase names match.");
                }

                // Curve-based or other non-point elements have no single point to test, so they
                // get no room.
                var location = element.Location as LocationPoint;
                if (location == null)
                {
                    return null;
                }
                // The link's total transform maps link coordinates to host coordinates. Its
                // inverse carries the host point into the link so GetRoomAtPoint tests the right
                // place.
                var point = otherModel.GetTotalTransform().Inverse.OfPoint(location.Point);

                var otherDocPhase = linkDoc.GetElement(equivalentPhaseId) as Phase;

                return linkDoc.GetRoomAtPoint(point, otherDocPhase);
            }
        }

        /// <summary>
        /// Both phase lists are sorted by sequence number. With equal counts, phases are paired
        /// purely by position: host Existing and New map to link Existing and New Construction,
        /// whatever their names. With unequal counts, names are matched case-insensitively by
        /// upper-casing, and unmatched host phases map to InvalidElementId.
        /// </summary>
        private IDictionary<ElementId, ElementId> guessPhaseMaps(Document thisDoc, Document otherDoc)
        {
            var phaseMap = new Dictionary<ElementId, ElementId>();

            thisDoc.Application
                .WriteJournalComment(@"NOTE: Cannot get phase mapping in this Revit version. Must make an educated guess.", false);

            var thisPhases = new FilteredElementCollector(thisDoc)
                .OfClass(typeof(Phase))
                .Cast<Phase>()
                .OrderBy(p => p.get_Parameter(BuiltInParameter.PHASE_SEQUENCE_NUMBER).AsInteger())
                .ToList();

            var otherPhases = new FilteredElementCollector(otherDoc)
                .OfClass(typeof(Phase))
                .Cast<Phase>()
                .OrderBy(p => p.get_Parameter(BuiltInParameter.PHASE_SEQUENCE_NUMBER).AsInteger())
                .ToList();

            if (thisPhases.Count == otherPhases.Count)
            {
                for (var i = 0; i < thisPhases.Count; i++)
                {
                    phaseMap[thisPhases[i].Id] = otherPhases[i].Id;
                }
                return phaseMap;
            }

            foreach (var phase in thisPhases)
            {
                var otherPhase = otherPhases.FirstOrDefault(p => p.Name.ToUpper() == phase.Name.ToUpper());
                if (otherPhase != null)
                {
                    phaseMap[phase.Id] = otherPhase.Id;
                }
                else
                {
                    phaseMap[phase.Id] = ElementId.InvalidElementId;
                }
            }
            return phaseMap;
        }
    }

    /// <summary>
    /// Holds one FFE code and the family instances in a single room that share it.
    /// </summary>
    public class FFEElement
    {
        public string FFECode { get; set; }
        public List<FamilyInstance> Elements { get; set; }
    }
}
