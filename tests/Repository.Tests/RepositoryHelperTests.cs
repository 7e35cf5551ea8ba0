/*
 * Exercises RepositoryHelper and RepositoryFactory against a real Firebird index. The tests cover
 * ordered and paged queries, free-text and multi-value search, CabinetData filters, reindexing on
 * update with its events, locks between users, delete, restore and definitive delete, image and
 * thumbnail storage, repository update with backup, and opening a repository that was never
 * created. xUnit makes a new instance for each test and calls Dispose afterwards, so the created
 * list holds only that test's repositories. MakeDocument builds the document XML the helper
 * accepts, and Ids reads the ID_DOC of each query row in order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Elredor.DocumentRepository;
using Elredor.DocumentRepository.IndexBBDDImplements;
using Elredor.DocumentRepository.Interfaces;
using Xunit;

namespace Repository.Tests
{
    /// <summary>
    /// Each test makes its own repository, whose index the Firebird server creates in the Index
    /// folder; the folder is opened to the server's user first. The repositories are removed
    /// afterwards.
    /// </summary>
    public class RepositoryHelperTests : IDisposable
    {
        private const string USER = "tester";
        /// <summary>
        /// Names this test's repositories, which Dispose deletes.
        /// </summary>
        private readonly List<string> created = new List<string>();

        public void Dispose()
        {
            // Pooled connections are closed first, so that no open index file blocks the folder
            // deletion.
            FirebirdSql.Data.FirebirdClient.FbConnection.ClearAllPools();
            foreach (string name in created)
            {
                Directory.Delete(Path.Combine(Common.GetRepositoryBaseDir(), name), true);
            }
        }

        // A new repository name whose index folder exists and is writable by the server.
        private string NewRepositoryFolder()
        {
            // "T" plus 12 hex characters of a new GUID.
            string name = "T" + Guid.NewGuid().ToString("N").Substring(0, 12);
            string index_dir = Path.Combine(Common.GetRepositoryBaseDir(), name, "Index");
            Directory.CreateDirectory(index_dir);
            Process.Start("chmod", "777 " + index_dir).WaitForExit();
            // Recorded before any repository exists, so Dispose still removes the folder if a
            // later step fails.
            created.Add(name);
            return name;
        }

        private string CreateRepository()
        {
            string name = NewRepositoryFolder();
            Assert.NotNull(new RepositoryFactory().Create(name, USER));

            return name;
        }

        private static RepositoryHelper Open(string name)
        {
            RepositoryHelper helper = new RepositoryHelper();
            // Every open uses USER and the relationships schema path, so the locks taken through
            // it belong to USER.
            Assert.True(helper.OpenRepository(name, USER, @"Schemas\Relationships.xsd"));

            return helper;
        }

        private static byte[] MakeImage(int width, int height)
        {
            // A plain one-colour PNG of the asked size. Its bytes are compared later with what the
            // repository returns.
            using (Bitmap bitmap = new Bitmap(width, height))
            using (MemoryStream stream = new MemoryStream())
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(Color.SteelBlue);
                }
                bitmap.Save(stream, ImageFormat.Png);

                return stream.ToArray();
            }
        }

        private static XElement MakeDocument(string id, string type, int number, string description, string page_id, byte[] image)
        {
            // ImportOrder equals Number, so ordering by ImportOrder follows the numbers given. The
            // Contamatica value is replaced later by UpdateDocumentCabinet.
            return new XElement("Document",
                new XElement("Guid", id),
                new XElement("Type", type),
                new XElement("Date", "2024-01-31"),
                new XElement("Number", number),
                new XElement("Company", "ACME"),
                new XElement("Description", description),
                new XElement("ImportOrder", number),
                new XElement("CabinetData", new XElement("Contamatica", "TODO")),
                new XElement("Pages",
                    new XElement("Page", new XElement("Guid", page_id), new XElement("Image", Convert.ToBase64String(image)))));
        }

        private static List<string> Ids(XElement rows)
        {
            // A row without an ID_DOC element would throw here.
            return rows.Elements().Select(row => row.Element("ID_DOC").Value).ToList();
        }

        [Fact]
        public void AddedDocumentsComeBackByIndexValueInTheAskedOrder()
        {
            RepositoryHelper helper = Open(CreateRepository());
            List<RepositoryOperation> operations = new List<RepositoryOperation>();
            helper.DocumentChanged += (sender, operation) => operations.Add(operation);

            Assert.True(helper.AddDocument(MakeDocument("d1", "INVOICE", 5, "first", "p1", MakeImage(40, 30))));
            Assert.True(helper.AddDocument(MakeDocument("d2", "INVOICE", 12, "second", "p2", MakeImage(40, 30))));
            Assert.True(helper.AddDocument(MakeDocument("d3", "RECEIPT", 7, "third", "p3", MakeImage(40, 30))));

            List<RepositoryHelper.FilterField> filters = new List<RepositoryHelper.FilterField> { new RepositoryHelper.FilterField { indexName = "General", fieldName = "Type", value = "INVOICE" } };
            // Type INVOICE with ImportOrder descending: d2 (12) comes before d1 (5), and d3 is
            // left out as a RECEIPT.
            List<RepositoryHelper.OrderField> orders = new List<RepositoryHelper.OrderField> { new RepositoryHelper.OrderField { fieldName = "ImportOrder", direction = "DESC" } };

            // The fourth and fifth arguments act as start and count: (0, 1) gives d2 and (1, 10)
            // gives d1. "index" returns index rows and "document" returns whole documents.
            XElement rows = helper.Query("General", filters, orders, 0, 10, "index");
            Assert.Equal(new[] { "d2", "d1" }, Ids(rows));
            Assert.Equal("12", rows.Elements().First().Element("General").Element("ImportOrder").Value);

            Assert.Equal(new[] { "d2" }, Ids(helper.Query("General", filters, orders, 0, 1, "index")));
            Assert.Equal(new[] { "d1" }, Ids(helper.Query("General", filters, orders, 1, 10, "index")));

            XElement documents = helper.Query("General", filters, orders, 0, 10, "document");
            Assert.Equal(new[] { "second", "first" }, documents.Elements("Document").Select(d => d.Element("Description").Value));

            // The count ignores the filter and includes the RECEIPT.
            Assert.Equal(3, helper.GetDocumentsCount());
            Assert.Equal(3, operations.Count);
            Assert.All(operations, operation => Assert.Equal(RepositoryOperationEnum.Add, operation.Operation));
            // Each Add carries one child operation per page, and the first document has the single
            // page p1.
            Assert.Equal("p1", operations[0].ChildOperations.Values.Single().Id);
        }

        [Fact]
        public void AddWhoseImageCannotBeReadFailsAndIsNotAnnounced()
        {
            RepositoryHelper helper = Open(CreateRepository());
            int announced = 0;
            helper.DocumentChanged += (sender, operation) => announced++;
            XElement document = MakeDocument("d1", "INVOICE", 5, "first", "p1", new byte[1]);
            // Text that is not base64 makes the image unreadable. The add must then leave no
            // document, no count and no event.
            document.Descendants("Image").Single().Value = "not base64!";

            Assert.False(helper.AddDocument(document));
            Assert.Equal(0, announced);
            Assert.False(helper.ExistsDocument("d1"));
            Assert.Equal(0, helper.GetDocumentsCount());
        }

        [Fact]
        public void DocumentWithAPageWithoutImageIsAdded()
        {
            RepositoryHelper helper = Open(CreateRepository());
            XElement document = MakeDocument("d1", "INVOICE", 5, "first", "p1", new byte[1]);
            // A page with no Image element at all still counts as a valid page.
            document.Descendants("Image").Single().Remove();

            Assert.True(helper.AddDocument(document));
            Assert.True(helper.ExistsDocument("d1"));
        }

        [Fact]
        public void SearchAndMultiValueIndexFindTheirDocuments()
        {
            RepositoryHelper helper = Open(CreateRepository());
            helper.AddDocument(MakeDocument("d1", "INVOICE", 5, "office chairs", "p1", MakeImage(10, 10)));
            helper.AddDocument(MakeDocument("d2", "INVOICE", 12, "office desks", "p2", MakeImage(10, 10)));

            // Sends a free-text SEARCH filter with the given words.
            Func<string, XElement> search = text => helper.Query(new XElement("Query",
                new XElement("Filter", new XElement("Exp", new XAttribute("type", "SEARCH"), new XElement("Value", text)))));

            Assert.Equal(new[] { "d1", "d2" }, Ids(search("office")));
            // All words must match, in any order: "desks office" finds only d2.
            Assert.Equal(new[] { "d2" }, Ids(search("desks office")));
            Assert.Equal(new[] { "d2" }, Ids(search("12")));
            // "chairs" and "12" each match a different document, so nothing matches both.
            Assert.Empty(search("chairs 12").Elements());

            // Pages$Guid indexes each page's Guid, so a page id finds its document.
            XElement by_page = helper.Query(new XElement("Query",
                new XElement("Filter", new XElement("Exp", new XAttribute("type", "EQUAL"), new XElement("Index", "Pages$Guid"), new XElement("Value", "p2")))));
            Assert.Equal(new[] { "d2" }, Ids(by_page));

            Assert.Equal("12", helper.GetGeneralIndex("d2").Element("General").Element("Number").Value);
        }

        [Fact]
        public void CabinetDataOfAQueryIsAndedWithItsFilterAndEmptyValuesMatchUnsetFields()
        {
            RepositoryHelper helper = Open(CreateRepository());
            XElement d1 = MakeDocument("d1", "INVOICE", 5, "first", "p1", MakeImage(10, 10));
            d1.Element("CabinetData").Add(new XElement("Metadata", "OK"), new XElement("Lote", "L1"));
            XElement d2 = MakeDocument("d2", "INVOICE", 6, "second", "p2", MakeImage(10, 10));
            d2.Element("CabinetData").Add(new XElement("Lote", "L1"));
            d2.Add(new XElement("UserId", "u2"));
            helper.AddDocument(d1);
            helper.AddDocument(d2);

            Func<string, string, string, XElement> exp = (type, index, value) =>
                new XElement("Exp", new XAttribute("type", type), new XElement("Index", index), new XElement("Value", value));
            // Both documents have Lote L1. An empty CabinetData adds no condition, so both come
            // back.
            XElement query = new XElement("Query", new XElement("Filter", exp("equal", "CabinetData$Lote", "L1")), new XElement("CabinetData"));

            Assert.Equal(new[] { "d1", "d2" }, Ids(helper.Query(query)));
            // Added conditions are ANDed with the filter. Only d1 has a Metadata value, so
            // notequal "" keeps d1.
            query.Element("CabinetData").Add(exp("notequal", "CabinetData$Metadata", ""));
            Assert.Equal(new[] { "d1" }, Ids(helper.Query(query)));
            // equal "" matches d2, whose Metadata was never set. Lowercase type names are
            // accepted.
            query.Element("CabinetData").ReplaceNodes(exp("equal", "CabinetData$Metadata", ""));
            Assert.Equal(new[] { "d2" }, Ids(helper.Query(query)));
            // A top-level UserId element is indexed under General.
            Assert.Equal(new[] { "d2" }, Ids(helper.Query(new XElement("Query", new XElement("Filter", exp("equal", "General$UserId", "u2"))))));
        }

        [Fact]
        public void UpdatedDocumentIsReindexedAndAnnouncedUnlessAskedNot()
        {
            RepositoryHelper helper = Open(CreateRepository());
            helper.AddDocument(MakeDocument("d1", "INVOICE", 5, "first", "p1", MakeImage(10, 10)));
            string hash = helper.GetDocumentHash("d1").Element("HASH").Value;
            List<RepositoryOperation> operations = new List<RepositoryOperation>();
            // Attached after the add, so only later changes are collected.
            helper.DocumentChanged += (sender, operation) => operations.Add(operation);

            // The document is locked by USER before the update and unlocked afterwards.
            Assert.True(helper.LockDocument("d1"));
            XElement document = helper.Query("d1");
            document.Element("Type").Value = "RECEIPT";
            Assert.True(helper.UpdateDocument(document));
            helper.UnLockDocument("d1");

            Assert.Equal("RECEIPT", helper.Query("d1").Element("Type").Value);
            Assert.Equal("RECEIPT", helper.GetGeneralIndex("d1").Element("General").Element("Type").Value);
            // The document hash changes with its content.
            Assert.NotEqual(hash, helper.GetDocumentHash("d1").Element("HASH").Value);
            Assert.Equal(RepositoryOperationEnum.Update, operations.Single().Operation);

            Assert.True(helper.UpdateDocumentCabinet("d1", "CabinetData/Contamatica", "PROCESSED"));
            Assert.Equal("PROCESSED", helper.GetGeneralIndex("d1").Element("CabinetData").Element("Contamatica").Value);

            Assert.True(helper.UpdateDocument(helper.Query("d1"), false));
            // The cabinet update made the second operation. The update passed false announced
            // nothing, so the count stays at 2.
            Assert.Equal(2, operations.Count);
        }

        [Fact]
        public void DocumentLockedByAnotherUserIsNeitherLockedNorUnlocked()
        {
            string name = CreateRepository();
            RepositoryHelper helper = Open(name);
            helper.AddDocument(MakeDocument("d1", "INVOICE", 5, "first", "p1", MakeImage(10, 10)));
            RepositoryHelper other = new RepositoryHelper();
            // Opens the same repository as a different user.
            Assert.True(other.OpenRepository(name, "other", @"Schemas\Relationships.xsd"));

            Assert.True(helper.LockDocument("d1"));
            // While USER holds the lock, the other user can neither take it nor release it.
            Assert.False(other.LockDocument("d1"));
            Assert.False(other.UnLockDocument("d1"));
            Assert.True(helper.UnLockDocument("d1"));
        }

        [Fact]
        public void DeletedDocumentIsListedRestoredAndDeletedDefinitely()
        {
            string name = CreateRepository();
            RepositoryHelper helper = Open(name);
            helper.AddDocument(MakeDocument("d1", "INVOICE", 5, "first", "p1", MakeImage(10, 10)));
            helper.AddDocument(MakeDocument("d2", "INVOICE", 6, "second", "p2", MakeImage(10, 10)));

            // Deleted through a separate factory instance; the helper sees the change because both
            // share the index.
            Assert.True(new RepositoryFactory().Open(name, USER).Delete("d1"));

            Assert.False(helper.ExistsDocument("d1"));
            Assert.Equal(1, helper.GetDocumentsCount());
            XElement deleted = helper.GetDeletedDocuments(DateTime.MinValue, DateTime.MaxValue);
            Assert.Equal("first", deleted.Elements("Document").Single().Element("Description").Value);
            // A deleted document's thumbnail can still be read.
            Assert.NotNull(helper.GetDocumentThumbnail("d1", "p1"));
            // A range starting tomorrow finds no deleted document.
            Assert.Empty(helper.GetDeletedDocuments(DateTime.Now.AddDays(1), DateTime.MaxValue).Elements());

            Assert.True(helper.RestoreDocuments(new List<string> { "d1" }));
            Assert.True(helper.ExistsDocument("d1"));
            Assert.Equal(2, helper.GetDocumentsCount());
            Assert.Empty(helper.GetDeletedDocuments(DateTime.MinValue, DateTime.MaxValue).Elements());

            Assert.True(helper.DeleteDefinitely("d2"));
            Assert.False(helper.ExistsDocument("d2"));
            Assert.Equal(1, helper.GetDocumentsCount());
            // A definitive delete also removes the document's folder.
            Assert.False(Directory.Exists(Path.Combine(Common.GetRepositoryBaseDir(), name, "Documents", "d2")));
        }

        [Fact]
        public void ImageIsKeptAsGivenAndItsThumbnailIsSmall()
        {
            RepositoryHelper helper = Open(CreateRepository());
            byte[] image = MakeImage(800, 400);
            helper.AddDocument(MakeDocument("d1", "INVOICE", 5, "first", "p1", image));

            using (MemoryStream full = new MemoryStream())
            {
                helper.GetDocumentImage("d1", "p1").CopyTo(full);
                // The stored image comes back byte for byte.
                Assert.Equal(image, full.ToArray());
            }

            using (Image thumbnail = Image.FromStream(helper.GetDocumentThumbnail("d1", "p1")))
            {
                // The 800 by 400 image becomes 160 by 80, so the 2:1 ratio is kept.
                Assert.Equal(160, thumbnail.Width);
                Assert.Equal(80, thumbnail.Height);
            }
        }

        [Fact]
        public void UpdateBacksUpRebuildsTheIndexFromTheFilesAndStampsTheVersion()
        {
            string name = CreateRepository();
            RepositoryHelper helper = Open(name);
            helper.AddDocument(MakeDocument("d1", "INVOICE", 5, "first", "p1", MakeImage(10, 10)));
            helper.AddDocument(MakeDocument("d2", "INVOICE", 6, "second", "p2", MakeImage(10, 10)));
            // d2 is deleted before the update, to check that the rebuilt index keeps it apart.
            new RepositoryFactory().Open(name, USER).Delete("d2");

            RepositoryFactory factory = new RepositoryFactory();
            Assert.Contains(name, factory.GetRepositoryInstances());
            Assert.True(factory.UpdateRepository(name, "2.0"));

            Assert.Equal("2.0", factory.GetVersion(name));
            // Exactly one backup file is made in the Index folder.
            Assert.Single(Directory.GetFiles(Path.Combine(Common.GetRepositoryBaseDir(), name, "Index"), "Update_backup_*.fbk"));
            // The rebuilt index holds only d1, and the helper opened before the update still reads
            // it.
            Assert.Equal(new[] { "d1" }, Ids(helper.Query(new XElement("Query"))));
            // The document deleted before the update is still listed as deleted.
            Assert.Equal("second", helper.GetDeletedDocuments(DateTime.MinValue, DateTime.MaxValue).Elements().Single().Element("Description").Value);
        }

        [Fact]
        public void OpeningARepositoryThatDoesNotExistCreatesIt()
        {
            // The folder exists but Create was never called, so Open alone has to make the
            // repository usable.
            string name = NewRepositoryFolder();
            RepositoryHelper helper = Open(name);
            Assert.True(helper.AddDocument(MakeDocument("d1", "INVOICE", 5, "first", "p1", MakeImage(10, 10))));
            Assert.Equal(1, helper.GetDocumentsCount());
        }
    }
}
