/*
 * Keeps a client session and its credit balance in step with a REST service reached through a
 * WebWrapper built on Common.Site. Session sends login, logout, password-reset and token-check
 * requests, and every reply, synchronous or asynchronous, goes into one handler that dispatches on
 * the root XML element and, for "Resp", updates token, account ids and role in BuildSelfStatus.
 * When a request fails and the service host does not resolve, Session builds a login reply from
 * users and permissions stored on disk, which it writes after each online login that returns a
 * token. Saldo holds a Session and uses its token to request balance, movements and products,
 * storing parsed values in public fields and announcing them through its StatusUpdater event.
 * UpdateMovements and the asynchronous UpdateSaldo throw while the session token is empty.
 */
namespace Elredor.JalveZo
{
    using System;
    using System.Data;
    using System.Xml;
    using System.IO;
    using System.Net;
    using Elredor.WebHelper;
    using System.Collections.Generic;
    
    /// <summary>
    /// Clase encargada de controlar el saldo de la sesión actual
    /// </summary>
    public class Saldo
    {
        #region Miembros a nivel de clase

        /// <summary>
        /// Overwritten only when a "Saldo" reply carries a non-empty Credito attribute; if
        /// decimal.TryParse fails on that text it still writes its out argument, so the balance
        /// becomes 0 rather than keeping the previous value.
        /// </summary>
        public decimal saldoActual;
        /// <summary>
        /// Cache filled by the first GetProductsList call and returned as-is afterwards; nothing in
        /// this class clears it, so later calls send no request.
        /// </summary>
        DataTable mProductsList;
        /// <summary>
        /// Replaced by a new table on every "Movimientos" reply; if that reply has no
        /// MovimientoSaldo table it is left as a new empty table.
        /// </summary>
        public DataTable movementsList;
        /// <summary>
        /// Rebuilt from scratch on each "Saldo" reply. The columns are added without a type, so
        /// they default to string and hold the attribute text unparsed.
        /// </summary>
        public DataTable saldosEspeciales;
        
        /// <summary>
        /// Objeto que se encargará de realizar las peticiones a los Webservices USErvice
        /// </summary>
        private WebWrapper mrWebLink;
        /// <summary>
        /// Clase Session con la que está actualmente compartiendo el saldo
        /// </summary>
        private Session mrSession;
        /// <summary>
        /// Precio Contamatica Normal
        /// </summary>
        public decimal ContamaticaStandardPrice;
        /// <summary>
        /// Precio Contamatica con Verificación
        /// </summary>
        public decimal ContamaticaWithValidationPrice;
        /// <summary>
        /// Disponibilidad de Contamática Plus
        /// </summary>
        public bool AvailableContamaticaPlus = false;

        #endregion

        #region Constructores
        
        /// <summary>
        /// Constructor por defecto
        /// </summary>
        /// <param name="ActiveSession"></param>
        public Saldo(Session ActiveSession)
        {
            // Created here so subscribers find an empty table with the expected columns before the
            // first reply arrives; the handler fills it by these exact column names.
            saldosEspeciales = new DataTable("saldosEspeciales");
            saldosEspeciales.Columns.Add("Producto");
            saldosEspeciales.Columns.Add("Credito");
            saldosEspeciales.Columns.Add("Operacion");

            // Asynchronous replies come back through OnCambioPeticion into
            // mrWebLink_OnCambioPeticion, the same handler UpdateSaldo_Synchronous calls directly,
            // so both paths share one parser.
            mrWebLink = new WebWrapper(Common.Site);
            mrWebLink.OnCambioPeticion += new EventHandler<ArgumentoProgresoPeticionWebService>(mrWebLink_OnCambioPeticion);
            mrSession = ActiveSession;
        }

        #endregion

        #region Eventos a los que se puede suscribir el usuario

        ///Evento que será llamado cada vez que el objeto reciba una actualización
        public delegate void StatusUpdaterEvent(Saldo sender, string extraInfo);
        /// <summary>
        /// Raised after each reply is handled: extraInfo is the reply's InnerXml for "Saldo" and
        /// unknown roots, empty for "Movimientos", the exception message for failed requests, or
        /// the raw reply text when parsing throws.
        /// </summary>
        public event StatusUpdaterEvent StatusUpdater;

        #endregion

        #region Funciones

        /// <summary>
        /// Función encargada de actualizar la lista de Movimientos
        /// </summary>
        public void UpdateMovements()
        {

            if (string.IsNullOrEmpty(mrSession.Token))
            {
                throw new Exception("No hay una sesión actualmente activa. Por favor la aplicación iniciará una nueva sesión.");
            }
            else
            {
                // The query carries the trimmed token, the current local time as text and
                // Common.aa applied to token plus that time text, the same three-part suffix
                // Session.SignQuery builds.
                string tmpTimeStamp = DateTime.Now.ToString();
                string tmpValueHash = Common.aa(mrSession.Token.Trim() + tmpTimeStamp);
                string tmpQueryString = "/Token/" + mrSession.Token.Trim() +
                                        "/TimeStamp/" + tmpTimeStamp +
                                        "/ValueHash/" + tmpValueHash;

                // Returns at once; the reply arrives later under the root "Movimientos" and fills
                // movementsList before StatusUpdater is raised with an empty string.
                mrWebLink.InvocarAsincrono(Acciones.GET, "Movimientos", tmpQueryString, null, ContentType.XML, null);

            }
        }

        /// <summary>
        /// Función encargada de actualizar el saldo
        /// </summary>
        public void UpdateSaldo(bool Synchronous)
        {
            // The synchronous path blocks until the reply is parsed and StatusUpdater has run on
            // the calling thread; the asynchronous one only queues the request.
            if (Synchronous)
                UpdateSaldo_Synchronous();
            else
                UpdateSaldo_Asynchronous();
        }

