using System;
using System.Collections.Generic;
using System.Linq;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;

using FirebirdSql.Data.Common;
using FirebirdSql.Data.FirebirdClient;

using Elredor.Neutral_BBDD;
using static Elredor.Neutral_BBDD.Enumerados;
using static Elredor.Neutral_BBDD.Estructuras;

namespace Elredor.Firebird_BBDD
{
    /// <summary>Clase para el manejo del acceso a la base de datos</summary>
    public class Firebird_BBDD : INeutral_BBDD, IDisposable
    {
        #region CONSTRUCTORES, DESTRUCTORES Y LIBERADORES...
        /// <summary>Constructor del objeto</summary>
        public Firebird_BBDD()
            : base()
        {
            // Each instance gets its own log file name in the ta_log directory, from a new Guid.
            _logFile = GetTempDir() + "\\" + Guid.NewGuid().ToString() + ".log";
        }
        //--
        /// <summary>Destructor del objeto</summary>
        ~Firebird_BBDD()
        {
            try
            {
                // The finalizer closes the connection, rolling back any open transaction, and
                // ignores every error.
                releaseHere();
                this.Dispose();
            }
            catch { }
        }
        //--
        /// <summary>Libera los recursos utilizados</summary>
        public void Dispose()
        {
            // Closes the connection, rolling back any open transaction, and suppresses finalization.
            releaseHere();
            GC.SuppressFinalize(this);
        }
        //--
        /// <summary>Liberador de objeto propiamente dicho</summary>
        private void releaseHere()
        {
            this.disconnectDataBase();
        }
        #endregion
        #region FUNCIONES PUBLICAS DE ACCESO ...
        /// <summary>Permite abrir una conexión con la base de datos</summary>
        /// <param name="parametrosConexion">Lista de parámetros de conexión a la base de datos</param>
        /// <returns>Si la conexión es correcta</returns>
        public bool connectDataBase(ParametrosConexion parametrosConexion)
        {
            // The parameters are stored first so that startTransaction can reconnect with them
            // later.
            _parametrosConexion = parametrosConexion;
            // Closes any previous connection before opening a new one, rolling back a transaction
            // left on it.
            releaseHere();
            this._dbConnection = new FbConnection(getFlatConnectionString(parametrosConexion));
            //--
            this._dbConnection.Open();
            //--
            if (Convert.ToString(ConfigurationManager.AppSettings["WriteLog"]) == "YES")
            {
                // Overwrites this instance's log file. Because startTransaction reconnects, the
                // file is rewritten at every transaction and deleted again on disconnect.
                File.WriteAllText(this._logFile, "Tranzacciones en BBDD");
            }
            //--
            return true;
        }
        //--
        /// <summary>Permite abrir una conexión con la base de datos</summary>
        /// <param name="parametrosConexion">Lista de parámetros de conexión a la base de datos</param>
        /// <returns>Si la conexión es correcta</returns>
        public bool connectDataBase(List<ParametrosConexion> parametrosConexion)
        {
            // An empty list returns false and leaves any current connection untouched. Only the
            // first entry is used.
            if (parametrosConexion.Count == 0) { return false; }
            return connectDataBase(parametrosConexion[0]);
        }
        //--
        /// <summary>Desconecta el objeto conexión de la base de datos</summary>
        public bool disconnectDataBase()
        {
            // Returns false when not connected. In that case the log file is not deleted either.
            if (this._dbConnection == null) { return false; }
            //--
            if (this._dbTransaction != null) { rollbackTransaction(); }
            //--
            this._dbConnection.Close();
            this._dbConnection.Dispose();
            this._dbConnection = null;
            //--
            if (Convert.ToString(ConfigurationManager.AppSettings["WriteLog"]) == "YES")
            {
                File.Delete(this._logFile);
            }
            //--
            return true;
        }
        //--
        /// <summary>Permite crear una transacción</summary>
        /// <returns>Si la creación de la transacción fue exitosa</returns>
        public bool startTransaction()
        {
            if (this._dbConnection == null) { return false; }
            //--
            bool ret = _transactionMutex.WaitOne(300000);
            
            Exception anotherEx = null; // Excepciones anidadas
            try
            {
                // WaitOne above waits at most 300000 ms (5 minutes). On timeout no transaction is
                // begun and false is returned without an exception.
                if (ret)
                {
                    // Every transaction starts on a newly opened connection built from the
                    // parameters kept by connectDataBase. disconnectDataBase first rolls back any
                    // transaction still open on the old connection.
                    disconnectDataBase();
                    connectDataBase(this._parametrosConexion);
                    this._dbTransaction = this._dbConnection.BeginTransaction(System.Data.IsolationLevel.RepeatableRead);
                }
            }
            catch (Exception anEx)
            {
                anotherEx = anEx;
                ret = false;
                _dbTransaction = null;
                // The mutex taken above is released here, so a failed begin does not block later
                // callers. The error is logged and then rethrown below.
                _transactionMutex.ReleaseMutex();
                WriteLog(anEx);
            }

            if (anotherEx != null)
                throw anotherEx;
            return ret;
        }
        //--
        /// <summary>Permite confirmar los cambios realizados en la BBDD en una transacción</summary>
        /// <returns>Si la confirmación de la transacción fue exitosa</returns>
        public bool commitTransaction()
        {
            bool ret = true;
            if (this._dbTransaction != null)
            {
                try
                {
                    this._dbTransaction.Commit();
                    this._dbTransaction.Dispose();
                    _dbTransaction = null;
                }
                catch (Exception ex)
                {
                    ret = false;
                    WriteLog(ex);
                }
                try
                {
                    // The mutex is released only after a successful commit. After a failed commit
                    // the transaction stays set and the mutex stays held until rollbackTransaction
                    // releases them, which the callers in this class do.
                    if (ret) { _transactionMutex.ReleaseMutex(); }
                }
                catch (Exception ex)
                {
                    WriteLog(ex);
                }
            }
            return ret;
        }
        //--
        /// <summary>Permite desconfirmar los cambios realizados en la BBDD en una transacción</summary>
        /// <returns>Si la desconfirmación de la transacción fue exitosa</returns>
        public bool rollbackTransaction()
        {
            if (this._dbTransaction == null) { return false; }
            bool ret = true;
            try
            {
                this._dbTransaction.Rollback();
                this._dbTransaction.Dispose();
            }
            catch (Exception ex)
            {
                ret = false;
                WriteLog(ex);
            }
            //--
            try
            {
                // The transaction is cleared and the mutex released even when Rollback itself
                // failed.
                _dbTransaction = null;
                _transactionMutex.ReleaseMutex();
            }
            catch (Exception ex)
            {
                ret = false;
                WriteLog(ex);
            }
            return ret;
        }
        //--
        /// <summary> Realiza una consulta a la BBDD a través de la conexión establecida </summary>
        /// <param name="sqlQuery"> Consulta que se desea realizar </param>
        /// <param name="tabla_puente"> obsoleto </param>
        /// <param name="dataResult"> DataTable en la que guardar el resultado de la query </param>
        public bool consulta(string sqlQuery, string tabla_puente, DataTable dataResult)
        {
            // tabla_puente is ignored.
            return consulta(sqlQuery, dataResult, null);
        }
        //--
        /// <summary> Realiza una consulta a la BBDD a través de la conexión establecida </summary>
        /// <param name="sqlQuery"> Consulta que se desea realizar </param>
        /// <param name="dataResult"> DataTable en la que guardar el resultado de la query </param>
        public bool consulta(string sqlQuery, DataTable dataResult)
        {
            return consulta(sqlQuery, dataResult, null);
        }
        //--
        public bool consulta(string sqlQuery, DataTable dataResult, List<object> parameters)
        {
            bool ret = true;
            Exception anotherEx = null; // Excepciones anidadas
            if (ret)
            {
                try
                {
                    // With no connection or no DataTable nothing runs and true is returned.
                    if (this._dbConnection != null && dataResult != null)
                    {
                        bool mustcommit = false;
                        // With no active transaction the query runs in its own, committed or
                        // rolled back below. Inside a caller's transaction, the caller decides.
                        if (_dbTransaction == null) { ret = startTransaction(); if (ret) { mustcommit = true; } }
                        //////////////
                        //////////////

                        FbDataAdapter dataAdapter = new FbDataAdapter();
                        try
                        {
                            if (ret)
                            {
                                using (FbCommand sqlCommand = new FbCommand(sqlQuery, _dbConnection, _dbTransaction))
                                {
                                    if (parameters != null)
                                    {
                                        for (int i = 0; i < parameters.Count; i++)
                                        {
                                            // Parameters are named by their position in the list:
                                            // 0, 1, 2 ...
                                            sqlCommand.Parameters.Add(new FbParameter(i.ToString(), parameters[i]));
                                        }
                                    }
                                    // Log
                                    if (Convert.ToString(ConfigurationManager.AppSettings["WriteLog"]) == "YES")
                                    {
                                        WriteLog(sqlQuery); 
                                    }
                                    //--
                                    sqlCommand.CommandTimeout = 0;
                                    dataAdapter.SelectCommand = sqlCommand;
                                    // Fill
                                    dataAdapter.Fill(dataResult);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            anotherEx = ex;
                            ret = false;
                            WriteLog(ex);
                        }

                        //////////////
                        //////////////
                        if (mustcommit)
                        {
                            if (ret) { ret = commitTransaction(); }
                            // A failed commit leaves the transaction and the mutex held, and this
                            // rollback releases both.
                            if (!ret) { rollbackTransaction(); }
                        }
                        //--
                        dataAdapter.Dispose();
                        dataAdapter = null;
                        // A failed start or commit is returned as false. Errors from the fill
                        // also reach the caller as the exception rethrown below.
                    }
                }
                catch (Exception anEx)
                {
                    anotherEx = anEx;
                    ret = false;
                    WriteLog(anEx);
                }

                if (anotherEx != null)
                    throw anotherEx;
            }
            return ret;
        }
        //--
        /// <summary> Realiza una consulta a la BBDD a través de la conexión establecida </summary>
        /// <param name="sqlScript"> Consulta que se desea realizar </param>
        /// <returns> Devuelve el resultado original de la query. </returns>
        public object ejecutaScript(string sqlScript)
        {
            // null on no connection, on any error (logged, not thrown) or when the query yields no
            // value.
            object ret = null;
            if (this._dbConnection != null)
            {
                bool ok = true;
                bool mustcommit = false;
                if (_dbTransaction == null) { ok = startTransaction(); if (ok) { mustcommit = true; } }
                try
                {
                    if (ok)
                    {
                        using (FbCommand sqlCommand = new FbCommand(sqlScript, _dbConnection, _dbTransaction))
                        {
                            // ExecuteScalar returns the first column of the first row.
                            ret = sqlCommand.ExecuteScalar();
                            sqlCommand.Dispose();
                        }
                    }
                }
                catch (Exception ex)
                {
                    ok = false;
                    WriteLog(ex);
                }
                if (mustcommit)
                {
                    if (ok) { ok = commitTransaction(); }
                    if (!ok) { rollbackTransaction(); ret = null; }
                }
            }
            return ret;
        }
        //--
        /// <summary> Realiza una consulta a la BBDD a través de la conexión establecida </summary>
        /// <param name="sqlCommand"> Consulta que se desea realizar  </param>
        public bool ejecutaCommando(string sqlCommand)
        {
            return ejecutaCommando(sqlCommand, null);
        }
        //--
        public bool ejecutaCommando(string sqlCommand, List<object> parameters)
        {
            bool ret = true;
            if (ret)
            {
                try
                {
                    if (this._dbConnection != null)
                    {
                        bool mustcommit = false;
                        if (_dbTransaction == null)
                        {
                            ret = startTransaction();
                            // Set even when startTransaction failed. The rollback below then finds
                            // no transaction and does nothing.
                            mustcommit = true;
                        }
                        else
                        {
                            ret = true;
                        }
                        try
                        {
                            if (ret)
                            {
                                using (FbCommand sqlComm = new FbCommand(sqlCommand, _dbConnection, _dbTransaction))
                                {
                                    if (parameters != null)
                                    {
                                        for (int i = 0; i < parameters.Count; i++)
                                        {
                                            sqlComm.Parameters.Add(new FbParameter(i.ToString(), parameters[i]));
                                        }
                                    }

                                    // Exceptions are logged and turned into false, never thrown to
                                    // the caller.
                                    sqlComm.ExecuteNonQuery();
                                    sqlComm.Dispose();
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            ret = false;
                            WriteLog(ex);
                        }
                        if (mustcommit)
                        {
                            if (ret) { ret = commitTransaction(); }
                            if (!ret) { rollbackTransaction(); }
                        }
                    }
                    else
                    {
                        ret = false;
                    }
                }
                catch (Exception anEx)
                {
                    ret = false;
                    WriteLog(anEx);
                }
            }
            return ret;
        }
        //--
        /// <summary> A partir de un nombre de tabla y un nombre de campo, consigue el generador ligado, </summary>
        /// <summary> obtiene el siguiente id de dicho generador y lo retorna. </summary>
        /// <returns> Si todo ha ido bien, un entero para ese nombre de campo que no haya sido usado </returns>
        /// <returns> Si todo ha ido mal, un "-1" con el que la BBDD nos indicará que algo ha ocurrido. </returns>
        public int getNewId(string nombreTabla, string nombreCampo)
        {
            // -1 when no trigger matches or a query returns no row. Query errors arrive as
            // exceptions from consulta.
            int ret = -1;

            DataTable dt = new DataTable();
            // Names are upper-cased and passed as parameters. Any trigger on the table whose source
            // contains NEW.<field> matches, and the generator that trigger depends on gives the id.
            // Only the first row is used.
            string query = "Select d.RDB$DEPENDED_ON_NAME nombre from RDB$TRIGGERS t join RDB$DEPENDENCIES d "
                            + "on d.RDB$DEPENDENT_NAME = t.RDB$TRIGGER_NAME and d.RDB$DEPENDED_ON_TYPE = 14 where "
                            + "t.RDB$RELATION_NAME = ? and t.RDB$TRIGGER_SOURCE like ?";
            if (consulta(query, dt, new List<object> { nombreTabla.ToUpper(), "%NEW." + nombreCampo.ToUpper() + "%" }))
            {
                if (dt.Rows.Count > 0)
                {
                    // GEN_ID(name,1) advances the generator by one and returns the new value.
                    // Every call consumes a value, even if the id is never used.
                    query = "Select GEN_ID(" + dt.Rows[0]["nombre"].ToString().Trim() + ",1) id from Rdb$Database";
                    dt = new DataTable();
                    if (consulta(query, dt))
                    {
                        if (dt.Rows.Count > 0)
                        {
                            // Convert.ToInt32 throws OverflowException if the generator value
                            // exceeds the int range.
                            ret = Convert.ToInt32(dt.Rows[0]["id"]);
                        }
                    }
                }
            }
            return ret;
        }
        //--
        public string getLastError()
        {
            // Always empty. Errors are written to the log files instead.
            return string.Empty;
        }
        //--
        private string getFlatConnectionString(ParametrosConexion ParametrosConexion)
        {
            // Defaults apply only to null values, not to empty strings.
            string user = ParametrosConexion.usuario != null ? ParametrosConexion.usuario : "SYSDBA";

            string password = ParametrosConexion.password != null ? ParametrosConexion.password : "masterkey";

            string domain = ParametrosConexion.dominio != null ? ParametrosConexion.dominio : "/srv/firebird/data/";
            // An empty dominio makes Substring throw. The trailing slash lets the name be
            // appended, e.g. /data plus x.fdb gives /data/x.fdb.
            if (domain.Substring(domain.Length - 1, 1) != "/")
                domain = domain + "/";

            string baseDatos = ParametrosConexion.baseDatos != null ? ParametrosConexion.baseDatos : string.Empty;

            string servidor = ParametrosConexion.servidor != null ? ParametrosConexion.servidor : "localhost";

            int puerto = 3069;
            // TryParse sets puerto to 0 on failure, so it is reassigned. A null or non-numeric
            // puerto falls back to 3069.
            if (!Int32.TryParse(ParametrosConexion.puerto, out puerto))
                puerto = 3069;

            string charset = ParametrosConexion.charset != null ? ParametrosConexion.charset : "NONE";

            FbConnectionStringBuilder stringConnecBuilder = new FbConnectionStringBuilder();
            stringConnecBuilder.UserID = user;
            stringConnecBuilder.Password = password;
            stringConnecBuilder.Database = domain + baseDatos;
            stringConnecBuilder.DataSource = servidor;
            stringConnecBuilder.Port = puerto;
            stringConnecBuilder.Charset = charset;
            stringConnecBuilder.Dialect = 3;
            stringConnecBuilder.Pooling = true;
            stringConnecBuilder.MaxPoolSize = 100;
            stringConnecBuilder.MinPoolSize = 0;
            // Pooled connections older than 15 seconds are discarded when returned to the pool.
            stringConnecBuilder.ConnectionLifeTime = 15;
            stringConnecBuilder.PacketSize = 8192;
            stringConnecBuilder.ServerType = FbServerType.Default;

            return stringConnecBuilder.ToString();
        }

        public bool ActualizarDataSet(System.Data.DataSet ds, string strInsert, string strUpdate, string strDelete, List<ParametroBBDD> paramsInsert, List<ParametroBBDD> paramsUpdate, List<ParametroBBDD> paramsDelete, string nombreTabla)
        {
            if (this._dbConnection == null) { return false; }
            if (ds == null) { return false; }

            bool mustcommit = false;
            if (this._dbTransaction == null)
            {
                if (!this.startTransaction()) { return false; }
                mustcommit = true;
            }

            FbCommand insertCommand = new FbCommand();
            FbCommand updateCommand = new FbCommand();
            FbCommand deleteCommand = new FbCommand();
            FbDataAdapter adapter = new FbDataAdapter();

            // A command whose parameter list is null is left with no text, connection or
            // transaction.
            if (paramsInsert != null)
            {
                insertCommand.CommandText = strInsert;
                insertCommand.Connection = this._dbConnection;
                insertCommand.Transaction = this._dbTransaction;
                foreach (ParametroBBDD parametro in paramsInsert)
                {
                    // Each parameter takes its value from the column columnaFuente of the row
                    // being saved.
                    insertCommand.Parameters.Add(new FbParameter(parametro.nombreParametro, PasoDeParametroA_FB(parametro.tipoDato), parametro.tamanyo, parametro.columnaFuente));
                }
            }
            if (paramsUpdate != null)
            {
                updateCommand.CommandText = strUpdate;
                updateCommand.Connection = this._dbConnection;
                updateCommand.Transaction = this._dbTransaction;
                foreach (ParametroBBDD parametro in paramsUpdate)
                {
                    updateCommand.Parameters.Add(new FbParameter(parametro.nombreParametro, PasoDeParametroA_FB(parametro.tipoDato), parametro.tamanyo, parametro.columnaFuente));
                }
            }
            if (paramsDelete != null)
            {
                deleteCommand.CommandText = strDelete;
                deleteCommand.Connection = this._dbConnection;
                deleteCommand.Transaction = this._dbTransaction;
                foreach (ParametroBBDD parametro in paramsDelete)
                {
                    deleteCommand.Parameters.Add(new FbParameter(parametro.nombreParametro, PasoDeParametroA_FB(parametro.tipoDato), parametro.tamanyo, parametro.columnaFuente));
                }
            }

            //Asignaos los comandos para ejecutar al ta_adapter
            adapter.InsertCommand = insertCommand;
            adapter.UpdateCommand = updateCommand;
            adapter.DeleteCommand = deleteCommand;

            try
            {
                adapter.Update(ds, nombreTabla);

                if (mustcommit)
                {
                    // After the first Update the rows already saved are no longer marked as
                    // changed, so this call sends only rows still pending.
                    adapter.Update(ds, nombreTabla);

                    if (mustcommit)
                    {
                        if (!this.commitTransaction())
                        {
                            this.rollbackTransaction();
                            return false;
                        }
                    }
                }
            }
            catch (SystemException ex)
            {
                // Rollback and logging happen only when this method opened the transaction. Inside
                // a caller's transaction false is returned and the rollback is left to the caller.
                // Only SystemException-derived errors are caught.
                if (mustcommit)
                {
                    if (mustcommit)
                    {
                        this.rollbackTransaction();
                    }
                    this.WriteLog(ex);
                    return false;
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Maps the neutral type to the FbDbType of the parameters ActualizarDataSet builds.
        /// </summary>
        public FbDbType PasoDeParametroA_FB(Elredor.Neutral_BBDD.Enumerados.DbType tipoDato)
        {
            switch (tipoDato)
            {
                case Elredor.Neutral_BBDD.Enumerados.DbType.Decimal:
                    return FbDbType.Decimal;
                case Elredor.Neutral_BBDD.Enumerados.DbType.Date:
                    return FbDbType.Date;
                case Elredor.Neutral_BBDD.Enumerados.DbType.DateTime:
                    return FbDbType.TimeStamp;
                case Elredor.Neutral_BBDD.Enumerados.DbType.String:
                default:
                    return FbDbType.VarChar;
            }
        }

        /// <summary> Devuelve una estructura del tipo "ParametroBBDD" para ser utilizada en operaciones CRUD </summary>
        /// <param name="nombreParametro"> nombre que queremos darle al parámetro </param>
        /// <param name="tipoDato"> a que tipo pertenece </param>
        /// <param name="tamanyo"> tamaño de memoria que usará </param>
        /// <param name="columnaFuente"> nombre original del campo en la BBDD </param>
        public ParametroBBDD CrearParametro(string nombreParametro, Elredor.Neutral_BBDD.Enumerados.DbType tipoDato, int tamanyo, string columnaFuente)
        {
            // A struct, so every field must be assigned before it is returned.
            ParametroBBDD ret;
            ret.nombreParametro = nombreParametro;
            ret.tipoDato = tipoDato;
            ret.tamanyo = tamanyo;
            ret.columnaFuente = columnaFuente;

            return ret;
        }

        public string GetTempDir()
        {
            string logDir = string.Format("{0}ta_log", AppDomain.CurrentDomain.BaseDirectory);
            // The log directory is created on first use.
            if (!Directory.Exists(logDir))
            {
                Directory.CreateDirectory(logDir);
            }
            return logDir;
        }

        public void WriteLog(Exception ex)
        {
            // Serializes writes to the log files among threads using this instance.
            _logfilemutex.WaitOne();
            try
            {
                try
                {
                    string logDir = GetTempDir();
                    // One error file per day, e.g. LogFB_20240131.txt.
                    string logPath = string.Format("{0}\\LogFB_{1}.txt", logDir, DateTime.Now.ToString("yyyyMMdd"));
                    string textError = string.Format("{0}\t{1}\t{2}\r\n", ex.Message, ex.Source, ex.StackTrace);
                    // Write errors are swallowed so that logging never throws.
                    File.AppendAllText(logPath, textError);
                }
                catch
                {
                }
            }
            finally
            {
                _logfilemutex.ReleaseMutex();
            }

            // Inner exceptions are logged one by one after the mutex is released, each with its
            // own acquire and release.
            if (ex.InnerException != null)
                WriteLog(ex.InnerException);
        }

        public void WriteLog(string message)
        {
            _logfilemutex.WaitOne();
            try
            {
                try
                {
                    string logDir = GetTempDir();
                    // The query log changes file every minute, e.g. LogFB_14.05.txt at 14:05.
                    string logPath = string.Format("{0}\\LogFB_{1}.txt", logDir, DateTime.Now.ToString("HH.mm"));
                    string textError = string.Format("{0}\r\n", message);
                    File.AppendAllText(logPath, textError);
                }
                catch
                {
                }
            }
            finally
            {
                _logfilemutex.ReleaseMutex();
            }
        }
        #endregion
        #region ATRIBUTOS PRIVADOS...
        /// <summary>
        /// Held from startTransaction until commit or rollback releases it, so only one transaction
        /// per instance is open at a time. A Mutex belongs to the thread that acquired it, so
        /// commit or rollback must run on the thread that started the transaction, or ReleaseMutex
        /// throws.
        /// </summary>
        private System.Threading.Mutex _transactionMutex = new System.Threading.Mutex();
        private System.Threading.Mutex _logfilemutex = new System.Threading.Mutex();
        private FbConnection _dbConnection;						// Conexión a la base de datos
        private FbTransaction _dbTransaction;                   // Transaccion en caso de existir
        private ParametrosConexion _parametrosConexion;
        private string _logFile;
        #endregion
    }
}
