// Stand-in for the Revit API (Autodesk.Revit.Exceptions): the exception types the stand-in throws
// and the callers catch.
using System;

namespace Autodesk.Revit.Exceptions
{
    /// <summary>Where in the host an exception arose.</summary>
    public class FunctionId
    {
        internal FunctionId(string file, int line, string function) { File = file; Line = line; Function = function; }
        public string File { get; }
        public int Line { get; }
        public string Function { get; }
    }

    public class ApplicationException : Exception
    {
        public ApplicationException(string message) : base(message) { }
        public ApplicationException(string message, Exception inner) : base(message, inner) { }
        /// <summary>Set for exceptions that arise in the host's own code; the stand-in's code has none.</summary>
        public FunctionId FunctionId { get; protected set; }
    }

    public class ArgumentException : ApplicationException
    {
        public ArgumentException(string message) : base(message) { }
        public ArgumentException(string message, string paramName) : base(message) { ParamName = paramName; }
        public string ParamName { get; }
    }

    public class ArgumentNullException : ArgumentException
    {
        public ArgumentNullException(string message) : base(message) { }
    }

    public class ArgumentsInconsistentException : ArgumentException
    {
        public ArgumentsInconsistentException(string message) : base(message) { }
    }

    public class InvalidOperationException : ApplicationException
    {
        public InvalidOperationException(string message) : base(message) { }
    }

    public class ModificationOutsideTransactionException : InvalidOperationException
    {
        public ModificationOutsideTransactionException(string message) : base(message) { }
    }

    public class InvalidObjectException : InvalidOperationException
    {
        public InvalidObjectException(string message) : base(message) { }
    }

    public class OperationCanceledException : ApplicationException
    {
        public OperationCanceledException(string message) : base(message) { }
    }

    public class OptionalFunctionalityNotAvailableException : InvalidOperationException
    {
        public OptionalFunctionalityNotAvailableException(string message) : base(message) { }
    }

    public class FileNotFoundException : ApplicationException
    {
        public FileNotFoundException(string message) : base(message) { }
    }
}
