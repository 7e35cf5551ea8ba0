using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Reflection;
using Elredor.Import_Export;
using Elredor.Import_Export.Data;
using Elredor.NavegaDoc.Utils;
using static Elredor.Import_Export.Interfaces;

namespace Elredor.DTS.Contanet
{
    /// <summary>
    /// Lógica del conector de Contanet. Contanet se maneja por su servidor OLE (llamadas por nombre, como a un objeto
    /// COM); sin COM (Mono) se toma su suplencia stubs/Contanet. La parte que trabaja sólo sobre los datos de NavegaDoc
    /// (rutas, conflictos de cuentas) no lo necesita.
    /// </summary>
    public class ContanetBR : AsyncInvoker, IDisposable
    {
        /// <summary>Identificador del servidor OLE de Contanet (perdido: marcador).</summary>
        private const string OLE_SERVER_PROGID = "#ContanetOleServer";
        /// <summary>Suplencia del servidor OLE cuando el ProgID no da ninguno (stubs/Contanet).</summary>
        private const string OLE_SERVER_STAND_IN = "ContanetOLE.Servidor, Contanet";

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
            Type serverType = null;
            try
            {
                serverType = Type.GetTypeFromProgID(OLE_SERVER_PROGID);
            }
            catch (Exception)
            {
                // Sin COM (p. ej. fuera de Windows) no hay ProgID.
            }
            serverType = serverType ?? Type.GetType(OLE_SERVER_STAND_IN);
            if (serverType != null)
                oleServer = Activator.CreateInstance(serverType);
            return oleServer != null;
        }

        /// <summary>Llamada por nombre a un método del servidor OLE.</summary>
        internal object Call(string member, params object[] args)
        {
            return oleServer.GetType().InvokeMember(member, BindingFlags.InvokeMethod, null, oleServer, args);
        }

        public string GetActiveDirectory()
        {
            return (string)oleServer.GetType().InvokeMember("DirectorioActivo", BindingFlags.GetProperty, null, oleServer, null);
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
            return (bool)Call("AbrirEmpresa", companyPath, password);
        }

        public void CloseCompany()
        {
            Call("CerrarEmpresa");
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
        /// Da de alta en Contanet las cuentas nuevas cuyo código (cuenta) aún no tiene; true si todas quedan dadas de alta.
        /// </summary>
        public bool generateBookAccounts(MAESTROCONTABLE.CUENTANUEVADataTable accounts)
        {
            bool result = true;
            foreach (DataRow account in accounts.Rows)
            {
                string code = account["cuenta"] as string;
                if (!ExitsAccountCodeInContanet(code))
                    result = (bool)Call("AltaCuenta", code, account["TITULO"] as string, account["NIF"] as string) && result;
            }
            return result;
        }

        /// <summary>
        /// Pasa cada asiento con sus apuntes (DEBE_HABER "0" debe, "1" haber) a Contanet, vinculado a su documento, y lo
        /// marca con su resultado (RESULTADOExport, EXPORTSTATE): exportado, o error si Contanet rechaza algún apunte.
        /// </summary>
        public void generateEntries(MAESTROCONTABLE exportData)
        {
            foreach (MAESTROCONTABLE.ASIENTORow entry in exportData.ASIENTO.Rows)
            {
                DataRow[] lines = exportData.APUNTE.Select(string.Format("NUMASIENTO = '{0}'", entry["NUMASIENTO"]));
                bool exported = lines.Length > 0;
                if (exported)
                {
                    int number = (int)Call("NuevoAsiento", lines[0]["FECHA"] as string, lines[0]["GUID_EFF2"] as string);
                    foreach (DataRow line in lines)
                    {
                        decimal amount = Convert.ToDecimal(line["IMPORTE"] as string, CultureInfo.CurrentCulture);
                        bool debit = line["DEBE_HABER"] as string == "0";
                        exported = (bool)Call("NuevoApunte", number, line["COD_SUBCTA"] as string, line["COD_CONTRA"] as string, line["CONCEPTO"] as string, debit ? amount : 0m, debit ? 0m : amount) && exported;
                    }
                }
                entry["RESULTADOExport"] = entry["EXPORTSTATE"] = ((int)(exported ? ImportExportEnums.ExportResult.Exported : ImportExportEnums.ExportResult.Error)).ToString();
            }
        }

        /// <summary>
        /// Siguiente código tras beginAccount, de su misma longitud, que no está ni en Contanet ni entre las cuentas
        /// nuevas de la exportación.
        /// </summary>
        public string ProposeNextAccountCode(string beginAccount, MAESTROCONTABLE exportData)
        {
            string code = beginAccount;
            do
                code = (long.Parse(code) + 1).ToString().PadLeft(beginAccount.Length, '0');
            while (ExitsAccountCodeInContanet(code) || exportData.CUENTANUEVA.Select(string.Format("cuenta = '{0}'", code)).Length > 0);
            return code;
        }

        public bool ExitsAccountCodeInContanet(string accountCode)
        {
            return (bool)Call("ExisteCuenta", accountCode);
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
