/*
 * Each test exports a small master into a new company folder through ContanetBR. The sequence is:
 * start the OLE server, open the company, create the accounts, post the entries, close the
 * company. The first test then checks each entry's export state and the account lookups. The
 * second reads, unlinks and relinks the document's entries through the Contanet plug-in class. The
 * calls depend on that order: entries can only be read after Export has posted them.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Elredor.DTS.Contanet;
using Elredor.Import_Export.Data;
using Xunit;

public class ContanetTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own company folder and
    /// document GUID.
    /// </summary>
    readonly string company = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "contanet-" + Guid.NewGuid())).FullName;
    readonly string document = Guid.NewGuid().ToString();

    // 014 export through the Contanet OLE server (its stand-in under Mono): the new accounts, then the entries of the
    // document; entry 2 is on an account Contanet lacks.
    MAESTROCONTABLE Export()
    {
        MAESTROCONTABLE data = new MAESTROCONTABLE();
        foreach (string code in new[] { "430000001", "430000002", "700000000" })
        {
            System.Data.DataRow account = data.CUENTANUEVA.NewRow();
            account["cuenta"] = code;
            data.CUENTANUEVA.Rows.Add(account);
        }
        // Entry 1 is balanced, 121 on the debit side of 430000001 and 121 on the credit side of
        // 700000000. Entry 2 posts to account 999, which none of the created accounts covers.
        foreach (string[] line in new[] { new[] { "1", "430000001", "0" }, new[] { "1", "700000000", "1" }, new[] { "2", "999", "0" } })
        {
            MAESTROCONTABLE.APUNTERow row = data.APUNTE.NewAPUNTERow();
            row["NUMASIENTO"] = line[0]; row["COD_SUBCTA"] = line[1]; row["DEBE_HABER"] = line[2]; row["IMPORTE"] = "121.00"; row["GUID_EFF2"] = document;
            data.APUNTE.Rows.Add(row);
        }
        // The ASIENTO rows are numbered 1 and 2, the same numbers as the NUMASIENTO of the entry
        // lines.
        data.ASIENTO.Rows.Add("1", "1");
        data.ASIENTO.Rows.Add("2", "2");
        ContanetBR contanet = new ContanetBR();
        string password = string.Empty;
        Assert.True(contanet.InitializeOleServer());
        // This overload returns the company's state, which must be abierta before accounts and
        // entries can be written.
        Assert.Equal(ContanetBR.TipoEmpresa.abierta, contanet.OpenCompany(ref password, company));
        Assert.True(contanet.generateBookAccounts(data.CUENTANUEVA));
        contanet.generateEntries(data);
        contanet.CloseCompany();
        return data;
    }

    [Fact]
    public void Export_CreatesAccountsAndEntries_MarkingTheRefusedEntryAsError()
    {
        MAESTROCONTABLE data = Export();
        // EXPORTSTATE is "0" for the accepted entry 1 and "1" for entry 2, which was refused.
        Assert.Equal(new[] { "0", "1" }, data.ASIENTO.Rows.Cast<System.Data.DataRow>().Select(r => r["EXPORTSTATE"]));
        ContanetBR contanet = new ContanetBR();
        string password = string.Empty;
        // A new ContanetBR reopens the same company through the overload that returns bool.
        Assert.True(contanet.InitializeOleServer() && contanet.OpenCompany(company, ref password));
        Assert.True(contanet.ExitsAccountCodeInContanet("700000000"));
        // Accounts 430000001 and 430000002 both exist now, so the next free code after 430000001
        // is 430000003.
        Assert.Equal("430000003", contanet.ProposeNextAccountCode("430000001", data));
    }

    // 014 IContabilizadorQDocs: the document's entries are read, unlinked and linked again in Contanet.
    [Fact]
    public void EntriesOfTheDocument_AreReadUnlinkedAndLinked()
    {
        Export();
        // Builds the plug-in's request for the document; IDENTIFICADOR carries the entry number
        // passed in, and PATHINSWG points at the test's company folder.
        Func<string, XElement> info = number => new XElement("CONTABILIZADOR", new XElement("IDENTIFICADOR", number), new XElement("DOCUMENTO", new XElement("GUID", document)),
            new XElement("PROGRAMA", new XElement("CONEXION", new XElement("PATHINSWG", company))));
        Contanet plugin = new Contanet();
        Assert.Equal(new[] { "1", "2" }, plugin.ObtenerAsiento(info("")).Elements("APUNTE").Select(a => (string)a.Attribute("NUMERO_ASIENTO")));
        Assert.True(plugin.UnlinkAsiento(info("")));
        Assert.Empty(plugin.ObtenerAsiento(info("")).Elements("APUNTE"));
        // Entry 2 exists, so linking it succeeds; entry 7 was never posted, so linking it fails.
        Assert.Equal("correcto", (string)plugin.LinkAsiento(info("2")).Element("RESULTADO"));
        Assert.Equal("incorrecto", (string)plugin.LinkAsiento(info("7")).Element("RESULTADO"));
        Assert.Equal(new[] { "2" }, plugin.ObtenerAsiento(info("")).Elements("APUNTE").Select(a => (string)a.Attribute("NUMERO_ASIENTO")));
    }
}
