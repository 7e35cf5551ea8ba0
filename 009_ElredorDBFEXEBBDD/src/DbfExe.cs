/*
 * Runs SQL through an external executable and reads the outcome back from a Firebird bridge table.
 * The list overload of connectDataBase must run first: it keeps the first entry as the source
 * database and opens Firebird with the second. consulta then starts the executable with both sets
 * of parameters and a fresh GUID, waits for it to finish, reads the bridge row tagged with that
 * GUID into dataResult, and deletes that row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using Elredor.Firebird_BBDD;
using Elredor.Neutral_BBDD;
using static Elredor.Neutral_BBDD.Estructuras;
using static Elredor.Neutral_BBDD.Enumerados;

namespace Elredor.DBF_EXE_BBDD
{
	public partial class DbfExe : INeutral_BBDD
	{
		ParametrosConexion param_con_actual;
		ParametrosConexion parametrosConexionBD;

        Firebird_BBDD.Firebird_BBDD oFireBird;

        bool isTransactional;

		public DbfExe(){
			oFireBird = new Firebird_BBDD.Firebird_BBDD();
			isTransactional = false;
		}
		public void Dispose()
		{
			oFireBird.Dispose();
			GC.SuppressFinalize(this);
		}

		public bool connectDataBase(ParametrosConexion parametrosConexion){
            
			return false;

		}
        public bool connectDataBase(List<ParametrosConexion> parametrosConexion)
        {
            isTransactional = true;
			// Index 0 names the database passed as the executable's first argument, and index 1 is
			// the Firebird connection for the bridge table, so the list needs at least two
			// entries.
			param_con_actual = parametrosConexion[0];
            parametrosConexionBD = parametrosConexion[1];
            return oFireBird.connectDataBase(parametrosConexionBD);
        }
        public bool disconnectDataBase()
        {
            // Later consulta calls will pass "--" instead of "-d".
            isTransactional = false;
            
            return oFireBird.disconnectDataBase();
        }
        public bool consulta(string sqlQuery, string tabla_puente, DataTable dataResult)
        {
			bool result = true;
			Guid guid;
			string sNombreFicheroAuxiliar;
			string argumentos;
			string formatoArgumentos;
			Process procesoDbfExe;
			string query_leer_puente;
			string query_borrar_puente;

			// Each call tags its bridge row with a new GUID, so calls sharing one bridge table
			// read and delete only their own row.
			guid = Guid.NewGuid();
			sNombreFicheroAuxiliar = guid.ToString();

            // Only the database, query and GUID placeholders are wrapped in single quotes.
            formatoArgumentos = @"'{0}' {1} '{2}' '{3}' {4} {5} {6} {7} {8} {9} {10}";

            argumentos = string.Format(formatoArgumentos, param_con_actual.baseDatos, isTransactional? @"""-d""" : @"""--""", sqlQuery, sNombreFicheroAuxiliar, parametrosConexionBD.usuario, parametrosConexionBD.password, parametrosConexionBD.servidor, parametrosConexionBD.puerto, parametrosConexionBD.charset, tabla_puente, parametrosConexionBD.dominio + parametrosConexionBD.baseDatos);

			// Line breaks in a multi-line query become spaces, keeping the whole command on one
			// line.
			argumentos = argumentos.Replace('\r', ' ');
			argumentos = argumentos.Replace('\n', ' ');

			procesoDbfExe = new Process();
			procesoDbfExe.StartInfo.FileName = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + @"libs\DBF_EXE_BBDD.EXE";
			procesoDbfExe.StartInfo.Arguments = argumentos;

			// FB_CLIENT is set for the child process whether or not the parent already defines it.
			if (procesoDbfExe.StartInfo.EnvironmentVariables.ContainsKey("FB_CLIENT")){
				procesoDbfExe.StartInfo.EnvironmentVariables["FB_CLIENT"] = "fbclient.dll";
			}else{
				procesoDbfExe.StartInfo.EnvironmentVariables.Add("FB_CLIENT", "fbclient.dll");
			}

			procesoDbfExe.StartInfo.UseShellExecute = false;
			procesoDbfExe.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
			procesoDbfExe.StartInfo.CreateNoWindow = true;
			procesoDbfExe.StartInfo.RedirectStandardOutput = true;

			procesoDbfExe.Start();
			// Output is drained before WaitForExit so the child cannot block on a full redirected
			// pipe.
			procesoDbfExe.StandardOutput.ReadToEnd();
            procesoDbfExe.WaitForExit();

			// Exit code zero is the only success signal, and any other code skips both the read
			// and the delete.
			result = procesoDbfExe.ExitCode == 0;
			if (result)
			{
                query_leer_puente = string.Format(@"SELECT Codigo_Error, Texto_Error, Columnas FROM {0} WHERE NOMBRE = '{1}'", tabla_puente, sNombreFicheroAuxiliar);
				// dataResult receives the columns Codigo_Error, Texto_Error and Columnas, not the
				// columns of the original query.
				result = oFireBird.consulta(query_leer_puente, dataResult);
			}

			if (result)
			{
				// The delete runs only after a successful read, so a failed read leaves the row in
				// place.
				query_borrar_puente = string.Format(@"DELETE FROM {0} WHERE NOMBRE = '{1}'", tabla_puente, sNombreFicheroAuxiliar);
                result = oFireBird.ejecutaCommando(query_borrar_puente);
			}
			return result;
        }

        public bool ActualizarDataSet(DataSet ds, string strInsert, string strUpdate, string strDelete, 
									  List<ParametroBBDD> paramsInsert, List<ParametroBBDD> paramsUpdate, List<ParametroBBDD> paramsDelete, string nombreTabla)
        {
            
			return false;
        }
		public ParametroBBDD CrearParametro(string nombreParametro, Neutral_BBDD.Enumerados.DbType tipoDato, int tamanyo, string columnaFuente)
        {
            ParametroBBDD param;

			param = new ParametroBBDD();
			param.nombreParametro = nombreParametro;
			param.tamanyo = tamanyo;
			param.tipoDato = tipoDato;
			param.columnaFuente = columnaFuente;

			return (param);
        }
	}
}
