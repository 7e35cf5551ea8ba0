/*
 * Runs business-rule integration tests over a document repository created per test instance, plus
 * the shared Database. Some tests also drive WinForms controls on the test thread. The constructor
 * creates the index folder, builds the repository through an internal factory found by reflection,
 * and opens it. Dispose clears the Firebird connection pools, deletes the repository folder and
 * then deletes the PDFs listed in files. Documents come either from PDFs made by WritePdf and
 * imported through DocumentsImportBR, or from DocumentWraper.CreateDocument added directly. The UI
 * tests pump Application.DoEvents until ProcessFinish reports an InvokeId or 60 seconds pass,
 * while a timer closes any other open form.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.XPath;
using Elredor.Controls;
using Elredor.DocumentRepository;
using Elredor.IUNavegadoc;
using Elredor.NavegaDoc.BusinessRules;
using Elredor.NavegaDoc.Data;
using Xunit;

namespace BusinessRules.Tests
{
    /// <summary>
    /// Business rules over a document repository of their own (Firebird index on 127.0.0.1:3069),
    /// removed afterwards.
    /// </summary>
    public class RepositoryTests : IDisposable
    {
        const string USER = "tester";
        /// <summary>
        /// The name is "BR" followed by the first 12 hex digits of a new GUID, so each test
        /// instance gets its own repository folder.
        /// </summary>
        readonly string name = "BR" + Guid.NewGuid().ToString("N").Substring(0, 12);
        readonly RepositoryHelper repository = new RepositoryHelper();
        /// <summary>
        /// Holds the temporary PDFs made by WritePdf; Dispose deletes each of them.
        /// </summary>
        readonly List<string> files = new List<string>();

        // Repositories live beside the folder of 010's assembly.
        static readonly string BaseDir = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(typeof(RepositoryHelper).Assembly.Location)), "Repositories");

        public RepositoryTests()
        {
            // The repository is created as 010 does it (its factory is internal to 010).
            string index_dir = Path.Combine(BaseDir, name, "Index");
            Directory.CreateDirectory(index_dir);
            // Opens the permissions of the index folder with chmod and waits for it to finish
            // before the factory creates the index inside it.
            Process.Start("chmod", "777 " + index_dir).WaitForExit();
            // If the type or its Create(string, string) method is not found, the reflection calls
            // throw and the test fails in its constructor. The factory instance is made with
            // nonPublic set to true.
            Type factory = typeof(RepositoryHelper).Assembly.GetType("Elredor.DocumentRepository.IndexBBDDImplements.RepositoryFactory");
            Assert.NotNull(factory.GetMethod("Create", new[] { typeof(string), typeof(string) }).Invoke(Activator.CreateInstance(factory, true), new object[] { name, USER }));
            // OpenRepository must succeed on the repository just created, under the same name and
            // user.
            Assert.True(repository.OpenRepository(name, USER, @"Schemas\Relationships.xsd"));
        }

        public void Dispose()
        {
            // Pooled connections are cleared first so none of them still holds the index database
            // when its folder is deleted.
            FirebirdSql.Data.FirebirdClient.FbConnection.ClearAllPools();
            Directory.Delete(Path.Combine(BaseDir, name), true);
            files.ForEach(File.Delete);
        }

        /// <summary>A PDF whose pages have the given sizes in points, with nothing drawn.</summary>
        string WritePdf(params int[][] page_sizes)
        {
            // Builds a minimal PDF by hand. Object 1 is the catalog, object 2 the page tree, and
            // objects 3 onward are one page each, with a MediaBox taken from its size pair. For
            // two pages the objects are 1 to 4, Kids is "3 0 R 4 0 R" and the cross-reference
            // table starts "0 5".
            List<string> objects = new List<string>();
            objects.Add("<< /Type /Catalog /Pages 2 0 R >>");
            // Page i is object i + 3, because the catalog and the page tree take numbers 1 and 2.
            objects.Add("<< /Type /Pages /Kids [" + string.Join(" ", page_sizes.Select((s, i) => (i + 3) + " 0 R")) + "] /Count " + page_sizes.Length + " >>");
            objects.AddRange(page_sizes.Select(s => "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 " + s[0] + " " + s[1] + "] >>"));
            StringBuilder pdf = new StringBuilder("%PDF-1.4\n");
            List<int> offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                // Each offset is the StringBuilder length before the object's header. It equals
                // the byte offset only because every character is ASCII and the file is written
                // with Encoding.ASCII.
                offsets.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            // startxref must give the byte offset of the "xref" line, recorded here before it is
            // written.
            int xref = pdf.Length;
            // Entry 0 is the free-list head with generation 65535, and the table size counts it,
            // hence objects.Count + 1.
            pdf.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
            // Each entry is a ten-digit offset, a five-digit generation, "n" and a space plus
            // newline, so every entry is 20 bytes, as the PDF cross-reference format requires.
            offsets.ForEach(o => pdf.Append(o.ToString("D10")).Append(" 00000 n \n"));
            pdf.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pdf");
            File.WriteAllText(path, pdf.ToString(), Encoding.ASCII);
            files.Add(path);
            return path;
        }

        [Fact]
        public void PdfImport_RendersEachPageAt300DpiIntoItsOwnDocument()
        {
            // Worked numbers at 300 dpi: 612 x 792 points is 612/72*300 = 2550 by 792/72*300 =
            // 3300 pixels, and 144 x 72 points is 600 x 300 pixels.
            string pdf = WritePdf(new[] { 612, 792 }, new[] { 144, 72 });
            // With false, each page comes back as its own document id, so a two-page PDF yields
            // two ids.
            List<string> ids = new DocumentsImportBR(repository).ImportOneDocumentQuickly(pdf, null, DateTime.Now, 1, false, "pdf", "cabinet", "master", "account", USER);

            Assert.Equal(2, ids.Count);
            Size[] sizes = ids.Select(id =>
            {
                // Reads the image of page 1 of each document; the stream and the bitmap are both
                // disposed after the size is taken.
                XElement page = DocumentWraper.GetPage(repository.Query(id), 1);
                using (Stream image = new ClassifierBR(repository, null, Database.Parameters).GetDocumentImage(id, DocumentPageWrapper.GetGuid(page)))
                using (Image bitmap = Image.FromStream(image))
                    return bitmap.Size;
            }).ToArray();
            Assert.Equal(new Size(2550, 3300), sizes[0]);
            Assert.Equal(new Size(600, 300), sizes[1]);
        }

        /// <summary>
        /// A two-page PDF imported as one document keeps its second page for the deferred import
        /// (its background program is not here), which stores it and marks the document imported.
        /// </summary>
        [Fact]
        public void CompleteDocumentImport_StoresTheDeferredPagesOfAPdf()
        {
            DocumentsImportBR import = new DocumentsImportBR(repository);
            // With true, the PDF stays one document, and Single checks that only one id comes
            // back.
            string id = import.ImportOneDocumentQuickly(WritePdf(new[] { 72, 72 }, new[] { 72, 72 }), null, DateTime.Now, 1, true, "pdf", "cabinet", "master", "account", USER).Single();

            // The deferred page import is run directly here and completes before the import state
            // is read.
            Assert.True(import.CompleteDocumentImport(id));

            Assert.Equal(DocumentEnums.ImportState.Imported, DocumentWraper.GetImportState(repository.Query(id)));
        }

        /// <summary>
        /// The deferred page import of a two-page PDF whose document has no slot for its second
        /// page gives up on that page and records the import as failed.
        /// </summary>
        [Fact]
        public void CompleteDocumentImport_StopsAtAPageThatCannotBeStored()
        {
            DocumentsImportBR import = new DocumentsImportBR(repository);
            string id = import.ImportOneDocumentQuickly(WritePdf(new[] { 72, 72 }), null, DateTime.Now, 1, false, "pdf", "cabinet", "master", "account", USER).Single();
            string control = DocumentsImportBR.GetControlFilePath(id);
            // Cutting "control.xml" off the end leaves the folder path with its trailing
            // separator, so "doc.pdf" is appended directly.
            string folder = control.Substring(0, control.Length - "control.xml".Length);
            // The file copied in has two pages, but the document was imported from a one-page PDF,
            // so the second page has no slot.
            File.Copy(WritePdf(new[] { 72, 72 }, new[] { 72, 72 }), folder + "doc.pdf");
            // Rewrites the control file so that CompleteDocumentImport finds a pending page
            // processing of doc.pdf, relative to that folder.
            new XElement("file", new XElement("history", new XElement("status", "PendingPageProcessing")), new XElement("configuration", new XElement("current_file_path", "doc.pdf"))).Save(control);

            // The call runs on a pool thread so the wait can be bounded. WaitAny returns 0 only if
            // it ends within 60000 ms and -1 on timeout.
            Task<bool> run = Task.Run(() => import.CompleteDocumentImport(id));

            Assert.Equal(0, Task.WaitAny(new Task[] { run }, 60000));
            Assert.True(run.IsFaulted);
            // The control file's status must read Error even though the call ended in an
            // exception.
            Assert.Equal("Error", DocumentsImportBR.GetConfigFile(id).Element("history").Element("status").Value);
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Sending to the OCR server a document with no period, so with no context for the batch,
        /// makes no batch and reports the send as failed.
        /// </summary>
        [Fact]
        public void SendDocumentsToContamaticaServer_FailsWithoutAContext()
        {
            // The document gets no period, so the send has no company or period to build a batch
            // for.
            string id = new DocumentsImportBR(repository).ImportOneDocumentQuickly(WritePdf(new[] { 72, 72 }), null, DateTime.Now, 1, false, "pdf", "cabinet", "master", "account", USER).Single();
            ContamaticaBR rules = new ContamaticaBR(repository, null, Database.Parameters);
            // The missing company and period names are logged in the application's temp folder, made at its start.
            rules.GetTempDir();

            // Batches accepts every batch, so the false result comes from the missing context, not
            // from the batch manager.
            Assert.False(rules.SendDocumentsToContamaticaServer(new List<string> { id }, new Batches(), null));
        }

        /// <summary>A batch manager that takes what it is given and keeps nothing.</summary>
        class Batches : Elredor.Interfaces.IBatchManager.IBatchManager
        {
            /// <summary>
            /// Every AddLote returns "batch", AddFicheroTemporal returns true and
            /// ObtenerFicheroDeLoteTerminado returns false; nothing raises the events.
            /// </summary>
            public string AddLote(Stream entities, string[] images, string key, bool validation, string company, string period) { return "batch"; }
            public string AddLote(Stream entities, List<Stream> images, string key, bool validation, string company, string period) { return "batch"; }
            public string AddLote(Stream index, Stream entities, string company, string period) { return "batch"; }
            public bool AddFicheroTemporal(Stream content, string name) { return true; }
            public bool ObtenerFicheroDeLoteTerminado(string batch, string name, Stream content) { return false; }
            public event EventHandler<Elredor.Interfaces.IBatchManager.ArgumentosGestorLoteCambioLote> CambioLote, FinProcesoLote;
        }

        /// <summary>
        /// The classifier joins the imported documents selected in its viewer, as its ribbon does;
        /// the work ends on the UI thread, pumped here. The join then stops at the reference
        /// counter (T-SQL that MariaDB can't run), reported in a message box closed here, after
        /// the pages are joined.
        /// </summary>
        [Fact]
        public void Classifier_JoinsTwoImportedDocuments()
        {
            // With false, the two-page PDF yields two documents, which are then joined.
            List<string> ids = new DocumentsImportBR(repository).ImportOneDocumentQuickly(WritePdf(new[] { 72, 72 }, new[] { 72, 72 }), null, DateTime.Now, 1, false, "pdf", "cabinet", "master", "account", USER);
            ClassifierBR rules = new ClassifierBR(repository, null, Database.Parameters);
            // The failed call is logged in the application's temp folder, made at its start.
            rules.GetTempDir();
            string finished = null;
            // Any finished process ends the wait below; the assertion then checks that it was the
            // join.
            rules.ProcessFinish += e => finished = e.InvokeId;
            using (Form form = new Form())
            using (Timer boxes = new Timer { Interval = 200 })
            {
                ClasificadorControl classifier = new ClasificadorControl(rules, null, new RecycleBinBR(repository, Database.Parameters, null), new CompanyPeriodBR(Database.Parameters, repository, null));
                form.Controls.Add(classifier);
                // The form is shown so the control and its children get window handles, which the
                // work finished on the UI thread needs while DoEvents pumps messages.
                form.Show();
                // This Windows Forms timer ticks during DoEvents every 200 ms and closes every
                // open form other than the test's own, so a message box cannot block the pumping.
                boxes.Tick += (sender, e) => Application.OpenForms.Cast<Form>().Where(f => f != form).ToList().ForEach(f => f.Close());
                boxes.Start();
                // Both the viewer and its thumbnail panel are private fields read by reflection;
                // if either is renamed, GetField returns null and the test fails here.
                xVisor visor = (xVisor)typeof(ClasificadorControl).GetField("CloseImageControl", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(classifier);
                xContenedorThumbs thumbs = (xContenedorThumbs)typeof(xVisor).GetField("documentsPanel", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(visor);
                // Paints both imported documents in the viewer, with ids[0] as the current one.
                visor.PaintDocuments(ids.Select(repository.Query).ToList(), ids[0]);
                // Selects every thumbnail not already selected, so both documents end up selected
                // exactly once.
                thumbs.SelectedThumbnails.AddRange(thumbs.Thumbnails.Where(t => !thumbs.SelectedThumbnails.Contains(t)));

                classifier.JoinDocuments();
                for (DateTime end = DateTime.Now.AddSeconds(60); finished == null && DateTime.Now < end; )
                    Application.DoEvents();

                Assert.Equal("CreateMultiPageEDoc", finished);
                // After the join, the second document no longer exists and the first holds both
                // pages.
                Assert.False(repository.ExistsDocument(ids[1]));
                Assert.Equal(2, DocumentWraper.GetPageCount(repository.Query(ids[0])));
            }
        }

        /// <summary>
        /// A scan started in the classifier (the EZTwain stand-in, whose device is the folder
        /// EZTWAIN_SOURCE_DIR names) lands in the repository as an imported document.
        /// </summary>
        [Fact]
        public void Classifier_ScanLandsInTheRepository()
        {
            // The folder holds a single 40 x 30 PNG as the page that the scan reads.
            string paper = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(paper);
            using (Bitmap page = new Bitmap(40, 30))
                page.Save(Path.Combine(paper, "page1.png"), System.Drawing.Imaging.ImageFormat.Png);
            // The variable is cleared and the folder deleted in the finally block, even if the
            // pumping throws.
            Environment.SetEnvironmentVariable("EZTWAIN_SOURCE_DIR", paper);
            // This test gives the classifier a Session, unlike the join test.
            ClassifierBR rules = new ClassifierBR(repository, new Elredor.JalveZo.Session(), Database.Parameters);
            rules.GetTempDir();
            Exception error = null;
            string finished = null;
            rules.ProcessFinish += e => { error = e.Error; finished = e.InvokeId; };
            try
            {
                using (Form form = new Form())
                using (Timer boxes = new Timer { Interval = 200 })
                {
                    form.Controls.Add(new ClasificadorControl(rules, null, new RecycleBinBR(repository, Database.Parameters, null), new CompanyPeriodBR(Database.Parameters, repository, null)));
                    form.Show();
                    boxes.Tick += (sender, e) => Application.OpenForms.Cast<Form>().Where(f => f != form).ToList().ForEach(f => f.Close());
                    boxes.Start();

                    ((ClasificadorControl)form.Controls[0]).StartScanner(true, 0);
                    for (DateTime end = DateTime.Now.AddSeconds(60); finished == null && DateTime.Now < end; )
                        Application.DoEvents();
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("EZTWAIN_SOURCE_DIR", null);
                Directory.Delete(paper, true);
            }

            // The scan must finish without an error through AddUnClassifiedPage.
            Assert.Equal("AddUnClassifiedPage", finished);
            Assert.Null(error);
            // The repository is new for this instance, so a count of 1 means the scan stored
            // exactly one document.
            Assert.Equal(1, repository.GetDocumentsCount());
        }

        /// <summary>
        /// A new type chosen in the classifier is stored, also in the repository's general index,
        /// though the imported document has no company or period values yet.
        /// </summary>
        [Fact]
        public void ChangeEff2Type_StoresTheNewTypeOfAnImportedDocument()
        {
            string id = new DocumentsImportBR(repository).ImportOneDocumentQuickly(WritePdf(new[] { 72, 72 }), null, DateTime.Now, 1, false, "pdf", "cabinet", "master", "account", USER).Single();
            // With a reference already given, the counter (T-SQL that MariaDB can't run) is not asked.
            XElement document = repository.Query(id);
            DocumentWraper.SetNumReference(document, "00042");
            // The reference is stored with UpdateDocument before ChangeEff2Type reads the
            // document.
            Assert.True(repository.UpdateDocument(document));
            // The filter's Period element carries a new GUID and names; the document itself has no
            // company or period values.
            XElement filter = XElement.Parse("<filters><Period GUID=\"" + Guid.NewGuid() + "\" NAME=\"2024\" COMPANY_GUID=\"c\" COMPANY_NAME=\"Company\" VAT=\"B1\"/></filters>");

            Assert.True(new ClassifierBR(repository, null, Database.Parameters).ChangeEff2Type(new List<string> { id }, DocumentEnums.Type.FacturaRecibida, filter));

            // The new type is read from the repository's general index, not from the document XML.
            Assert.Equal("FacturaRecibida", repository.GetGeneralIndex(id).Element("General").Element("Type").Value);
        }

        [Fact]
        public void GetDocumentsByFilter_GivesTheDocumentsOfTheSelectedPeriodOnly()
        {
            string period = Guid.NewGuid().ToString();
            // One document gets the filtered period and the other a different new GUID, so exactly
            // one should match.
            foreach (string document_period in new[] { period, Guid.NewGuid().ToString() })
            {
                XElement document = DocumentWraper.CreateDocument(DocumentEnums.Type.Document, Guid.NewGuid().ToString(), "cabinet", "master", USER, 1, "doc", DateTime.Today);
                DocumentWraper.SetPeriod(document, document_period);
                Assert.True(repository.AddDocument(document));
            }
            XElement filter = XElement.Parse("<filters><Period GUID=\"" + period + "\"/></filters>");

            XElement result = new DocumentsManagerBR(repository, null, Database.Parameters).GetDocumentsByFilter(filter);

            // The result lists documents by GUID, selected through XP_REPOSITORY_GUID_VALUE.
            List<string> found = result.XPathSelectElements(DocumentWraper.XP_REPOSITORY_GUID_VALUE).Select(e => e.Value).ToList();
            Assert.Single(found);
            Assert.Equal(period, DocumentWraper.GetGUIDPeriod(repository.Query(found[0])));
        }
    
        // The exported box asks for its period's exported documents in the states it lists.
        [Fact]
        public void ContamaticaList_GivesThePeriodsExportedDocumentsInTheAskedStates()
        {
            string period = Guid.NewGuid().ToString();
            XElement document = DocumentWraper.CreateDocument(DocumentEnums.Type.Document, Guid.NewGuid().ToString(), "cabinet", "master", USER, 1, "doc", DateTime.Today);
            DocumentWraper.SetPeriod(document, period);
            DocumentWraper.SetContamaticaState(document, DocumentEnums.ContamaticaStatus.EXPORTED);
            DocumentWraper.SetMetadataState(document, DocumentEnums.MetadataState.OK);
            DocumentWraper.SetExportState(document, DocumentEnums.ExportState.ExportedOk);
            Assert.True(repository.AddDocument(document));
            // The period sits inside CompanyPeriodSelection, and the box asks for the EXPORTED
            // state. The document is ExportedOk, one of the two states passed, so it is listed.
            XElement filter = XElement.Parse("<filters><CompanyPeriodSelection><Period GUID=\"" + period + "\"/></CompanyPeriodSelection><box id=\"EXPORTED\" ESTADO_CONTAMATICA=\"EXPORTED\"/></filters>");

            XElement result = new ContamaticaBR(repository, null, Database.Parameters).GetDocumentListByFilter(filter, new List<DocumentEnums.ExportState> { DocumentEnums.ExportState.ExportedOk, DocumentEnums.ExportState.Accepted });

            Assert.Equal(new[] { DocumentWraper.GetGuid(document) }, result.XPathSelectElements(DocumentWraper.XP_REPOSITORY_GUID_VALUE).Select(e => e.Value));
        }

        [Fact]
        public void DeleteDocumentsDefinitely_RemovesTheDocumentsFromTheRepository()
        {
            XElement document = DocumentWraper.CreateDocument(DocumentEnums.Type.Document, Guid.NewGuid().ToString(), "cabinet", "master", USER, 1, "doc", DateTime.Today);
            Assert.True(repository.AddDocument(document));
            string guid = DocumentWraper.GetGuid(document);

            // Deleting definitely leaves no document behind, unlike DeleteDocuments in the bin
            // test.
            Assert.True(new RecycleBinBR(repository, Database.Parameters, null).DeleteDocumentsDefinitely(new List<string> { guid }));
            Assert.False(repository.ExistsDocument(guid));
        }

        /// <summary>
        /// The Accepted item of the exported box's state menu stores the selected document as
        /// Accepted; the work ends on the UI thread, pumped here.
        /// </summary>
        [Fact]
        public void ExportedBox_AcceptedStateIsStoredForTheSelectedDocument()
        {
            XElement document = DocumentWraper.CreateDocument(DocumentEnums.Type.Document, Guid.NewGuid().ToString(), "cabinet", "master", USER, 1, "doc", DateTime.Today);
            Assert.True(repository.AddDocument(document));
            string guid = DocumentWraper.GetGuid(document);
            ContamaticaBR rules = new ContamaticaBR(repository, null, Database.Parameters);
            List<string> finished = new List<string>();
            rules.ProcessFinish += e => finished.Add(e.InvokeId);
            using (Form form = new Form())
            {
                BoxContamaticaExported box = new BoxContamaticaExported(null);
                form.Controls.Add(box);
                form.Show();
                // The business rule is set after the box is shown and before a row is selected.
                box.SetWorkingBussinesRule(rules);
                System.Data.DataTable rows = new System.Data.DataTable();
                rows.Columns.Add("GUID");
                rows.Rows.Add(guid);
                // The grid is a private field read by reflection and bound to a one-column table
                // of GUIDs. Row 1, the first row after the grid's header row, is then selected.
                C1.Win.C1FlexGrid.C1FlexGrid grid = (C1.Win.C1FlexGrid.C1FlexGrid)typeof(BoxContamaticaExported).GetField("FlexInvoicesHeader", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                grid.DataSource = rows;
                grid.Select(1, 0);

                box.SetSelectedExportState(DocumentEnums.ExportState.Accepted);
                // Pumps until SetState is reported or 60 seconds pass.
                for (DateTime end = DateTime.Now.AddSeconds(60); !finished.Contains("SetState") && DateTime.Now < end; )
                    Application.DoEvents();
            }
            // Rows that the state change left in COLA_EXPORT for this document are removed from
            // the shared database before the assertion, so a failed assertion does not leave them
            // behind.
            Database.Execute("DELETE FROM COLA_EXPORT WHERE ID_DOCUMENTO = ?", guid);

            Assert.Equal(DocumentEnums.ExportState.Accepted, DocumentWraper.GetExportState(repository.Query(guid)));
        }

        /// <summary>
        /// The documents manager's delete puts the documents in the bin; one is restored, and
        /// emptying the bin removes the other for good.
        /// </summary>
        [Fact]
        public void DeletedDocuments_GoToTheBin_AreRestoredOrEmptied()
        {
            List<string> ids = new[] { "one", "two" }.Select(description =>
            {
                XElement document = DocumentWraper.CreateDocument(DocumentEnums.Type.Document, Guid.NewGuid().ToString(), "cabinet", "master", USER, 1, description, DateTime.Today);
                Assert.True(repository.AddDocument(document));
                return DocumentWraper.GetGuid(document);
            }).ToList();
            // This bin is built with a Session, unlike the bin passed to the classifier controls.
            RecycleBinBR bin = new RecycleBinBR(repository, Database.Parameters, new Elredor.JalveZo.Session());

            Assert.True(bin.DeleteDocuments(ids));
            // The full date range lists every deleted document, so both appear.
            List<XElement> deleted = bin.GetDeletedDocuments(DateTime.MinValue, DateTime.MaxValue);
            Assert.Equal(ids.OrderBy(id => id), deleted.Select(DocumentWraper.GetGuid).OrderBy(id => id));

            // RestoreDocuments takes the ids together with their entries from GetDeletedDocuments.
            Assert.True(bin.RestoreDocuments(new List<string> { ids[0] }, deleted.Where(d => DocumentWraper.GetGuid(d) == ids[0]).ToList()));
            Assert.True(repository.ExistsDocument(ids[0]));

            // Emptying removes only what is still in the bin, so the restored document survives
            // and the other is gone.
            Assert.True(bin.EmptyRecycleBin());
            Assert.Empty(bin.GetDeletedDocuments(DateTime.MinValue, DateTime.MaxValue));
            Assert.False(repository.ExistsDocument(ids[1]));
            Assert.True(repository.ExistsDocument(ids[0]));
        }
    
        [Fact]
        public void SearchDocuments_FindsTheVerifiedDocumentsOfThePeriodWhoseTextMatches()
        {
            string period = Guid.NewGuid().ToString();
            // Each document gets the shared period and the given state, so only the description
            // and state tell the documents apart.
            Func<string, DocumentEnums.ContamaticaStatus, string> add = (description, state) =>
            {
                XElement document = DocumentWraper.CreateDocument(DocumentEnums.Type.Document, Guid.NewGuid().ToString(), "cabinet", "master", USER, 1, description, DateTime.Today);
                DocumentWraper.SetPeriod(document, period);
                DocumentWraper.SetContamaticaState(document, state);
                Assert.True(repository.AddDocument(document));
                return DocumentWraper.GetGuid(document);
            };
            string wanted = add("factura alfa", DocumentEnums.ContamaticaStatus.Verified);
            add("factura beta", DocumentEnums.ContamaticaStatus.Verified);
            // The same text with state EN_CURSO must not be found, nor the Verified document that
            // lacks "alfa"; only the first document matches.
            add("factura alfa", DocumentEnums.ContamaticaStatus.EN_CURSO);
            XElement filter = XElement.Parse("<filters><Period GUID=\"" + period + "\"/></filters>");

            // No accounting states are passed, so the search is narrowed only by the period and
            // the text.
            XElement result = new DocumentsManagerBR(repository, null, Database.Parameters).SearchDocuments(filter, "alfa", new List<DocumentEnums.AccountingStatus>());

            Assert.Equal(new[] { wanted }, result.XPathSelectElements(DocumentWraper.XP_REPOSITORY_GUID_VALUE).Select(e => e.Value));
        }
    
        [Fact]
        public void DocumentCounters_CountTheRepositoryDocumentsOfEachPeriod()
        {
            // The NIF is "C" plus 9 hex digits of a new GUID, so each run inserts a new company
            // and can delete it by that NIF.
            string nif = "C" + Guid.NewGuid().ToString("N").Substring(0, 9);
            string period;
            // The company and its period are inserted through a connection disposed before the
            // documents are added.
            using (Elredor.Neutral_BBDD.Neutral_BBDD db = Database.Open())
            {
                System.Data.DataTable rows = new System.Data.DataTable();
                rows.Columns.Add("NIF");
                rows.Columns.Add("Anyo");
                rows.Rows.Add(nif, "2024");
                ImportBR.GUID_ID company = CompanyPeriodBR.InsertCompany(rows.Rows[0], "instance", db, repository);
                period = CompanyPeriodBR.InsertPeriod(rows.Rows[0], "instance", company.guid, company.id, null, db, repository).guid;
            }
            try
            {
                for (int i = 0; i < 2; i++)
                {
                    XElement document = DocumentWraper.CreateDocument(DocumentEnums.Type.Document, Guid.NewGuid().ToString(), "cabinet", "master", USER, 1, "doc", DateTime.Today);
                    DocumentWraper.SetPeriod(document, period);
                    Assert.True(repository.AddDocument(document));
                }

                XElement counters = new CompanyPeriodBR(Database.Parameters, repository, null).GetDocuemntsCounters();

                XElement period_counters = counters.Elements("Period").Single(p => (string)p.Attribute("GUID") == period);
                // The period has the two documents added here, so Total and CreatedBy are both 2.
                Assert.Equal("2", (string)period_counters.Attribute("Total"));
                // The company tree reads CreatedBy of the company and its periods.
                Assert.Equal("2", (string)period_counters.Element("CreatedBy"));
                // The company holds only this period, so its CreatedBy is also 2.
                Assert.Equal("2", (string)counters.Elements("Company").Single(c => (string)c.Attribute("GUID") == (string)period_counters.Attribute("Company")).Element("CreatedBy"));
            }
            finally
            {
                // The cleanup runs even when an assertion fails, deleting the period row before
                // the company row.
                Database.Execute("DELETE FROM EjercicioActividad WHERE GuidPeriod = ?", period);
                Database.Execute("DELETE FROM Empresa WHERE NIF = ?", nif);
            }
        }

        /// <summary>
        /// The fiscal exports (Alritra and ECA) of a document with its invoice row in Fact and
        /// comprob copy the row's payment values.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void FiscalExport_CopiesThePaymentValuesOfTheInvoiceRow(bool eca)
        {
            XElement document = DocumentWraper.CreateDocument(DocumentEnums.Type.FacturaRecibida, Guid.NewGuid().ToString(), "cabinet", "master", USER, 1, "doc", DateTime.Today);
            // The one page has a GUID and empty Image and OCR elements.
            DocumentWraper.AddPage(document, new XElement(DocumentWraper.XN_PAGE, new XElement("Guid", Guid.NewGuid().ToString()), new XElement("Image"), new XElement(DocumentWraper.XN_OCR)));
            DocumentInvoiceWrapper.SetInvoiceDate(document, "2024-03-01");
            Assert.True(repository.AddDocument(document));
            string guid = DocumentWraper.GetGuid(document);
            // The Fact and comprob rows are keyed by the document's GUID in the shared database;
            // TotalPagado is stored as the text '121.00' and must come out unchanged.
            Database.Execute("INSERT INTO Fact (GUID, Serie, Numero, TotalPagado, IRPF) VALUES (?, 'A', '1', '121.00', '15')", guid);
            Database.Execute("INSERT INTO comprob (GUID, Concepto, TipoComprobante) VALUES (?, 'Compra', 'FR')", guid);
            try
            {
                ExportFiscalBR export = new ExportFiscalBR(Database.Parameters, repository, new Elredor.JalveZo.Session());
                List<string> guids = new List<string> { guid };
                // The same document goes through the ECA export or the Alritra export, depending
                // on the case.
                ExportingRes result = eca ? export.ExportarDatosFiscalesECA(guids, 0) : export.ExportarDatosFiscalesAlritra(guids, 0);

                // The export leaves universalXML at its end, so it is rewound before loading.
                result.universalXML.Position = 0;
                Assert.Equal("121.00", XElement.Load(result.universalXML).Element("NavegaDocDocument").Element("TotalPagado").Value);
            }
            finally
            {
                Database.Execute("DELETE FROM Fact WHERE GUID = ?", guid);
                Database.Execute("DELETE FROM comprob WHERE GUID = ?", guid);
            }
        }

        /// <summary>
        /// The ECA fiscal export labels the date an invoice was passed to accounting by its month
        /// and year.
        /// </summary>
        [Fact]
        public void FiscalExportEca_LabelsTheAccountingTransferByMonthAndYear()
        {
            XElement document = DocumentWraper.CreateDocument(DocumentEnums.Type.FacturaRecibida, Guid.NewGuid().ToString(), "cabinet", "master", USER, 1, "doc", DateTime.Today);
            Assert.True(repository.AddDocument(document));
            string guid = DocumentWraper.GetGuid(document);
            // TraspasadaConta is stored as text; the ECA export rewrites it as a short month name
            // and year rather than copying it.
            Database.Execute("INSERT INTO Fact (GUID, Serie, Numero, TraspasadaConta) VALUES (?, 'A', '1', '3/1/2024')", guid);
            Database.Execute("INSERT INTO comprob (GUID, Concepto, TipoComprobante) VALUES (?, 'Compra', 'FR')", guid);
            try
            {
                ExportingRes result = new ExportFiscalBR(Database.Parameters, repository, new Elredor.JalveZo.Session()).ExportarDatosFiscalesECA(new List<string> { guid }, 0);

                result.universalXML.Position = 0;
                Assert.Equal("Ene 2024", XElement.Load(result.universalXML).Element("NavegaDocDocument").Element("TraspasadaConta").Value);
            }
            finally
            {
                Database.Execute("DELETE FROM Fact WHERE GUID = ?", guid);
                Database.Execute("DELETE FROM comprob WHERE GUID = ?", guid);
            }
        }
    }
}
