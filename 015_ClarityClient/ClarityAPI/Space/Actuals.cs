using System;

namespace ClarityAPI.Space
{
    /// <summary>A model element (room, area, mass, generic model) matched to a requirement.</summary>
    public class ActualRoom
    {
        public enum CADTypeEnum
        {
            Room,
            Area,
            Mass,
            GenericModel,
            HorizontalCirculation,
            VerticalCirculation,
            Archicad,
            Vectorworks
        }

        /// <summary>What a sync does with the actual: it is on the server, to be added, or to be deleted.</summary>
        public enum ActualStatus
        {
            Exists,
            Adding,
            Deleting
        }

        public string ExternalId { get; set; }
        public string RequirementId { get; set; }
        public int MatchingRequirementId { get; set; }
        public int ModelRefId { get; set; }
        public string UniqueId { get; set; }
        public string CADIdentifier { get; set; }
        public CADTypeEnum CADType { get; set; }
        public long ElementId { get; set; }
        public double Area { get; set; }
        public string Level { get; set; }

        public ActualStatus Status { get; set; }
    }

    /// <summary>The count of one FFE item found in a matched room.</summary>
    public class FFEActual
    {
        public string ExternalId { get; set; }
        public string FFERequirementId { get; set; }
        public int MatchingRequirementId { get; set; }
        public string ActualSpaceId { get; set; }
        public int ModelRefId { get; set; }
        public string FFECode { get; set; }
        public int Quantity { get; set; }
        public string RoomName { get; set; }
        public string RoomType { get; set; }

        public ActualRoom.ActualStatus Status { get; set; }
    }

    /// <summary>An FFE item that a room type requires.</summary>
    public class FFERoomTypeItem
    {
        public string ExternalId { get; set; }
        public string FFECode { get; set; }
        public string Name { get; set; }
        /// <summary>The family file (.rfa) that models the item.</summary>
        public string RevitFamily { get; set; }
        public int Quantity { get; set; }
        public bool IsModeled { get; set; }
    }

    /// <summary>A model that sent actuals to the project.</summary>
    public class CADModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Path { get; set; }
        public string Units { get; set; }
        public DateTime LastExport { get; set; }
        public string LastExportVersion { get; set; }
    }
}
