using System.Runtime.CompilerServices;

// The task core (Clarity.dll) combines and splits PDFs with the library's internal types
// (PDFCombineRevitProjectOutput, PDFUtilities.Split).
[assembly: InternalsVisibleTo("Clarity")]
// The tests read the combined and split files back through the library's reader.
[assembly: InternalsVisibleTo("Clarity.Tests")]
