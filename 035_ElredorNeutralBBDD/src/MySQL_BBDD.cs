using System;
using System.Collections.Generic;
using System.Data;

using MySqlConnector;

using Elredor.Neutral_BBDD;
using static Elredor.Neutral_BBDD.Estructuras;

namespace Elredor.MySQL_BBDD
{
    /// <summary>Clase para el manejo del acceso a la base de datos MySQL (MariaDB)</summary>
    public class MySQL_BBDD : INeutral_BBDD, IDisposable
    {
        #region CONSTRUCTORES, DESTRUCTORES Y LIBERADORES...
        /// <summary>Constructor del objeto</summary>
        public MySQL_BBDD()
            : base()
        {
        }
        //--
        /// <summary>Destructor del objeto</summary>
        ~MySQL_BBDD()
        {
            try
            {
                releaseHere();
                this.Dispose();
            }
            catch { }
        }
        //--
        /// <summary>Libera los recursos utilizados</summary>
        public void Dispose()
        {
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
            releaseHere();
            try
            {
                this._dbConnection = new MySqlConnection(getFlatConnectionString(parametrosConexion));
                this._dbConnection.Open();
            }
            catch (Exception ex)
            {
                setLastError(ex);
                this._dbConnection = null;
                return false;
            }
            return true;
        }
        //--
        /// <summary>Permite abrir una conexión con la base de datos</summary>
        /// <param name="parametrosConexion">Lista de parámetros de conexión a la base de datos</param>
        /// <returns>Si la conexión es correcta</returns>
        public bool connectDataBase(List<ParametrosConexion> parametrosConexion)
        {
            if (parametrosConexion.Count == 0) { return false; }
            return connectDataBase(parametrosConexion[0]);
        }
        //--
        /// <summary>Desconecta el objeto conexión de la base de datos</summary>
        public bool disconnectDataBase()
        {
            if (this._dbConnection == null) { return false; }
            //--
            if (this._dbTransaction != null) { rollbackTransaction(); }
            //--
            this._dbConnection.Close();
            this._dbConnection.Dispose();
            this._dbConnection = null;
            return true;
        }
        //--
        /// <summary>Permite crear una transacción</summary>
        /// <returns>Si la creación de la transacción fue exitosa</returns>
        public bool startTransaction()
        {
            if (this._dbConnection == null) { return false; }
            //--
            if (!_transactionMutex.WaitOne(300000)) { return false; }
            try
            {
                this._dbTransaction = this._dbConnection.BeginTransaction(System.Data.IsolationLevel.RepeatableRead);
            }
            catch (Exception ex)
            {
                setLastError(ex);
                _dbTransaction = null;
                _transactionMutex.ReleaseMutex();
                return false;
            }
            return true;
        }
        //--
        /// <summary>Permite confirmar los cambios realizados en la BBDD en una transacción</summary>
        /// <returns>Si la confirmación de la transacción fue exitosa</returns>
        public bool commitTransaction()
        {
            if (this._dbTransaction == null) { return false; }
            try
            {
                this._dbTransaction.Commit();
            }
            catch (Exception ex)
            {
                // A failed commit keeps the transaction, so that rollbackTransaction ends it.
                setLastError(ex);
                return false;
            }
            this._dbTransaction.Dispose();
            _dbTransaction = null;
            _transactionMutex.ReleaseMutex();
            return true;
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
                setLastError(ex);
            }
            _dbTransaction = null;
            try
            {
                // Fails when called from another thread than the one that started the
                // transaction, as the finalizer does.
                _transactionMutex.ReleaseMutex();
            }
            catch (Exception ex)
            {
                ret = false;
                setLastError(ex);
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
            if (this._dbConnection == null || dataResult == null) { return false; }
            return execute(sqlQuery, parameters, sqlCommand =>
            {
                using (MySqlDataAdapter dataAdapter = new MySqlDataAdapter(sqlCommand))
                {
                    dataAdapter.Fill(dataResult);
                }
                return null;
            });
        }
        //--
        /// <summary> Realiza una consulta a la BBDD a través de la conexión establecida </summary>
        /// <param name="sqlScript"> Consulta que se desea realizar </param>
        /// <returns> Devuelve el resultado original de la query, null si hay error. </returns>
        public object ejecutaScript(string sqlScript)
        {
            object ret = null;
            if (this._dbConnection != null)
            {
                if (!execute(sqlScript, null, sqlCommand => ret = sqlCommand.ExecuteScalar())) { ret = null; }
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
            if (this._dbConnection == null) { return false; }
            return execute(sqlCommand, parameters, sqlComm => sqlComm.ExecuteNonQuery());
        }
        //--
        /// <summary> Siguiente valor sin usar del campo: el máximo de la tabla más uno. </summary>
        /// <returns> -1 si la consulta falla. </returns>
        public int getNewId(string nombreTabla, string nombreCampo)
        {
            object max = ejecutaScript("Select COALESCE(MAX(" + quoteName(nombreCampo) + "), 0) + 1 from " + quoteName(nombreTabla));
            return max == null ? -1 : Convert.ToInt32(max);
        }
        //--
        public string getLastError()
        {
            return _lastError;
        }
        //--
        public bool ActualizarDataSet(DataSet ds, string strInsert, string strUpdate, string strDelete, List<ParametroBBDD> paramsInsert, List<ParametroBBDD> paramsUpdate, List<ParametroBBDD> paramsDelete, string nombreTabla)
        {
            if (this._dbConnection == null) { return false; }
            if (ds == null) { return false; }

            bool mustcommit = false;
            if (this._dbTransaction == null)
            {
                if (!this.startTransaction()) { return false; }
                mustcommit = true;
            }

            MySqlDataAdapter adapter = new MySqlDataAdapter();
            adapter.InsertCommand = crearComando(strInsert, paramsInsert);
            adapter.UpdateCommand = crearComando(strUpdate, paramsUpdate);
            adapter.DeleteCommand = crearComando(strDelete, paramsDelete);
            try
            {
                adapter.Update(ds, nombreTabla);
            }
            catch (SystemException ex)
            {
                setLastError(ex);
                if (mustcommit) { this.rollbackTransaction(); }
                return false;
            }
            if (mustcommit && !this.commitTransaction())
            {
                this.rollbackTransaction();
                return false;
            }
            return true;
        }

