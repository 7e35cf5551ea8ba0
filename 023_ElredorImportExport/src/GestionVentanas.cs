/*
 * Finds the window-management plugin for one accounting period and relays its results and events.
 * The constructor stores the connection parameters and period GUID, then calls getPeriodData to
 * read the period's row from the database. It takes that row's GUID_SWG value and matches it
 * against the GUID of each OrigenDatos entry in OrigenesDatos.xml, which sits in the application
 * base directory. From the matching entry it loads the assembly and creates the plugin,
 * subscribing to its three events. The public methods delegate to that plugin, or return default
 * values when none was loaded.
 */
using System;
using System.Xml.Linq;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.Xml.XPath;
using System.Data;
using static Elredor.Neutral_BBDD.Estructuras;
using Elredor.Import_Export;

namespace Elredor.Import_Export
{
  public class GestionVentanas : Interfaces.IGestionVentanas
  {
    private string PeriodGuid;
    private ParametrosConexion ConnectionParams;

    private Interfaces.IGestionVentanas iGestorVentanas;

    /// <summary>
    /// The fields must be set before ObtenerInterfaceImportacion runs, because getPeriodData opens
    /// its connection with ConnectionParams.
    /// </summary>
    public GestionVentanas(ParametrosConexion ConnectionParams, string PeriodGuid)
    {
      this.ConnectionParams = ConnectionParams;
      this.PeriodGuid = PeriodGuid;

      //Obtenemos el origen de datos especifico del periodo
      ObtenerInterfaceImportacion(PeriodGuid);
    }

    private void ObtenerInterfaceImportacion(string periodGuid)
    {
      //inicializamos el modulo de importación
      XElement xDoc = XElement.Load(AppDomain.CurrentDomain.BaseDirectory + "OrigenesDatos.xml");
      // A null row means the period was not found or the query failed; iGestorVentanas then stays
      // null and every delegating method returns its default.
      DataRow dr = getPeriodData(periodGuid);

      if(dr != null)
      {
        string guid_swg = dr["GUID_SWG"].ToString();

        foreach(XElement xe in xDoc.XPathSelectElements("//OrigenDatos"))
          {
          XElement el_guid = xe.XPathSelectElement("descendant::GUID");

          // The comparison is an exact, case-sensitive string match between the period's GUID_SWG
          // and the entry's GUID text.
          if(el_guid != null && guid_swg == el_guid.Value.ToString())
            {
            XElement el_assembly = xe.XPathSelectElement("descendant::Assembly");
            // The Assembly element holds a path relative to the application base directory, joined
            // by plain concatenation.
            string ruta_ensamblado = AppDomain.CurrentDomain.BaseDirectory + el_assembly.Value.ToString();

            // A missing assembly file only skips this entry, so a later OrigenDatos entry with the
            // same GUID can still supply the plugin.
            if(!File.Exists(ruta_ensamblado))
              continue;

            // Any failure here is swallowed, including load errors, type-loading errors from
            // GetTypes, and a null result from the cast below when the matched interface is a
            // different type with the same name.
            try
              {
              Assembly assembly = Assembly.LoadFile(ruta_ensamblado);

              foreach(Type type in assembly.GetTypes())
                {
                if(type.IsClass && !type.IsAbstract && type.IsPublic) //Solo clases públicas,concretas
                  {
                  // The interface is matched by name, ignoring case, not by type identity.
                  Type ipluginInterface = type.GetInterface("IGestionVentanas", true);

                  if(ipluginInterface != null)
                    {
                    // Each matching class reassigns the field, so the last match across all types
                    // and entries is the one the delegating methods use.
                    iGestorVentanas = Activator.CreateInstance(type) as Interfaces.IGestionVentanas;

                    iGestorVentanas.CambioVentana += iGestorVentanas_CambioVentana;
                    iGestorVentanas.GrabarDocumento += iGestorVentanas_GrabarDocumento;
                    iGestorVentanas.SaltarDocumento += iGestorVentanas_SaltarDocumento;
                    }
                  }
                }
              }
            catch { }
            }
          }
      }
   }

    /// <summary>
    /// Returns the first row of the period query, or null when no row comes back or any database
    /// error occurs. Single quotes in the GUID are doubled, and a null GUID becomes an empty
    /// string, so O'X becomes 'O''X' in the WHERE clause.
    /// </summary>
    public DataRow getPeriodData(String PeriodGUID)
    {
      DataTable p_dtResult = new DataTable();
      String sSql = String.Format(@"SELECT EJE.*, INSWG.FIELD01, INSWG.GUID_SWG, EMP.NOMBRE
                FROM CMT_EJERCICIO EJE
                INNER JOIN INSTANCESSWG INSWG ON EJE.GUID_INSTANCESWG = INSWG.GUID_INSTANCESWG
                INNER JOIN CMT_EMPRESA EMP ON EJE.GUIDEMPRESA = EMP.GUIDEMPRESA
                WHERE EJE.GUIDEJERCICIO = '{0}' ", (PeriodGUID ?? string.Empty).Replace("'", "''"));

      try
      {
        Elredor.Neutral_BBDD.Neutral_BBDD BBDD = new Elredor.Neutral_BBDD.Neutral_BBDD();
        BBDD.connectDataBase(ConnectionParams);
        BBDD.consulta(sSql, p_dtResult);
        BBDD.disconnectDataBase();
        BBDD = null;
      }
      catch { }

      if(p_dtResult.Rows.Count > 0)
      {
        return p_dtResult.Rows[0];
      }

      return null;
    }

    #region implementación de métodos

    /// <summary>
    /// Without a plugin this returns an empty Rectangle: zero position and zero size.
    /// </summary>
    public Rectangle EstablecerPosicionVentana()
    {
      if (iGestorVentanas == null)
        return new Rectangle();

      return iGestorVentanas.EstablecerPosicionVentana();
    }


    /// <summary>
    /// Without a plugin this returns 0 instead of a process id.
    /// </summary>
    public int GetMainProcessId()
    {
      if(iGestorVentanas == null)
      {
        return 0;
      }

      return iGestorVentanas.GetMainProcessId();
    }
    #region eventos de IGestorVentanas

    /// <summary>
    /// The relay handlers pass the plugin's sender through unchanged, so subscribers see the plugin
    /// object as sender, not this wrapper.
    /// </summary>
    private void iGestorVentanas_SaltarDocumento(object sender, EventArgs e)
    {
      if (SaltarDocumento != null) SaltarDocumento(sender, e);
    }

    private void iGestorVentanas_GrabarDocumento(object sender, EventArgs e)
    {
      if (GrabarDocumento != null) GrabarDocumento(sender, e);
    }

    private void iGestorVentanas_CambioVentana(object sender, EventArgs e)
    {
      if (CambioVentana != null) CambioVentana(sender, e);
    }


    //Implementación de la interface IGestionVentanas
    public event EventHandler SaltarDocumento;
    public event EventHandler GrabarDocumento;
    public event EventHandler CambioVentana;
    #endregion


    #endregion
  }
}