        /// <summary>
        /// Unlike the asynchronous variant it does not check for an empty token; it builds the full
        /// URL itself and hands a locally made progress argument to the shared handler.
        /// </summary>
        private void UpdateSaldo_Synchronous()
        {
            string tmpConsult;
            string tmpTimeStamp;
            string tmpValueHash;

            // Marked completed up front so the handler parses the stream unless the call below
            // throws and flips the state to Error.
            ArgumentoProgresoPeticionWebService Result = new ArgumentoProgresoPeticionWebService();
            Result.Estado = EstadoPeticion.Completada;
            Result.IsAllDone = true;
            
            
            //Construcción de la consulta con los datos del Token
            tmpTimeStamp = DateTime.Now.ToString();
            Result.Resultado = new MemoryStream();
            tmpValueHash = Common.aa(mrSession.Token.Trim() + tmpTimeStamp);
            tmpConsult = Common.Site + "Saldo/Token/" + mrSession.Token.Trim() +
                                 "/TimeStamp/" + tmpTimeStamp +
                                 "/ValueHash/" + tmpValueHash;

            try
            {
                mrWebLink.InvocarSincrono(new Uri(tmpConsult), Acciones.GET, Result.Resultado);
            }
            catch (Exception ERR)
            {
                // With state Error the handler skips parsing and passes ERR.Message to
                // StatusUpdater.
                Result.ErrorInf = ERR;
                Result.Estado = EstadoPeticion.Error;
            }
            // Saldo's handler reads from the stream's current position without seeking, so the
            // stream must be rewound here or the reply would not be read from its start.
            Result.Resultado.Seek(0, SeekOrigin.Begin);



            // Called directly on the caller's thread, so subscribers run before this method
            // returns and before the stream below is closed.
            this.mrWebLink_OnCambioPeticion(mrWebLink, Result);

            Result.Resultado.Close();
            Result.Resultado.Dispose();
            Result.Resultado = null;
        }

        /// <summary>
        /// Same request as the synchronous path, but relative to the "Saldo" service and checked
        /// for an empty token first; the reply is parsed later by the event handler.
        /// </summary>
        private void UpdateSaldo_Asynchronous()
        {
            if (string.IsNullOrEmpty(mrSession.Token))
            {
                throw new Exception("No hay una sesión actualmente activa. Por favor la aplicación iniciará una nueva sesión.");
            }
            else
            {
                string tmpTimeStamp = DateTime.Now.ToString();
                string tmpValueHash = Common.aa(mrSession.Token.Trim() + tmpTimeStamp);
                string tmpQueryString = "/Token/" + mrSession.Token.Trim() +
                                        "/TimeStamp/" + tmpTimeStamp +
                                        "/ValueHash/" + tmpValueHash;

                mrWebLink.InvocarAsincrono(Acciones.GET, "Saldo", tmpQueryString, null, ContentType.XML, null);

            }

        }

        /// <summary>
        /// Función encargada de coger la lista de productos disponibles
        /// </summary>
        /// <returns></returns>
        public DataTable GetProductsList()
        {
            // A non-null cache short-circuits the request, so the product list is fetched at most
            // once per Saldo instance.
            if (mProductsList != null)
            {
                return mProductsList;
            }
            else
            {
                MemoryStream rmResult = new MemoryStream();
                string ProductService = Common.Site + @"Productos";
                // Synchronous GET on Common.Site + "Productos" with no token or hash suffix; the
                // reply is written into rmResult.
                mrWebLink.InvocarSincrono(new Uri(ProductService), Acciones.GET, rmResult);
                mProductsList = new DataTable();

                DataSet myDS = new DataSet();
                rmResult.Seek(0, SeekOrigin.Begin);
                // DataSet.ReadXml infers tables from the reply's element structure; the code then
                // takes the table inferred as "Producto" and copies it so the cached table no
                // longer belongs to myDS.
                myDS.ReadXml(rmResult);

                rmResult.Close();
                rmResult.Dispose();
                rmResult = null;

                mProductsList = myDS.Tables["Producto"].Copy();
                return mProductsList;
            }
        }

        /// <summary>
        /// Sends no request; it returns the relative path "ComprarCreditos/Creditos/n" signed by
        /// Session.SignQuery(string, int). For n = 50 and token "T" the hash input is "50T"
        /// followed by the time text, and the token and time are appended to the path.
        /// </summary>
        public string getBuyURL(int NumeroCreditosAComprar)
        {
            string ServiceName = @"ComprarCreditos/Creditos/" + NumeroCreditosAComprar;

            return mrSession.SignQuery(ServiceName, NumeroCreditosAComprar);
        }

        #endregion

        #region Eventos de atención a las respuestas de los servicios

