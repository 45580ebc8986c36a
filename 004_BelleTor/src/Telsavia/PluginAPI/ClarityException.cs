/*
 * Exception that carries a Clarity error code and a target error type. When no code is given, the
 * general error code is used. When no type is given, the type is derived from the code's numeric
 * range. Only the message-only constructor leaves both properties at their enum defaults.
 */
#region Namespaces

using System;
using Clarity.PluginAPI;

#endregion

namespace Telsavia.PluginAPI
{
    internal class ClarityException : Exception
    {
        #region Constructors
        public ClarityException(string message, ClarityErrors.ClarityErrorCode? errorCode, TaskProxy.TargetErrorType? errorType) : base(message)
        {
            // A null errorCode falls back to ClarityGeneralError. That resolved code, not the
            // null, is what guessErrorTypeFromCode then sees.
            ClarityErrorCode = errorCode.GetValueOrDefault(ClarityErrors.ClarityErrorCode.ClarityGeneralError);
            ErrorType = errorType ?? guessErrorTypeFromCode(ClarityErrorCode);
        }

        public ClarityException(string message, ClarityErrors.ClarityErrorCode? errorCode) : base(message)
        {
            ClarityErrorCode = errorCode.GetValueOrDefault(ClarityErrors.ClarityErrorCode.ClarityGeneralError);
            ErrorType = guessErrorTypeFromCode(ClarityErrorCode);
        }

        public ClarityException(string message, ClarityErrors.ClarityErrorCode? errorCode, TaskProxy.TargetErrorType? errorType, Exception inner) : base(message, inner)
        {
            ClarityErrorCode = errorCode.GetValueOrDefault(ClarityErrors.ClarityErrorCode.ClarityGeneralError);
            ErrorType = errorType ?? guessErrorTypeFromCode(ClarityErrorCode);
        }

        /// <summary>
        /// Neither property is set here, so both keep the enum's zero value. For ErrorType that is
        /// Revit.
        /// </summary>
        public ClarityException(string message) : base(message)
        {
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Codes from 701 through 800 inclusive count as System, and all other codes count as
        /// Revit. For example, 750 gives System and 801 gives Revit.
        /// </summary>
        private TaskProxy.TargetErrorType guessErrorTypeFromCode(ClarityErrors.ClarityErrorCode clarityErrorCode)
        {
            if ((int)clarityErrorCode >= 701 &&
                (int)clarityErrorCode <= 800)
                return TaskProxy.TargetErrorType.System;

            return TaskProxy.TargetErrorType.Revit;
        }

        #endregion

        public ClarityErrors.ClarityErrorCode ClarityErrorCode { get; private set; }
        public TaskProxy.TargetErrorType ErrorType { get; private set; }
    }
}
