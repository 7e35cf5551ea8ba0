using System.Runtime.CompilerServices;

// The repository tests create repositories through the internal RepositoryFactory.
[assembly: InternalsVisibleTo("Repository.Tests")]
