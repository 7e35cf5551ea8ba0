/*
 * Builds usage-statistics XML for logins and for batches sent to and received from OCR, then
 * encrypts each document and posts it to a statistics URL. Each Generate method builds an XElement
 * tree, passes its text to StoreStats and returns true. Nothing here waits for the post or reports
 * its outcome. The login record also carries the repository's document count and, when
 * CompanyPeriodBR returns one, its company-period usage element. The constructor sets the
 * repository and database through SetWorkingRepository and SetWorkingDataBase.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using Elredor.DocumentRepository;
using Elredor.NavegaDoc.Data;
using Elredor.NavegaDoc.Utils;
using Elredor.Neutral_BBDD;
using static Elredor.Neutral_BBDD.Estructuras;
using Elredor.JalveZo;
using Elredor.WebHelper;

namespace Elredor.NavegaDoc.BusinessRules
{
    public class StadisticsBR : Elredor.JalveZo.AsyncInvoker
    {
        private RepositoryHelper _repository;
        private ParametrosConexion _connectionParams;
        private Elredor.Neutral_BBDD.Neutral_BBDD _db;
        private Session _currentSession;
        private NavegadocProfile _Perfil;


        public StadisticsBR(RepositoryHelper working_repository, Session current_session, ParametrosConexion connection_params)
        {
            // _db is set to null first so that SetWorkingDataBase finds no old connection to close
            // on its first call.
            _db = null;
            _currentSession = current_session;
            _connectionParams = connection_params;

            SetWorkingRepository(working_repository);
            SetWorkingDataBase(connection_params);

            _Perfil = new NavegadocProfile();
        }

        private static string _passwordEncript = @"ENCRYPTION_PASSWORD";
        private static string _seedEncript = @"ENCRYPTION_SEED";

        public bool SetWorkingRepository(RepositoryHelper working_repository)
        {
            _repository = working_repository;
            return true;
        }
        /// <summary>
        /// Replaces the connection, disconnecting and disposing any previous one first, and always
        /// returns true.
        /// </summary>
        public bool SetWorkingDataBase(ParametrosConexion connection_params)
        {
            _connectionParams = connection_params;

            if (_db != null)
            {
                _db.disconnectDataBase();
                _db.Dispose();
            }
            _db = new Elredor.Neutral_BBDD.Neutral_BBDD();
            _db.connectDataBase(connection_params);
            return true;
        }

        public bool GenerateLoginStadistics(string tipo_version, string user_id, string version, int producto, string numero_serie, string huella, string act_key, string final_company)
        {

            // The document count is read at call time and goes into NumeroDocumentos.
            int docCount = _repository.GetDocumentsCount();

            System.Xml.Linq.XElement content = new System.Xml.Linq.XElement("Session");
            content.Add(new System.Xml.Linq.XElement("FinalCompany", final_company));

            System.Xml.Linq.XElement login = new System.Xml.Linq.XElement("Login");
            login.Add(new System.Xml.Linq.XElement("UserId", user_id));
            login.Add(new System.Xml.Linq.XElement("TipoVersion", tipo_version));

            login.Add(new System.Xml.Linq.XElement("Version", version));
            login.Add(new System.Xml.Linq.XElement("NumeroDocumentos", docCount));
            login.Add(new System.Xml.Linq.XElement("Producto", producto));
            login.Add(new System.Xml.Linq.XElement("NumeroSerie", numero_serie));

            content.Add(login);

            CompanyPeriodBR comPerBR = new CompanyPeriodBR(_connectionParams, _repository, null);
            // When this returns null, the usage element is simply left out of the record.
            System.Xml.Linq.XElement empresasDataPagas = comPerBR.GetCompanyPeriodUsage();
            if(empresasDataPagas!=null)
            {
                content.Add(empresasDataPagas);
            }


            StoreStats(content.ToString());
            return true;
        }

        /// <summary>
        /// Uses the profile created in the constructor for caller_id. The received variant below
        /// creates a fresh profile on every call.
        /// </summary>
        public bool GenerateSendOCRStadistics(string batch_guid, int numero_documentos, string guid_empresa, string guid_ejercicio)
        {
            System.Xml.Linq.XElement content = new System.Xml.Linq.XElement("Envio");

            System.Xml.Linq.XElement ocrSent = new System.Xml.Linq.XElement("DocumentosEnviadosOCR");
            ocrSent.Add(new System.Xml.Linq.XAttribute("caller_id", _Perfil.callerId));
            ocrSent.Add(new System.Xml.Linq.XAttribute("UserId", _currentSession.UserId));
            ocrSent.Add(new System.Xml.Linq.XAttribute("batch_guid", batch_guid));

            ocrSent.Add(new System.Xml.Linq.XAttribute("guid_empresa", guid_empresa));
            ocrSent.Add(new System.Xml.Linq.XAttribute("guid_ejercicio", guid_ejercicio));
            ocrSent.Add(new System.Xml.Linq.XAttribute("NumeroDocumentos", numero_documentos));
            content.Add(ocrSent);


            StoreStats(content.ToString());
            return true;
        }

        public bool GenerateRecivedOCRStadistics(string batch_guid, int numero_documentos, string guid_empresa, string guid_ejercicio, int documentos_ok, int documentos_error)
        {
            // Replaces the shared profile before reading callerId, so later calls to the sent
            // variant also see this new profile.
            _Perfil = new NavegadocProfile();

            System.Xml.Linq.XElement content = new System.Xml.Linq.XElement("Envio");

            System.Xml.Linq.XElement ocrSent = new System.Xml.Linq.XElement("DocumentosRecibidosOCR");
            ocrSent.Add(new System.Xml.Linq.XAttribute("caller_id", _Perfil.callerId));
            ocrSent.Add(new System.Xml.Linq.XAttribute("UserId", _currentSession.UserId));
            ocrSent.Add(new System.Xml.Linq.XAttribute("batch_guid", batch_guid));

            ocrSent.Add(new System.Xml.Linq.XAttribute("guid_empresa", guid_empresa));
            ocrSent.Add(new System.Xml.Linq.XAttribute("guid_ejercicio", guid_ejercicio));
            ocrSent.Add(new System.Xml.Linq.XAttribute("NumeroDocumentos", numero_documentos));
            ocrSent.Add(new System.Xml.Linq.XAttribute("DocumentosOK", documentos_ok));
            ocrSent.Add(new System.Xml.Linq.XAttribute("DocumentosError", documentos_error));
            content.Add(ocrSent);


            StoreStats(content.ToString());
            return true;
        }

        /// <summary>
        /// Encrypts the XML text, turns the result into ASCII bytes and wraps them in a stream
        /// rewound to the start for the upload.
        /// </summary>
        private void StoreStats(string stats_document)
        {
            string encriptedContent = Utils.Utils.Encrypt(stats_document, _passwordEncript, _seedEncript);

            byte[] statArray = Encoding.ASCII.GetBytes(encriptedContent);
            MemoryStream strContent = new MemoryStream(statArray);
            strContent.Seek(0, SeekOrigin.Begin);

            // The URL comes from the StatisticsUrl app setting, with a built-in default when the
            // setting is absent.
            WebWrapper web = new WebWrapper(System.Configuration.ConfigurationManager.AppSettings["StatisticsUrl"] ?? @"http://stats.example/stat");
            // Posts the stream as XML, passing this object as the async caller, and returns
            // without waiting for the response.
            web.InvocarAsincrono(Acciones.Post, string.Empty, string.Empty, strContent, ContentType.XML, this);


        }



    }
}
