/*
 * Controller for the export wizard form. SetExportationType reads the data to export and chooses
 * invoice-only mode when it contains an Invoice table. readXMLDestinoDatos then loads the
 * destinations XML into the view's DataSet and filters it by that mode, so the two must be called
 * in that order; until then the mode is with_entries, the enum's zero value. Export calls
 * CreateInterfaz to load a plugin assembly from the executable path, runs the plugin's Export and
 * copies its result stream.
 */
using System;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using System.Data;
using System.Security.Permissions;
using System.Security.Policy;
using System.Security.Principal;
using Elredor.Import_Export;
using static Elredor.Neutral_BBDD.Estructuras;
using Elredor.Import_Export.Wizard;
using Elredor.ContamaticaUtils;
using Elredor.Neutral_BBDD;
namespace Elredor.Import_Export.Wizard
{
  public class frmExportacionController
  {
    public frmExportacion theView;

    #region Enumerados para ExportationType
    public enum ExportationType
    {
      with_entries,
      only_invoice
    }


    /// <summary>
    /// This defaults to with_entries until SetExportationType has run.
    /// </summary>
    ExportationType exportationType { get; set; }
    #endregion

    /// <summary>
    /// The plugin is held untyped and cast in Export according to the interface name it was found
    /// by.
    /// </summary>
    object iExportacion;

    #region Constructores
    [Obsolete("Tendremos que ir quitando todos los controladores antiguos cuando tengamos tiempo")]
    public frmExportacionController(frmExportacion view)
    {
      theView = view;
    }


    #endregion

    /// <summary>
    /// Always replaces the view's xmlExportingData, even when the file is missing. Returns an empty
    /// DataView if the file is absent or reading and filtering throw, for example when there is no
    /// DestinoDatos table.
    /// </summary>
    public DataView readXMLDestinoDatos(String rutaXML, String idOrigenContable)
    {
      DataView dataViewDestinos = new DataView();
      theView.xmlExportingData = new DataSet();

      if(!File.Exists(rutaXML))
        return dataViewDestinos;


      try
      {
        theView.xmlExportingData.ReadXml(rutaXML);

        string rowfilter = string.Empty;

        // In invoice-only mode the filter ignores idOrigenContable and keeps destinations whose
        // AccountingData is 0. Otherwise it matches IDSoftware with quotes doubled, so O'X becomes
        // IDSoftware = 'O''X'.
        if(exportationType == ExportationType.only_invoice)
          rowfilter = "AccountingData = 0";
        else
          rowfilter = "IDSoftware = '" + (idOrigenContable ?? string.Empty).Replace("'", "''") + "'";


        theView.xmlExportingData.Tables["DestinoDatos"].DefaultView.RowFilter = rowfilter;
        dataViewDestinos = theView.xmlExportingData.Tables["DestinoDatos"].DefaultView;

        return dataViewDestinos;
      }
      catch
      { }

      return dataViewDestinos;
    }

    /// <summary>
    /// Proceso de exportación del asiento seleccionado
    /// </summary>
    /// <param name="Data"></param>
    /// <param name="assemblyName"></param>
    /// <param name="interfaceName"></param>
    /// <returns></returns>
    public bool Export(Stream Data, string assemblyName, string interfaceName, Stream exportationDataResult)
    {

    
        // The result depends only on whether a plugin was created; a null output stream still
        // counts as exported.
        bool bExportado = true;

        if (CreateInterfaz(assemblyName, interfaceName))
        {
          //exportacion

          Stream outputFile;

          // Any name other than "IExportacionFiscal" is cast to IExportacion. A plugin found under
          // another name throws InvalidCastException here, and nothing in this method catches it.
          if (interfaceName == "IExportacionFiscal")
            outputFile = ((Interfaces.IExportacionFiscal)iExportacion).Export(theView, Data);
          else
            outputFile = ((Interfaces.IExportacion)iExportacion).Export(theView, Data);


          if (outputFile != null)
          {
            // Rewinding makes the copy start from the plugin's first byte, even if it left the
            // position at the end.
            if (outputFile.CanSeek)
              outputFile.Seek(0, SeekOrigin.Begin);

            StreamHelper.CopyStream(outputFile, exportationDataResult);
          }           

          bExportado = true;
        }
        else
        {
          bExportado = false;
        }

        return bExportado;
      }

    /// <summary>
    /// The stream is rewound before reading and again afterwards so the caller can pass the same
    /// stream to Export. A non-seekable stream is left consumed.
    /// </summary>
    public void SetExportationType(Stream xmlData)
    {
      DataSet dsData = new DataSet();

      if(xmlData.CanSeek)
        xmlData.Seek(0, SeekOrigin.Begin);

      dsData.ReadXml(xmlData);

      if(dsData.Tables.Contains("Invoice"))
        exportationType = ExportationType.only_invoice;
      else
        exportationType = ExportationType.with_entries;

      if(xmlData.CanSeek)
        xmlData.Seek(0, SeekOrigin.Begin);

    }

    /// <summary>
    /// The field is cleared first so a failed lookup leaves no earlier plugin behind. The first
    /// public concrete class with an interface of that name, matched ignoring case, is instantiated
    /// and wins. A missing file or any exception returns false.
    /// </summary>
    public bool CreateInterfaz(string assemblyName, string interfaceName)
    {
      assemblyName = Import.getExePath() + assemblyName;

      if (!System.IO.File.Exists(assemblyName))
      {
        return false;
      }

      try
      {
        iExportacion = null;

        Assembly assembly = Assembly.LoadFile(assemblyName);

        foreach (Type type in assembly.GetTypes())
        {
          if (type.IsClass && !type.IsAbstract && type.IsPublic) //Solo clases públicas,concretas
          {
            Type ipluginInterface = type.GetInterface(interfaceName, true);

            if (ipluginInterface != null)
            {
              iExportacion = Activator.CreateInstance(type);
              return true;
            }
          }
        }
      }
      catch
      { }

      return false;
    }



    /// <summary>
    /// Converts the executing assembly's CodeBase URI to a local file path and returns its
    /// directory.
    /// </summary>
    public static string ObtenerPathEjecutable()
    {
      return System.IO.Path.GetDirectoryName(new Uri(System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath);
    }
  }
}