        /// <summary>
        /// Función encargada de atender a los eventos de cambio en el estado de las comunicaciones con los WebServices
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mrWebLink_OnCambioPeticion(object sender, ArgumentoProgresoPeticionWebService e)
        {

            // Holds the raw reply text so the catch block can inspect and forward it; stays empty
            // if the failure happens before the stream is read.
            String tmpToken = String.Empty;

            try
            {
                // Only a completed, finished request is parsed; progress states other than Error
                // are ignored.
                if ((e.Estado == EstadoPeticion.Completada) && (e.IsAllDone))
                {
                    StreamReader xReader = new StreamReader(e.Resultado);
                    tmpToken = xReader.ReadToEnd().Trim();

                    XmlDocument respXML = new XmlDocument();
                    respXML.LoadXml(tmpToken);


                    // Dispatches on the root element name: "Saldo" updates balance, prices and
                    // special balances, "Movimientos" reloads movementsList, anything else is only
                    // forwarded.
                    switch (respXML.DocumentElement.Name)
                    {
                        case "Saldo":
                            String Saldo_Actual = respXML.DocumentElement.GetAttribute("Credito");
                            String StandardPrice = respXML.DocumentElement.GetAttribute("ContamaticaPrecioEstandar");
                            String Validacion = respXML.DocumentElement.GetAttribute("ContamaticaPrecioValidacion");

                            // Prices reset to 0 before parsing, so a reply without a price
                            // attribute leaves 0, whereas the balance keeps its previous value
                            // when Credito is missing.
                            ContamaticaStandardPrice = 0;
                            ContamaticaWithValidationPrice = 0;
                            // True only when the attribute text is exactly "SI"; a missing
                            // attribute gives an empty string and therefore false.
                            AvailableContamaticaPlus = (respXML.DocumentElement.GetAttribute("ContamaticaDisponibleVSM")=="SI")?true:false;

                            saldosEspeciales.Rows.Clear();
                            // Every SaldosEspeciales element anywhere in the reply becomes one
                            // row, with its Saldo attribute stored in the Credito column. An
                            // element lacking any of the three attributes throws, which sends
                            // control to the catch block before balance and prices are parsed.
                            foreach (XmlNode specialCrediException in respXML.GetElementsByTagName("SaldosEspeciales"))
                            {
                                String Producto = specialCrediException.Attributes.GetNamedItem("Producto").Value;
                                String Saldo = specialCrediException.Attributes.GetNamedItem("Saldo").Value;
                                String Operacion = specialCrediException.Attributes.GetNamedItem("Operacion").Value;
                                DataRow row = saldosEspeciales.NewRow();
                                row["Producto"] = Producto;
                                row["Credito"] = Saldo;
                                row["Operacion"] = Operacion;
                                saldosEspeciales.Rows.Add(row);
                            }
                            // Marks the rebuilt rows as unchanged, so a consumer looking at row
                            // state sees no pending additions.
                            saldosEspeciales.AcceptChanges();

                            if (!string.IsNullOrEmpty(Saldo_Actual))
                            {
                                // Parsed with the current culture's number format; each TryParse
                                // writes its target field directly.
                                decimal.TryParse(Saldo_Actual, out saldoActual);
                            }

                            if (!string.IsNullOrEmpty(StandardPrice))
                            {
                                decimal.TryParse(StandardPrice, out ContamaticaStandardPrice);
                            }

                            if (!string.IsNullOrEmpty(Validacion))
                            {
                                decimal.TryParse(Validacion, out ContamaticaWithValidationPrice);
                            }

                            if (StatusUpdater != null)
                                StatusUpdater(this, respXML.InnerXml);
                            
                            break;
                        case "Movimientos":
                            
                            DataSet myDS = new DataSet();
                            movementsList = new DataTable();

                            // The text already read into tmpToken is parsed again as a DataSet, so
                            // the underlying stream is rewound first.
                            xReader.BaseStream.Seek(0, SeekOrigin.Begin);
                            myDS.ReadXml(xReader);
                            // A reply without a MovimientoSaldo table leaves movementsList as the
                            // empty table created above.
                            if (myDS.Tables.Contains("MovimientoSaldo"))
                            {
                                movementsList = myDS.Tables["MovimientoSaldo"].Copy();
                            }

                            myDS.Clear ();
                            myDS = null;

                            if (StatusUpdater != null)
                                StatusUpdater(this, string.Empty);

                            break;
                        default:
                            if (StatusUpdater != null)
                                StatusUpdater(this, respXML.InnerXml);
                            break;
                    }

                }
                else if (e.Estado == EstadoPeticion.Error) 
                {
                    // Passes the message of the exception captured by the synchronous path or
                    // reported by the wrapper.
                    StatusUpdater(this, e.ErrorInf.Message);    
                }
            }
            catch (Exception)
            {
                //Mirar si el token no ha sido reconocido
                if (tmpToken.Contains("Token no encontrado"))
                {
                    // A reply containing "Token no encontrado" clears the session token, so
                    // Session.isLogged turns false unless the session is in offline mode; the raw
                    // text is still forwarded below.
                    mrSession.Token = String.Empty;
                }

                if (StatusUpdater != null)
                    StatusUpdater(this, tmpToken);
            }

        }

        #endregion



    }


    /// <summary>
    /// Clase encargada de controlar el estado de la sesion actual
    /// </summary>
    public partial class Session
    {

        #region Miembros a nivel de clase
        /// <summary>
        /// Objeto que se encargará de realizar las peticiones a los Webservices USErvice
        /// </summary>
        WebWrapper mrWebLink;
       
        /// <summary>
        /// Last reply document given to BuildSelfStatus, whether received from the service or built
        /// offline by SessionOff.
        /// </summary>
        XmlDocument mrSelfStatus = null;
        
        #endregion

        #region Miembros Publicos

        public string User
        {
            get { return mUser; }
            set { mUser = value; }
        }

        /// <summary>
        /// Service name returned by GetRestClass and used for checkSession, ResetPassword, Login
        /// and Logout; a subclass can redirect all of them by overriding GetRestClass.
        /// </summary>
        const string mRestClass = "User";

        string mUser;
        /// <summary>
        /// Kept as typed at Login, untrimmed; SessionOff checks it against the offline file and
        /// SaveUserToOfflineFile stores it salted.
        /// </summary>
        public string password;

        /// <summary>
        /// Set by BuildSelfStatus: true after an "OK" reply with no token, the form SessionOff
        /// produces, and false after one with a token.
        /// </summary>
        public bool logginOffLine = false;

        Data.PermisosUsuarios.PermisosUsuariosDataTable mPermisosUsuario = null;
        /// <summary>
        /// Returns null for every role except UsuarioRestringido. For that role it loads
        /// permissions once, through ElredorUser when online or from disk when offline, and caches
        /// them.
        /// </summary>
        public Data.PermisosUsuarios.PermisosUsuariosDataTable PermisosUsuario
        {
            get
            {
                if (Rol != ElredorUser.Rol.UsuarioRestringido)
                    return null;

                if (mPermisosUsuario == null)
                {
                    if (!logginOffLine)
                    {
                        ElredorUser tmpUser = new ElredorUser(this);
                        mPermisosUsuario = tmpUser.LoadPermissions();
                    }
                    else
                    {
                        // OpenPermissionsFromDisk sets mPermisosUsuario itself; if the file cannot
                        // be read it stays null and the next access tries again.
                        OpenPermissionsFromDisk();
                    }
                }
                return mPermisosUsuario;
            }
        }

