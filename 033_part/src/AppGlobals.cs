/*
 * Keeps process-wide service references and the database connection settings in static fields, so
 * every caller shares one copy. GetConnectionParameters fills the cached settings from the
 * application configuration through LoadAppSettings whenever the cached database name is null or
 * empty, and always sets the server type to MySQL. On every call, it checks whether the host name
 * answers on the configured port. If the host name does not answer but the IP address does, it
 * switches the cached server to the IP. GetDataSet and SetDataSet read and replace one shared
 * DataSet.
 */
using System;
using System.Collections.Generic;
using System.Data;
using C1.C1Zip;
using System.Configuration;

using Elredor.DocumentRepository;
using Elredor.JalveZo;
using Elredor.Interfaces.ILanratoClient;
using Elredor.INavegaDoc.Utils;
using Elredor.Interfaces.IBatchManager;
using Elredor.Neutral_BBDD;
using Elredor.IUJalveZo;
using Elredor.Import_Export;
using static Elredor.Neutral_BBDD.Estructuras;

public static class AppGlobals 
{
    internal static LicenseManager.LicenseType BusinessService;
    /// <summary>
    /// Starts null and nothing in this class assigns it, so callers must set it before use; the
    /// same holds for the three references below.
    /// </summary>
    public static ILanratoClient LanratoClient = null;
    public static IBatchManager BatchManager = null;
    public static RepositoryHelper DocumentRepository = null;
    public static Session Session = null;
    /// <summary>
    /// Cached settings. They start as an empty instance so that the first call to
    /// GetConnectionParameters sees no database name and loads them.
    /// </summary>
    private static ParametrosConexion _parametrosConexion = new ParametrosConexion();
    /// <summary>
    /// Starts as an empty DataSet. SetDataSet can replace it.
    /// </summary>
    private static DataSet _connectionProdributionAppData = new DataSet();
    /// <summary>
    /// OBTIENE LOS PARAMETROS DE CONEXION A LA BBDD DESDE EL FICHERO DE CONFIGURACION DE LA APLICACIÓN
    /// </summary>
    public static ParametrosConexion GetConnectionParameters()
    {
        // An empty database name means nothing is cached yet. If the configured name is itself
        // empty, the settings are read again on every call.
        if (string.IsNullOrEmpty(_parametrosConexion.baseDatos))
        {
            // LoadAppSettings throws if any of the eight keys is missing, because ToString is
            // called on the null that AppSettings returns for an unknown key.
            Dictionary<string, string> pc = LoadAppSettings();
            // A fresh instance replaces the cache, so fields not assigned below keep their default
            // values.
            _parametrosConexion = new ParametrosConexion();
            _parametrosConexion.baseDatos = pc[Constantes.BBDD_CONNECTION_STRING_PARAMS.NAME_BBDD];
            _parametrosConexion.charset = pc[Constantes.BBDD_CONNECTION_STRING_PARAMS.CHARSET_BBDD];
            _parametrosConexion.dominio = pc[Constantes.BBDD_CONNECTION_STRING_PARAMS.DOMAIN];
            _parametrosConexion.IPServidor = pc[Constantes.BBDD_CONNECTION_STRING_PARAMS.IP_SERVER];
            _parametrosConexion.password = pc[Constantes.BBDD_CONNECTION_STRING_PARAMS.PASSWORD];
            _parametrosConexion.puerto = pc[Constantes.BBDD_CONNECTION_STRING_PARAMS.PORT];
            _parametrosConexion.servidor = pc[Constantes.BBDD_CONNECTION_STRING_PARAMS.HOST_SERVER];
            _parametrosConexion.usuario = pc[Constantes.BBDD_CONNECTION_STRING_PARAMS.USER];
            _parametrosConexion.tipoServidorBBDD = Elredor.Neutral_BBDD.Enumerados.TipoServidorBBDD.MYSQL;
        }
        // Convert.ToInt32 throws a FormatException if the configured port is not numeric. Example:
        // the host name does not answer and the IP does, so servidor is overwritten with the IP.
        // The cache keeps that value, and later calls then check the IP against itself.
        if (!AppState.PingHost(_parametrosConexion.servidor, Convert.ToInt32(_parametrosConexion.puerto)) && AppState.PingHost(_parametrosConexion.IPServidor, Convert.ToInt32(_parametrosConexion.puerto)))
        {
            _parametrosConexion.servidor = _parametrosConexion.IPServidor; 
        }
        return _parametrosConexion;
    }
    /// <summary>
    /// Reads the eight connection settings from appSettings on each call, with no caching, keyed by
    /// the same constants that GetConnectionParameters reads back.
    /// </summary>
    public static Dictionary<string, string> LoadAppSettings() {
        Dictionary<string, string> _parameters = new Dictionary<string, string>();
        // Obtenemos el host/servidor de conexión a la bbdd
        _parameters.Add(Constantes.BBDD_CONNECTION_STRING_PARAMS.HOST_SERVER,
                            System.Configuration.ConfigurationManager.AppSettings[Constantes.BBDD_CONNECTION_STRING_PARAMS.HOST_SERVER].ToString());
        // Obtenemos el host/servidor de conexión (por ip) a la bbdd
        _parameters.Add(Constantes.BBDD_CONNECTION_STRING_PARAMS.IP_SERVER,
                            System.Configuration.ConfigurationManager.AppSettings[Constantes.BBDD_CONNECTION_STRING_PARAMS.IP_SERVER].ToString());
        // Obtenemos el dominio de conexión a la bbdd
        _parameters.Add(Constantes.BBDD_CONNECTION_STRING_PARAMS.DOMAIN,
                            System.Configuration.ConfigurationManager.AppSettings[Constantes.BBDD_CONNECTION_STRING_PARAMS.DOMAIN].ToString());
        // Obtenemos el nombre de la bbdd de conexión a la bbdd
        _parameters.Add(Constantes.BBDD_CONNECTION_STRING_PARAMS.NAME_BBDD,
                            System.Configuration.ConfigurationManager.AppSettings[Constantes.BBDD_CONNECTION_STRING_PARAMS.NAME_BBDD].ToString());
        // Obtenemos el usuario de conexión a la bbdd
        _parameters.Add(Constantes.BBDD_CONNECTION_STRING_PARAMS.USER,
                            System.Configuration.ConfigurationManager.AppSettings[Constantes.BBDD_CONNECTION_STRING_PARAMS.USER].ToString());
        // Obtenemos la contraseña de conexión a la bbdd
        _parameters.Add(Constantes.BBDD_CONNECTION_STRING_PARAMS.PASSWORD,
                            System.Configuration.ConfigurationManager.AppSettings[Constantes.BBDD_CONNECTION_STRING_PARAMS.PASSWORD].ToString());
        // Obtenemos el puerto de conexión a la bbdd
        _parameters.Add(Constantes.BBDD_CONNECTION_STRING_PARAMS.PORT,
                            System.Configuration.ConfigurationManager.AppSettings[Constantes.BBDD_CONNECTION_STRING_PARAMS.PORT].ToString());
        // Obtenemos el charset de conexión a la bbdd
        _parameters.Add(Constantes.BBDD_CONNECTION_STRING_PARAMS.CHARSET_BBDD,
                            System.Configuration.ConfigurationManager.AppSettings[Constantes.BBDD_CONNECTION_STRING_PARAMS.CHARSET_BBDD].ToString());        
        return _parameters;
    }

    public static DataSet GetDataSet() {
        // Returns the shared instance itself, so changes made by a caller are seen by every other
        // caller.
        return AppGlobals._connectionProdributionAppData;
    }

    /// <summary>
    /// Internal, so only code in this assembly can replace the shared DataSet.
    /// </summary>
    internal static void SetDataSet(DataSet value) {
        AppGlobals._connectionProdributionAppData = value;
    }
}
