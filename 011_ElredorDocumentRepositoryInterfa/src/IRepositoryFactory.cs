/*
 * Contract for creating, opening, closing and deleting named repositories, with a user id on
 * create and open.
 */
namespace Elredor.DocumentRepository.Interfaces
{
    public interface IRepositoryFactory
    {
        IDocumentRepository Create(string name, string user_id);

        IDocumentRepository Open(string name, string user_id);

        bool Close(IDocumentRepository repository);

        bool Delete(string name);
    }
}
