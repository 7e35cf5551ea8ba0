using System;
using System.Collections.Generic;
using System.Data;

namespace Elredor.Neutral_BBDD
{
    //--------------------------------------------------------------------------
    //
    //    Estructura de datos que define los parámetros de conexión a
    //    la base de datos.
    //
    //--------------------------------------------------------------------------
    public class Estructuras
    {
        /// <summary>
        /// Empty constructor; the class only serves as a container for the nested structs, which
        /// are created without it.
        /// </summary>
        public Estructuras()
        {

        }
        /// <summary>
        /// Description of one command parameter. Instances are normally built through
        /// CrearParametro on the interface so every field is filled.
        /// </summary>
        public struct ParametroBBDD
        {
           /// <summary>
           /// Members are public fields of a value type: copying a ParametroBBDD copies every
           /// field, so editing a copy never changes the instance already stored in a list passed
           /// to ActualizarDataSet.
           /// </summary>
           public string nombreParametro;
           /// <summary>
           /// Uses the layer's own Enumerados.DbType, not System.Data.DbType, even though
           /// System.Data is imported; the two names only stay apart because this one is always
           /// qualified.
           /// </summary>
           public Enumerados.DbType tipoDato;
           /// <summary>
           /// Size in the units of the chosen tipoDato; a default instance carries 0 here and null
           /// in the string fields.
           /// </summary>
           public int tamanyo;
           /// <summary>
           /// Name of the DataTable column the parameter value is read from when ActualizarDataSet
           /// saves changed rows; it must match a column of the table being saved.
           /// </summary>
           public string columnaFuente;
        }

        /// <summary>
        /// Value type: a default instance has every string null and tipoServidorBBDD set to the
        /// enum member whose value is 0, so callers fill the fields they need before passing it to
        /// connectDataBase.
        /// </summary>
        public struct ParametrosConexion
        {
            /// <summary>
            /// Selects which database engine the implementation talks to; the remaining fields are
            /// read according to this choice.
            /// </summary>
            public Enumerados.TipoServidorBBDD tipoServidorBBDD;
            public string servidor;
            /// <summary>
            /// Kept apart from servidor, so a host name and an address can both be given.
            /// </summary>
            public string IPServidor;
            public string dominio;
            public string baseDatos;
            public string usuario;
            /// <summary>
            /// Held as plain text in a public field of a copyable struct; every copy carries it.
            /// </summary>
            public string password;
            /// <summary>
            /// Held as text rather than a number, so an empty or null value can be passed through.
            /// </summary>
            public string puerto;
            public string charset;
        }
    }
    //--------------------------------------------------------------------------
    //    Interfaz que representa la funcionalidad de una capa de acceso a
    //    bases de datos. 
    //--------------------------------------------------------------------------
    public interface INeutral_BBDD: IDisposable
    {
        //-----------------------------------------------------------
        //
        //    Métodos relacionados con las conexiones
        //
        //-----------------------------------------------------------
        /// <summary>
        /// Se crea la conexión a la base de datos
        /// </summary>
        /// <param name="parametrosConexion">Un objeto del tipo ParametrosConexion
        /// con los parámetros de conexión a la base de datos</param>
        /// <returns>true si la conexión se realizó con éxito, false si falló.
        /// Use getLastError para obtener un texto representativo del error.</returns>
        bool connectDataBase(Estructuras.ParametrosConexion parametrosConexion);

        /// <summary>
        /// Se crea la conexión a la base de datos
        /// </summary>
        /// <param name="parametrosConexion">Una lista de objetos del tipo ParametrosConexion
        /// con los parámetros de conexión a las bases de datos</param>
        /// <returns>true si la conexión se realizó con éxito, false si falló.
        /// Use getLastError para obtener un texto representativo del error.</returns>
        bool connectDataBase(List<Estructuras.ParametrosConexion> parametrosConexion);

        /// <summary>
        /// Se destruye la conexión .
        /// </summary>
        /// <returns>true si se cierra la conexión sin dificultades, false si falló.
        /// Use getLastError para obtener un texto representativo del error.</returns>
        bool disconnectDataBase();

        //-----------------------------------------------------------
        //
        //    Métodos relacionados con las transacciones
        //
        //-----------------------------------------------------------

        /// <summary>
        /// Inicia una transacción en la base de datos.
        /// </summary>
        /// <returns>true si la transacción se inicia sin errores, false si falló.
        /// Use getLastError para obtener un texto representativo del error.</returns>
        bool startTransaction();

        /// <summary>
        /// Realiza un commit en la transacción de la base de datos.
        /// </summary>
        /// <returns>true si el commit se realiza sin errores, false si falló.
        /// Use getLastError para obtener un texto representativo del error.</returns>
        bool commitTransaction();
        