        #endregion

        #region Variables de estado externo
        ///Evento que será llamado cada vez que el objeto reciba una actualización
        public delegate void StatusUpdaterEvent(Session sender, EventType type, string extraInfo);
        public event StatusUpdaterEvent StatusUpdater;

        /// <summary>
        /// Login and ResetPassword are aliases sharing the values of Loging and PasswordReset, so
        /// either spelling compares equal.
        /// </summary>
        public enum EventType
        {
            Loging,
            Session,
            Logout,
            PasswordReset,
            Desconocido,
            Login = Loging,
            ResetPassword = PasswordReset
        }

        public event EventHandler<EventArgs> LoseSession;

        public bool isLogged
        {
            // True with a token or in offline mode, so an offline login counts as logged in even
            // though no token exists.
            get { return (!String.IsNullOrEmpty(mToken) || logginOffLine); }
        }
        #endregion

        #region Propiedades privadas


        string mToken = string.Empty;

        /// <summary>
        /// Public setter so Saldo can clear the token when the service reports it unknown.
        /// </summary>
        public string Token
        {
            set
            {
                mToken = value;
            }
            get
            {
                return mToken;
            }
        }

        private string mMachineID = String.Empty;

        string mIDCuentaCliente=string.Empty;

        public string IdCuentaCliente
        {
            get { return mIDCuentaCliente; }
        }

        string mUserID=string.Empty;

        public string UserId
        {
            get { return mUserID; }
        }

        /// <summary>
        /// Parsed from the role name with a case-sensitive Enum.Parse; an empty or unrecognised
        /// name falls back to Usuario, with the parse exception swallowed.
        /// </summary>
        public Elredor.JalveZo.ElredorUser.Rol Rol
        {
            get
            {
                try
                {
                    if (!string.IsNullOrEmpty(mRoleName))
                    {
                        return (Elredor.JalveZo.ElredorUser.Rol)Enum.Parse(typeof(Elredor.JalveZo.ElredorUser.Rol), mRoleName);
                    }
                }
                catch { }

                return Elredor.JalveZo.ElredorUser.Rol.Usuario;
            }
        }

        string mRoleName = string.Empty;

        string mGuidCabinet = string.Empty;

        public string GuidCabinet
        {
            get { return mGuidCabinet; }
        }

        string mGuidAccountingMaster = string.Empty;

        public string GuidAccountingMaster
        {
            get { return mGuidAccountingMaster; }
        }


        #endregion

        #region Constructors

        public Session()
        {
            mrWebLink = new WebWrapper(Common.Site);
            // Every asynchronous reply for this session comes back through this handler, including
            // those of Login, Logout and ResetPassword.
            mrWebLink.OnCambioPeticion += new EventHandler<ArgumentoProgresoPeticionWebService>(this.mrWebLink_OnCambioPeticion);
            mToken = string.Empty;
            mMachineID = String.Empty;
            mrSelfStatus = null;
        }

        /// <summary>
        /// The serial number becomes the machine id sent in the Login path and included in its
        /// ValueHash input.
        /// </summary>
        public Session(string SerialNumber):this()
        {
            mMachineID = SerialNumber;
        }
        #endregion

        #region Funciones

        /// <summary>
        /// Appends token, current time text and Common.aa of trimmed token plus time. For "Foo"
        /// with token "T" it returns
        /// "Foo/Token/T/TimeStamp/&lt;time&gt;/ValueHash/&lt;aa("T"+time)&gt;"; the path uses the
        /// untrimmed token while the hash input uses the trimmed one.
        /// </summary>
        internal string SignQuery(string tmpQueryString)
        {
            string tmpTimeStamp = DateTime.Now.ToString();
            string tmpValueHash = Common.aa(mToken.Trim() + tmpTimeStamp);

            string tmpToAdd = @"/Token/{0}/TimeStamp/{1}/ValueHash/{2}";
            tmpToAdd = string.Format(tmpToAdd, mToken, tmpTimeStamp, tmpValueHash);

            return tmpQueryString + tmpToAdd;
        }

        /// <summary>
        /// Same suffix as the single-argument form, but Num is prefixed to the hash input.
        /// </summary>
        internal string SignQuery(string tmpQueryString, string Num)
        {
            string tmpTimeStamp = DateTime.Now.ToString();
            string tmpValueHash = Common.aa(Num + mToken.Trim() + tmpTimeStamp);

            string tmpToAdd = @"/Token/{0}/TimeStamp/{1}/ValueHash/{2}";
            tmpToAdd = string.Format(tmpToAdd, mToken, tmpTimeStamp, tmpValueHash);

            return tmpQueryString + tmpToAdd;
        }


        /// <summary>
        /// Función encargada de añadir a las llamadas REST los campos relativos al USER y su huella
        /// </summary>
        /// <param name="tmpQueryString"></param>
        /// <param name="User"></param>
        /// <param name="Email"></param>
        /// <param name="MachineID"></param>
        /// <returns></returns>
        internal String SignQuery(String tmpQueryString, string User, string Email, string MachineID)
        {
            // Produces no Token segment; the hash input is User + Email + MachineID + time. Login
            // passes the password in the Email position.
            String tmpTimeStamp;
            String tmpValueHash;
            string tmpToAdd;

            //Construcción de la consulta con los datos del Token
            tmpTimeStamp = DateTime.Now.ToString();
            tmpValueHash = Common.aa(User + Email + MachineID + tmpTimeStamp);

            tmpToAdd = @"/TimeStamp/{0}/ValueHash/{1}";
            tmpToAdd = string.Format(tmpToAdd, tmpTimeStamp, tmpValueHash);

            return tmpQueryString + tmpToAdd;
        }


