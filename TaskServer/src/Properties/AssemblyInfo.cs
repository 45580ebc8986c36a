using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Clarity.Tests")]
