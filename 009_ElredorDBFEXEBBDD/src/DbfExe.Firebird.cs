/*
 * Each member passes its arguments unchanged to the same-named method of oFireBird and returns
 * that method's result. Transactions, queries, commands, scripts, new identifiers and the last
 * error therefore all come from that one object.
 */
using System.Collections.Generic;
using System.Data;

namespace Elredor.DBF_EXE_BBDD
{
	/// <summary>
	/// Everything but the dBase queries goes to the Firebird database that holds the bridge tables.
	/// </summary>
	public partial class DbfExe
	{
		public bool startTransaction()
		{
			return oFireBird.startTransaction();
		}
		public bool commitTransaction()
		{
			return oFireBird.commitTransaction();
		}
		public bool rollbackTransaction()
		{
			return oFireBird.rollbackTransaction();
		}
		public bool consulta(string sqlQuery, DataTable dataResult)
		{
			return oFireBird.consulta(sqlQuery, dataResult);
		}
		/// <summary>
		/// The parameter list is passed through as given; oFireBird decides how its items bind to
		/// the query.
		/// </summary>
		public bool consulta(string sqlQuery, DataTable dataResult, List<object> parameters)
		{
			return oFireBird.consulta(sqlQuery, dataResult, parameters);
		}
		public bool ejecutaCommando(string sqlCommand)
		{
			return oFireBird.ejecutaCommando(sqlCommand);
		}
		public bool ejecutaCommando(string sqlCommand, List<object> parameters)
		{
			return oFireBird.ejecutaCommando(sqlCommand, parameters);
		}
		public object ejecutaScript(string sqlScript)
		{
			return oFireBird.ejecutaScript(sqlScript);
		}
		/// <summary>
		/// The new identifier for the table and field is computed by oFireBird; nothing is cached
		/// here.
		/// </summary>
		public int getNewId(string nombreTabla, string nombreCampo)
		{
			return oFireBird.getNewId(nombreTabla, nombreCampo);
		}
		public string getLastError()
		{
			return oFireBird.getLastError();
		}
	}
}
