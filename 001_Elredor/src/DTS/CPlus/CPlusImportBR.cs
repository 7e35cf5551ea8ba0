using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using Elredor.NavegaDoc.Utils;
using static Elredor.Neutral_BBDD.Estructuras;

namespace Elredor.DTS.CPlus
{
    /// <summary>
    /// Lectura de las empresas y ejercicios de una instalación de ContaPlus (tablas dBase).
    /// </summary>
    public class CPlusImportBR : AsyncInvoker
    {
        /// <summary>
        /// Resultado de la lectura: el error de conexión y el XML con las tablas Companies y Periods.
        /// </summary>
        public class ErrorAndData
        {
            public CPlus.TipoErrorConexion tipoErrorConexion;
            public MemoryStream Data = new MemoryStream();
        }

        /// <summary>
        /// Conexión a la carpeta de tablas dBase de ContaPlus.
        /// </summary>
        public static ParametrosConexion getParametrosConexion(string path)
        {
            ParametrosConexion parametros = new ParametrosConexion();
            parametros.tipoServidorBBDD = Elredor.Neutral_BBDD.Enumerados.TipoServidorBBDD.DBF_DISERT;
            parametros.baseDatos = path;
            return parametros;
        }

        /// <summary>
        /// Con ContaPlus abierto no se leen sus tablas; un fallo de conexión o de lectura es problema_general.
        /// </summary>
        public ErrorAndData getCompanyPeriodData(DataTable periodsInNavegadoc, string cPlusPath)
        {
            ErrorAndData result = new ErrorAndData();
            if (Process.GetProcessesByName(CPlusResources.NombreProcesoMonousuario).Length > 0
                || Process.GetProcessesByName(CPlusResources.NombreProcesoMultiusuario).Length > 0)
            {
                result.tipoErrorConexion = CPlus.TipoErrorConexion.opcion_empresa_abierta;
                return result;
            }

            Elredor.Neutral_BBDD.Neutral_BBDD bd = new Elredor.Neutral_BBDD.Neutral_BBDD();
            try
            {
                if (!bd.connectDataBase(getParametrosConexion(cPlusPath)))
                {
                    result.tipoErrorConexion = CPlus.TipoErrorConexion.problema_general;
                    return result;
                }
                DataSet ds = new DataSet("CPlus");
                DataTable companies = new DataTable("Companies");
                DataTable periods = new DataTable("Periods");
                bd.consulta(Resources.Strings.CPlusImportBR_Queries_Companies, companies);
                bd.consulta(Resources.Strings.CPlusImportBR_Queries_Periods, periods);
                ds.Tables.Add(companies);
                ds.Tables.Add(periods);
                if (companies.Rows.Count > 0)
                    ds.WriteXml(result.Data);
                result.tipoErrorConexion = CPlus.TipoErrorConexion.ninguno;
            }
            catch (Exception e)
            {
                WriteLog(e);
                result.tipoErrorConexion = CPlus.TipoErrorConexion.problema_general;
            }
            finally
            {
                bd.disconnectDataBase();
                bd.Dispose();
            }
            return result;
        }
    }
}
