/*
 * Wraps an AdjacencyRule for display: the two room type ids are turned into names once, when it is
 * built, while the type, requirement and distance are read from the rule each time.
 */
using ClarityAPI.Space;
using ClarityClient.Objects.Space;
using System;
using System.Linq;
using System.Reflection;

namespace ClarityClient.ViewModels
{
    /// <summary>An adjacency rule as the rule check lists it, with the names of its two room types.</summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class AdjacencyRuleVM
    {
        private AdjacencyRule _rule;

        public string RoomType1 { get; set; }
        public string RoomType2 { get; set; }
        public AdjacencyType AdjacencyType { get { return _rule.AdjacencyType; } }
        public RequirementType RequirementType { get { return _rule.RequirementType; } }
        public double Distance { get { return _rule.Distance; } }

        /// <summary>An unknown room type id shows as the id itself.</summary>
        internal AdjacencyRuleVM(AdjacencyRule rule, ActualProgram program)
        {
            _rule = rule;
            // FirstOrDefault takes the first room type with a matching id if the program has more
            // than one.
            RoomType1 = program.RoomTypes.FirstOrDefault(r => r.RoomTypeId == rule.RoomType1)?.Name ?? rule.RoomType1;
            RoomType2 = program.RoomTypes.FirstOrDefault(r => r.RoomTypeId == rule.RoomType2)?.Name ?? rule.RoomType2;
        }

        public AdjacencyRule GetRule()
        {
            // Returns the wrapped rule itself, so changes made to it show through this object's
            // read-only properties.
            return _rule;
        }

        public override string ToString()
        {
            // Exterior and Interior rules name one room type, e.g. "Lab: Exterior"; a Distance
            // rule adds its requirement type and distance after both names.
            switch (AdjacencyType)
            {
                case AdjacencyType.Distance:
                    return $"{RoomType1} to {RoomType2}: {RequirementType} {Distance}";
                case AdjacencyType.Exterior:
                case AdjacencyType.Interior:
                    return $"{RoomType1}: {AdjacencyType}";
                default:
                    return $"{RoomType1} to {RoomType2}: {AdjacencyType}";
            }
        }
    }
}
