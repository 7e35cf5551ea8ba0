/*
 * Runs against the shared TRAZABILIDADDB database on MariaDB, so every row a test writes carries
 * its own key, made from a new guid. Dispose deletes that key's rows in t_erp_folders_linked
 * before disconnecting. The constructor connects with Parametros, and a failed connection shows
 * getLastError as the assertion message. Parametros takes the password as an argument so one test
 * can try a wrong one. The tests cover parameterised commands and queries, transactions, getNewId
 * and failure reporting.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Elredor.Neutral_BBDD;
using Xunit;

namespace DataLayer.Tests
{
    /// <summary>The application's database (TRAZABILIDADDB) on MariaDB, through Neutral_BBDD as the program opens it.</summary>
    public class MySqlTests : IDisposable
    {
        readonly Neutral_BBDD db = new Neutral_BBDD();
        /// <summary>
        /// The key goes into erp_folder_id and GUIDSOFTWARE so that cleanup deletes only this
        /// test's rows.
        /// </summary>
        readonly string key = "h3-" + Guid.NewGuid();

        static Estructuras.ParametrosConexion Parametros(string password = "elredor")
        {
            return new Estructuras.ParametrosConexion
            {
                tipoServidorBBDD = Enumerados.TipoServidorBBDD.MYSQL,
                servidor = "127.0.0.1", puerto = "3306", usuario = "elredor", password = password,
                baseDatos = "TRAZABILIDADDB", charset = "utf8mb4"
            };
        }

        public MySqlTests()
        {
            Assert.True(db.connectDataBase(Parametros()), db.getLastError());
        }

        public void Dispose()
        {
            // This runs even when a test inserted nothing; the EMPRESADATAIMPORT row is removed by
            // its own test's finally block.
            db.ejecutaCommando("delete from t_erp_folders_linked where erp_folder_id = ?", new List<object> { key });
            db.disconnectDataBase();
            db.Dispose();
        }

        int Count()
        {
            DataTable dt = new DataTable();
            // The query uses a named @id marker while the commands use ?, and both get their
            // values as a plain list.
            Assert.True(db.consulta("SELECT * FROM t_erp_folders_linked WHERE erp_folder_id = @id", dt, new List<object> { key }), db.getLastError());
            return dt.Rows.Count;
        }

        [Fact]
        public void CommandAndParameterisedQueryRoundTrip()
        {
            Assert.True(db.ejecutaCommando("insert into t_erp_folders_linked (erp_folder_id, nddb_folder_id) values (?, ?)", new List<object> { key, "C:\\docs" }));
            // The code names the table in upper case too.
            DataTable dt = new DataTable();
            // The two named markers take the list's values in order: the key, then the folder.
            Assert.True(db.consulta("SELECT nddb_folder_id FROM T_ERP_FOLDERS_LINKED WHERE erp_folder_id = @id and nddb_folder_id = @folder", dt, new List<object> { key, "C:\\docs" }));
            Assert.Equal("C:\\docs", Assert.Single(dt.Select())["nddb_folder_id"]);
        }

        [Fact]
        public void RolledBackWorkIsGoneAndCommittedWorkStays()
        {
            Assert.True(db.startTransaction());
            Assert.True(db.ejecutaCommando("insert into t_erp_folders_linked (erp_folder_id) values (?)", new List<object> { key }));
            // The uncommitted insert is already visible on the same connection.
            Assert.Equal(1, Count());
            Assert.True(db.rollbackTransaction());
            Assert.Equal(0, Count());

            Assert.True(db.startTransaction());
            Assert.True(db.ejecutaCommando("insert into t_erp_folders_linked (erp_folder_id) values (?)", new List<object> { key }));
            Assert.True(db.commitTransaction());
            Assert.Equal(1, Count());
        }

        [Fact]
        public void NewIdIsOneAboveTheLargest()
        {
            // A value above zero is all that can be checked, since the table is shared and its
            // largest id is unknown.
            int id = db.getNewId("EMPRESADATAIMPORT", "IDEMPRESADATA");
            Assert.True(id > 0);
            try
            {
                Assert.True(db.ejecutaCommando("insert into EMPRESADATAIMPORT (IDEMPRESADATA, GUIDSOFTWARE) values (?, ?)", new List<object> { id, key }));
                // After inserting id, the next id is id + 1; this holds only while no other
                // session inserts at the same time.
                Assert.Equal(id + 1, db.getNewId("EMPRESADATAIMPORT", "IDEMPRESADATA"));
            }
            finally
            {
                // Deleting by GUIDSOFTWARE removes the row even when an assertion failed.
                db.ejecutaCommando("delete from EMPRESADATAIMPORT where GUIDSOFTWARE = ?", new List<object> { key });
            }
        }

        [Fact]
        public void FailuresAreReportedThroughGetLastError()
        {
            // Here the failure is kept: consulta returns false, and the message names the missing
            // table.
            Assert.False(db.consulta("select * from no_such_table", new DataTable()));
            Assert.Contains("no_such_table", db.getLastError());
            // A failing script returns null rather than throwing.
            Assert.Null(db.ejecutaScript("select nothing from no_such_table"));
            // The connection still works after the failures.
            Assert.Equal(0, Count());

            using (Neutral_BBDD other = new Neutral_BBDD())
            {
                Assert.False(other.connectDataBase(Parametros("wrong")));
                // The message for a rejected login includes the user name.
                Assert.Contains("elredor", other.getLastError());
            }
        }
    }
}