        /// <summary>
        /// Realiza un rollback de la base de datos.
        /// </summary>
        /// <returns>true si el rollback no reporta problemas, false si falló
        /// Use getLastError para obtener un texto representativo del error.</returns>
        bool rollbackTransaction();

        //-----------------------------------------------------------
        //
        //    Métodos relacionados con los datos de la base de datos
        //
        //-----------------------------------------------------------
        /// <summary>
        /// Ejecuta un statement de tipo select en la base de datos.
        /// Los datos obtenidos se almacenan en un DataTable
        /// </summary>
        /// <param name="sqlQuery">Sentencia Select a ejecutar</param>
        /// <param name="dataResult">Tabla donde se vuelcan los resultados
        /// de la consulta</param>
        /// <returns>true si se realiza correctamente la consulta
        /// en caso de error devuelve false
        /// Use getLastError para obtener un texto representativo del error.</returns>
        bool consulta(string sqlQuery, DataTable dataResult);

        /// <summary>
        /// Ejecuta un statement de tipo select en la base de datos.
        /// Los datos obtenidos se almacenan en un DataTable
        /// </summary>
        /// <param name="sqlQuery">Sentencia Select a ejecutar</param>
        /// <param name="tabla_puente">La tabla que conecta de alguna forma la tabla
        /// de la select con la tabla dataResult </param>
        /// <param name="dataResult">Tabla donde se vuelcan los resultados
        /// de la consulta</param>
        /// <returns>true si se realiza correctamente la consulta
        /// en caso de error devuelve false
        /// Use getLastError para obtener un texto representativo del error.</returns>
        bool consulta(string sqlQuery, string tabla_puente, DataTable dataResult);

        /// <summary>
        /// Ejecuta una sentencia SQL (Select) parametrizada
        /// </summary>
        /// <param name="sqlQuery">Sentencia SQL parametrizada</param>
        /// <param name="dataResult">Almacenamiento del resultado de la consulta en memoria</param>
        /// <param name="parameters">Lista de parámetros que la query pueda necesitar</param>
        /// <returns>true sin error, false si error</returns>
        bool consulta(string sqlQuery, DataTable dataResult, List<object> parameters);
        
        /// <summary>
        /// Ejecuta un statement del datamanipulation language (DML)
        /// </summary>
        /// <param name="sqlCommand">Expresión DML a ejecutar</param>
        /// <returns>true sin error, false si error</returns>
        bool ejecutaCommando(string sqlCommand);

        /// <summary>
        /// Ejecuta un statement del datamanipulation language (DML)
        /// parametrizado
        /// </summary>
        /// <param name="sqlCommand">Expresión DML a ejecutar</param>
        /// <param name="parameters">Lista de parámetros que la query pueda necesitar</param>
        /// <returns>true sin error, false si error</returns>
        bool ejecutaCommando(string sqlCommand, List<object> parameters);

        /// <summary>
        /// Ejecuta un statement de cualquier tipo: data definition, DML, consultas, etc
        /// </summary>
        /// <param name="sqlScript">Sentencia SQL a ejecutar</param>
        /// <returns>un reader para poder acceder a los datos de la consulta, en forma
        /// secuencial, armar mientras la fuente de datos sea de tipo OLE, Oracle, PostgreSQL
        /// o SQL, si la sentencia SQL es del tipo que modifica la base de datos, retorna
        /// la cantidad de filas afectadas.
        /// Use getLastError para obtener un texto representativo del error.</returns>
        object ejecutaScript(string sqlScript);


        /// <summary>
        /// Retorna un entero sin usar para usar como PK de una tabla
        /// </summary>
        /// <returns>el entero que puedes usar como PK</returns>
        int getNewId(string nombreTabla, string nombreCampo);

        /// <summary>
        /// Retorna una cadena con la descripción del último error reportado por
        /// la librería.
        /// </summary>
        /// <returns>string que contiene la descripción del último error ocurrido
        /// en la ejecución de alguno de los métodos </returns>
        string getLastError();

        /// <summary>
        /// Metodo para guardar los cambios de un dataset en la base de datos donde se haya los datos originales. Solo se soporta BBDD tipo SQL en este momento.
        /// </summary>
        bool ActualizarDataSet(DataSet ds, string strInsert, string strUpdate, string strDelete,
                               List<Estructuras.ParametroBBDD> paramsInsert, List<Estructuras.ParametroBBDD> paramsUpdate,
                               List<Estructuras.ParametroBBDD> paramsDelete, string nombreTabla);

        /// <summary>
        /// Crea un parametro para guardar en la base de datos
        /// </summary>
        Estructuras.ParametroBBDD CrearParametro(string nombreParametro, Enumerados.DbType tipoDato, int tamanyo, string columnaFuente);
    }
}
