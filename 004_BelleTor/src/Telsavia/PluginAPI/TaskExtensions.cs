/*
 * Extension helpers on TaskProxy that record errors and read task parameters. The error setters
 * write ErrorMessage, optionally appending to it, and can also set ErrorType and switch Status to
 * Error. The parameter readers match names against TaskParameters ignoring case and trim the
 * values; some of them treat the text "ERROR" as unset. GetC4RParameters combines these readers to
 * fill the settings needed to reach a cloud project and model.
 */
using System;
using System.Linq;

namespace Telsavia.PluginAPI
{
    internal static class TaskExtensions
    {
        // sets the ErrorMessage
        public static void SetErrorMessage(this TaskProxy t, string s, bool add = false)
        {
            // Appends s with no separator, and only when add is set and a message already exists;
            // otherwise the message is replaced.
            if (add && !String.IsNullOrEmpty(t.ErrorMessage))
                t.ErrorMessage += s;
            else
                t.ErrorMessage = s;
        }

        /// <summary>
        /// A call with four arguments binds to this overload rather than the one with an optional
        /// add, because C# prefers the candidate that needs no defaults. An errorStatus of false
        /// leaves Status as it was rather than clearing it.
        /// </summary>
        public static void SetErrorMessage(this TaskProxy t, string s, TaskProxy.TargetErrorType type, bool errorStatus)
        {
            t.ErrorMessage = s;
            t.ErrorType = type;
            if (errorStatus)
                t.Status = TaskProxy.TaskStatusEnum.Error;
        }

        public static void SetErrorMessage(this TaskProxy t, string s, TaskProxy.TargetErrorType type, bool errorStatus, bool add = false)
        {
            if (add && !String.IsNullOrEmpty(t.ErrorMessage))
                t.ErrorMessage += s;
            else
                t.ErrorMessage = s;

            t.ErrorType = type;
            if (errorStatus)
                t.Status = TaskProxy.TaskStatusEnum.Error;
        }

        public static bool IsBIM360DocTarget(this TaskProxy t)
        {
            // The prefix test ignores case, so "Bim360Docs" counts as a BIM360 target.
            return t.TargetType.ToUpper().StartsWith("BIM360");
        }

        public static bool IsProjectWiseTarget(this TaskProxy t)
        {
            return t.TargetType.ToUpper().StartsWith("PROJECTWISE");
        }

        public static string GetBIMModelGuid(TaskProxy t)
        {
            // Unlike IsBIM360DocTarget, this prefix test is case-sensitive, so a "Bim360Docs"
            // target gets an empty string here. This is not an extension method; call it as
            // TaskExtensions.GetBIMModelGuid(t).
            if (!t.TargetType.StartsWith("BIM360"))
                return "";

            string parm1 = t.GetParameterValue("CLARITY.BIM360MODELGUID", "");
            string parm2 = t.GetParameterValue("MODELGUID", "");
            // The CLARITY.-prefixed parameter wins. MODELGUID is used only when the first is
            // empty, and if both are empty the result is empty.
            if (!String.IsNullOrEmpty(parm1))
                return parm1;
            else
                return parm2;
        }

        public static string GetBIMProjectGuid(TaskProxy t)
        {
            // Same case-sensitive check and two-parameter fallback as GetBIMModelGuid.
            if (!t.TargetType.StartsWith("BIM360"))
                return "";

            string parm1 = t.GetParameterValue("CLARITY.BIM360PROJECTGUID", "");
            string parm2 = t.GetParameterValue("PROJECTGUID", "");
            if (!String.IsNullOrEmpty(parm1))
                return parm1;
            else
                return parm2;
        }

        public static string GetBIMHubId(this TaskProxy currentTask)
        {
            return currentTask.GetParameterValue("CLARITY.HUBID");
        }

        public static string GetBIMHubName(this TaskProxy currentTask)
        {
            return currentTask.GetBIM360HubName();
        }

        public static string GetExternalProjectId(this TaskProxy t)
        {
            var p = t.GetParameterValue("CLARITY.EXTERNALPROJECTID", "");
            // A parameter holding "ERROR" in any case is treated as unset and replaced by the
            // task's ExternalProjectId, which is not itself checked for "ERROR".
            if (String.IsNullOrEmpty(p) || p.ToUpper() == "ERROR")
            {
                // potentially fall back to the data source project
                p = t.ExternalProjectId;
            }

            // Throwing here, rather than returning empty, makes GetC4RParameters stop before it
            // fills its other outputs.
            if (String.IsNullOrEmpty(p))
                throw new System.ApplicationException("The datasource external project id for task was not set??");

            return p;
        }

        public static bool IsLiveModelEnabled(this TaskProxy t)
        {
            bool isWorkingCopy = t.GetParameterBool("USE WORKING COPY IN BIM360", false);
            bool isLive = t.GetParameterBool("OPEN LIVE MODEL", false);

            // Non-short-circuit or: both parameters are read, and either one being set makes the
            // model live.
            return isWorkingCopy | isLive;
        }

        public static string GetClarityProjectId(this TaskProxy t)
        {
            string p = t.GetParameterValue("CLARITY.PROJECTEXTERNALID", "");
            if (String.IsNullOrEmpty(p))
                throw new System.ApplicationException("The clarity project id for task was not set??");

            return p;
        }

        public static string GetTaskParameterValue(this TaskProxy t, string paramName, string defaultValue)
        {
            string val = t.GetTaskParameterValue(paramName);
            // Only a missing parameter or a null value yields the default. A value of spaces trims
            // to "" and is returned as is, so CLARITY.BIM360REGION set to "  " gives "" rather
            // than "US".
            if (val == null)
                return defaultValue;

            return val.Trim();
        }

        public static string GetTaskParameterValue(this TaskProxy t, string paramName)
        {
            // Names are compared after upper-casing both sides, and the first match wins when a
            // name repeats.
            var values = t.TaskParameters.Where((p) => p.Name.ToUpper() == paramName.ToUpper());
            var param = values.FirstOrDefault();
            if (param == null || param.Value == null)
                return null;

            return param.Value.Trim();
        }

        //Returns the first TParamvalue of the list which does not equal ERROR or returns null if all are ERROR
        public static string GetTaskParameterValueError(this TaskProxy t, string paramName)
        {
            var values = t.TaskParameters.Where((p) => p.Name.ToUpper() == paramName.ToUpper());
            var paramList = values.ToList();
            if (paramList == null)
                return null;
            foreach (var param in paramList)
            {
                string p = param.Value.Trim();
                // Example: two CLARITY.HUBTYPE entries valued "error" and " Cloud " give "Cloud".
                // If every entry is ERROR, or none exists, the result is null.
                if (p.ToUpper() != "ERROR")
                {
                    return p;
                }
            }
            return null;

        }

        public static void GetC4RParameters(this TaskProxy t, ref string externalprojId, ref string projName, ref string hubType,
            ref string hubName, ref string hubId, ref string region, ref string modelId)
        {
            // Order matters: GetExternalProjectId can throw first, which leaves the remaining refs
            // as the caller passed them. projName, hubType and modelId may end up null, while
            // region falls back to "US".
            externalprojId = t.GetExternalProjectId();
            projName = t.GetTaskParameterValueError("CLARITY.SKYSCRAPERPROJECTNAME");
            hubType = t.GetTaskParameterValueError("CLARITY.HUBTYPE");
            hubId = t.GetBIMHubId();
            hubName = t.GetBIMHubName();
            modelId = t.GetTaskParameterValueError("CLARITY.MODELEXTERNALID");
            region = t.GetTaskParameterValue("CLARITY.BIM360REGION", "US");
        }
    }
}