        /// <summary> Devuelve una estructura del tipo "ParametroBBDD" para ser utilizada en operaciones CRUD </summary>
        public ParametroBBDD CrearParametro(string nombreParametro, Elredor.Neutral_BBDD.Enumerados.DbType tipoDato, int tamanyo, string columnaFuente)
        {
            ParametroBBDD ret;
            ret.nombreParametro = nombreParametro;
            ret.tipoDato = tipoDato;
            ret.tamanyo = tamanyo;
            ret.columnaFuente = columnaFuente;
            return ret;
        }

        /// <summary>
        /// Maps the neutral type to the MySqlDbType of the parameters ActualizarDataSet builds.
        /// </summary>
        public MySqlDbType PasoDeParametroA_MySQL(Elredor.Neutral_BBDD.Enumerados.DbType tipoDato)
        {
            switch (tipoDato)
            {
                case Elredor.Neutral_BBDD.Enumerados.DbType.Decimal:
                    return MySqlDbType.Decimal;
                case Elredor.Neutral_BBDD.Enumerados.DbType.Date:
                    return MySqlDbType.Date;
                case Elredor.Neutral_BBDD.Enumerados.DbType.DateTime:
                    return MySqlDbType.DateTime;
                case Elredor.Neutral_BBDD.Enumerados.DbType.String:
                default:
                    return MySqlDbType.VarChar;
            }
        }
        #endregion
        #region FUNCIONES PRIVADAS...
        /// <summary>
        /// Runs the command in the caller's transaction, or in its own one that is committed when
        /// the command succeeds and rolled back when it fails. Errors go to getLastError.
        /// </summary>
        private bool execute(string sql, List<object> parameters, Func<MySqlCommand, object> run)
        {
            bool mustcommit = false;
            if (_dbTransaction == null)
            {
                if (!startTransaction()) { return false; }
                mustcommit = true;
            }
            bool ret = true;
            try
            {
                using (MySqlCommand sqlCommand = new MySqlCommand(sql, _dbConnection, _dbTransaction))
                {
                    sqlCommand.CommandTimeout = 0;
                    addParameters(sqlCommand, parameters);
                    run(sqlCommand);
                }
            }
            catch (Exception ex)
            {
                ret = false;
                setLastError(ex);
            }
            if (mustcommit)
            {
                if (ret) { ret = commitTransaction(); }
                if (!ret) { rollbackTransaction(); }
            }
            return ret;
        }

