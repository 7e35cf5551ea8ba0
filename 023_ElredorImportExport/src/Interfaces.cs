/*
 * Holds the shared types of the import and export module as nested members of one class:
 * message-carrying event arguments, enums for entities, posting results, wizard steps and update
 * kinds, and the contracts that plugin assemblies implement. GestionVentanas and
 * frmExportacionController find plugins by reflection, matching these interfaces by their name
 * string. Renaming an interface therefore stops plugin discovery even though the code still
 * compiles.
 */
using System;
using System.IO;
using System.Xml.Linq;
using System.Windows.Forms;
using System.Data;
using System.Drawing;
using Elredor.Import_Export.Data;
using C1.Win.C1FlexGrid;
using C1.Win.C1Ribbon;

namespace Elredor.Import_Export
  {
  public class Interfaces
    {
    #region Eventos

    public class CompanyConflictEventArgs : EventArgs
      {
      #region Constructores

      public CompanyConflictEventArgs(string message)
        {
        this.Message = message;
        }
      #endregion

      #region Propiedades

      public string Message { get; set; }
      #endregion
      }

    public class AdditionalProgressInformationEventArgs : EventArgs
      {
      #region Constructores

      public AdditionalProgressInformationEventArgs(string message)
        {
        this.Message = message;
        }
      #endregion

      #region Propiedades

      public string Message { get; set; }
      #endregion
      }
    #endregion

    public enum EntityType
    {
        cliente,
        proveedor,
        desconocido,
        acreedor
    }

    public enum ResultadoContabilizacion
      {
      correcto,
      incorrecto,
      error,
      desconocido
      }

    /// <summary>
    /// Plugins return these values from IImportacionContable.Import, and enum constants are
    /// compiled into the calling assembly as numbers. Inserting or reordering members shifts the
    /// numbers later members get. Members such as ok and OK are distinct values.
    /// </summary>
    public enum StepType
    {
      cancel,
      ok,
      final_step,
      next_step,
      same_step,
      previous_step,
      resumen_step,
      resumen_exec_step,
      // Steps as the wizards of the A3 (012), Contanet (014) and generic DTS (002) plug-ins name them.
      OK,
      Exit,
      Back,
      step0,
      step3,
      step5,
      step7,
      import,
      finish,
      previous,
      Unknown,
      View,
      Process
    }

    public enum TerceroType
      {
      Empresa,
      Ejercicio
      }

    public enum TipoActualizacion
    {
      rapida,
      completa
    }
    //---------------------------------------------------

    //Interfaces
    public interface IExportacionFiscal
    {
      /// <summary>
      /// frmExportacionController rewinds a returned stream when it can seek and copies it to the
      /// caller's stream. A null return produces no output.
      /// </summary>
      Stream Export(IWin32Window parent, Stream Data);
    }

    /// <summary>
    /// This has the same signature as IExportacionFiscal; the controller picks which cast to use
    /// from the interface name string.
    /// </summary>
    public interface IExportacion
    {
      Stream Export(IWin32Window parent, Stream Data);
    }

    public interface IImportacionFiscal
    {
      Stream Import(IWin32Window parent, Stream imported_data);
    }

    public interface IImportacionContable
    {
      StepType Import(IWin32Window parent, Stream xmlResult, ImportData.CompanyDataTable companiesInNavegadoc, ImportData.PeriodDataTable periodsInNavegadoc);
    }

    public interface IContabilizadorQDocs
    {
      bool CheckSoftwareOptions(XElement connection_info);

      XElement LinkAsiento(XElement info_asiento);

      bool UnlinkAsiento(XElement info_asiento);

      XElement ObtenerAsiento(XElement info_asiento);
    }

    /// <summary>
    /// This is implemented both by the GestionVentanas wrapper and by the plugin it loads, so both
    /// raise the same three events.
    /// </summary>
    public interface IGestionVentanas
    {
      Rectangle EstablecerPosicionVentana();

      int GetMainProcessId();

      event EventHandler SaltarDocumento;

      event EventHandler GrabarDocumento;

      event EventHandler CambioVentana;
    }

    public interface IGestion
    {
      DataRow ManageCompanySources(DataTable companies, DataTable periods, DataRow instance);

      void ShowCompanyInformationForm(DataRow company, DataTable periods, DataRow instance);
    }
    //---------------------------------------------------
  }
}
