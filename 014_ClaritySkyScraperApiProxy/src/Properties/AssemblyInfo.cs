using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Clarity.SkyScraper.Tests")]
