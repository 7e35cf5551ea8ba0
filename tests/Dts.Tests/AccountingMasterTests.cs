using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Elredor.Import_Export.Data;
using Elredor.NavegaDoc.BusinessRules;
using Elredor.Neutral_BBDD;
using Xunit;

public class AccountingMasterTests
{
    static readonly Estructuras.ParametrosConexion Parameters = new Estructuras.ParametrosConexion
    {
        tipoServidorBBDD = Enumerados.TipoServidorBBDD.MYSQL,
        servidor = "127.0.0.1", puerto = "3306", usuario = "elredor", password = "elredor",
        baseDatos = "TRAZABILIDADDB", charset = "utf8mb4"
    };

    static void Execute(Neutral_BBDD db, string sql, params object[] values)
    {
        db.ejecutaCommando(sql, new List<object>(values));
    }

    // 005 AccountingExpertBR writes the entries of a document of an A3 period as the accounting master;
    // the wizard's package id and A3's (012) export writing SUBDATA.TXT read it.
    [Fact]
    public void TheMasterOfAnA3PeriodIsWrittenByA3()
    {
        Thread.CurrentThread.CurrentCulture = new CultureInfo("es-ES");
        string company = Guid.NewGuid().ToString(), instance = Guid.NewGuid().ToString(), period = Guid.NewGuid().ToString(), document = Guid.NewGuid().ToString();
        MemoryStream output = new MemoryStream();
        using (Neutral_BBDD db = new Neutral_BBDD())
        {
            db.connectDataBase(Parameters);
            Execute(db, "INSERT INTO INSTANCESSWG (GUID_INSTANCESWG, FIELD01, GUID_SWG) VALUES (?, ?, ?)", instance, "", "CBCDEFGH-2cbc-4a47-a780-7ae01d5e0d13");
            Execute(db, "INSERT INTO Empresa (GuidEmpresa, NIF, Codigo, NOMBRE, Guid_InstanceSWG) VALUES (?, ?, ?, ?, ?)", company, "A22222222", "7", "TALLERES A3 SL", instance);
            Execute(db, "INSERT INTO EjercicioActividad (GuidPeriod, GuidEmpresa, Anyo) VALUES (?, ?, ?)", period, company, 2026);
            DataTable id = new DataTable();
            db.consulta("SELECT Id FROM EjercicioActividad WHERE GuidPeriod = ?", id, new List<object> { period });
            int idPeriod = Convert.ToInt32(id.Rows[0][0]);
            foreach (string[] account in new[] { new[] { "430000001", "CLIENTE NORTE", "B11111111" }, new[] { "700000000", "VENTAS", "" }, new[] { "477000021", "IVA REPERCUTIDO", "" } })
                Execute(db, "INSERT INTO SUBCTA (CODIGO, COD_SUBCTA, DESCRIPCION, NIF, IDEJERCICIO) VALUES (?, ?, ?, ?, ?)", account[0], account[0], account[1], account[2], idPeriod);
            foreach (object[] line in new[] { new object[] { "430000001", "000", 121m, 0m }, new object[] { "700000000", "111", 0m, 100m }, new object[] { "477000021", "222", 0m, 21m } })
                Execute(db, "INSERT INTO ASIENTO_DOCUMENTO (ID_DOCUMENTO, EFF2_GUID, EJERCICIO_ID, NUMERO_ASIENTO, FECHA_ASIENTO, COD_SUBCTA, TIPO_APUNTE, IMPORTE_DEBE, IMPORTE_HABER) VALUES (?, ?, ?, 1, ?, ?, ?, ?, ?)",
                    document, document, idPeriod, new DateTime(2026, 1, 15), line[0], line[1], line[2], line[3]);
        }

        try
        {
            Assert.True(new AccountingExpertBR(Parameters, null).generateUniversalMaestroContableXML(output, new List<string> { document }, null));
        }
        finally
        {
            using (Neutral_BBDD db = new Neutral_BBDD())
            {
                db.connectDataBase(Parameters);
                Execute(db, "DELETE FROM SUBCTA WHERE IDEJERCICIO = (SELECT Id FROM EjercicioActividad WHERE GuidPeriod = ?)", period);
                Execute(db, "DELETE FROM ASIENTO_DOCUMENTO WHERE ID_DOCUMENTO = ?", document);
                Execute(db, "DELETE FROM EjercicioActividad WHERE GuidPeriod = ?", period);
                Execute(db, "DELETE FROM Empresa WHERE GuidEmpresa = ?", company);
                Execute(db, "DELETE FROM INSTANCESSWG WHERE GUID_INSTANCESWG = ?", instance);
            }
        }

        output.Seek(0, SeekOrigin.Begin);
        MAESTROCONTABLE master = new MAESTROCONTABLE();
        master.ReadXml(output);
        Assert.Equal("CBCDEFGH-2cbc-4a47-a780-7ae01d5e0d13", master.COMPANYOWNER[0].GUID_SWG);
        Assert.Equal(3, master.APUNTE.Rows.Count);
        Assert.Single(master.ASIENTO.Rows);

        output.Seek(0, SeekOrigin.Begin);
        DataSet ds = new DataSet();
        ds.ReadXml(output);
        MemoryStream file = new MemoryStream();
        StreamWriter sw = new StreamWriter(file, Encoding.GetEncoding(1250));
        typeof(A3Accounting).GetMethod("WriteFilePSEModificar", BindingFlags.NonPublic | BindingFlags.Static)
            .Invoke(null, new object[] { ds.Tables["Entidades"], ds.Tables["Export_getMaestroContabilidadData_Periodo"], sw });
        typeof(A3Accounting).GetMethod("WriteFileLineSEModificar", BindingFlags.NonPublic | BindingFlags.Static, null, new[] { typeof(DataTable), typeof(DataTable), typeof(DataTable), typeof(StreamWriter) }, null)
            .Invoke(null, new object[] { ds.Tables["PdContbDetail"], ds.Tables["Export_getMaestroContabilidadData_Periodo"], ds.Tables["Entidades"], sw });
        sw.Flush();
        string[] lines = Encoding.GetEncoding(1250).GetString(file.ToArray()).TrimEnd('\r', '\n').Split('\n');

        // One invoice header (the customer), three detail lines (the sales account) and three subaccount lines.
        Assert.Equal(7, lines.Length);
        Assert.StartsWith("500007202601151430000001000", lines[0]);
        Assert.StartsWith("500007202601159700000000000", lines[1]);
        Assert.StartsWith("50000720260115C430000001000", lines[4]);
    }
}
