/*
 * Wraps one OleDb connection behind the INeutral_BBDD interface. The class holds one open
 * connection and at most one pending transaction in private fields. connectDataBase builds a
 * connection string from the connection parameters and opens it, closing any earlier connection
 * first. Each query or command method uses the caller's open transaction if there is one;
 * otherwise it starts its own, commits it on success and, through RunRollingBackOnError, rolls it
 * back when the command throws. ActualizarDataSet writes DataSet changes back through insert,
 * update and delete commands whose parameters are typed by PasoDeParametroA_DBF.
 */
using System;
using System.Collections.Generic;

using System.Data;
using System.Data.OleDb;

using Elredor.Neutral_BBDD;
using static Elredor.Neutral_BBDD.Estructuras;
using static Elredor.Neutral_BBDD.Enumerados;
using DbType = Elredor.Neutral_BBDD.Enumerados.DbType;

namespace Elredor.DBF_BBDD
{
    /// <summary>
    /// Gestion de la BBDD
    /// </summary>
    public class DBF_BBDD : INeutral_BBDD, IDisposable
    {
        #region Delegados

        /// <summary>
        /// Conexion de la base de datos.
        /// </summary>
        private OleDbConnection _dataBase;
        /// <summary>
        /// The pending transaction shared by every command method, or null when none is open. Only
        /// startTransaction sets it; commit and rollback dispose it and reset it to null.
        /// </summary>
        private OleDbTransaction _transaction;
        /// <summary>
        /// Set only after Open has succeeded, so a failed open leaves the earlier value in place.
        /// </summary>
        private ParametrosConexion _parametros;

        #endregion

        #region Propiedades
        #endregion

        #region Constructores /  Destructores

        /// <summary>
        /// Constructor
        /// </summary>
        public DBF_BBDD()
        {
        }
        /// <summary>
        /// Runs only if Dispose was never called. Exceptions are swallowed because an exception
        /// escaping a finalizer would end the process.
        /// </summary>
        ~DBF_BBDD()
        {
            try
            {
                closeDataBase();
                Dispose();
            }
            catch
            {
                // oe un fallo, se ignora
            }
        }

        /// <summary>
        /// Closes the connection, rolling back any pending transaction, and suppresses
        /// finalization.
        /// </summary>
        public void Dispose()
        {
            // closeDataBase rolls back a pending transaction before closing the connection, and
            // SuppressFinalize keeps the finalizer from repeating that work.
            closeDataBase();
            GC.SuppressFinalize(this);
        }
        private void closeDataBase()
        {
            disconnectDataBase();
        }
        #endregion

        #region Funciones Publicas

        #region Funciones de Conexion

        /// <summary>
        /// Función que realiza la conexión con la Base de datos.
        /// </summary>
        /// <returns></returns>
        public bool connectDataBase(ParametrosConexion parametrosConexion)
        {
            // Comprobamos que tenemos cubierta la conexion
            if (string.IsNullOrEmpty(parametrosConexion.baseDatos) && string.IsNullOrEmpty(parametrosConexion.dominio))
            {
                // An empty database path and an empty domain leave nothing to connect to. In that
                // case the current connection is not touched.
                return false;
            }
            // Closing first rolls back any pending transaction on the previous connection, so
            // reconnecting discards uncommitted work.
            this.closeDataBase();
            _dataBase = new OleDbConnection(RetornaCadenaConexion(parametrosConexion));
            // If Open throws, the exception reaches the caller and _dataBase still refers to the
            // new, unopened connection object.
            _dataBase.Open();
            _parametros = parametrosConexion;
            return true;
        }

        /// <summary>
        /// Only the first entry is used. An empty list returns false without touching the current
        /// connection.
        /// </summary>
        public bool connectDataBase(List<ParametrosConexion> parametrosConexion)
        {
            if (parametrosConexion.Count == 0)
            {
                return false;
            }
            return connectDataBase(parametrosConexion[0]);

        }

        /// <summary>
        /// Función que desconecta la conexión con la Base de datos.
        /// </summary>
        /// <returns></returns>
        public bool disconnectDataBase()
        {
            // With no connection this returns false, so a second call after a successful
            // disconnect also returns false.
            if (_dataBase == null)
                return false;
            try
            {
                // Pending work is rolled back, not committed, before the connection is closed.
                if (_transaction != null)
                    rollbackTransaction();
                _dataBase.Close();
                _dataBase = null;
            }
            catch
            {
                // A failure during rollback or close is reported as false, and the fields keep the
                // values they had when it failed.
                return false;
            }
            return true;
        }
        #endregion

