using System.Data;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using Xunit;

public class A3Tests
{
    // 012 export: each Naturaleza group becomes one invoice header line ("1", the customer/supplier account)
    // and one detail line per entry ("9", the base account), the last of them flagged "U" and the others "M".
    // A credit amount carries its sign once, in the integer part.
    [Fact]
    public void Export_WritesInvoiceHeaderAndDetailLinesPerGroup()
    {
        DataTable entidades = Entidades();
        entidades.Rows.Add("F1", "15/01/2024", "430000001", "Cliente", "FAC-1", "Venta", "121", "1", "100", "21", "", "");
        entidades.Rows.Add("F1", "15/01/2024", "700000000", "Ventas", "FAC-1", "Venta", "100", "1", "100", "21", "", "");
        entidades.Rows.Add("F1", "15/01/2024", "700000000", "Ventas", "FAC-1", "Abono", "-44,10", "1", "-44,10", "21", "", "");
        string[] lines = Export(entidades).TrimEnd('\r', '\n').Split('\n');

        Assert.Equal(4, lines.Length);
        Assert.StartsWith("500001202401151430000001000", lines[0]);
        Assert.StartsWith("500001202401159700000000000", lines[1]);
        Assert.Equal('M', lines[1][68]);
        Assert.Equal('U', lines[3][68]);
        Assert.Contains("S+0000000-44#10", lines[3]);
    }

    // A fractional rate (a 5,2 surcharge) keeps its 5-character field "05#20" under a comma-decimal culture.
    [Fact]
    public void Export_WritesAFractionalRateInItsFixedWidthField()
    {
        DataTable entidades = Entidades();
        entidades.Rows.Add("F1", "15/01/2024", "430000001", "Cliente", "FAC-1", "Venta", "126,2", "1", "100", "21", "5,2", "");
        entidades.Rows.Add("F1", "15/01/2024", "700000000", "Ventas", "FAC-1", "Venta", "100", "1", "100", "21", "5,2", "");

        Assert.Contains("S+0000000100#0021#00+0000000100#0005#20", Export(entidades));
    }

    // 012 company selection: each company shows the exercises whose company key is its description, here one with a space.
    [Fact]
    public void CompanySelection_ShowsEachCompanysExercisesUnderIt()
    {
        DataTable companies = new DataTable();
        companies.Columns.Add("A3ECL_DESCRI");
        companies.Columns.Add("A3ECL_DESCRI_ALIAS");
        companies.Rows.Add("Acme SL", "ACME");
        DataTable periods = new DataTable();
        periods.Columns.Add("A3ERC_FKECL");
        periods.Columns.Add("A3ERC_DESCRI");
        periods.Rows.Add("Acme SL", "2024");
        periods.Rows.Add("Otra SA", "2023");

        using (Elredor.DTS.FrmCompany_A3 form = new Elredor.DTS.FrmCompany_A3(null))
        {
            const BindingFlags ALL = BindingFlags.NonPublic | BindingFlags.Instance;
            typeof(Elredor.DTS.FrmCompany_A3).GetMethod("InitFlexGrid", ALL).Invoke(form, null);
            typeof(Elredor.DTS.FrmCompany_A3).GetMethod("SetCompaniesTreeWithPeriods", ALL).Invoke(form, new object[] { companies, periods });
            C1.Win.C1FlexGrid.C1FlexGrid grid = (C1.Win.C1FlexGrid.C1FlexGrid)typeof(Elredor.DTS.FrmCompany_A3).GetField("m_flexGrid", ALL).GetValue(form);

            Assert.Equal(2, grid.Rows.Count);
            Assert.Equal("Acme SL / ACME", grid[0, 1]);
            Assert.Equal("2024", grid[1, 1]);
        }
    }

    // The sub-entry made with a type and category keeps both.
    [Fact]
    public void SubAsiento_KeepsTheTypeAndCategoryItIsMadeWith()
    {
        DataTable apuntes = new DataTable();
        apuntes.Columns.Add("CodigoSubCuenta");
        apuntes.Rows.Add("430000001");

        Elredor.SubasientosLogic.SubAsiento subasiento = new Elredor.SubasientosLogic.SubAsiento(apuntes.Select(),
            Elredor.SubasientosLogic.SubAsiento.TipoSubAsiento.Factura_Emitida, Elredor.SubasientosLogic.SubAsiento.CategoriaSubAsiento.Indivisible);

        Assert.Equal((int)Elredor.SubasientosLogic.SubAsiento.TipoSubAsiento.Factura_Emitida, subasiento.tipo_SubAsiento);
        Assert.Equal((int)Elredor.SubasientosLogic.SubAsiento.CategoriaSubAsiento.Indivisible, subasiento.categoria_SubAsiento);
    }

    // The export's entries table, under the comma-decimal culture the amounts are written in.
    private static DataTable Entidades()
    {
        Thread.CurrentThread.CurrentCulture = new CultureInfo("es-ES");
        DataTable entidades = new DataTable("Entidades");
        foreach (string c in new[] { "Naturaleza", "FECHA_INICIO", "Cuenta", "DescripcionCuenta", "Referencia", "DescripcionApunte",
                                     "Importe", "TipoFactura", "BaseImponible", "PorcentajeIva", "PorcentajeRecargo", "PorcentajeRetencion" })
            entidades.Columns.Add(c);
        return entidades;
    }

    // The text the 012 export writes for the entries of company 1.
    private static string Export(DataTable entidades)
    {
        DataTable resumen = new DataTable("Export_getMaestroContabilidadData_Periodo");
        resumen.Columns.Add("CodigoEmpresa");
        resumen.Rows.Add("1");

        MemoryStream ms = new MemoryStream();
        StreamWriter sw = new StreamWriter(ms, Encoding.GetEncoding(1250));
        typeof(A3Accounting).GetMethod("WriteFilePSEModificar", BindingFlags.NonPublic | BindingFlags.Static)
            .Invoke(null, new object[] { entidades, resumen, sw });
        sw.Flush();
        return Encoding.GetEncoding(1250).GetString(ms.ToArray());
    }
}
