using System;
using System.Data;
using System.IO;
using Elredor.Import_Export.Data;
using Elredor.NavegaDoc.Utils;
using static Elredor.Import_Export.Interfaces;

namespace Elredor.DTS.Contanet
{
    /// <summary>
    /// Lógica del conector de Contanet. Contanet se maneja por su servidor OLE, cuyo identificador y llamadas se han
    /// perdido: InitializeOleServer no lo encuentra y las operaciones que lo necesitan lo indican en su resultado
    /// (sin conexión). La parte que trabaja sólo sobre los datos de NavegaDoc (rutas, conflictos de cuentas) no lo necesita.
    /// </summary>
    public class ContanetBR : AsyncInvoker, IDisposable
    {
        /// <summary>Identificador del servidor OLE de Contanet (perdido: marcador).</summary>
        private const string OLE_SERVER_PROGID = "#ContanetOleServer";

        public enum TipoEmpresa
        {
            abierta,
            no_existe_ruta,
            protegida
        }

        public event EventHandler<Elredor.Import_Export.Interfaces.AdditionalProgressInformationEventArgs> AdditionalProgressInformation;
        public event EventHandler<Elredor.Import_Export.Interfaces.CompanyConflictEventArgs> CompanyConflict;

        private object oleServer;
        private object updatingParams;
        private ImportData.CompanyDataTable companies;
        private ImportData.PeriodDataTable periods;

        public ContanetBR()
        {
        }

        public ContanetBR(ImportData.CompanyDataTable companies, ImportData.PeriodDataTable periods)
        {
            this.companies = companies;
            this.periods = periods;
        }

        /// <summary>
        /// Los ejercicios de NavegaDoc sin código de empresa toman el de su empresa.
        /// </summary>
        public static void normalizePeriodData(ImportData.CompanyDataTable companies, ImportData.PeriodDataTable periods)
        {
            foreach (ImportData.PeriodRow period in periods.Rows)
            {
                if (!string.IsNullOrEmpty(period["CodigoEmpresa"].ToString()) || period.IsNull("Company_Id"))
                    continue;
                DataRow[] company = companies.Select("Company_Id = " + period["Company_Id"]);
                if (company.Length > 0)
                    period["CodigoEmpresa"] = company[0]["CodigoEmpresa"];
            }
        }

        public bool InitializeOleServer()
        {
            try
            {
                Type serverType = Type.GetTypeFromProgID(OLE_SERVER_PROGID);
                if (serverType != null)
                    oleServer = Activator.CreateInstance(serverType);
            }
            catch (Exception)
            {
                // Sin COM (p. ej. fuera de Windows) no hay servidor.
                oleServer = null;
            }
            return oleServer != null;
        }

        public string GetActiveDirectory()
        {
            return string.Empty;
        }

        /// <summary>
        /// Ruta física de la empresa de Contanet (codigodts de COMPANYOWNER); la contraseña se deja vacía.
        /// </summary>
        public static string getCompanyPath(MAESTROCONTABLE.COMPANYOWNERDataTable companyOwner, ref string password)
        {
            password = string.Empty;
            if (companyOwner.Rows.Count == 0)
                return string.Empty;
            return DTS_Utils.Utils.TransformNavegadocFilePathToPhisicalFilePath(companyOwner.Rows[0]["codigodts"].ToString().Trim());
        }

        public TipoEmpresa OpenCompany(ref string password, string companyPath)
        {
            if (oleServer == null || !Directory.Exists(companyPath))
                return TipoEmpresa.no_existe_ruta;
            return OpenCompany(companyPath, ref password) ? TipoEmpresa.abierta : TipoEmpresa.protegida;
        }

        public bool OpenCompany(string companyPath, ref string password)
        {
            return false;
        }

        public void CloseCompany()
        {
        }

        public bool isConnectionWithContanetOK()
        {
            return oleServer != null;
        }

        public void AddUpdatingParams(object updatingParams)
        {
            this.updatingParams = updatingParams;
        }

        /// <summary>
        /// Da de alta en Contanet las cuentas nuevas: sin el servidor no se exporta ninguna.
        /// </summary>
        public bool generateBookAccounts(MAESTROCONTABLE.CUENTANUEVADataTable accounts)
        {
            return false;
        }

        /// <summary>
        /// Pasa los apuntes a Contanet y marca cada asiento con su resultado: sin el servidor, no exportado.
        /// </summary>
        public void generateEntries(MAESTROCONTABLE exportData)
        {
            foreach (MAESTROCONTABLE.ASIENTORow entry in exportData.ASIENTO.Rows)
            {
                entry["RESULTADOExport"] = "0";
            }
        }

        public string ProposeNextAccountCode(string beginAccount, MAESTROCONTABLE exportData)
        {
            throw new InvalidOperationException("Contanet");
        }

        public bool ExitsAccountCodeInContanet(string accountCode)
        {
            throw new InvalidOperationException("Contanet");
        }

        /// <summary>
        /// Resuelve un conflicto: la cuenta de NavegaDoc toma los datos de la existente en Contanet o un código nuevo,
        /// y con el código nuevo los apuntes y contrapartidas de la cuenta pasan a él.
        /// </summary>
        public static void UpdateExportData(MAESTROCONTABLE exportData, DataRow newAccount, DataRow existingAccount, string newCode, bool modifyExportFile)
        {
            if (exportData == null || newAccount == null || existingAccount == null)
                return;
            string code = newAccount["cuenta"] as string;
            newAccount["CONFLICT"] = "0";
            if (!modifyExportFile)
            {
                newAccount["NIF"] = existingAccount["NIF"];
                newAccount["TITULO"] = existingAccount["TITULO"];
                newAccount["ACCION"] = "3";
                return;
            }
            if (string.IsNullOrEmpty(newCode))
                return;
            newAccount["cuenta"] = newCode;
            newAccount["ACCION"] = "2";
            foreach (DataRow apunte in exportData.APUNTE.Select(string.Format("COD_SUBCTA = '{0}'", code)))
                apunte["COD_SUBCTA"] = newCode;
            foreach (DataRow apunte in exportData.APUNTE.Select(string.Format("COD_CONTRA = '{0}'", code)))
                apunte["COD_CONTRA"] = newCode;
        }

        /// <summary>
        /// Cuentas nuevas de la exportación que ya existen en Contanet: quedan en conflicto y se devuelven.
        /// </summary>
        public DataTable ValidateAccounts(MAESTROCONTABLE exportData)
        {
            DataTable existing = exportData.CUENTANUEVA.Clone();
            foreach (DataRow account in exportData.CUENTANUEVA.Rows)
            {
                if (ExitsAccountCodeInContanet(account["cuenta"].ToString()))
                {
                    account["CONFLICT"] = "1";
                    existing.ImportRow(account);
                }
            }
            return existing;
        }

        /// <summary>
        /// Datos de las empresas y ejercicios elegidos, leídos de Contanet, en el XML de importación.
        /// </summary>
        public Stream getGlobalData(DataTable companiesSelected, DataTable periodsSelected)
        {
            if (!isConnectionWithContanetOK())
                throw new InvalidOperationException("Contanet");
            DataSet data = new DataSet("Importacion");
            data.Tables.Add(companiesSelected.Copy());
            data.Tables.Add(periodsSelected.Copy());
            MemoryStream result = new MemoryStream();
            data.WriteXml(result);
            result.Seek(0, SeekOrigin.Begin);
            return result;
        }

        public void Dispose()
        {
            oleServer = null;
        }
    }
}
