using System.Reflection;

// The Updater asks the server for the first 8 characters of the product version.
[assembly: AssemblyInformationalVersion("1.0.0.100")]
