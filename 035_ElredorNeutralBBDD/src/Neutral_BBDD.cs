/*
 * Wraps one concrete database backend behind the shared INeutral_BBDD interface and forwards calls
 * to it. A connect call first picks the backend from the requested server type, shutting down any
 * backend already held, and then asks the new one to open the connection. Transactions, queries,
 * commands, dataset updates and parameter creation all go to that backend. When no backend is
 * selected, most of them return false, an empty string or an empty parameter instead of calling
 * it. Both fields hold the same instance, so connectDataBase must run before the other calls can
 * do any work.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Elredor.Neutral_BBDD
{
    //clase que nos permitira indicar el tipo de base de datos, y referenciara al objeto en concreto con la interficie en común.
    public class Neutral_BBDD : INeutral_BBDD, IDisposable
    {

        //OBJETO GLOBAL DA LA BASE DE DATOS CON LA IMPLEMENTACIÓN CONCRETA.
        object objeto;
        //SERVIDOR ENUMERADO RESPECTO A 
        INeutral_BBDD servidor;

        /// <summary>
        /// CONSTRUCTOR DE LA CONEXION NEUTRAL
        /// </summary>
        public Neutral_BBDD()
        {
        }

        /// <summary>
        /// The finalizer rolls back any open transaction and disconnects the backend. Any exception
        /// is swallowed, because nothing could handle it during finalization.
        /// </summary>
        ~Neutral_BBDD()
        {
            try
            {
                this.launchShutDown();
            }catch{}
        }

        /// <summary>
        /// Disposes the backend through the untyped field, which holds the same instance as
        /// servidor. It then stops the finalizer from running for this object.
        /// </summary>
        public void Dispose()
        {
            if(objeto!=null)
                ((IDisposable)objeto).Dispose();

            GC.SuppressFinalize(this);
            GC.Collect();
        }

        /// <summary>
        /// Order matters here: the pending transaction is rolled back before disconnecting. The
        /// backend is then disposed and cleared, so later calls find no server and take their
        /// no-backend paths. setDataServer also calls this before switching backends.
        /// </summary>
        private void launchShutDown()
        {
            if (servidor != null)
            {
                servidor.rollbackTransaction();
                servidor.disconnectDataBase();
                servidor.Dispose();
                servidor = null;
            }
            if (objeto != null)
            {
                objeto = null;
            }
        }

        /// <summary>
        /// Selects the backend from the connection's server type. If the type matches no case,
        /// servidor stays null after the shutdown, so this returns false without attempting a
        /// connection.
        /// </summary>
        public bool connectDataBase(Estructuras.ParametrosConexion parametrosConexion)
        {
            //CONCRETAR EL TIPO DE BASE DE DATOS.
            setDataServer(parametrosConexion.tipoServidorBBDD);
            if (servidor == null)
                return false;
            //GENERA LA CONEXION.
            return servidor.connectDataBase(parametrosConexion);
        }
        /// <summary>
        /// The list overload always uses the DBF_EXE backend, whatever server types the entries
        /// carry, and hands that backend the whole list.
        /// </summary>
        public bool connectDataBase(List<Estructuras.ParametrosConexion> parametrosConexion)
        {
            //CONCRETAR EL TIPO DE BASE DE DATOS.
            this.setDataServer(Enumerados.TipoServidorBBDD.DBF_EXE);
            if (servidor == null)
                return false;
            return servidor.connectDataBase(parametrosConexion);
        }

        /// <summary>
        /// Each call first closes whatever backend was active, so reconnecting with another server
        /// type replaces the earlier connection instead of keeping two. Every case stores the new
        /// instance in both fields, and the interface cast requires each backend to implement
        /// INeutral_BBDD.
        /// </summary>
        void setDataServer(Enumerados.TipoServidorBBDD servidor)
        {
            launchShutDown();

            switch(servidor)
            {
                // DBF_DISERT, JAVA and DBC_TEXT share the direct dBase backend.
                case Enumerados.TipoServidorBBDD.DBF_DISERT:
                case Enumerados.TipoServidorBBDD.JAVA:
                case Enumerados.TipoServidorBBDD.DBC_TEXT:
                    objeto = new Elredor.DBF_BBDD.DBF_BBDD();
                    this.servidor = (INeutral_BBDD)objeto;
                    break;

                case Enumerados.TipoServidorBBDD.DBF_EXE:
                    objeto = new Elredor.DBF_EXE_BBDD.DbfExe();
                    this.servidor = (INeutral_BBDD)objeto;
                    break;

                case Enumerados.TipoServidorBBDD.FIREBIRD:
                    objeto = new Elredor.Firebird_BBDD.Firebird_BBDD();
                    this.servidor = (INeutral_BBDD)objeto;
                    break;

                // Access files of every kind go through the Jet backend.
                case Enumerados.TipoServidorBBDD.JET:
                case Enumerados.TipoServidorBBDD.ACCESS:
                case Enumerados.TipoServidorBBDD.AccessJet4:
                case Enumerados.TipoServidorBBDD.OleDb:
                    objeto = new Elredor.JET_BBDD.JET_BBDD();
                    this.servidor = (INeutral_BBDD)objeto;
                    break;

                case Enumerados.TipoServidorBBDD.MYSQL:
                    objeto = new Elredor.MySQL_BBDD.MySQL_BBDD();
                    this.servidor = (INeutral_BBDD)objeto;
                    break;
            }
        }

        /// <summary>
        /// Returns false when no backend was ever selected or it was already shut down; otherwise
        /// it returns the backend's own result.
        /// </summary>
        public bool disconnectDataBase()
        {
            if (servidor == null)
                return false;
            return servidor.disconnectDataBase();
        }

        public bool startTransaction()
        {
            if (servidor == null)
                return false;
            // The backend result is passed on, so true means the transaction was started.
            return this.servidor.startTransaction();
        }
        public bool commitTransaction()
        {
            if (servidor == null)
                return false;
            return this.servidor.commitTransaction();
        }
        public bool rollbackTransaction()
        {
            if (servidor == null)
                return false;
            return this.servidor.rollbackTransaction();
        }

        /// <summary>
        /// The two-argument form passes a null parameter list to the three-argument overload, so
        /// the backend receives a query with no bound values.
        /// </summary>
        public bool consulta(string sqlQuery, System.Data.DataTable dataResult)
        {
            return this.consulta(sqlQuery, dataResult, null);
        }

        /// <summary>
        /// tabla_puente is forwarded unchanged, and how it is used depends on the backend.
        /// </summary>
        public bool consulta(string sqlQuery, string tabla_puente, System.Data.DataTable dataResult)
        {
            if (servidor == null)
                return false;
            return this.servidor.consulta(sqlQuery,tabla_puente, dataResult);
        }
        public bool consulta(string sqlQuery, System.Data.DataTable dataResult, List<object> parameters)
        {
            if (servidor == null)
                return false;
            return this.servidor.consulta(sqlQuery, dataResult,parameters);
        }

        /// <summary>
        /// Returns a boxed false when no backend is selected, so callers always get an object and
        /// must check its type.
        /// </summary>
        public object ejecutaScript(string sqlScript)
        {
            if (servidor == null)
                return false;
            return this.servidor.ejecutaScript(sqlScript);
        }
        public bool ejecutaCommando(string sqlCommand)
        {
            if (servidor == null)
                return false;
            return this.servidor.ejecutaCommando(sqlCommand);
        }
        public bool ejecutaCommando(string sqlCommand, List<object> parameters)
        {
            if (servidor == null)
                return false;
            return this.servidor.ejecutaCommando(sqlCommand, parameters);
        }

        /// <summary>
        /// With no backend selected there is no error source, so an empty string is returned.
        /// </summary>
        public string getLastError()
        {
            if (servidor == null)
                return string.Empty;
            return this.servidor.getLastError();
        }

        public bool ActualizarDataSet(DataSet ds, string strInsert, string strUpdate, string strDelete,
                                                   List<Estructuras.ParametroBBDD> paramsInsert, List<Estructuras.ParametroBBDD> paramsUpdate,
                                                   List<Estructuras.ParametroBBDD> paramsDelete, string nombreTabla)
        {
            if (servidor == null)
                return false;
            return this.servidor.ActualizarDataSet(ds, strInsert, strUpdate, strDelete,
                                                      paramsInsert, paramsUpdate,
                                                      paramsDelete, nombreTabla);
        }

        /// <summary>
        /// Without a backend, a freshly constructed parameter is returned instead of null.
        /// </summary>
        public Estructuras.ParametroBBDD CrearParametro(string nombreParametro, Enumerados.DbType tipoDato, int tamanyo, string columnaFuente)
        {
            if (servidor == null)
                return new Estructuras.ParametroBBDD();
            return this.servidor.CrearParametro(nombreParametro, tipoDato, tamanyo, columnaFuente);
        }
        /// <summary>
        /// Forwards straight to the backend, which decides how the next identifier is worked out
        /// from the table and field names.
        /// </summary>
        public int getNewId(string nombreTabla, string nombreCampo)
        {
            return this.servidor.getNewId(nombreTabla, nombreCampo);
        }
    }
}
