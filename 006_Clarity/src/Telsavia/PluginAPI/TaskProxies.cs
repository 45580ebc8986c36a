/*
 * Wraps Clarity task parameters in a read-only proxy and adds extension helpers on Clarity Task
 * for setting error state, testing the target type and reading parameters. Reads come in two
 * kinds: GetParameterValue and GetParameterBool calls on the task, and local lookups over
 * TaskParameters that match names case-insensitively and trim values. A value of "ERROR" counts as
 * unset in GetExternalProjectId and GetTaskParameterValueError. GetC4RParameters combines these
 * lookups to fill seven ref outputs in one call.
 */
using Clarity.DistributedTasks;
using System;
using System.Linq;

namespace Telsavia.PluginAPI
{
    public class TaskParameter
    {
        Clarity.DistributedTasks.TaskParameter _tp;
        /// <summary>
        /// The `is` test is false for null as well as for any other type, so a null argument also
        /// ends in ArgumentException.
        /// </summary>
        public TaskParameter(object tpToProxy)
        {
            if (tpToProxy is Clarity.DistributedTasks.TaskParameter)
            {
                _tp = tpToProxy as Clarity.DistributedTasks.TaskParameter;
            }
            else
            {
                throw new ArgumentException("The object supplied must be a Clarity TaskParameter!");
            }
        }
        public string Name
        {
            get { return _tp.Name; }
        }
        public string Value
        {
            get { return _tp.Value; }
        }

        public override string ToString()
        {
            if (_tp == null) return "(null?)";
            // Formats as name, equals sign, value, for example a parameter REGION with value US
            // gives "REGION=US".
            return _tp.Name + "=" + _tp.Value;
        }

    }

    public static class TaskExtension
    {
        /// <summary>
        /// This was not directly accessible from the CPI so I thought I would write an extension method to implement it.
        /// </summary>
        /// <param name="t"></param>
        /// <param name="s"></param>
        public static void SetErrorMessage(this Task t, string s, bool add = false)
        {
            // Appending happens only when add is true and a message already exists, with no
            // separator: existing "A" plus "B" gives "AB". Otherwise the message is replaced.
            if (add && !string.IsNullOrEmpty(t.ErrorMessage))
            {
                t.ErrorMessage += s;
            }
            else
            {
                t.ErrorMessage = s;
            }
        }

        /// <summary>
        /// Always replaces the message and sets ErrorType; Status becomes Error only when
        /// errorStatus is true and is left as it was otherwise. A call passing exactly these four
        /// arguments binds here rather than to the next overload, because C# prefers the candidate
        /// that needs no omitted optional argument.
        /// </summary>
        public static void SetErrorMessage(this Task t, string s, Task.TargetErrorType type, bool errorStatus)
        {
            t.ErrorMessage = s;
            t.ErrorType = type;
            if (errorStatus)
            {
                t.Status = Task.TaskStatusEnum.Error;
            }
        }

        /// <summary>
        /// Same append rule as the two-argument overload, then sets ErrorType and, when errorStatus
        /// is true, Status.
        /// </summary>
        public static void SetErrorMessage(this Task t, string s, Task.TargetErrorType type, bool errorStatus, bool add = false)
        {
            if (add && !string.IsNullOrEmpty(t.ErrorMessage))
            {
                t.ErrorMessage += s;
            }
            else
            {
                t.ErrorMessage = s;
            }
            t.ErrorType = type;
            if (errorStatus)
            {
                t.Status = Task.TaskStatusEnum.Error;
            }
        }

        /// <summary>
        /// Upper-casing makes the prefix test case-insensitive, so "Bim360Docs" counts; TargetType
        /// is expected to be non-null.
        /// </summary>
        public static bool IsBIM360DocTarget(this Task t)
        {
            return t.TargetType.ToUpper().StartsWith("BIM360");
        }
        public static bool IsProjectWiseTarget(this Task t)
        {
            return t.TargetType.ToUpper().StartsWith("PROJECTWISE");
        }

        /// <summary>
        /// Not an extension method, so it is called as TaskExtension.GetBIMModelGuid(t). Its prefix
        /// test is case-sensitive, so "Bim360" gives "". CLARITY.BIM360MODELGUID wins when
        /// non-empty, otherwise the MODELGUID value is returned.
        /// </summary>
        public static string GetBIMModelGuid(Task t)
        {
            if (!t.TargetType.StartsWith("BIM360")) return "";
            string modelGuid = t.GetParameterValue("CLARITY.BIM360MODELGUID", "");
            string modelGuidStd = t.GetParameterValue("MODELGUID", "");
            if (!string.IsNullOrEmpty(modelGuid)) return modelGuid;
            return modelGuidStd;
        }

