// Stand-in for the Revit API (Autodesk.Revit.DB): enumerations, unit and label helpers. Only the
// values the callers name are here; category and parameter numbers are this stand-in's own.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Autodesk.Revit.DB
{
    public enum BuiltInCategory : long
    {
        INVALID = -1,
        OST_Walls = -2000100, OST_Doors, OST_Floors, OST_Rooms, OST_RoomTags, OST_RoomSeparationLines, OST_Areas, OST_AreaTags,
        OST_AreaSchemeLines, OST_MEPSpaces, OST_Mass, OST_MassTags, OST_MassFloor_Common, OST_GenericModel, OST_GenericModelTags,
        OST_Lines, OST_Materials, OST_Sheets, OST_Views, OST_Levels, OST_Furniture, OST_Revisions, OST_RevisionClouds,
        OST_RevisionCloudTags, OST_IOSModelGroups, OST_IOSDetailGroups, OST_IOSAttachedDetailGroups, OST_RvtLinks, OST_Schedules,
        OST_ProjectInformation, OST_Phases, OST_Windows, OST_Casework, OST_SpecialityEquipment,
    }

    public enum BuiltInParameter : long
    {
        INVALID = -1,
        ROOM_NAME = -1000100, ROOM_NUMBER, ROOM_AREA, ROOM_DEPARTMENT, ROOM_PHASE, ROOM_LEVEL_ID, HOST_AREA_COMPUTED,
        LEVEL_IS_BUILDING_STORY, PHASE_SEQUENCE_NUMBER, AREA_BOUNDARY_LINE_STYLE_FORPLAN,
        VIEW_DESCRIPTION, VIEW_PHASE, VIEW_TEMPLATE, VIEW_NAME,
        SHEET_NAME, SHEET_NUMBER, SHEET_ISSUE_DATE, SHEET_APPROVED_BY, SHEET_CHECKED_BY, SHEET_DRAWN_BY, SHEET_SCHEDULED,
        SHEET_SHEET_COLLECTION, SHEET_CURRENT_REVISION, SHEET_CURRENT_REVISION_DATE, SHEET_CURRENT_REVISION_DESCRIPTION,
        SHEET_CURRENT_REVISION_ISSUED, SHEET_CURRENT_REVISION_ISSUED_BY, SHEET_CURRENT_REVISION_ISSUED_TO,
        PROJECT_NAME, PROJECT_NUMBER, PROJECT_ADDRESS, PROJECT_ISSUE_DATE, PROJECT_STATUS, CLIENT_NAME,
        PROJECT_REVISION_SEQUENCE_NUM, PROJECT_REVISION_REVISION_NUM, PROJECT_REVISION_REVISION_ISSUED, REVISION_CLOUD_REVISION,
        ALL_MODEL_MARK, ALL_MODEL_INSTANCE_COMMENTS,
    }

    public enum ViewType
    {
        Undefined, FloorPlan, CeilingPlan, Elevation, ThreeD, Schedule, DrawingSheet, ProjectBrowser, Report, DraftingView,
        Legend, SystemBrowser, EngineeringPlan, AreaPlan, Section, Detail, CostReport, LoadsReport, PresureLossReport,
        ColumnSchedule, PanelSchedule, Walkthrough, Rendering, Internal,
    }

    public enum ViewFamily { Invalid, ThreeDimensional, Walkthrough, ImageView, Schedule, CostReport, FloorPlan, CeilingPlan, AreaPlan, StructuralPlan, Section, Elevation, Detail, Drafting, Legend, Sheet }
    public enum ElementOnPhaseStatus { None, Past, Existing, Demolished, New, Future, Temporary }
    public enum FamilyPlacementType { OneLevelBased, OneLevelBasedHosted, TwoLevelsBased, ViewBased, WorkPlaneBased, CurveBased, CurveBasedDetail, CurveDrivenStructural, Adaptive, Invalid }
    public enum TagOrientation { Horizontal, Vertical, AnyModelDirection }
    public enum DisplayUnit { IMPERIAL, METRIC }
    public enum MassDisplayTemporaryOverrideType { NoOverride, ShowMassFormAndFloors }
    public enum UndoOperation { TransactionCommitted, TransactionUndone, TransactionRedone, TransactionRolledBack, TransactionGroupRolledBack, NotUndoable }

    /// <summary>Ids of data types and units, compared by their string.</summary>
    public class ForgeTypeId : IEquatable<ForgeTypeId>
    {
        public ForgeTypeId() : this("") { }
        public ForgeTypeId(string typeId) { TypeId = typeId ?? ""; }
        public string TypeId { get; }
        public bool Empty() => TypeId.Length == 0;
        public bool Equals(ForgeTypeId other) => !(other is null) && other.TypeId == TypeId;
        public override bool Equals(object obj) => Equals(obj as ForgeTypeId);
        public override int GetHashCode() => TypeId.GetHashCode();
        public override string ToString() => TypeId;
        public static bool operator ==(ForgeTypeId a, ForgeTypeId b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ForgeTypeId a, ForgeTypeId b) => !(a == b);
    }

    /// <summary>
    /// The ids here are short strings of this stub, such as "spec:length", while Revit's own ids
    /// are longer versioned strings, so these ids match only one another.
    /// </summary>
    public static class SpecTypeId
    {
        public static ForgeTypeId Number { get; } = new ForgeTypeId("spec:number");
        public static ForgeTypeId Length { get; } = new ForgeTypeId("spec:length");
        public static ForgeTypeId Area { get; } = new ForgeTypeId("spec:area");
        public static ForgeTypeId Int { get; } = new ForgeTypeId("spec:int");
        public static class String
        {
            public static ForgeTypeId Text { get; } = new ForgeTypeId("spec:text");
        }
        public static class Reference
        {
            public static ForgeTypeId Material { get; } = new ForgeTypeId("spec:material");
        }
    }

    public static class UnitTypeId
    {
        public static ForgeTypeId Fixed { get; } = new ForgeTypeId("unit:fixed");
        public static ForgeTypeId Feet { get; } = new ForgeTypeId("unit:feet");
        public static ForgeTypeId Inches { get; } = new ForgeTypeId("unit:inches");
        public static ForgeTypeId Meters { get; } = new ForgeTypeId("unit:meters");
        public static ForgeTypeId Centimeters { get; } = new ForgeTypeId("unit:centimeters");
        public static ForgeTypeId Millimeters { get; } = new ForgeTypeId("unit:millimeters");
        public static ForgeTypeId SquareFeet { get; } = new ForgeTypeId("unit:squareFeet");
        public static ForgeTypeId SquareMeters { get; } = new ForgeTypeId("unit:squareMeters");
    }

    /// <summary>Internal units are feet (lengths) and square feet (areas).</summary>
    public static class UnitUtils
    {
        private static readonly Dictionary<ForgeTypeId, double> _toInternal = new Dictionary<ForgeTypeId, double>
        {
            { UnitTypeId.Fixed, 1 }, { UnitTypeId.Feet, 1 }, { UnitTypeId.Inches, 1 / 12.0 }, { UnitTypeId.Meters, 1 / 0.3048 },
            { UnitTypeId.Centimeters, 1 / 30.48 }, { UnitTypeId.Millimeters, 1 / 304.8 }, { UnitTypeId.SquareFeet, 1 },
            { UnitTypeId.SquareMeters, 1 / (0.3048 * 0.3048) },
        };
        /// <summary>
        /// Only the units in this table convert, and any other unit or null throws here, while
        /// Revit converts every unit it defines.
        /// </summary>
        private static double Factor(ForgeTypeId unit)
            => unit != null && _toInternal.TryGetValue(unit, out var f) ? f : throw new Exceptions.ArgumentException("Unknown unit " + unit);
        public static double ConvertToInternalUnits(double value, ForgeTypeId unitTypeId) => value * Factor(unitTypeId);
    }

    public static class LabelUtils
    {
        /// <summary>A readable label made from the enum name, e.g. ROOM_NAME → "Room Name", OST_GenericModel → "Generic Model".</summary>
        public static string GetLabelFor(BuiltInParameter parameter) => Words(parameter.ToString());
        public static string GetLabelFor(BuiltInCategory category) => category == BuiltInCategory.INVALID ? "" : Words(category.ToString().Replace("OST_", ""));
        /// <summary>
        /// This stub builds the label from the id text after the colon, e.g. spec:length gives
        /// "Length", where Revit returns its own localized label.
        /// </summary>
        public static string GetLabelForSpec(ForgeTypeId specTypeId)
        {
            var id = specTypeId?.TypeId ?? "";
            var i = id.IndexOf(':');
            return Words(i >= 0 ? id.Substring(i + 1) : id);
        }

        private static string Words(string name)
        {
            var sb = new System.Text.StringBuilder();
            foreach (var part in name.Split('_'))
            {
                if (part.Length == 0) continue;
                if (sb.Length > 0) sb.Append(' ');
                bool upper = part.ToUpperInvariant() == part;
                var p = upper ? CultureInfo.InvariantCulture.TextInfo.ToTitleCase(part.ToLowerInvariant()) : part;
                for (int i = 0; i < p.Length; i++)
                {
                    if (i > 0 && char.IsUpper(p[i]) && char.IsLower(p[i - 1])) sb.Append(' ');
                    sb.Append(i == 0 ? char.ToUpperInvariant(p[i]) : p[i]);
                }
            }
            return sb.ToString();
        }
    }
}
