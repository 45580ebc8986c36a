using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Clarity.Tests")]
// The Revit add-in (015) drives the task manager and the task wrappers directly.
[assembly: InternalsVisibleTo("ClarityClient")]
