// Stand-in for the Contanet OLE automation server (the accounting package's COM server) that 014 ContanetBR
// creates from its ProgID and AccountingEntryLinker uses; there is no COM under Mono, so ContanetBR takes this
// class when the ProgID gives nothing. Only the members 014 calls. A company is a folder; the stand-in keeps its
// accounts, entries and their documents in Contanet.xml inside it (a company with a CLAVE there is protected).
using System;
using System.Data;
using System.IO;
using System.Linq;

namespace ContanetOLE
{
    public class Servidor
    {
        private const string FICHERO = "Contanet.xml";
        private DataSet empresa;
        private string ruta;

        /// <summary>Data folder of Contanet: CONTANET_DIR, else Contanet under the temporary folder.</summary>
        public string DirectorioActivo
        {
            get { return Environment.GetEnvironmentVariable("CONTANET_DIR") ?? Path.Combine(Path.GetTempPath(), "Contanet"); }
        }

        /// <summary>Opens the company of the folder; false when the folder is missing or the password is not its own.</summary>
        public bool AbrirEmpresa(string ruta, string clave)
        {
            CerrarEmpresa();
            if (!Directory.Exists(ruta))
                return false;
            DataSet datos = new DataSet("Empresa");
            datos.Tables.Add("EMPRESA").Columns.Add("CLAVE");
            datos.Tables.Add("CUENTA").Columns.AddRange(new[] { new DataColumn("CODIGO"), new DataColumn("TITULO"), new DataColumn("NIF") });
            datos.Tables.Add("ASIENTO").Columns.AddRange(new[] { new DataColumn("NUMERO", typeof(int)), new DataColumn("FECHA"), new DataColumn("DOCUMENTO") });
            datos.Tables.Add("APUNTE").Columns.AddRange(new[] { new DataColumn("NUMERO", typeof(int)), new DataColumn("SUBCUENTA"), new DataColumn("CONTRAPARTIDA"),
                new DataColumn("CONCEPTO"), new DataColumn("DEBE", typeof(decimal)), new DataColumn("HABER", typeof(decimal)) });
            if (File.Exists(Path.Combine(ruta, FICHERO)))
                datos.ReadXml(Path.Combine(ruta, FICHERO));
            string propia = datos.Tables["EMPRESA"].Rows.Count > 0 ? datos.Tables["EMPRESA"].Rows[0]["CLAVE"] as string : null;
            if (!string.IsNullOrEmpty(propia) && propia != clave)
                return false;
            empresa = datos;
            this.ruta = ruta;
            return true;
        }

        /// <summary>Writes the open company back to its folder and closes it.</summary>
        public void CerrarEmpresa()
        {
            if (empresa != null)
                empresa.WriteXml(Path.Combine(ruta, FICHERO));
            empresa = null;
        }

        public bool ExisteCuenta(string codigo)
        {
            return Abierta().Tables["CUENTA"].Rows.Cast<DataRow>().Any(r => (string)r["CODIGO"] == codigo);
        }

        /// <summary>Adds the account; false when the code is empty or already taken.</summary>
        public bool AltaCuenta(string codigo, string titulo, string nif)
        {
            if (string.IsNullOrEmpty(codigo) || ExisteCuenta(codigo))
                return false;
            empresa.Tables["CUENTA"].Rows.Add(codigo, titulo, nif);
            return true;
        }

        /// <summary>Opens a new entry of the document and gives its number (the next one of the company).</summary>
        public int NuevoAsiento(string fecha, string documento)
        {
            DataTable asientos = Abierta().Tables["ASIENTO"];
            int numero = asientos.Rows.Cast<DataRow>().Select(r => (int)r["NUMERO"]).DefaultIfEmpty(0).Max() + 1;
            asientos.Rows.Add(numero, fecha, documento);
            return numero;
        }

        /// <summary>Adds a line to the entry; false when the entry or the account does not exist.</summary>
        public bool NuevoApunte(int asiento, string subcuenta, string contrapartida, string concepto, decimal debe, decimal haber)
        {
            if (Asiento(asiento) == null || !ExisteCuenta(subcuenta))
                return false;
            empresa.Tables["APUNTE"].Rows.Add(asiento, subcuenta, contrapartida, concepto, debe, haber);
            return true;
        }

        /// <summary>Links the entry to the document; false when the entry does not exist.</summary>
        public bool VincularDocumento(int asiento, string documento)
        {
            DataRow fila = Asiento(asiento);
            if (fila != null)
                fila["DOCUMENTO"] = documento;
            return fila != null;
        }

        /// <summary>Unlinks the document from the entry, or from all its entries when asiento is 0; false when none was linked.</summary>
        public bool DesvincularDocumento(int asiento, string documento)
        {
            DataRow[] filas = Abierta().Tables["ASIENTO"].Rows.Cast<DataRow>()
                .Where(r => r["DOCUMENTO"] as string == documento && (asiento == 0 || (int)r["NUMERO"] == asiento)).ToArray();
            foreach (DataRow fila in filas)
                fila["DOCUMENTO"] = DBNull.Value;
            return filas.Length > 0;
        }

        /// <summary>Numbers of the entries linked to the document.</summary>
        public int[] AsientosDocumento(string documento)
        {
            return Abierta().Tables["ASIENTO"].Rows.Cast<DataRow>().Where(r => r["DOCUMENTO"] as string == documento).Select(r => (int)r["NUMERO"]).ToArray();
        }

        private DataRow Asiento(int numero)
        {
            return Abierta().Tables["ASIENTO"].Rows.Cast<DataRow>().FirstOrDefault(r => (int)r["NUMERO"] == numero);
        }

        private DataSet Abierta()
        {
            if (empresa == null)
                throw new InvalidOperationException("No hay empresa abierta");
            return empresa;
        }
    }
}
