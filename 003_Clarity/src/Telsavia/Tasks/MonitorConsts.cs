/*
 * Holds shared string constants: a project prefix, the Revit file extension, a BIM360 token
 * identifier and a local web folder.
 */
namespace Telsavia.Tasks
{
    static class MonitorConsts
    {

        public const string PROJECTPREFIX = "Projects";
        /// <summary>
        /// Includes the leading dot, matching the form returned by Path.GetExtension.
        /// </summary>
        public const string REVIT_EXTENSION = ".rvt";

        public const string BIM360_OAUTH_TOKEN_IDENTIFIER = "BIM360";

        public const string WEB_LOCATION = @"C:\inetpub\wwwroot\CentralAdministrator";
   }
}
