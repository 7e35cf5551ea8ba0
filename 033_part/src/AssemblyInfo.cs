using System.Reflection;

[assembly: AssemblyTitle("ElredorDocs")]
[assembly: AssemblyProduct("ElredorDocs")]
[assembly: AssemblyVersion("1.0.10.0")]
[assembly: AssemblyFileVersion("1.0.10.0")]
[assembly: AssemblyInformationalVersion("1.0.10.0")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("App.Tests")]
