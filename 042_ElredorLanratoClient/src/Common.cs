using System;
using System.Data;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using Elredor.DocumentRepository;
using Elredor.JalveZo;
using Elredor.NavegaDoc.Data;
using static Elredor.Neutral_BBDD.Estructuras;

namespace Elredor.LanratoClient
{
    /// <summary>
    /// State shared by the client and its sync manager: session, repository, licence totals.
    /// </summary>
    public static class Common
    {
        public static RepositoryHelper repository;
        public static Session session;
        public static ParametrosConexion ConnectionParams;
        public static bool PauseSynchronization;

        public static DataTable products;
        public static long server_documents_count;
        public static int maximum_licensed_documents;
        public static int maximum_licensed_users;
        public static int actual_numbers_users;
        public static DateTime license_expiration = DateTime.MaxValue;

        /// <summary>
        /// The licence holds when a licensed product was found (it sets the expiration), it has not
        /// expired, and the documents on the server and the users stay within the licensed totals.
        /// </summary>
        public static bool CheckLicense()
        {
            if (license_expiration == DateTime.MaxValue || license_expiration < DateTime.Now)
            {
                return false;
            }
            return server_documents_count <= maximum_licensed_documents && actual_numbers_users <= maximum_licensed_users;
        }

        /// <summary>
        /// MD5 in lower-case hex, as the repository writes its hashes.
        /// </summary>
        public static string CalculateMD5(Stream stream)
        {
            using (MD5 md5 = MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", string.Empty).ToLower();
            }
        }

        public static string CalculateMD5(string text)
        {
            return CalculateMD5(new MemoryStream(Encoding.UTF8.GetBytes(text)));
        }

        /// <summary>
        /// The XML in the stream, read from its start; null when the stream is empty.
        /// </summary>
        public static XElement LoadXElementFromStream(Stream stream)
        {
            if (stream.CanSeek)
            {
                if (stream.Length == 0)
                {
                    return null;
                }
                stream.Seek(0, SeekOrigin.Begin);
            }
            return XElement.Load(stream);
        }

        /// <summary>
        /// Puts the cached local copy of the document, with its cached page images, back into the
        /// repository without raising a repository change.
        /// </summary>
        public static void RestoreDocumentFromCache(string document_id)
        {
            LocalElementCache cache = new LocalElementCache();
            if (!cache.ExistFile(LocalElementCache.Location.Local, document_id))
            {
                return;
            }
            XElement document = cache.GetXElement(LocalElementCache.Location.Local, document_id);
            XElement pages = DocumentWraper.GetAllPages(document);
            if (pages != null)
            {
                foreach (XElement page in pages.Elements())
                {
                    string page_guid = DocumentPageWrapper.GetGuid(page);
                    if (cache.ExistFile(LocalElementCache.Location.Local, document_id, page_guid))
                    {
                        using (Stream image = cache.GetStream(LocalElementCache.Location.Local, document_id, page_guid))
                        {
                            DocumentPageWrapper.SetImage(page, image);
                        }
                    }
                }
            }
            if (repository.ExistsDocument(document_id))
            {
                repository.UpdateDocument(document, false);
            }
            else
            {
                repository.AddDocument(document);
            }
        }

        public static void WriteLog(Exception ex)
        {
            try
            {
                Directory.CreateDirectory(LocalElementCache.RootPath);
                File.AppendAllText(Path.Combine(LocalElementCache.RootPath, "LanratoClient.log"),
                    string.Format("{0} - {1}{2}", DateTime.Now, ex, Environment.NewLine));
            }
            catch
            {
            }
        }
    }
}
