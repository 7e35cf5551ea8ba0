/*
 * Wraps one OLE DB connection to a Jet database and at most one open transaction, both kept in
 * fields that every method reads. A caller connects first; queries and commands then run inside
 * the caller's transaction if one is open, or inside one they open, commit on success and roll
 * back on error. Failures are written to a log file and rethrown. ActualizarDataSet pushes a
 * DataSet's pending changes through a data adapter inside its own transaction. The connection
 * string comes from the database path and texts kept in StringTable.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Threading;
using Elredor.Neutral_BBDD;

namespace Elredor.JET_BBDD
{
    /// <summary>
    /// Access to Jet (Access) databases through OLE DB.
    /// </summary>
    public class JET_BBDD : INeutral_BBDD, IDisposable
    {
        /// <summary>
        /// Open connection.
        /// </summary>
        private OleDbConnection connection;

        /// <summary>
        /// Current transaction.
        /// </summary>
        private OleDbTransaction transaction;

        /// <summary>
        /// Parameters of the current connection.
        /// </summary>
        private Estructuras.ParametrosConexion connectionParameters;

        /// <summary>
        /// Serialises writes to the log.
        /// </summary>
        private Mutex logMutex = new Mutex();

        public JET_BBDD()
        {
        }

        /// <summary>
        /// Closes the connection, rolling back any open transaction, and then runs Dispose. Any
        /// exception is swallowed so that none leaves the finalizer.
        /// </summary>
        ~JET_BBDD()
        {
            try
            {
                CloseConnection();
                Dispose();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Closes the connection, rolling back any pending transaction, and suppresses
        /// finalization.
        /// </summary>
        public void Dispose()
        {
            // After this call the finalizer no longer runs, so the connection is closed only once.
            CloseConnection();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Ignores the result of disconnectDataBase, so calling this when never connected does
        /// nothing.
        /// </summary>
        private void CloseConnection()
        {
            disconnectDataBase();
        }

        /// <summary>
        /// Rejects the parameters only when both baseDatos and dominio are empty, yet the
        /// connection string uses only baseDatos. A failing Open throws instead of returning false.
        /// </summary>
        public bool connectDataBase(Estructuras.ParametrosConexion parametrosConexion)
        {
            if (string.IsNullOrEmpty(parametrosConexion.baseDatos) && string.IsNullOrEmpty(parametrosConexion.dominio))
            {
                return false;
            }
            // Any earlier connection is closed first, which rolls back its uncommitted
            // transaction.
            CloseConnection();
            connectionParameters = parametrosConexion;
            connection = new OleDbConnection(BuildConnectionString(connectionParameters));
            connection.Open();
            return connection != null && connection.State == ConnectionState.Open;
        }

        /// <summary>
        /// Uses only the first entry and ignores the rest; an empty list returns false.
        /// </summary>
        public bool connectDataBase(List<Estructuras.ParametrosConexion> parametrosConexion)
        {
            if (parametrosConexion.Count == 0)
            {
                return false;
            }
            return connectDataBase(parametrosConexion[0]);
        }

        public bool disconnectDataBase()
        {
            if (connection == null)
            {
                return false;
            }
            // Uncommitted work is rolled back, never committed, when the connection closes.
            if (transaction != null)
            {
                rollbackTransaction();
            }
            if (connection.State != ConnectionState.Closed)
            {
                connection.Close();
            }
            connection.Dispose();
            // Clearing the field makes later calls see the instance as not connected and return
            // false or null.
            connection = null;
            return true;
        }

        /// <summary>
        /// Transactions do not nest. If one is already open it is rolled back, so calling this
        /// twice discards the first transaction's work.
        /// </summary>
        public bool startTransaction()
        {
            if (connection == null)
            {
                return false;
            }
            if (transaction != null)
            {
                rollbackTransaction();
            }
            transaction = connection.BeginTransaction();
            return true;
        }

        public bool commitTransaction()
        {
            if (transaction == null)
            {
                return false;
            }
            transaction.Commit();
            transaction.Dispose();
            // Clearing the field lets the next query or command see that no transaction is open
            // and start its own.
            transaction = null;
            return true;
        }

        public bool rollbackTransaction()
        {
            if (transaction == null)
            {
                return false;
            }
            transaction.Rollback();
            transaction.Dispose();
            transaction = null;
            return true;
        }

        /// <summary>
        /// tabla_puente is ignored; the call behaves like the two-argument overload.
        /// </summary>
        public bool consulta(string sqlQuery, string tabla_puente, DataTable dataResult)
        {
            return consulta(sqlQuery, dataResult, null);
        }

        public bool consulta(string sqlQuery, DataTable dataResult)
        {
            return consulta(sqlQuery, dataResult, null);
        }

        public bool consulta(string sqlQuery, DataTable dataResult, List<object> parameters)
        {
            if (connection == null)
            {
                return false;
            }
            // True only when this call opened the transaction. Only then does it commit or roll
            // back here; a caller's transaction is left for the caller to end.
            bool ownTransaction = false;
            if (transaction == null)
            {
                if (!startTransaction())
                {
                    return false;
                }
                ownTransaction = true;
            }
            if (dataResult == null)
            {
                dataResult = new DataTable();
            }
            OleDbDataAdapter adapter = new OleDbDataAdapter();
            using (OleDbCommand command = new OleDbCommand(sqlQuery, connection, transaction))
            {
                try
                {
                    if (parameters != null)
                    {
                        for (int i = 0; i < parameters.Count; i++)
                        {
                            // Parameters are named "0", "1" and so on in list order. OLE DB binds
                            // text commands to their ? markers by position, so for "WHERE A = ?
                            // AND B = ?" with {5, "x"}, A gets 5 and B gets "x".
                            command.Parameters.AddWithValue(i.ToString(), parameters[i]);
                        }
                    }
                    command.Transaction = transaction;
                    // A timeout of 0 makes the command wait without a time limit.
                    command.CommandTimeout = 0;
                    adapter.SelectCommand = command;
                    adapter.Fill(dataResult);
                }
                catch (Exception ex)
                {
                    // On failure the transaction opened here is rolled back.
                    WriteLog(ex);
                    // On failure only a transaction opened by this call is rolled back. The
                    // exception is then rethrown, so the caller still sees the error after it is
                    // logged.
                    if (ownTransaction)
                    {
                        rollbackTransaction();
                    }
                    throw ex;
                }
            }
            if (ownTransaction)
            {
                commitTransaction();
            }
            return true;
        }

        /// <summary>
        /// Returns the first column of the first row from ExecuteScalar, or null when there is no
        /// connection. The result is read before the commit, so it is available even when this call
        /// owns the transaction.
        /// </summary>
        public object ejecutaScript(string sqlScript)
        {
            if (connection == null)
            {
                return null;
            }
            object result = null;
            bool ownTransaction = false;
            if (transaction == null)
            {
                // The result of startTransaction is not checked. Only the connection check above
                // guards this path.
                startTransaction();
                ownTransaction = true;
            }
            try
            {
                using (OleDbCommand command = new OleDbCommand(sqlScript, connection, transaction))
                {
                    command.CommandTimeout = 0;
                    command.Transaction = transaction;
                    result = command.ExecuteScalar();
                    command.Dispose();
                }
            }
            catch (Exception ex)
            {
                WriteLog(ex);
                if (ownTransaction)
                {
                    rollbackTransaction();
                }
                throw ex;
            }
            if (ownTransaction)
            {
                commitTransaction();
            }
            return result;
        }

        /// <summary>
        /// Runs a statement that returns no rows. The affected row count is dropped, and success
        /// returns true.
        /// </summary>
        public bool ejecutaCommando(string sqlCommand)
        {
            if (connection == null)
            {
                return false;
            }
            bool ownTransaction = false;
            if (transaction == null)
            {
                startTransaction();
                ownTransaction = true;
            }
            try
            {
                using (OleDbCommand command = new OleDbCommand(sqlCommand, connection, transaction))
                {
                    command.Transaction = transaction;
                    command.CommandTimeout = 0;
                    command.ExecuteNonQuery();
                    command.Dispose();
                }
            }
            catch (Exception ex)
            {
                WriteLog(ex);
                if (ownTransaction)
                {
                    rollbackTransaction();
                }
                throw ex;
            }
            if (ownTransaction)
            {
                commitTransaction();
            }
            return true;
        }

        /// <summary>
        /// Same as the overload above, but binds positional parameters in list order, as consulta
        /// does.
        /// </summary>
        public bool ejecutaCommando(string sqlCommand, List<object> parameters)
        {
            if (connection == null)
            {
                return false;
            }
            bool ownTransaction = false;
            if (transaction == null)
            {
                startTransaction();
                ownTransaction = true;
            }
            try
            {
                using (OleDbCommand command = new OleDbCommand(sqlCommand, connection, transaction))
                {
                    if (parameters != null)
                    {
                        for (int i = 0; i < parameters.Count; i++)
                        {
                            command.Parameters.AddWithValue(i.ToString(), parameters[i]);
                        }
                    }
                    command.Transaction = transaction;
                    command.CommandTimeout = 0;
                    command.ExecuteNonQuery();
                    command.Dispose();
                }
            }
            catch (Exception ex)
            {
                WriteLog(ex);
                if (ownTransaction)
                {
                    rollbackTransaction();
                }
                throw ex;
            }
            if (ownTransaction)
            {
                commitTransaction();
            }
            return true;
        }

        /// <summary>
        /// Returns -1 without touching the database.
        /// </summary>
        public int getNewId(string nombreTabla, string nombreCampo)
        {
            return -1;
        }

        /// <summary>
        /// Returns an empty string; errors reach the caller as exceptions and the log.
        /// </summary>
        public string getLastError()
        {
            return string.Empty;
        }

        /// <summary>
        /// Starts its own transaction, so any transaction the caller had open is rolled back first.
        /// Unlike the methods above, a failure here is neither logged nor rethrown: it rolls back
        /// and returns false. No connection or a null DataSet also returns false.
        /// </summary>
        public bool ActualizarDataSet(DataSet ds, string strInsert, string strUpdate, string strDelete, List<Estructuras.ParametroBBDD> paramsInsert, List<Estructuras.ParametroBBDD> paramsUpdate, List<Estructuras.ParametroBBDD> paramsDelete, string nombreTabla)
        {
            if (connection == null)
            {
                return false;
            }
            if (ds == null)
            {
                return false;
            }
            startTransaction();
            OleDbCommand insertCommand = new OleDbCommand();
            OleDbCommand updateCommand = new OleDbCommand();
            OleDbCommand deleteCommand = new OleDbCommand();
            OleDbDataAdapter adapter = new OleDbDataAdapter();
            // A command gets its text, connection and transaction only when its parameter list is
            // not null. Otherwise the adapter receives a bare command for that kind of change.
            if (paramsInsert != null)
            {
                insertCommand.CommandText = strInsert;
                insertCommand.Connection = connection;
                insertCommand.Transaction = transaction;
                foreach (Estructuras.ParametroBBDD parametro in paramsInsert)
                {
                    // Each parameter is bound to a source column, so the adapter reads the value
                    // from that column of each changed row. For example, a String parameter of
                    // size 50 on column "Nombre" becomes a VarChar of size 50 filled from that
                    // column.
                    insertCommand.Parameters.Add(new OleDbParameter(parametro.nombreParametro, (OleDbType)PasoDeParametroA_JET(parametro.tipoDato), parametro.tamanyo, parametro.columnaFuente));
                }
            }
            if (paramsUpdate != null)
            {
                updateCommand.CommandText = strUpdate;
                updateCommand.Connection = connection;
                updateCommand.Transaction = transaction;
                foreach (Estructuras.ParametroBBDD parametro in paramsUpdate)
                {
                    updateCommand.Parameters.Add(new OleDbParameter(parametro.nombreParametro, (OleDbType)PasoDeParametroA_JET(parametro.tipoDato), parametro.tamanyo, parametro.columnaFuente));
                }
            }
            if (paramsDelete != null)
            {
                deleteCommand.CommandText = strDelete;
                deleteCommand.Connection = connection;
                deleteCommand.Transaction = transaction;
                foreach (Estructuras.ParametroBBDD parametro in paramsDelete)
                {
                    deleteCommand.Parameters.Add(new OleDbParameter(parametro.nombreParametro, (OleDbType)PasoDeParametroA_JET(parametro.tipoDato), parametro.tamanyo, parametro.columnaFuente));
                }
            }
            adapter.InsertCommand = insertCommand;
            adapter.UpdateCommand = updateCommand;
            adapter.DeleteCommand = deleteCommand;
            try
            {
                // Runs the insert, update or delete command for each added, modified or deleted
                // row of the named table.
                adapter.Update(ds, nombreTabla);
                commitTransaction();
            }
            catch
            {
                rollbackTransaction();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Maps the neutral types to OLE DB types: Decimal to Decimal, String to VarChar, and both
        /// Date and DateTime to Date. Any other value gives OleDbType.Empty. The result is an int
        /// that callers cast back to OleDbType.
        /// </summary>
        public int PasoDeParametroA_JET(Enumerados.DbType tipoDato)
        {
            switch (tipoDato)
            {
                case Enumerados.DbType.Decimal:
                    return (int)OleDbType.Decimal;
                case Enumerados.DbType.String:
                    return (int)OleDbType.VarChar;
                case Enumerados.DbType.Date:
                case Enumerados.DbType.DateTime:
                    return (int)OleDbType.Date;
                default:
                    return (int)OleDbType.Empty;
            }
        }

        /// <summary>
        /// Fills every field of the struct, so it is fully assigned before it is returned.
        /// </summary>
        public Estructuras.ParametroBBDD CrearParametro(string nombreParametro, Enumerados.DbType tipoDato, int tamanyo, string columnaFuente)
        {
            Estructuras.ParametroBBDD parametro;
            parametro.nombreParametro = nombreParametro;
            parametro.tipoDato = tipoDato;
            parametro.tamanyo = tamanyo;
            parametro.columnaFuente = columnaFuente;
            return parametro;
        }

        private string BuildConnectionString(Estructuras.ParametrosConexion parametros)
        {
            // The database path is placed between two stored texts; no other field of the
            // parameters is used.
            return StringTable.o(1375922509) + parametros.baseDatos + StringTable.o(1375922545);
        }

        public string GetTempDir()
        {
            // A stored format pattern is filled with the application's base directory.
            string directory = string.Format(StringTable.o(1375922441), AppDomain.CurrentDomain.BaseDirectory);
            if (!Directory.Exists(directory))
            {
                // The directory is created on first use so the log files always have a place to
                // go.
                Directory.CreateDirectory(directory);
            }
            return directory;
        }

        /// <summary>
        /// Writes one entry per exception and then logs each inner exception in turn, so an
        /// exception with two nested inner ones produces three entries.
        /// </summary>
        public void WriteLog(Exception ex)
        {
            // The mutex is created per instance, so it serialises log writes only among threads
            // using this object.
            logMutex.WaitOne();
            try
            {
                try
                {
                    string directory = GetTempDir();
                    // The file name comes from the directory and the current time in a stored
                    // format, so entries with the same formatted time go to the same file.
                    string fileName = string.Format(StringTable.o(1375922439), directory, DateTime.Now.ToString(StringTable.o(1375922468)));
                    string text = string.Format(StringTable.o(1375922484), ex.Message, ex.Source, ex.StackTrace);
                    // File errors are swallowed so that logging never replaces the exception being
                    // reported.
                    File.AppendAllText(fileName, text);
                }
                catch
                {
                }
            }
            finally
            {
                // Released in finally, so a failure while logging cannot leave the mutex held.
                logMutex.ReleaseMutex();
            }
            if (ex.InnerException != null)
            {
                // Recursion begins after the mutex is released, so each level takes and releases
                // it on its own.
                WriteLog(ex.InnerException);
            }
        }
    }
}
