/*
 * Builds an A3 period end to end and checks what the A3 export writes for it. Rows go into a local
 * MySQL database through Execute, and an invoice document goes into a repository made for this
 * run. A sale's entries are generated from accounting metadata, pointed at this period's
 * subaccounts and stored with UpdateEntries. generateUniversalMaestroContableXML then writes the
 * accounting master into a memory stream. The cleanup runs in a finally before any assertion on
 * that stream, so the rows and the repository folder are removed even when generation throws. The
 * master is read twice: once typed, to check its entries, and once as a plain DataSet whose tables
 * feed A3Accounting's two private writers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Elredor.ContamaticaUtils;
using Elredor.ContamaticaUtils.Data;
using Elredor.DocumentRepository;
using Elredor.Import_Export.Data;
using Elredor.NavegaDoc.Data;
using Elredor.NavegaDoc.BusinessRules;
using Elredor.Neutral_BBDD;
using Xunit;

public class AccountingMasterTests
{
    /// <summary>
    /// Shared by every connection the test opens, including those of AccountingExpertBR: a MySQL
    /// server on the local machine's default port and the TRAZABILIDADDB schema.
    /// </summary>
    static readonly Estructuras.ParametrosConexion Parameters = new Estructuras.ParametrosConexion
    {
        tipoServidorBBDD = Enumerados.TipoServidorBBDD.MYSQL,
        servidor = "127.0.0.1", puerto = "3306", usuario = "elredor", password = "elredor",
        baseDatos = "TRAZABILIDADDB", charset = "utf8mb4"
    };

    /// <summary>
    /// Each "?" in sql is bound to the values in the order they are given.
    /// </summary>
    static void Execute(Neutral_BBDD db, string sql, params object[] values)
    {
        db.ejecutaCommando(sql, new List<object>(values));
    }

    // 005 AccountingExpertBR writes the entries of a document of an A3 period (an invoice at 21% and 10%) as the
    // accounting master; the wizard's package id and A3's (012) export writing SUBDATA.TXT read it.
    [Fact]
    public void TheMasterOfAnA3PeriodIsWrittenByA3()
    {
        // Set before anything parses or formats, so that amounts use a comma decimal and the
        // metadata's "15/01/2026" is read day first.
        Thread.CurrentThread.CurrentCulture = new CultureInfo("es-ES");
        // Fresh GUIDs keep this run's rows apart from others in the shared database, and the
        // cleanup deletes by them.
        string company = Guid.NewGuid().ToString(), instance = Guid.NewGuid().ToString(), period = Guid.NewGuid().ToString(), document = Guid.NewGuid().ToString();
        MemoryStream output = new MemoryStream();
        // The document, with its accounting metadata, in a repository of its own (Firebird index on 127.0.0.1:3069).
        string name = "A3" + Guid.NewGuid().ToString("N").Substring(0, 12);
        // Two GetDirectoryName calls climb from RepositoryHelper's dll to its folder's parent,
        // where the Repositories folder sits.
        string repositories = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(typeof(RepositoryHelper).Assembly.Location)), "Repositories");
        Directory.CreateDirectory(Path.Combine(repositories, name, "Index"));
        // Mode 777 lets the Firebird server's own user create the index file in this folder.
        Process.Start("chmod", "777 " + Path.Combine(repositories, name, "Index")).WaitForExit();
        RepositoryHelper repository = new RepositoryHelper();
        Assert.True(repository.OpenRepository(name, "tester", null));
        using (Neutral_BBDD db = new Neutral_BBDD())
        {
            db.connectDataBase(Parameters);
            // The GUID_SWG given here is the value the master reports as COMPANYOWNER, as checked
            // below.
            Execute(db, "INSERT INTO INSTANCESSWG (GUID_INSTANCESWG, FIELD01, GUID_SWG) VALUES (?, ?, ?)", instance, "", "CBCDEFGH-2cbc-4a47-a780-7ae01d5e0d13");
            // The company code "7" becomes "00007" after the leading "5" of each export line: "5"
            // + "00007" + "20260115" + "1" + "430000001" begins the header.
            Execute(db, "INSERT INTO Empresa (GuidEmpresa, NIF, Codigo, NOMBRE, Guid_InstanceSWG) VALUES (?, ?, ?, ?, ?)", company, "A22222222", "7", "TALLERES A3 SL", instance);
            Execute(db, "INSERT INTO EjercicioActividad (GuidPeriod, GuidEmpresa, Anyo) VALUES (?, ?, ?)", period, company, 2026);
            DataTable id = new DataTable();
            // Id is assigned by the database, so it is read back by GuidPeriod. The subaccounts
            // and UpdateEntries both key on this number.
            db.consulta("SELECT Id FROM EjercicioActividad WHERE GuidPeriod = ?", id, new List<object> { period });
            int idPeriod = Convert.ToInt32(id.Rows[0][0]);
            // The chart is a customer whose NIF equals the metadata's recipientVATID, a sales
            // account, and one output VAT account for each rate, 21 and 10.
            foreach (string[] account in new[] { new[] { "430000001", "CLIENTE NORTE", "B11111111" }, new[] { "700000000", "VENTAS", "" }, new[] { "477000021", "IVA REPERCUTIDO 21", "" }, new[] { "477000010", "IVA REPERCUTIDO 10", "" } })
                Execute(db, "INSERT INTO SUBCTA (CODIGO, COD_SUBCTA, DESCRIPCION, NIF, IDEJERCICIO) VALUES (?, ?, ?, ?, ?)", account[0], account[0], account[1], account[2], idPeriod);
            // A sale's entry as the program makes it: 006's generator (its accounts, found in no chart here, completed
            // as the user does), stored by 005 with the invoice's date.
            InvoiceContextData context = new InvoiceContextData();
            context.LstArchivos.AddLstArchivosRow(context.LstArchivos.NewLstArchivosRow());
            context.LstArchivos[0].TipoArchivo = 1;
            // The NIF matches the metadata's vendorVATID, so the company is the invoice's issuer.
            context.LstArchivos[0].VALOR_PARAMETRO = "A22222222";
            // The total is 176 = 100 + 21 + 50 + 5, which is two bases plus their VAT.
            string metadata = "<accountingMetadata><invoice><date>15/01/2026</date><totalAmount>176</totalAmount><vendorVATID>A22222222</vendorVATID><recipientVATID>B11111111</recipientVATID></invoice>"
                + "<taxOutput><tax><TaxableBase>100</TaxableBase><TaxRate>21</TaxRate><TaxAmount>21</TaxAmount></tax>"
                + "<tax><TaxableBase>50</TaxableBase><TaxRate>10</TaxRate><TaxAmount>5</TaxAmount></tax></taxOutput></accountingMetadata>";
            MemoryStream entries = new MemoryStream();
            Assert.True(new AccountingEntryGenerator().GenerateEntriesContamatica(entries, context, new MemoryStream(Encoding.UTF8.GetBytes(metadata)), null, null, null));
            // Removes a byte-order mark the writer may emit, so that parsing starts at the root
            // element.
            XElement xml = XElement.Parse(Encoding.UTF8.GetString(entries.ToArray()).TrimStart('\uFEFF'));
            // APUNTE000 lines get the sales account, and all others without their own branch get
            // the customer. In APUNTE111 lines, a parent with no earlier sibling takes the 21% VAT
            // account and a later one takes the 10% account, which depends on the 21% tax coming
            // first in the metadata.
            foreach (XElement line in xml.Descendants().Where(e => e.Attribute("COD_SUBCTA") != null))
                line.SetAttributeValue("COD_SUBCTA", line.Name.LocalName == "APUNTE000" ? "700000000" : line.Name.LocalName == "APUNTE111" ? (line.Parent.ElementsBeforeSelf().Any() ? "477000010" : "477000021") : "430000001");
            XElement invoice = DocumentWraper.CreateDocument(DocumentEnums.Type.Document, document, "cabinet", "master", "user", 1, "factura", DateTime.Today);
            // The page's OCR node holds the same metadata, so the stored document carries the data
            // its entries came from.
            DocumentWraper.AddPage(invoice, new XElement(DocumentWraper.XN_PAGE, new XElement("Guid", Guid.NewGuid().ToString()), new XElement("Image"), new XElement(DocumentWraper.XN_OCR, XElement.Parse(metadata))));
            Assert.True(repository.AddDocument(invoice));
            // Stores the edited entries against idPeriod. The cleanup later removes its
            // ASIENTO_DOCUMENTO rows by document id.
            Assert.True(new AccountingExpertBR(Parameters, null).UpdateEntries(invoice,
                new MemoryStream(Encoding.UTF8.GetBytes(xml.ToString())), context, new MemoryStream(Encoding.UTF8.GetBytes(metadata)), idPeriod, null));
        }

        try
        {
            // This instance gets the repository, so it can read the stored document. Only this one
            // document id goes into the master.
            Assert.True(new AccountingExpertBR(Parameters, repository).generateUniversalMaestroContableXML(output, new List<string> { document }, null));
        }
        finally
        {
            using (Neutral_BBDD db = new Neutral_BBDD())
            {
                db.connectDataBase(Parameters);
                // Deleted through a subquery on the period, so it has to run before the period row
                // is deleted just below.
                Execute(db, "DELETE FROM SUBCTA WHERE IDEJERCICIO = (SELECT Id FROM EjercicioActividad WHERE GuidPeriod = ?)", period);
                Execute(db, "DELETE FROM ASIENTO_DOCUMENTO WHERE ID_DOCUMENTO = ?", document);
                Execute(db, "DELETE FROM EjercicioActividad WHERE GuidPeriod = ?", period);
                Execute(db, "DELETE FROM Empresa WHERE GuidEmpresa = ?", company);
                Execute(db, "DELETE FROM INSTANCESSWG WHERE GUID_INSTANCESWG = ?", instance);
            }
            // Pooled Firebird connections can keep the index file open, which would stop the
            // folder from being deleted.
            FirebirdSql.Data.FirebirdClient.FbConnection.ClearAllPools();
            Directory.Delete(Path.Combine(repositories, name), true);
        }

        // Generation left the stream at its end.
        output.Seek(0, SeekOrigin.Begin);
        MAESTROCONTABLE master = new MAESTROCONTABLE();
        master.ReadXml(output);
        Assert.Equal("CBCDEFGH-2cbc-4a47-a780-7ae01d5e0d13", master.COMPANYOWNER[0].GUID_SWG);
        // Five entries: the bases 100 and 50, the VAT amounts 21 and 5, and the customer's 176.
        Assert.Equal(5, master.APUNTE.Rows.Count);
        // Sides as 023's result forms and the plug-ins read them: "0" debit (the customer's total), "1" credit.
        Assert.Equal(new[] { "1", "1", "1", "1", "0" }, master.APUNTE.Rows.Cast<DataRow>().Select(r => (string)r["DEBE_HABER"]));
        Assert.Single(master.ASIENTO.Rows);

        output.Seek(0, SeekOrigin.Begin);
        // Read again as an untyped DataSet, because the writers take the master's tables by name.
        DataSet ds = new DataSet();
        ds.ReadXml(output);
        MemoryStream file = new MemoryStream();
        // The same code page is used to write here and to decode below, so the bytes round-trip.
        StreamWriter sw = new StreamWriter(file, Encoding.GetEncoding(1250));
        typeof(A3Accounting).GetMethod("WriteFilePSEModificar", BindingFlags.NonPublic | BindingFlags.Static)
            .Invoke(null, new object[] { ds.Tables["Entidades"], ds.Tables["Export_getMaestroContabilidadData_Periodo"], sw });
        // Picked by parameter types, since the four-table overload is needed. It writes on the
        // same writer, so subaccount lines follow the invoice lines.
        typeof(A3Accounting).GetMethod("WriteFileLineSEModificar", BindingFlags.NonPublic | BindingFlags.Static, null, new[] { typeof(DataTable), typeof(DataTable), typeof(DataTable), typeof(StreamWriter) }, null)
            .Invoke(null, new object[] { ds.Tables["PdContbDetail"], ds.Tables["Export_getMaestroContabilidadData_Periodo"], ds.Tables["Entidades"], sw });
        sw.Flush();
        // Trimming the trailing newline keeps Split from returning an empty last element.
        string[] lines = Encoding.GetEncoding(1250).GetString(file.ToArray()).TrimEnd('\r', '\n').Split('\n');

        // One invoice header (the customer, with the total on the debit side), five detail lines (the sales account) and
        // four subaccount lines, all on the invoice's date; each VAT line with its own base and rate.
        Assert.Equal(10, lines.Length);
        Assert.StartsWith("500007202601151430000001000", lines[0]);
        Assert.Contains("+0000000176#00", lines[0]);
        Assert.StartsWith("500007202601159700000000000", lines[1]);
        // Each 20-character field from "S+" is a base and then its rate: "+0000000100#00" and
        // "21#00" for the first tax, and "+0000000050#00" and "10#00" for the second.
        Assert.Equal(new[] { "S+0000000100#0021#00", "S+0000000050#0010#00" }, new[] { lines[2], lines[4] }.Select(l => l.Substring(l.IndexOf("S+"), 20)));
        // The first subaccount line has "C" where invoice headers have "1".
        Assert.StartsWith("50000720260115C430000001000", lines[6]);
    }
}