        /// <summary>
        /// The Email value is placed in the Token segment and, with User and the time, forms the
        /// hash input.
        /// </summary>
        internal String SignQuery(String tmpQueryString, string User, string Email)
        {
            String tmpTimeStamp;
            String tmpValueHash;
            string tmpToAdd;

            //Construcción de la consulta con los datos del Token
            tmpTimeStamp = DateTime.Now.ToString();
            tmpValueHash = Common.aa(User + Email + tmpTimeStamp);

            tmpToAdd = @"/Token/{0}/TimeStamp/{1}/ValueHash/{2}";
            tmpToAdd = string.Format(tmpToAdd, Email, tmpTimeStamp, tmpValueHash);

            return tmpQueryString + tmpToAdd;
        }

        /// <summary>
        /// Same as the string overload after Num.ToString(); getBuyURL uses this one.
        /// </summary>
        internal string SignQuery(string tmpQueryString, int Num)
        {
            string tmpTimeStamp = DateTime.Now.ToString();
            string tmpValueHash = Common.aa(Num.ToString() + mToken.Trim() + tmpTimeStamp);

            string tmpToAdd = @"/Token/{0}/TimeStamp/{1}/ValueHash/{2}";
            tmpToAdd = string.Format(tmpToAdd, mToken, tmpTimeStamp, tmpValueHash);

            return tmpQueryString + tmpToAdd;
        }



        /// <summary>
        /// Función que comunica al WebService la confirmación del usuario actual y trata la respuesta
        /// </summary>
        /// <returns></returns>
        public bool checkSession()
        {
            // Sends a request only when a token exists; otherwise it goes straight to the isLogged
            // check, so with no token and no offline login LoseSession fires without any request.
            if (!String.IsNullOrEmpty(mToken))
            {
                String tmpTimeStamp;
                String tmpValueHash;
                String tmpQueryString;

                ArgumentoProgresoPeticionWebService Result = new ArgumentoProgresoPeticionWebService();
                Result.Estado = EstadoPeticion.Completada;
                Result.IsAllDone = true;
                
                //Construcción de la consulta con los datos del Token
                tmpTimeStamp = DateTime.Now.ToString();
                Result.Resultado = new MemoryStream();
                tmpValueHash = Common.aa(mToken.Trim() + tmpTimeStamp);

                string tmpRest = GetRestClass();

                tmpQueryString = Common.Site + tmpRest +
                                     "/Token/" + mToken.Trim() +
                                     "/TimeStamp/" + tmpTimeStamp +
                                     "/ValueHash/" + tmpValueHash;

                try
                {
                    // Synchronous GET on the service named by GetRestClass; its reply goes through
                    // the same handler as asynchronous replies.
                    mrWebLink.InvocarSincrono(new Uri(tmpQueryString), Acciones.GET, Result.Resultado);
                }
                catch (Exception ERR)
                {
                    Result.Estado = EstadoPeticion.Error;
                    Result.ErrorInf = ERR;
                }

  
                // This handler rewinds the stream itself, so no seek is needed before the call.
                this.mrWebLink_OnCambioPeticion(mrWebLink, Result);

                Result.Resultado.Close();
                Result.Resultado.Dispose();
                Result.Resultado = null;
            }


            // Checked after the handler ran, because a "Resp" reply with an Estado other than "OK"
            // clears the token there and the loss must be reported in the same call.
            if (isLogged == false)
            {
                OnLoseSession(new System.EventArgs());
            }

            return isLogged;
        }

        public virtual string GetRestClass()
        {
            return mRestClass;
        }



        /// <summary>
        /// Solicita al WebService el restablecimiento de la contraseña
        /// </summary>
        /// <param name="eMail"></param>
        /// <returns></returns>
        public bool ResetPassword(String eMail)
        {
            // Returns true once the request is queued; the service's answer arrives later through
            // StatusUpdater.
            if (String.IsNullOrEmpty(eMail))
            {
                return false;
            }
            else
            {
                //Construcción de la consulta con los datos del Token
                string tmpTimeStamp = DateTime.Now.ToString();
                // The hash input uses the email untrimmed while the path carries the trimmed
                // email.
                string tmpValueHash = Common.aa(eMail + tmpTimeStamp);

                string tmpQueryString = @"ResetPassword/Email/{0}/TimeStamp/{1}/ValueHash/{2}";
                tmpQueryString = string.Format(tmpQueryString, eMail.Trim(), tmpTimeStamp, tmpValueHash);


                mrWebLink.InvocarAsincrono(
                    Acciones.POST,
                    GetRestClass(),
                    tmpQueryString,
                    null,
                    ContentType.XML,
                    null);

                return true;
            }
        }

        /// <summary>
        /// Envía la petición de registro de usuario al webservice
        /// </summary>
        /// <param name="user">Usuario o e-mail</param>
        /// <param name="password">Password de acceso</param>
        public void Login(string user, string password)
        {
            string tmpQueryString = @"Login/User/{0}/PassWord/{1}/MachineId/{2}";
            // User and password are escaped for use as path segments, the machine id is not; the
            // signature below is computed from the trimmed, unescaped values.
            tmpQueryString = string.Format(tmpQueryString, Uri.EscapeDataString(user.Trim()), Uri.EscapeDataString(password.Trim()), mMachineID.Trim());

            tmpQueryString = SignQuery( tmpQueryString, user.Trim(), password.Trim(), this.mMachineID);

            // Stored before sending so the Error branch of the handler can run SessionOff with
            // these credentials if the host does not resolve.
            this.mUser = user;
            this.password = password;

            mrWebLink.InvocarAsincrono(
                Acciones.PUT,
                GetRestClass(),
                tmpQueryString,
                null,
                ContentType.XML,
                null);
        }