        /// <summary>
        /// Binds the list by position. Callers mark the places with ? or with @name, so each
        /// marker outside quotes, in the order it appears, takes the next value; a repeated @name
        /// keeps its first value.
        /// </summary>
        private static void addParameters(MySqlCommand sqlCommand, List<object> parameters)
        {
            if (parameters == null) { return; }
            string sql = sqlCommand.CommandText;
            int next = 0;
            char quote = '\0';
            for (int i = 0; i < sql.Length && next < parameters.Count; i++)
            {
                char c = sql[i];
                if (quote != '\0')
                {
                    // The server takes a backslash as an ordinary character (NO_BACKSLASH_ESCAPES).
                    if (c == quote) { quote = '\0'; }
                }
                else if (c == '\'' || c == '"' || c == '`')
                {
                    quote = c;
                }
                else if (c == '?')
                {
                    sqlCommand.Parameters.Add(new MySqlParameter { Value = parameters[next++] });
                }
                else if (c == '@' && i + 1 < sql.Length && (char.IsLetterOrDigit(sql[i + 1]) || sql[i + 1] == '_'))
                {
                    int end = i + 1;
                    while (end < sql.Length && (char.IsLetterOrDigit(sql[end]) || sql[end] == '_' || sql[end] == '$')) { end++; }
                    string name = sql.Substring(i, end - i);
                    if (!sqlCommand.Parameters.Contains(name))
                    {
                        sqlCommand.Parameters.AddWithValue(name, parameters[next++]);
                    }
                    i = end - 1;
                }
            }
        }

        private MySqlCommand crearComando(string sql, List<ParametroBBDD> parametros)
        {
            MySqlCommand command = new MySqlCommand();
            // A command whose parameter list is null is left with no text, connection or
            // transaction.
            if (parametros != null)
            {
                command.CommandText = sql;
                command.Connection = this._dbConnection;
                command.Transaction = this._dbTransaction;
                foreach (ParametroBBDD parametro in parametros)
                {
                    command.Parameters.Add(new MySqlParameter(parametro.nombreParametro, PasoDeParametroA_MySQL(parametro.tipoDato), parametro.tamanyo, parametro.columnaFuente));
                }
            }
            return command;
        }

        private static string quoteName(string name)
        {
            return "`" + name.Replace("`", "``") + "`";
        }

        private void setLastError(Exception ex)
        {
            _lastError = ex.Message;
        }

        private string getFlatConnectionString(ParametrosConexion parametrosConexion)
        {
            uint puerto;
            if (!UInt32.TryParse(parametrosConexion.puerto, out puerto))
                puerto = 3306;

            MySqlConnectionStringBuilder stringConnecBuilder = new MySqlConnectionStringBuilder();
            stringConnecBuilder.Server = parametrosConexion.servidor != null ? parametrosConexion.servidor : "localhost";
            stringConnecBuilder.Port = puerto;
            stringConnecBuilder.UserID = parametrosConexion.usuario;
            stringConnecBuilder.Password = parametrosConexion.password;
            stringConnecBuilder.Database = parametrosConexion.baseDatos;
            if (parametrosConexion.charset != null)
                stringConnecBuilder.CharacterSet = parametrosConexion.charset;
            // The given SQL keeps backslashes as they are (the server runs with NO_BACKSLASH_ESCAPES);
            // the parameters' values are sent the same way.
            stringConnecBuilder.NoBackslashEscapes = true;
            return stringConnecBuilder.ConnectionString;
        }
        #endregion
        #region ATRIBUTOS PRIVADOS...
        /// <summary>
        /// Held from startTransaction until commit or rollback releases it, so only one transaction
        /// per instance is open at a time.
        /// </summary>
        private System.Threading.Mutex _transactionMutex = new System.Threading.Mutex();
        private MySqlConnection _dbConnection;                  // Conexión a la base de datos
        private MySqlTransaction _dbTransaction;                // Transaccion en caso de existir
        private string _lastError = string.Empty;
        #endregion
    }
}
