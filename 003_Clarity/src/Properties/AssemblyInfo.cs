using System.Runtime.CompilerServices;

// The shared tests reach the internal file-inventory helpers.
[assembly: InternalsVisibleTo("Clarity.Tests")]
