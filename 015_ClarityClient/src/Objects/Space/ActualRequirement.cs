/*
 * Pairs one program requirement with the model elements matched to it, and keeps the owning
 * program's UniqueId cache in step as elements are added.
 */
using System.Collections.Generic;
using ClarityAPI.Space;

namespace ClarityClient.Objects.Space
{
    /// <summary>A requirement of the program with the model elements matched to it.</summary>
    public class ActualRequirement
    {
        public ActualRequirement(ActualProgram program, RoomRequirement requirement)
        {
            Program = program;
            Requirement = requirement;
        }

        public ActualProgram Program { get; }
        public RoomRequirement Requirement { get; }
        public List<ActualRoom> ActualRooms { get; } = new List<ActualRoom>();
        public int NumberOfRooms => ActualRooms.Count;

        public void AddRoom(ActualRoom room)
        {
            // Caching first matters: AddToCache strips an earlier match of the same UniqueId from
            // every requirement, this one included, before the room is added; with no Program
            // nothing is cached.
            Program?.AddToCache(room);
            ActualRooms.Add(room);
        }
    }
}
