using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Reflection;
using System.Threading;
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

    // 017: an amount kept as text with a dot decimal point keeps its value under a comma-decimal culture, as a
    // comma-decimal amount does.
    [Fact]
    public void GetDecimal_ReadsDotAndCommaDecimalAmountsUnderASpanishCulture()
    {
        CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        Thread.CurrentThread.CurrentCulture = new CultureInfo("es-ES");
        try
        {
            MethodInfo getDecimal = typeof(ECA_Export_Bridge).GetMethod("GetDecimal", BindingFlags.NonPublic | BindingFlags.Static);
            object[] dot = { "1000.50", null };
            object[] comma = { "21,5", null };
            getDecimal.Invoke(null, dot);
            getDecimal.Invoke(null, comma);

            Assert.Equal(1000.50m, dot[1]);
            Assert.Equal(21.5m, comma[1]);
        }
        finally
        {
            Thread.CurrentThread.CurrentCulture = culture;
        }
    }
}
