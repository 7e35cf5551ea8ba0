using System.Collections.Generic;
using System.Data;
using System.Reflection;
using Elredor.DTS.ECA.BRIDGE;
using Elredor.NavegaDoc.Data;
using Xunit;

public class EcaTests
{
    // 016: the companies picked in the selection stay, the others leave the import data.
    [Fact]
    public void FiltrarImporData_KeepsOnlySelectedCompanies()
    {
        ImportDataFiscal data = new ImportDataFiscal();
        foreach (string codigo in new[] { "001", "002", "003" })
        {
            ImportDataFiscal.EmpresaRow row = data.Empresa.NewEmpresaRow();
            row.Codigo = codigo;
            data.Empresa.AddEmpresaRow(row);
        }
        List<DataRow> selected = new List<DataRow> { data.Empresa[0], data.Empresa[2] };

        // ECAImportBR is internal to the plug-in: reached by reflection.
        System.Type br = System.Type.GetType("Elredor.DTS.ECA.ECAImportBR, Elredor.DTS.ECA");
        object importBR = System.Activator.CreateInstance(br, true);
        Assert.True((bool)br.GetMethod("FiltrarImporData", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(importBR, new object[] { data, selected }));

        Assert.Equal(2, data.Empresa.Rows.Count);
        Assert.Equal("001", data.Empresa[0].Codigo);
        Assert.Equal("003", data.Empresa[1].Codigo);
    }

    // 017: the invoices are only handed to InteropPS.dll when the application folder holds the vendor's signed
    // library; here there is at most the unsigned stand-in, so the transfer is refused before any row is read.
    [Fact]
    public void ExportarFacturas_RefusesUnsignedInteropPS()
    {
        DataSet ds = new DataSet();
        Assert.False(ECA_Export_Bridge.ExportarFacturas(1, 2024, 1, ref ds));
        Assert.Empty(InteropPS.EnlaceFiscal.Importadas);
    }
}
