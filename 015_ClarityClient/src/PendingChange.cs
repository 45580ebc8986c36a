/*
 * Describes a status change queued against an element, stored as one string of five '!'-separated
 * fields. Serialize writes server, path, change id, element id number and status. ReadFromSerial
 * splits the string back and returns null when it is empty or does not have exactly five parts.
 * TransactionId is never part of the string.
 */
using ClarityClient.Helpers;
using System;

namespace ClarityClient
{
    public class PendingChange
    {
        public String ClarityServer { get; private set; }
        public String DocumentPath { get; private set; }
        public String ChangeRequestId { get; private set; }
        public Autodesk.Revit.DB.ElementId RelatedElementId { get; private set; }
        public String NewStatus { get; set; }

        public String TransactionId { get; set; }

        public PendingChange(String server, String path, String changeId, Autodesk.Revit.DB.ElementId id, String status)
        {
            ClarityServer = server;
            // The path is stored uppercase, so string comparisons of paths ignore case. A null
            // path throws here.
            DocumentPath = path.ToUpper();
            ChangeRequestId = changeId;
            RelatedElementId = id;
            NewStatus = status;
        }

        internal String Serialize()
        {
            // A typical result is S!C:\A.RVT!7!123!Done. A '!' inside any field adds extra parts,
            // and ReadFromSerial then returns null for that string.
            return ClarityServer + "!" + DocumentPath + "!" + ChangeRequestId + "!" + RelatedElementId.AsLong() + "!" + NewStatus;
        }

        internal static PendingChange ReadFromSerial(String input)
        {
            if (String.IsNullOrEmpty(input))
            {
                return null;
            }

            var tParts = input.Split('!');
            if (tParts.Length != 5)
            {
                return null;
            }

            // If the id text is not a number, TryParse overwrites tResult with 0, not -1, and 0 is
            // what reaches FromLong.
            long tResult = -1;
            long.TryParse(tParts[3], out tResult);

            return new PendingChange(
                tParts[0], 
                tParts[1], 
                tParts[2], 
                ElemIdUtils.FromLong(tResult), 
                tParts[4]);
        }

        /// <summary>
        /// The serialized id number is ignored and the given element's id is used instead, so e
        /// must not be null.
        /// </summary>
        internal static PendingChange ReadFromSerial(String input, Autodesk.Revit.DB.Element e)
        {
            if (String.IsNullOrEmpty(input))
            {
                return null;
            }

            var tParts = input.Split('!');
            if (tParts.Length != 5)
            {
                return null;
            }

            return new PendingChange(
                tParts[0],
                tParts[1],
                tParts[2],
                e.Id,
                tParts[4]);
        }
    }
}
