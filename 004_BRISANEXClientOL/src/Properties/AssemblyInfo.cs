using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyTitle("BRISANEX.Client.OL")]
[assembly: AssemblyVersion("1.0.0.0")]
[assembly: InternalsVisibleTo("BRISANEX.Client.OL.Tests")]
