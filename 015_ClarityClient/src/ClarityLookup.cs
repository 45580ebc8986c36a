/*
 * A plain data holder that links a cloud URN with a user, a machine, a model path, a display name
 * and an activation time.
 */
using Autodesk.Revit.DB;
using System;
using System.Security.AccessControl;
using System.Security.Principal;

namespace ClarityClient
{
    internal class ClarityLookup
    {
        public String CloudUrn { get; set; }
        public String UserName { get; set; }
        public String MachineName { get; set; }
        public String ModelPath { get; set; }
        public String DisplayName { get; set; }
        public DateTime Activated { get; set; }
    }
}
