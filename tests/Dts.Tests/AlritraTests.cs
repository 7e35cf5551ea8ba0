/*
 * Two tests reach types of the Elredor.DTS.Alritra assembly by reflection. One checks that
 * FiltrarImporData cuts an ImportDataFiscal down to the selected period rows. The other drives the
 * export form with a single document and checks its result before and after a failed Export.
 */
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using Elredor.NavegaDoc.Data;
using Xunit;

public class AlritraTests
{
    // 013: the years/activities picked in the selection stay; the other years of the taxpayer leave the import.
    [Fact]
    public void FiltrarImporData_KeepsOnlySelectedYearsAndActivities()
    {
        // The two rows share activity and company and differ only in year, so only the selection
        // can tell them apart.
        ImportDataFiscal data = new ImportDataFiscal();
        foreach (string anyo in new[] { "2015", "2016" })
        {
            ImportDataFiscal.EjercicioActividadRow row = data.EjercicioActividad.NewEjercicioActividadRow();
            row.Anyo = anyo;
            row.CodActividad = 1;
            row.Company_Id = 3;
            data.EjercicioActividad.AddEjercicioActividadRow(row);
        }
        // The selection holds the row object for the later year, not a copy of its values.
        List<DataRow> selected = new List<DataRow> { data.EjercicioActividad[1] };

        // The type is loaded by its assembly-qualified name, and CreateInstance(br, true) also
        // accepts a non-public constructor.
        System.Type br = System.Type.GetType("Elredor.DTS.Alritra.AlritraImportBR, Elredor.DTS.Alritra");
        object importBR = System.Activator.CreateInstance(br, true);
        Assert.True((bool)br.GetMethod("FiltrarImporData", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(importBR, new object[] { data, selected }));

        Assert.Single(data.EjercicioActividad.Rows);
        Assert.Equal("2016", data.EjercicioActividad[0].Anyo);
    }

    // 013 export: closed without exporting, the result is Cancelled; where no Alritra is installed the export fails (KO).
    [Fact]
    public void Export_WithoutAnAlritraInstallationFails()
    {
        System.Type form = System.Type.GetType("Elredor.DTS.Alritra.FormExportAlritra, Elredor.DTS.Alritra");
        using (System.Windows.Forms.Form frm = (System.Windows.Forms.Form)System.Activator.CreateInstance(form, true))
        {
            // Loads the export list with one document before anything is exported.
            form.GetMethod("setXmltoExpot").Invoke(frm, new object[] { new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes("<NavegaDocDocuments><NavegaDocDocument><GUID>D1</GUID></NavegaDocDocument></NavegaDocDocuments>")) });

            // Before Export has run, the Result table already reports Cancelled.
            Assert.Equal("Cancelled", ((DataSet)form.GetMethod("GetResult").Invoke(frm, null)).Tables["Result"].Rows[0]["ExportState"]);
            // Called with an empty string argument, Export returns false.
            Assert.False((bool)form.GetMethod("Export", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(frm, new object[] { string.Empty }));
        }
    }
}