        #region Funciones de Transaccion

        /// <summary>
        /// Función que comienza una transacción.
        /// </summary>
        /// <returns></returns>
        public bool startTransaction()
        {
            if (_dataBase == null)
                return false;
            // Starting a transaction while one is pending rolls back the older one. Transactions
            // never nest: the older uncommitted changes are lost.
            if (_transaction != null)
                rollbackTransaction();
            _transaction = _dataBase.BeginTransaction();
            return true;
        }

        /// <summary>
        /// Función que confirma una transacción.
        /// </summary>
        /// <returns></returns>
        public bool commitTransaction()
        {
            if (_transaction == null)
                return false;
            // If Commit throws, _transaction stays set, so a later rollbackTransaction or
            // disconnectDataBase can still end it.
            _transaction.Commit();
            _transaction.Dispose();
            _transaction = null;
            return true;
        }

        /// <summary>
        /// Función que realiza un rollback de una transacción.
        /// </summary>
        /// <returns></returns>
        public bool rollbackTransaction()
        {
            if (_transaction == null)
                return false;
            _transaction.Rollback();
            _transaction.Dispose();
            _transaction = null;
            return true;
        }

        /// <summary>
        /// Runs the command; when it throws, a transaction begun for it alone (own) is rolled back.
        /// </summary>
        private void RunRollingBackOnError(bool own, Action command)
        {
            try
            {
                command();
            }
            catch
            {
                if (own)
                    rollbackTransaction();
                // A bare throw rethrows the original exception with its stack trace, so callers
                // still see the failure after the rollback.
                throw;
            }
        }
        #endregion

        #region Funciones Generales

        /// <summary>
        /// Función que ejecuta una consulta y muestra los resultados en un DataTable.
        /// </summary>
        /// <param name="sqlQuery">Script SQL que contiene la consulta.</param>
        /// <param name="dataResult">Dataset que almacenará el resultado de la consulta.</param>
        public bool consulta(string sqlQuery, string tabla_puente, DataTable dataResult)
        {
            return consulta(sqlQuery, dataResult, null);
        }

        public bool consulta(string sqlQuery, DataTable dataResult)
        {
            return consulta(sqlQuery, dataResult, null);
        }

        /// <summary>
        /// Fills dataResult with the rows of sqlQuery. It returns false only when there is no
        /// connection or a transaction cannot be started; errors from Fill reach the caller as
        /// exceptions.
        /// </summary>
        public bool consulta(string sqlQuery, DataTable dataResult, List<Object> parameters)
        {
            if (_dataBase == null)
                return false;
            bool tran = false;
            if (_transaction == null)
            {
                // Empezamos una transaccion
                if (!startTransaction())
                    return false;
                // tran marks that this call owns the transaction, so only this call commits or
                // rolls it back. A call made inside a caller's transaction leaves that transaction
                // open.
                tran = true;
            }
            // A null argument is replaced by a local table the caller never receives. The query
            // still runs, but its rows are not returned.
            if (dataResult == null)
                dataResult = new DataTable();
            OleDbDataAdapter dataAdapter = new OleDbDataAdapter();
            using (OleDbCommand dataCommand = new OleDbCommand(sqlQuery, _dataBase, _transaction))
            {
                // Parameters are named "0", "1" and so on, but OleDb binds them by position. List
                // order must therefore match the order of the ? placeholders: with [5, "x"], the
                // first ? gets 5 and the second gets "x".
                if (parameters != null)
                {
                    // Meter los parametros
                    for (int i = 0; i < parameters.Count; ++i)
                        dataCommand.Parameters.AddWithValue(i.ToString(), parameters[i]);
                }
                // A CommandTimeout of 0 means no time limit, so a long query blocks until it
                // finishes.
                dataCommand.CommandTimeout = 0;
                dataAdapter.SelectCommand = dataCommand;
                // If Fill throws, a transaction started here is rolled back.
                RunRollingBackOnError(tran, () => dataAdapter.Fill(dataResult));
            }
            // This is reached only if Fill succeeded; on failure the exception has already left
            // the method after the rollback.
            if (tran)
            {
                commitTransaction();
            }
            return true;
        }


