using System.IO;

namespace Elredor.NavegaDoc.BusinessRules
{
    /// <summary>
    /// The page images of a repository document, as the image viewers (044) ask the business rules for them.
    /// </summary>
    public interface IDocumentImagesBR
    {
        Stream GetDocumentImage(string document_id, string image_id);
        Stream GetDocumentImageThumbnail(string document_id, string image_id);
        Stream GetDocumentImageForOCR(string document_id, string image_id);
    }
}
