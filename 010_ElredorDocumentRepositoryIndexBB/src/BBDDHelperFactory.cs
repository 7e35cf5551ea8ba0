/*
 * Builds the index database helper for a repository and user; each call returns a new
 * Firebird-backed instance.
 */
namespace Elredor.DocumentRepository.IndexBBDDImplements
{
    static internal class BBDDHelperFactory
    {
        static internal IBBDDHelper CreateHelper(string repository_name, string user_id, BehaviorHelper behavior)
        {
            // The repository name, user and behavior pass through unchanged.
            DatabaseHelperForFirebird bbdd_implementation = new DatabaseHelperForFirebird(repository_name, user_id, behavior);

            return bbdd_implementation; 
        }
    }
}
