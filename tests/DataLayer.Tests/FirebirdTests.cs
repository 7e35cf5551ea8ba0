/*
 * Integration tests that run Neutral_BBDD against a live Firebird server. Each test instance
 * creates a new database file and builds a CLIENTE table, an insert trigger fed by a generator,
 * and a commit trigger that refuses flagged transactions. It then connects the facade to that
 * file. Tests drive commands, queries, transactions, generator ids, DataSet updates and the
 * list-of-connections backend through the facade, and check row locks from a separate raw
 * FbConnection. Dispose disconnects, clears pools and drops the file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Elredor.Neutral_BBDD;
using FirebirdSql.Data.FirebirdClient;
using Xunit;

namespace DataLayer.Tests
{
    /// <summary>Firebird_BBDD through Neutral_BBDD, on a database file each test creates in /srv/firebird/data.</summary>
    public class FirebirdTests : IDisposable
    {
        readonly Neutral_BBDD db = new Neutral_BBDD();
        /// <summary>
        /// The GUID in "N" format is 32 hex digits with no hyphens, so each instance gets its own
        /// file and no test sees another test's rows.
        /// </summary>
        readonly string file = "/srv/firebird/data/h3_" + Guid.NewGuid().ToString("N") + ".fdb";
        readonly string admin;

        public FirebirdTests()
        {
            // This connection string bypasses the facade. It is used to create the schema, to open
            // the second connection in AssertRowIsFree, and to drop the database in Dispose.
            admin = "DataSource=127.0.0.1;Port=3069;User=SYSDBA;Password=masterkey;Charset=NONE;Database=" + file;
            // The file must be created before the schema connection below can open it.
            FbConnection.CreateDatabase(admin);
            using (FbConnection c = new FbConnection(admin))
            {
                c.Open();
                // The statements run in order: the generator exists before the trigger that calls
                // GEN_ID on it, and the exception exists before the commit trigger that raises it.
                foreach (string sql in new[] {
                    "create table CLIENTE (ID integer, NOMBRE varchar(50))",
                    "create generator GEN_CLIENTE_ID",
                    "create trigger CLIENTE_BI for CLIENTE before insert as begin if (NEW.ID is null) then NEW.ID = GEN_ID(GEN_CLIENTE_ID, 1); end",
                    // Refuses the commit of a transaction that marked itself REFUSE.
                    "create exception COMMIT_REFUSED 'commit refused'",
                    "create trigger REFUSE_MARKED on transaction commit as begin if (rdb$get_context('USER_TRANSACTION', 'REFUSE') = '1') then exception COMMIT_REFUSED; end" })
                {
                    using (FbCommand cmd = new FbCommand(sql, c)) cmd.ExecuteNonQuery();
                }
            }
            // Server, port, user, password, folder and charset all take the code's defaults.
            Assert.True(db.connectDataBase(new Estructuras.ParametrosConexion
            {
                tipoServidorBBDD = Enumerados.TipoServidorBBDD.FIREBIRD,
                servidor = "127.0.0.1",
                baseDatos = System.IO.Path.GetFileName(file)
            }));
        }

        public void Dispose()
        {
            db.disconnectDataBase();
            db.Dispose();
            // Pooled connections left attached to the file would keep it in use, so the pools are
            // cleared before the drop.
            FbConnection.ClearAllPools();
            FbConnection.DropDatabase(admin);
        }

        int Count(string nombre)
        {
            DataTable dt = new DataTable();
            // Values bind to the ? placeholders in list order.
            Assert.True(db.consulta("select ID, NOMBRE from CLIENTE where NOMBRE = ?", dt, new List<object> { nombre }));
            return dt.Rows.Count;
        }

        [Fact]
        public void CommandAndParameterisedQueryRoundTrip()
        {
            Assert.True(db.ejecutaCommando("insert into CLIENTE (ID, NOMBRE) values (?, ?)", new List<object> { 7, "Ana" }));
            DataTable dt = new DataTable();
            Assert.True(db.consulta("select ID from CLIENTE where NOMBRE = ?", dt, new List<object> { "Ana" }));
            // Assert.Single fails unless exactly one row matched. Convert.ToInt32 keeps the check
            // independent of the boxed type the ID column holds.
            Assert.Equal(7, Convert.ToInt32(Assert.Single(dt.Select())["ID"]));
        }

        [Fact]
        public void RolledBackWorkIsGoneAndCommittedWorkStays()
        {
            Assert.True(db.startTransaction());
            // No ID is given, so CLIENTE_BI fills it from GEN_CLIENTE_ID.
            Assert.True(db.ejecutaCommando("insert into CLIENTE (NOMBRE) values ('Eva')"));
            // The count sees the uncommitted row, so consulta runs inside the transaction opened
            // above.
            Assert.Equal(1, Count("Eva"));
            Assert.True(db.rollbackTransaction());
            Assert.Equal(0, Count("Eva"));

            Assert.True(db.startTransaction());
            Assert.True(db.ejecutaCommando("insert into CLIENTE (NOMBRE) values ('Eva')"));
            Assert.True(db.commitTransaction());
            Assert.Equal(1, Count("Eva"));
        }

        [Fact]
        public void DisposeWithoutDisconnectRollsBackAndReleases()
        {
            Assert.True(db.ejecutaCommando("insert into CLIENTE (NOMBRE) values ('Ana')"));
            Assert.True(db.startTransaction());
            // The unfiltered update leaves the row changed but uncommitted when the facade is
            // disposed.
            Assert.True(db.ejecutaCommando("update CLIENTE set NOMBRE = 'Eva'"));
            db.Dispose();
            // The helper's update matches 'Ana' only if the change to 'Eva' was undone.
            AssertRowIsFree();
        }

        [Fact]
        public void BridgeDisposedWithoutDisconnectRollsBackAndReleases()
        {
            Assert.True(db.ejecutaCommando("insert into CLIENTE (NOMBRE) values ('Ana')"));
            Neutral_BBDD dbf = new Neutral_BBDD();
            var fb = new Estructuras.ParametrosConexion { servidor = "127.0.0.1", baseDatos = System.IO.Path.GetFileName(file) };
            // Same two-entry list as the bridge test further down, with the dBase folder first and
            // the Firebird database second.
            Assert.True(dbf.connectDataBase(new List<Estructuras.ParametrosConexion> { new Estructuras.ParametrosConexion { baseDatos = "/tmp/dbf" }, fb }));
            Assert.True(dbf.startTransaction());
            Assert.True(dbf.ejecutaCommando("update CLIENTE set NOMBRE = 'Eva'"));
            dbf.Dispose();
            AssertRowIsFree();
        }

        /// <summary>Another connection can change the row at once: nothing holds it any more.</summary>
        private void AssertRowIsFree()
        {
            using (FbConnection c = new FbConnection(admin))
            {
                c.Open();
                // With NoWait, a lock still held on the row raises a conflict at once instead of
                // blocking the test.
                using (FbTransaction t = c.BeginTransaction(new FbTransactionOptions { TransactionBehavior = FbTransactionBehavior.NoWait }))
                using (FbCommand cmd = new FbCommand("update CLIENTE set NOMBRE = 'Luz' where NOMBRE = 'Ana'", c, t))
                    Assert.Equal(1, cmd.ExecuteNonQuery());
            }
        }

        [Fact]
        public void QueryWhoseCommitIsRefusedIsReportedAsFailed()
        {
            // The select itself succeeds, but it sets REFUSE to 1 in the transaction context, so
            // REFUSE_MARKED raises COMMIT_REFUSED when that transaction commits.
            const string mark = "select rdb$set_context('USER_TRANSACTION', 'REFUSE', '1') from rdb$database";
            // Both calls must report the refused commit as a failure: consulta returns false and
            // ejecutaScript returns null.
            Assert.False(db.consulta(mark, new DataTable()));
            Assert.Null(db.ejecutaScript(mark));
        }

        [Fact]
        public void NewIdComesFromTheGeneratorOfTheTrigger()
        {
            // On a fresh database GEN_CLIENTE_ID starts at 0 and is advanced by one per call,
            // giving 1 and then 2.
            Assert.Equal(1, db.getNewId("cliente", "id"));
            Assert.Equal(2, db.getNewId("cliente", "id"));
        }

        [Fact]
        public void DataSetChangesAreSaved()
        {
            DataSet ds = new DataSet();
            DataTable t = ds.Tables.Add("CLIENTE");
            t.Columns.Add("NOMBRE", typeof(string));
            t.Rows.Add("Luis");
            // Size 50 matches varchar(50), and the source column "NOMBRE" binds the DataTable
            // column to @NOMBRE.
            var insert = new List<Estructuras.ParametroBBDD> { db.CrearParametro("@NOMBRE", Enumerados.DbType.String, 50, "NOMBRE") };
            // Only the insert command is supplied. The other command and parameter arguments are
            // null, and ID comes from the trigger.
            Assert.True(db.ActualizarDataSet(ds, "insert into CLIENTE (NOMBRE) values (@NOMBRE)", null, null, insert, null, null, "CLIENTE"));
            Assert.Equal(1, Count("Luis"));
        }

        [Fact]
        public void ListOfConnectionsWorksOnTheFirebirdBridgeDatabase()
        {
            // A list picks the dBase program backend: entry 0 is the dBase data, entry 1 the Firebird bridge.
            using (Neutral_BBDD dbf = new Neutral_BBDD())
            {
                var fb = new Estructuras.ParametrosConexion { servidor = "127.0.0.1", baseDatos = System.IO.Path.GetFileName(file) };
                Assert.True(dbf.connectDataBase(new List<Estructuras.ParametrosConexion> { new Estructuras.ParametrosConexion { baseDatos = "/tmp/dbf" }, fb }));
                Assert.True(dbf.ejecutaCommando("insert into CLIENTE (NOMBRE) values (?)", new List<object> { "Pio" }));
                DataTable dt = new DataTable();
                Assert.True(dbf.consulta("select NOMBRE from CLIENTE", dt));
                Assert.Single(dt.Rows);
                // The bridge keeps the requested Date type on the parameter it builds.
                Assert.Equal(Enumerados.DbType.Date, dbf.CrearParametro("p", Enumerados.DbType.Date, 0, "c").tipoDato);
                Assert.True(dbf.disconnectDataBase());
            }
        }

        [Fact]
        public void FailuresAreReported()
        {
            // Firebird_BBDD logs its errors instead of keeping them for getLastError.
            Assert.False(db.ejecutaCommando("insert into NO_SUCH_TABLE values (1)"));
            // Even after a failed command, getLastError returns an empty string.
            Assert.Equal(string.Empty, db.getLastError());
            // Unlike ejecutaCommando, consulta reports this failure by throwing rather than
            // returning false.
            Assert.ThrowsAny<Exception>(() => db.consulta("select * from NO_SUCH_TABLE", new DataTable()));
            // The connection still answers queries after both failures, and no failed insert left
            // a row.
            Assert.Equal(0, Count("Ana"));
        }
    }
}