        /// <summary>
        /// Same rules as GetBIMModelGuid: CLARITY.BIM360PROJECTGUID is preferred and PROJECTGUID is
        /// the fallback.
        /// </summary>
        public static string GetBIMProjectGuid(Task t)
        {
            if (!t.TargetType.StartsWith("BIM360")) return "";
            string projGuid = t.GetParameterValue("CLARITY.BIM360PROJECTGUID", "");
            string projGuidStd = t.GetParameterValue("PROJECTGUID", "");
            if (!string.IsNullOrEmpty(projGuid)) return projGuid;
            return projGuidStd;
        }

        public static string GetBIMHubId(this Task currentTask)
        {
            return currentTask.GetParameterValue("CLARITY.HUBID");
        }

        public static string GetBIMHubName(this Task currentTask)
        {
            return currentTask.GetBIM360HubName();
        }

        /// <summary>
        /// Empty or "error" in any case falls back to the task's ExternalProjectId property. When
        /// that is also empty, ApplicationException is thrown, so callers always get a non-empty id
        /// or an exception.
        /// </summary>
        public static string GetExternalProjectId(this Task t)
        {
            string value = t.GetParameterValue("CLARITY.EXTERNALPROJECTID", "");
            if (string.IsNullOrEmpty(value) || value.ToUpper() == "ERROR") value = t.ExternalProjectId;
            if (string.IsNullOrEmpty(value)) throw new ApplicationException("The datasource external project id for task was not set??");
            return value;
        }

        public static bool IsLiveModelEnabled(this Task t)
        {
            // Either flag is enough; a missing parameter counts as false.
            bool baseline = t.GetParameterBool("USE WORKING COPY IN BIM360", false);
            bool live = t.GetParameterBool("OPEN LIVE MODEL", false);
            return baseline || live;
        }

        public static string GetClarityProjectId(this Task t)
        {
            string value = t.GetParameterValue("CLARITY.PROJECTEXTERNALID", "");
            // Throws instead of returning empty, so a missing id stops the caller.
            if (string.IsNullOrEmpty(value)) throw new ApplicationException("The clarity project id for task was not set??");
            return value;
        }


        /// <summary>
        /// Util to get task parameter value from task
        /// </summary>
        /// <param name="t"></param>
        /// <param name="paramName"></param>
        /// <returns></returns>
        public static string GetTaskParameterValue(this Task t, string paramName, string defaultValue)
        {
            // Only a found value is trimmed, and the other overload has already trimmed it;
            // defaultValue is returned untouched.
            var value = t.GetTaskParameterValue(paramName);
            return value == null ? defaultValue : value.Trim();
        }

        public static string GetTaskParameterValue(this Task t, string paramName)
        {
            // Names are compared upper-cased, so "Region" matches "REGION", and the first match
            // wins even when duplicates exist. A null value is reported as null, the same as no
            // match.
            var tp = (from p in t.TaskParameters where p.Name.ToUpper() == paramName.ToUpper() select p).FirstOrDefault();
            if (tp == null || tp.Value == null) return null;
            return tp.Value.Trim();
        }

        /// <summary>
        /// Deal with the fact that there could be multiple params with the same name, use the one that doesn't have a value of "ERROR" if you can.
        /// </summary>
        /// <param name="t"></param>
        /// <param name="paramName"></param>
        /// <returns></returns>
        public static string GetTaskParameterValueError(this Task t, string paramName)
        {
            var tps = (from p in t.TaskParameters where p.Name.ToUpper() == paramName.ToUpper() select p).ToList();
            if (tps == null) return null;
            // Returns the first trimmed value that is not "ERROR" in any case: values "ERROR" and
            // " abc " give "abc". When every match is ERROR, or nothing matches, the result is
            // null.
            foreach (var tpX in tps)
            {
                string pv = tpX.Value.Trim();
                if (pv.ToUpper() != "ERROR")
                {
                    return pv;
                }
            }
            return null;
        }

        /// <summary>
        /// There are 7 common C4R task parameters that I wanted to emplement my own version of GetParameterValue for so that I could use the GetTaskParameterValueError()
        /// </summary>
        /// <param name="t"></param>
        /// <param name="externalprojId"></param>
        /// <param name="projName"></param>
        /// <param name="hubType"></param>
        /// <param name="hubName"></param>
        /// <param name="region"></param>
        /// <param name="modelId"></param>
        public static void GetC4RParameters(this Task t, ref string externalprojId, ref string projName, ref string hubType, ref string hubName, ref string hubId, ref string region, ref string modelId)
        {
            // GetExternalProjectId runs first and can throw, so on failure none of the ref
            // arguments are changed. Project name, hub type and model id use the ERROR-skipping
            // lookup. Region falls back to "US" when the parameter is absent.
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
