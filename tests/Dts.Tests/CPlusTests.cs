using System.Data;
using Elredor.DTS.CPlus;
using Elredor.Import_Export.Data;
using Xunit;

public class CPlusTests
{
    // 001 conflict resolution: a NavegaDoc account renumbered to a free ContaPlus code takes the entries and
    // counterparts that pointed at the old code, and the renumbered copy is added as a new account.
    [Fact]
    public void UpdateExportData_RenumbersAccountAndItsEntries()
    {
        MAESTROCONTABLE data = new MAESTROCONTABLE();
        MAESTROCONTABLE.CUENTANUEVARow account = data.CUENTANUEVA.NewCUENTANUEVARow();
        account["CODIGO_NAVEGADOC"] = "430000099";
        account["DESCRIP"] = string.Empty;
        data.CUENTANUEVA.Rows.Add(account);
        foreach (string[] apunte in new[] { new[] { "430000099", "700000000" }, new[] { "700000000", "430000099" } })
        {
            DataRow row = data.APUNTE.NewRow();
            row["CTAPUNTE"] = apunte[0];
            row["COSCONTRA"] = apunte[1];
            data.APUNTE.Rows.Add(row);
        }
        DataTable existing = new DataTable();
        existing.Columns.Add("NIF");
        existing.Columns.Add("TITULO");
        DataRow existingAccount = existing.Rows.Add("B12345678", "Cliente ContaPlus");

        new CPlusExportBR().UpdateExportData(data, account, existingAccount, "430000100", false);

        Assert.Equal(2, data.CUENTANUEVA.Rows.Count);
        Assert.Equal("430000100", data.CUENTANUEVA.Rows[1]["CODIGO_NAVEGADOC"]);
        Assert.Equal("3", account["ACCION"]);
        Assert.Equal("430000100", data.APUNTE.Rows[0]["CTAPUNTE"]);
        Assert.Equal("430000100", data.APUNTE.Rows[1]["COSCONTRA"]);
    }
}