        /// <summary>
        /// Builds a "Resp" document as if the service had answered Login and passes it to
        /// BuildSelfStatus, so offline login goes through the same state changes as online login.
        /// The stored password value has the form "hash&amp;salt", and the check compares the hash
        /// part with Common.ab of the typed password plus that salt.
        /// </summary>
        void SessionOff()
        {
            OpenPermissionsFromDisk();

            Dictionary<string, OfflineUser> dicOff = GetUsersInOfflineFile();

            OfflineUser tmp;
            // Looked up by the user string exactly as typed at Login; a user absent from the file
            // gets the ERROR reply.
            bool offLineCanConnect = dicOff.TryGetValue(mUser, out tmp);

            if (offLineCanConnect)
            {
                string storedHash = tmp.cryptedPassword.Split('&')[0];
                string salt = tmp.cryptedPassword.Split('&')[1];

                string hashCodeComprobacion = Common.ab(this.password + salt);

                offLineCanConnect = storedHash == hashCodeComprobacion;
            }

            string resultText = string.Empty;

            if (offLineCanConnect)
            {
                // Estado "OK" with an empty Token makes BuildSelfStatus set logginOffLine. The
                // document has no GuidArmarioCuentaCliente or GuidAccountingMaster attribute, so
                // both values become empty strings in an offline login.
                resultText = @"<Resp Mensaje=""Login"" Version=""0.0.0.0"" IdCuentaCliente=""" + tmp.IdCuentaCliente +
                             @""" IdUsuario=""" + tmp.IdUsuario +
                             @""" Estado=""OK"" Token="""" NombreRol=""" + tmp.NombreRol +
                             @"""/>";
            }
            else
            {
                resultText = @"<Resp Mensaje=""Login"" Version=""0.0.0.0"" EmailCuentaCliente="""" IdCuentaCliente="""" IdUsuario="""" Estado=""ERROR"" Token="""" NombreRol="""" InfoExtra=""No existe o es incorrecto"" />";
            }

            XmlDocument respXML = new XmlDocument();
            respXML.LoadXml(resultText);

            BuildSelfStatus(respXML);
        }

        /// <summary>
        /// Returns an empty dictionary when the file cannot be read. Otherwise the file text is
        /// passed through Common.ab with fixed parameters, the same values used in all four file
        /// routines, and split on Environment.NewLine.
        /// </summary>
        Dictionary<string, OfflineUser> GetUsersInOfflineFile()
        {
            Dictionary<string, OfflineUser> dicOff = new Dictionary<string, OfflineUser>();

            string contentFile = string.Empty;

            try
            {
                mutex.WaitOne();
                contentFile = System.IO.File.ReadAllText(Common.nombreFichero);
                mutex.ReleaseMutex();
            }
            catch
            {
                mutex.ReleaseMutex();
                return dicOff;
            }

            string frase = @"OFFLINE_KEY_PLACEHOLDER_1";
            string sal = @"OFFLINE_KEY_PLACEHOLDER_2";
            string algoritmo = @"OFFLINE_KEY_PLACEHOLDER_3";
            int iteraciones = 5;
            string vector = @"OFFLINE_KEY_PLACEHOLDER_4";
            int bitsClave = 256;

            string clearFileText = Common.ab(contentFile, frase, sal, algoritmo, iteraciones, vector, bitsClave);
            string[] Linea = System.Text.RegularExpressions.Regex.Split(clearFileText, System.Environment.NewLine);


            string[] llLinea;
            OfflineUser tmpd;

            foreach (var item in Linea)
            {
                llLinea = item.Split('\t');
                // Only lines with exactly seven tab-separated fields are kept, so the empty line
                // after the last record is skipped. Field order is user, account id, stored
                // password, cabinet guid, accounting guid, user id and role, matching what
                // SaveUserToOfflineFile writes; a duplicate user key makes Add throw.
                if (llLinea.Length == 7)
                {
                    tmpd = new OfflineUser();
                    tmpd.IdCuentaCliente = llLinea[1];
                    tmpd.cryptedPassword = llLinea[2];
                    tmpd.GuidCabinet = llLinea[3];
                    tmpd.GuidAccountingMaster = llLinea[4];
                    tmpd.IdUsuario = llLinea[5];
                    tmpd.NombreRol = llLinea[6];

                    dicOff.Add(llLinea[0], tmpd);
                }
            }

            return dicOff;
        }

        /// <summary>
        /// Reads the permissions file under the shared mutex, passes its text through Common.ab and
        /// loads the result into a new typed table, replacing any permissions cached before; an
        /// unreadable file leaves the cached value untouched.
        /// </summary>
        void OpenPermissionsFromDisk()
        {
            string contentFile = string.Empty;

            try
            {
                mutex.WaitOne();
                contentFile = System.IO.File.ReadAllText(Common.nombreFicheroPermisos);
                mutex.ReleaseMutex();
            }
            catch
            {
                mutex.ReleaseMutex();
                return;
            }

            string frase = @"OFFLINE_KEY_PLACEHOLDER_1";
            string sal = @"OFFLINE_KEY_PLACEHOLDER_2";
            string algoritmo = @"OFFLINE_KEY_PLACEHOLDER_3";
            int iteraciones = 5;
            string vector = @"OFFLINE_KEY_PLACEHOLDER_4";
            int bitsClave = 256;

            string clearFileText = Common.ab(contentFile, frase, sal, algoritmo, iteraciones, vector, bitsClave);

            System.IO.TextReader tr = new System.IO.StringReader(clearFileText);

            mPermisosUsuario = new Data.PermisosUsuarios.PermisosUsuariosDataTable();
            mPermisosUsuario.ReadXml(tr);
        }