        /// <summary>
        /// Función que lanza uno o varios scripts y devuelve si se ha ejecutado correctamente.
        /// </summary>
        /// <param name="sqlScript">Script que se va a lanzar.</param>
        public object ejecutaScript(string sqlScript)
        {
            if (_dataBase == null)
                return null;
            // A null return covers two cases: no connection, or a script that yields no rows.
            object result = null;
            // Inicializamos la transaccion, si no existe
            bool tran = false;
            if (_transaction == null)
            {
                startTransaction();
                tran = true;
            }
            using (OleDbCommand cmd = new OleDbCommand(sqlScript, _dataBase, _transaction))
            {
                cmd.CommandTimeout = 0;
                // ExecuteScalar gives the first column of the first row. The lambda stores it in
                // result before the owned transaction is committed.
                RunRollingBackOnError(tran, () => result = cmd.ExecuteScalar());
                cmd.Dispose();
            }
            if (tran)
            {
                // Si iniciamos la transaccion aqui, la confirmamos
                commitTransaction();
            }
            return result;
        }

        /// <summary>
        /// Runs a statement with no result set. The affected-row count from ExecuteNonQuery is
        /// discarded, so true only means no exception was thrown.
        /// </summary>
        public bool ejecutaCommando(string sqlCommand)
        {
            if (_dataBase == null)
                return false;
            bool tran = false;
            if (_transaction == null)
            {
                startTransaction();
                tran = true;
            }
            using (OleDbCommand cmd = new OleDbCommand(sqlCommand, _dataBase, _transaction))
            {
                cmd.CommandTimeout = 0;
                RunRollingBackOnError(tran, () => cmd.ExecuteNonQuery());
                cmd.Dispose();
            }
            if (tran)
            {
                commitTransaction();
            }
            return true;
        }



        /// <summary>
        /// Same flow as the single-argument overload. Parameters are bound by position in list
        /// order, as in consulta.
        /// </summary>
        public bool ejecutaCommando(string sqlCommand, List<Object> parameters)
        {
            if (_dataBase == null)
                return false;
            bool tran = false;
            if (_transaction == null)
            {
                startTransaction();
                tran = true;
            }
            using (OleDbCommand cmdQuery = new OleDbCommand(sqlCommand, _dataBase, _transaction))
            {
                if (parameters != null)
                {
                    // Meter los parametros
                    for (int i = 0; i < parameters.Count; ++i)
                        cmdQuery.Parameters.AddWithValue(i.ToString(), parameters[i]);
                }
                cmdQuery.CommandTimeout = 0;
                RunRollingBackOnError(tran, () => cmdQuery.ExecuteNonQuery());
                cmdQuery.Dispose();
            }
            if (tran)
            {
                commitTransaction();
            }
            return true;
        }

