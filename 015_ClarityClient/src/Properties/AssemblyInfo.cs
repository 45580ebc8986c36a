using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyTitle("ClarityClient")]
[assembly: AssemblyCompany("VelbeDor Technologies")]
[assembly: AssemblyProduct("Clarity Client")]
// The Clarity server compares this version with its minimum client version at sign-in.
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: AssemblyFileVersion("1.0.0.0")]
[assembly: InternalsVisibleTo("Clarity.Tests")]
