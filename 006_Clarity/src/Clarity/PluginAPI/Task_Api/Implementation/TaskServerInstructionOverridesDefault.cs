/*
 * Turns four task server flags into Clarity.SubTask parameters for new sub-tasks and, in the other
 * direction, reads those parameters from a running task back into the flags. Populate passes each
 * prefixed parameter to mapToValue, which sets flags by comparing values with TRUE or this
 * machine's name. Validate rejects the one contradictory pair after every mapping and before
 * parameters are produced. Machine names are written as they are but compared after trimming and
 * upper-casing.
 */
using Telsavia.PluginAPI;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Clarity.PluginAPI.Task_Api.Implementation
{
    using static TaskErrorCodes;

    public class TaskServerInstructionOverridesDefault : TaskServerInstructionOverrides
    {
        internal TaskServerInstructionOverridesDefault()
        {
        }

        internal TaskServerInstructionOverridesDefault(IList<DistributedTasks.TaskParameter> parameters)
        {
            Populate(parameters);
        }

        private const string subTaskParameterPrefix = "Clarity.SubTask.";

        #region PARAMETERS FOR TASK SERVER OVERRIDES

        //private fields

        //Force this sub task to not get combined with other sub tasks that are being worked on at this moment. Example use case: You have multiple spin up sub tasks created and two are running on the current task server; however you would like to prevent the creation of other spin up tasks when the current one finishes. 
        private const string doNotCombineProp = "Clarity.SubTask.DoNotCombine";

        //This sub task must be ran on the task server that it was created with versus being offloaded to another task server
        private const string useTaskServerProp = "Clarity.SubTask.UseTaskServer";

        //do not run this sub task on the task server that this task was created from
        private const string doNotUseTaskServerProp = "Clarity.SubTask.DoNotUseTaskServer";

        //shut this sub task server off immediately after this completes
        private const string shutDownImmediatelyProp = "Clarity.SubTask.ShutDownImmediately";
        
        /// <summary>
        /// All flags start false, so an instance built with no parameters produces an empty list
        /// from AddSubTaskParameters.
        /// </summary>
        private bool useThisTaskServerOnly = false;

        private bool doNotUseThisTaskServer = false;

        private bool shutDownImmediately = false;

        private bool doNotCombineWithOtherTasks = false;

        public override bool UseThisTaskServerOnly
        {
            get
            {
                return useThisTaskServerOnly;
            }
            internal set
            {
                useThisTaskServerOnly = value;
            }
        }

        public override bool DoNotUseThisTaskServer
        {
            get
            {
                return doNotUseThisTaskServer;
            }
            internal set
            {
                doNotUseThisTaskServer = value;
            }
        }

        public override bool DoNotCombineWithOtherTasks
        {
            get
            {
                return doNotCombineWithOtherTasks;
            }
            internal set
            {
                doNotCombineWithOtherTasks = value;
            }
        }

        public override bool ShutDownImmediately
        {
            get
            {
                return shutDownImmediately;
            }
            internal set
            {
                shutDownImmediately = value;
            }
        }

        #endregion PARAMETERS FOR TASK SERVER OVERRIDES

        /// <summary>
        /// Validate runs first so that conflicting flags throw before any parameter is produced.
        /// The server flags write Environment.MachineName as their value, which ties them, when
        /// read back, to the machine that created the sub-task.
        /// </summary>
        internal override List<TaskCreateParameter> AddSubTaskParameters()
        {
            List<TaskCreateParameter> results = new List<TaskCreateParameter>();
            Validate();

            if (doNotCombineWithOtherTasks)
            {
                results.Add(new TaskCreateParameter(doNotCombineProp, "TRUE"));
            }

            if (UseThisTaskServerOnly)
            {
                results.Add(new TaskCreateParameter(useTaskServerProp, Environment.MachineName));
            }

            if (DoNotUseThisTaskServer)
            {
                results.Add(new TaskCreateParameter(doNotUseTaskServerProp, Environment.MachineName));
            }

            if (ShutDownImmediately)
            {
                results.Add(new TaskCreateParameter(shutDownImmediatelyProp, "TRUE"));
            }


            return results;
        }

        internal void Populate(IList<DistributedTasks.TaskParameter> parameters)
        {
            if (parameters == null)
            {
                return;
            }

            // The prefix filter ignores case, but the switch in mapToValue matches names exactly.
            // A parameter such as "clarity.subtask.donotcombine" therefore passes the filter yet
            // sets nothing.
            List<DistributedTasks.TaskParameter> taskServerOverrideParameters = parameters.Where(x => x.Name.ToLower().StartsWith(subTaskParameterPrefix.ToLower())).ToList();
            foreach (DistributedTasks.TaskParameter taskServerOverrideParameter in taskServerOverrideParameters)
            {
                mapToValue(taskServerOverrideParameter.Name, taskServerOverrideParameter.Value);
            }
        }

        private void mapToValue(string name, string value)
        {
            if (!name.ToLower().StartsWith(subTaskParameterPrefix.ToLower()))
            {
                return;
            }

            switch(name)
            {
                case doNotCombineProp:
                    // Only a value of TRUE, ignoring case and surrounding spaces, sets the flag.
                    // Any other value leaves it as it was, so a later FALSE cannot clear an
                    // earlier TRUE.
                    if (value.ToUpper().Trim() == "TRUE")
                    {
                        DoNotCombineWithOtherTasks = true;
                    }
                    break;
                // A server name other than this machine means the sub-task is pinned elsewhere, so
                // this server is marked as not to be used.
                case useTaskServerProp:
                    if (value.ToUpper().Trim() ==  Environment.MachineName.ToUpper().Trim())
                    {
                        UseThisTaskServerOnly = true;
                    }
                    else
                    {
                        DoNotUseThisTaskServer = true;
                    }
                    break;
                // Naming this machine also clears UseThisTaskServerOnly. UseTaskServer then
                // DoNotUseTaskServer, both naming this machine, ends with only
                // DoNotUseThisTaskServer set; the reverse order sets both, and Validate throws.
                case doNotUseTaskServerProp:
                    if (value.ToUpper().Trim() == Environment.MachineName.ToUpper().Trim())
                    {
                        DoNotUseThisTaskServer = true;
                        UseThisTaskServerOnly = false;
                    }
                    break;
                case shutDownImmediatelyProp:
                    {
                        if (value.ToUpper().Trim() == "TRUE")
                        {
                            ShutDownImmediately = true;
                        }
                    }
                    break;
            }

            // Because validation runs after each parameter, a conflict stops Populate at the first
            // parameter that creates it, and the flags set up to that point stay in place.
            Validate();
        }

        protected void Validate()
        {
            // The only rule checked: a sub-task cannot be both pinned to this server and kept off
            // it.
            if (UseThisTaskServerOnly && DoNotUseThisTaskServer)
            {
                throw new ClarityException("Conflicting values were set for use this task server and do not use this task server in the instructions. Please resolve.", ClarityErrorCode.TaskApiInvalidInput);
            }
        }
    }
}