        /// <summary>
        /// Writes the pending changes of table nombreTabla in ds through DataAdapter.Update, which
        /// picks the insert, update or delete command for each row from its RowState. A command is
        /// given text, connection and transaction only when its parameter list is non-null;
        /// otherwise it stays an empty command.
        /// </summary>
        public bool ActualizarDataSet(DataSet ds, string strInsert, string strUpdate, string strDelete, List<ParametroBBDD> paramsInsert, List<ParametroBBDD> paramsUpdate, List<ParametroBBDD> paramsDelete, string nombreTabla)
        {
            if (_dataBase == null)
                return false;
            if (ds == null)
                return false;

            // This always opens a fresh transaction, so a transaction the caller already had open
            // is rolled back first. The whole update then commits or rolls back as one unit.
            this.startTransaction();
            OleDbCommand cmmInsert = new OleDbCommand();
            OleDbCommand cmmUpdate = new OleDbCommand();
            OleDbCommand cmmDelete = new OleDbCommand();
            OleDbDataAdapter adp = new OleDbDataAdapter();

            // Añadimos los Parametros
            if (paramsInsert != null)
            {
                cmmInsert.CommandText = strInsert;
                cmmInsert.Connection = _dataBase;
                cmmInsert.Transaction = _transaction;
                // Each parameter takes its type from PasoDeParametroA_DBF and its size from
                // tamanyo. Its value comes from the DataRow column named by columnaFuente, which
                // the adapter reads for every row it sends.
                foreach (ParametroBBDD param in paramsInsert)
                    cmmInsert.Parameters.Add(new OleDbParameter(param.nombreParametro, (OleDbType)PasoDeParametroA_DBF(param.tipoDato), param.tamanyo, param.columnaFuente));
            }
            if (paramsUpdate != null)
            {
                cmmUpdate.CommandText = strUpdate;
                cmmUpdate.Connection = _dataBase;
                cmmUpdate.Transaction = _transaction;
                foreach (ParametroBBDD param in paramsUpdate)
                    cmmUpdate.Parameters.Add(new OleDbParameter(param.nombreParametro, (OleDbType)PasoDeParametroA_DBF(param.tipoDato), param.tamanyo, param.columnaFuente));
            }
            if (paramsDelete != null)
            {
                cmmDelete.CommandText = strDelete;
                cmmDelete.Connection = _dataBase;
                cmmDelete.Transaction = _transaction;
                foreach (ParametroBBDD param in paramsDelete)
                    cmmDelete.Parameters.Add(new OleDbParameter(param.nombreParametro, (OleDbType)PasoDeParametroA_DBF(param.tipoDato), param.tamanyo, param.columnaFuente));
            }
            adp.InsertCommand = cmmInsert;
            adp.UpdateCommand = cmmUpdate;
            adp.DeleteCommand = cmmDelete;

            try
            {
                // A failing row throws here. That rolls back every row already written in this
                // call, and the method returns false instead of rethrowing.
                adp.Update(ds, nombreTabla);
                this.commitTransaction();
            }
            catch
            {
                this.rollbackTransaction();
                return false;
            }
            return true;

        }
        /// <summary>
        /// Maps the neutral type to an OleDbType value. Decimal, String, Date and DateTime get a
        /// real type; any other value falls to Empty, leaving the provider to infer the
        /// type.
        /// </summary>
        public int PasoDeParametroA_DBF(DbType tipoDato)
        {
            // For example, a String parameter with size 50 becomes a VarChar parameter of size 50,
            // and both Date and DateTime share OleDbType.Date.
            switch (tipoDato)
            {
                case DbType.Decimal:
                    return (int)OleDbType.Decimal;
                case DbType.String:
                    return (int)OleDbType.VarChar;
                case DbType.Date:
                case DbType.DateTime:
                    return (int)OleDbType.Date;
                default:
                    return (int)OleDbType.Empty;
            }
        }

        /// <summary>
        /// Assigns every field of the ParametroBBDD struct, because a struct local declared without
        /// new must be fully assigned before it is returned. A field added to the struct needs a
        /// line here.
        /// </summary>
        public ParametroBBDD CrearParametro(string nombreParametro, DbType tipoDato, int tamanyo, string columnaFuente)
        {
            ParametroBBDD param;
            param.nombreParametro = nombreParametro;
            param.tipoDato = tipoDato;
            param.tamanyo = tamanyo;
            param.columnaFuente = columnaFuente;
            return param;

        }

        public int getNewId(string nombreTabla, string nombreCampo)
        {
            return -1;
        }

        public string getLastError()
        {
            return string.Empty;
        }
        #endregion

        #endregion


        #region Funciones Privadas

        #region Conexion de base de datos

        /// <summary>
        /// Función que retorna la cadena de conexión con la Base de datos.
        /// </summary>
        private string RetornaCadenaConexion(ParametrosConexion paramConexion)
        {
            // The connection string is the database path placed between a prefix and a suffix read
            // from ResourceStringReader. DBC_TEXT uses one pair of pieces, and every other server
            // type uses the other pair.
            switch (paramConexion.tipoServidorBBDD)
            {
                case TipoServidorBBDD.DBC_TEXT:
                    return
                        ResourceStringReader.n(2043310889)
                        + paramConexion.baseDatos
                        + ResourceStringReader.n(2043310854);

                default:
                    return
                        ResourceStringReader.n(2043310878)
                        + paramConexion.baseDatos
                        + ResourceStringReader.n(2043310922);
            }
        }

        #endregion

        #endregion

    }
}
