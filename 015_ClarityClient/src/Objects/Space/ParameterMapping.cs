using System;
using Autodesk.Revit.DB;
using Newtonsoft.Json;

namespace ClarityClient.Objects.Space
{
    /// <summary>
    /// Copies a program value (ClarityParam) to a Revit parameter on the elements of one category, or,
    /// for ActualArea, a Revit value back to the program. Stored in SpaceSettings.
    /// </summary>
    public class ParameterMapping
    {
        public enum MappingDirectionEnum
        {
            ClarityToRevit,
            RevitToClarity
        }

        public const long Category_Mass = (long)BuiltInCategory.OST_Mass;
        public const long Category_Generic = (long)BuiltInCategory.OST_GenericModel;
        public const long Category_Areas = (long)BuiltInCategory.OST_Areas;
        public const long Category_Rooms = (long)BuiltInCategory.OST_Rooms;

        public long CategoryId { get; set; }
        public string CategoryName { get; set; }
        public string ClarityParam { get; set; }
        public string RevitParam { get; set; }
        public MappingDirectionEnum Direction { get; set; }
        public bool OnlyOnCreate { get; set; }

        /// <summary>The storage of the Revit parameter that holds the program value: areas and lengths are doubles, counts integers, the rest text.</summary>
        [JsonIgnore]
        public StorageType StorageType
        {
            get
            {
                switch ((ClarityParam ?? "").ToUpper())
                {
                    case "TARGETAREA":
                    case "TARGETAREASIDE":
                    case "ACTUALAREA":
                        return StorageType.Double;
                    case "NUMBEROFROOMS":
                        return StorageType.Integer;
                    default:
                        return StorageType.String;
                }
            }
        }

        /// <summary>The category of a name shown in the setup form (Mass, Generic Model, Areas, Rooms).</summary>
        public static long GetCategoryId(string categoryName)
        {
            switch (categoryName)
            {
                case "Mass": return Category_Mass;
                case "Generic Model": return Category_Generic;
                case "Areas": return Category_Areas;
                case "Rooms": return Category_Rooms;
                default: throw new ArgumentException("Unknown mapping category: " + categoryName);
            }
        }

        public override string ToString()
        {
            return $"{CategoryName}: {ClarityParam} {(Direction == MappingDirectionEnum.ClarityToRevit ? "->" : "<-")} {RevitParam}";
        }
    }
}