        /// <summary>
        /// Rewrites the whole offline file: reads the existing users, replaces or adds the current
        /// one, and writes every user back as one line.
        /// </summary>
        void SaveUserToOfflineFile()
        {
            Dictionary<string, OfflineUser> dicOff = GetUsersInOfflineFile();

            OfflineUser tmpd;

            // A fresh salt per save: a new Guid without hyphens, 32 hex characters; it is appended
            // after "&" so SessionOff can split hash and salt again.
            string SaltRandom = Guid.NewGuid().ToString().Replace("-", string.Empty);

            string cryptedPassword = Common.ab(password + SaltRandom) + @"&" + SaltRandom;

            // For an absent user TryGetValue leaves tmpd as a default struct with null fields, all
            // of which are assigned below; since OfflineUser is a value type the changed copy must
            // be written back into the dictionary.
            bool isModified = dicOff.TryGetValue(mUser, out tmpd);

            tmpd.IdCuentaCliente = mIDCuentaCliente;
            tmpd.IdUsuario = mUserID;
            tmpd.NombreRol = mRoleName;
            tmpd.cryptedPassword = cryptedPassword;
            tmpd.GuidCabinet = mGuidCabinet;
            tmpd.GuidAccountingMaster = GuidAccountingMaster;

            if(isModified)
                dicOff[mUser] = tmpd;
            else
                dicOff.Add(mUser, tmpd);

            string plainText = string.Empty;

            Char separator = '\t';

            // Null fields concatenate as empty text, so every line still has seven tab-separated
            // fields and is read back by GetUsersInOfflineFile.
            foreach (var item in dicOff)
            {
                plainText +=
                    item.Key + separator +
                    item.Value.IdCuentaCliente + separator +
                    item.Value.cryptedPassword + separator +
                    item.Value.GuidCabinet + separator +
                    item.Value.GuidAccountingMaster + separator +
                    item.Value.IdUsuario + separator +
                    item.Value.NombreRol;

                plainText += Environment.NewLine;
            }

            string frase = @"OFFLINE_KEY_PLACEHOLDER_1";
            string sal = @"OFFLINE_KEY_PLACEHOLDER_2";
            string algoritmo = @"OFFLINE_KEY_PLACEHOLDER_3";
            int iteraciones = 5;
            string vector = @"OFFLINE_KEY_PLACEHOLDER_4";
            int bitsClave = 256;

            string itCrypted = Common.aa(plainText, frase, sal, algoritmo, iteraciones, vector, bitsClave);

            try
            {
                mutex.WaitOne();
                // The folder is created before writing; any failure in this block is swallowed and
                // the file is left as it was.
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(Common.nombreFichero));
                System.IO.File.WriteAllText(Common.nombreFichero, itCrypted);
                mutex.ReleaseMutex();
            }
            catch
            {
                mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Static, so every Session in the process shares it; an unnamed Mutex does not coordinate
        /// separate processes.
        /// </summary>
        static System.Threading.Mutex mutex = new System.Threading.Mutex();

        /// <summary>
        /// Goes through the PermisosUsuario getter, which can load permissions from the service
        /// first; for any role other than UsuarioRestringido it returns null and nothing is
        /// written.
        /// </summary>
        void SavePermissionsToOfflineFile()
        {
            if (PermisosUsuario == null)
                return;

            System.IO.TextWriter tw = new System.IO.StringWriter();
            
            PermisosUsuario.WriteXml(tw);


            string plainText = tw.ToString();

            string frase = @"OFFLINE_KEY_PLACEHOLDER_1";
            string sal = @"OFFLINE_KEY_PLACEHOLDER_2";
            string algoritmo = @"OFFLINE_KEY_PLACEHOLDER_3";
            int iteraciones = 5;
            string vector = @"OFFLINE_KEY_PLACEHOLDER_4";
            int bitsClave = 256;

            string itCrypted = Common.aa(plainText, frase, sal, algoritmo, iteraciones, vector, bitsClave);

            try
            {
                mutex.WaitOne();
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(Common.nombreFicheroPermisos));
                System.IO.File.WriteAllText(Common.nombreFicheroPermisos, itCrypted);
                mutex.ReleaseMutex();
            }
            catch
            {
                mutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Envía la petición de terminar la sesión
        /// </summary>
        public void Logout()
        {
            //Construcción de la consulta con los datos del Token
            String tmpTimeStamp = DateTime.Now.ToString();
            // The token is not cleared here; it is cleared when the reply reaches BuildSelfStatus
            // with Mensaje "Logout" and no Estado attribute.
            String tmpValueHash = Common.aa(mToken.Trim() + tmpTimeStamp);
            String tmpQueryString = @"Logout/Token/{0}/TimeStamp/{1}/ValueHash/{2}";
            tmpQueryString = string.Format(tmpQueryString, mToken.Trim(), tmpTimeStamp, tmpValueHash);

            this.mrWebLink.InvocarAsincrono(Acciones.DELETE, GetRestClass(), tmpQueryString, null, ContentType.XML, null);
        }

        #endregion

        #region Eventos a los que se puede suscribir el usuario

        protected virtual void OnLoseSession(EventArgs e)
        {
            // The delegate is copied to a local before the null check, so an unsubscribe between
            // the check and the call cannot leave it null.
            EventHandler<EventArgs> handler = LoseSession;
            if (handler != null)
                handler(this, e);
        }

        #endregion

        #region Eventos de atención a las respuestas de los servicios

        /// <summary>
        /// Checks are ordered: EmailCuentaCliente "SinPassword" only raises PasswordReset; a
        /// non-empty Estado is treated as a login result; Mensaje "Logout" clears the token;
        /// anything else raises Session. For Estado="ERROR" Token="" the token is cleared, account
        /// fields are left as before, and Loging is raised with InfoExtra.
        /// </summary>
        void BuildSelfStatus(XmlDocument e)
        {
            mrSelfStatus = e;
            
            string tmpToken = e.DocumentElement.GetAttribute("Token");
            string MetodoLlamado = e.DocumentElement.GetAttribute("Mensaje");
            string ConfirmationStatus = e.DocumentElement.GetAttribute("Estado");
            string tmpEmail = e.DocumentElement.GetAttribute("EmailCuentaCliente");
            string tmpCuentaCliente = e.DocumentElement.GetAttribute("IdCuentaCliente");
            string tmpUserID = e.DocumentElement.GetAttribute("IdUsuario");
            string tmpGuidCabinet = e.DocumentElement.GetAttribute("GuidArmarioCuentaCliente");
            string tmpGuidAccountingMaster = e.DocumentElement.GetAttribute("GuidAccountingMaster");
            string tmpRole = e.DocumentElement.GetAttribute("NombreRol");

            if (tmpEmail == "SinPassword")
            {
                //Ha de ser modificado el password
                if (StatusUpdater != null)
                    StatusUpdater(this, EventType.PasswordReset, string.Empty);
            }
            else if (!String.IsNullOrEmpty(ConfirmationStatus))
            {
                // Cleared before checking Estado, so any status other than "OK", including a
                // failed checkSession, ends the session.
                mToken = string.Empty;

                if (ConfirmationStatus == "OK")
                {
                    mIDCuentaCliente = tmpCuentaCliente;
                    mUserID = tmpUserID;
                    mGuidCabinet = tmpGuidCabinet;
                    mGuidAccountingMaster = tmpGuidAccountingMaster;
                    mRoleName = tmpRole;

                    // An online login saves the user and permissions for later offline use; with
                    // no token the session is marked offline instead.
                    if (!String.IsNullOrEmpty(tmpToken))
                    {
                        logginOffLine = false;
                        mToken = tmpToken;

                        SaveUserToOfflineFile();
                        SavePermissionsToOfflineFile();
                    }
                    else
                    {
                        logginOffLine = true;
                    }

                }

                if (StatusUpdater != null)
                {

                    string InfoAdd = String.Empty;
                    
                    // InfoExtra is passed only when no token resulted, so a successful online
                    // login reports an empty string.
                    if (String.IsNullOrEmpty(mToken))
                    {
                        InfoAdd = e.DocumentElement.GetAttribute("InfoExtra");
                    }
                    
                    StatusUpdater(this, EventType.Loging, InfoAdd);
                }

            }
            else if (MetodoLlamado == "Logout")
            {
                mToken = String.Empty;

                if (StatusUpdater != null)
                {
                    string InfoAdd = e.DocumentElement.GetAttribute("InfoExtra");

                    // Logout is reported with EventType.Loging, not EventType.Logout, so
                    // subscribers must read the event that way.
                    StatusUpdater(this, EventType.Loging, InfoAdd);
                }
            }
            else
            {
                if (StatusUpdater != null)
                    StatusUpdater(this, EventType.Session, string.Empty);
            }
    
        }

        /// <summary>
        /// Función encargada de atender a los eventos de cambio en el estado de las comunicaciones con los WebServices
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mrWebLink_OnCambioPeticion(Object sender, ArgumentoProgresoPeticionWebService e)
        {
            String tmpToken = String.Empty;

            try
            {
                if ((e.Estado == EstadoPeticion.Completada) && (e.IsAllDone))
                {
                    // Rewinds the stream itself, so both the synchronous checkSession path and
                    // asynchronous replies are read from the start.
                    e.Resultado.Seek(0, SeekOrigin.Begin);
                    StreamReader xReader = new StreamReader(e.Resultado);
                    tmpToken = xReader.ReadToEnd().Trim();

                    XmlDocument respXML = new XmlDocument();
                    respXML.LoadXml(tmpToken);

                    switch (respXML.DocumentElement.Name)
                    {
                        case "Resp":
                            BuildSelfStatus(respXML);
                            break;
                        default:
                            if (StatusUpdater != null)
                            {
                                try
                                {
                                    // Exceptions thrown by subscribers are swallowed here and do
                                    // not reach the outer catch.
                                    StatusUpdater(this, EventType.Desconocido, respXML.InnerXml);
                                }
                                catch { }
                            }
                            break;
                    }

                }
                else if (e.Estado == EstadoPeticion.Error)
                {
                    // Only a failure with a resolvable host is reported; an unresolvable host is
                    // taken as offline and triggers SessionOff with the credentials stored by
                    // Login. The try block also absorbs the case where no subscriber is attached.
                    if (ServerExist())
                    {
                        try
                        {
                            StatusUpdater(this, EventType.Desconocido, e.ErrorInf.Message);
                        }
                        catch { }
                    }
                    else
                    {
                        SessionOff();
                    }
                }
            }
            catch (Exception)
            {
                //Mirar si el token no ha sido reconocido
                if (tmpToken.Contains("Token no encontrado"))
                {
                    // Failures in parsing, BuildSelfStatus or SessionOff land here; when the reply
                    // text names an unknown token the session is cleared, and the raw text, empty
                    // on the SessionOff path, is forwarded as Desconocido.
                    mToken = string.Empty;
                }

                if (StatusUpdater != null)
                    StatusUpdater(this, EventType.Desconocido, tmpToken);
            }
        }

        bool ServerExist()
        {
            try
            {
                // Only resolves the host name of Common.Site through DNS; success does not show
                // that the service itself answers.
                System.Net.Dns.GetHostEntry(new Uri(Common.Site).Host);
                return true;
            }
            catch
            {
                return false;
            }
        }


        #endregion
        /// <summary>
        /// One record per line of the offline users file, keyed there by user name; cryptedPassword
        /// holds "hash&amp;salt".
        /// </summary>
        struct OfflineUser
        {
            public string cryptedPassword;
            public string IdCuentaCliente;
            public string IdUsuario;
            public string NombreRol;
            public string GuidCabinet;
            public string GuidAccountingMaster;
        }
    }


}
