/*
 * Contract for listing repository instances, reading each one's version string and updating a
 * named repository to a version.
 */
using System.Collections.Generic;

namespace Elredor.DocumentRepository.Interfaces
{
    public interface IRepositoryUpdate
    {
        List<string> GetRepositoryInstances();

        string GetVersion(string repository_name);

        bool UpdateRepository(string repository_name, string version);
    }
}
