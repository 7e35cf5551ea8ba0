/*
 * Seeds a company, an instance and a period in MySQL, then checks that
 * ContabilizadorQDocs.BuildAsientoInfo fills its request from those rows and the constructor's
 * client account, and that ValidarEntrada accepts the request.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Elredor.Import_Export;
using Elredor.Neutral_BBDD;
using Xunit;

namespace ImportExport.Tests
{
    public class AccountingLinkTests
    {
        /// <summary>
        /// Internal so that other test classes in this assembly can use the same connection
        /// settings and Execute helper.
        /// </summary>
        internal static readonly Estructuras.ParametrosConexion Parameters = new Estructuras.ParametrosConexion
        {
            tipoServidorBBDD = Enumerados.TipoServidorBBDD.MYSQL,
            servidor = "127.0.0.1", puerto = "3306", usuario = "elredor", password = "elredor",
            baseDatos = "TRAZABILIDADDB", charset = "utf8mb4"
        };

        /// <summary>
        /// Each call opens its own connection and disposes it when the statement finishes.
        /// </summary>
        internal static void Execute(string sql, params object[] values)
        {
            using (Neutral_BBDD db = new Neutral_BBDD())
            {
                db.connectDataBase(Parameters);
                db.ejecutaCommando(sql, new List<object>(values));
            }
        }

        [Fact]
        public void TheRequestToThePackageCarriesThePeriodsConnectionAndPassesTheSchema()
        {
            string period = Guid.NewGuid().ToString(), instance = Guid.NewGuid().ToString(), company = Guid.NewGuid().ToString();
            Execute("INSERT INTO CMT_EMPRESA (GUIDEMPRESA, NOMBRE) VALUES (?, ?)", company, "TALLERES NORTE SL");
            Execute("INSERT INTO INSTANCESSWG (GUID_INSTANCESWG, FIELD01, GUID_SWG) VALUES (?, ?, ?)", instance, "", "DBCDEFGH-2cbc-4a47-a780-7ae01d5e0d13");
            // The period links the instance and the company. Its IDINSWG and CODIGO appear in the
            // request as CODIGO_EMPRESA and CODIGO_EMPRESA_USUARIO, and the company's NOMBRE
            // appears as NOMBRE_EMPRESA.
            Execute("INSERT INTO CMT_EJERCICIO (GUIDEJERCICIO, GUID_INSTANCESWG, GUIDEMPRESA, PATHINSWG, IDINSWG, CODIGO, ENTRADA, ANYO) VALUES (?, ?, ?, ?, ?, ?, ?, ?)",
                period, instance, company, "", "EMP7", "0007", "3", "2026");

            // The arguments are the identifier, the document, its date and the period GUID;
            // CUENTA_CLIENTE comes from the constructor's second argument.
            XElement request = new ContabilizadorQDocs(Parameters, "CLIENTE-1").BuildAsientoInfo("42", "DOC-1", "01/02/2026", period);

            Assert.True(ContabilizadorQDocs.ValidarEntrada(request));
            Assert.Equal("42", request.Element("IDENTIFICADOR").Value);
            Assert.Equal("CLIENTE-1", request.Element("DOCUMENTO").Element("CUENTA_CLIENTE").Value);
            XElement connection = request.Element("PROGRAMA").Element("CONEXION");
            Assert.Equal("EMP7", connection.Element("CODIGO_EMPRESA").Value);
            Assert.Equal("0007", connection.Element("CODIGO_EMPRESA_USUARIO").Value);
            Assert.Equal("TALLERES NORTE SL", connection.Element("NOMBRE_EMPRESA").Value);
            Assert.Equal("2026", connection.Element("ANYO").Value);
        }
    }
}
