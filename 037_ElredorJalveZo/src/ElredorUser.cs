using System;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using Elredor.JalveZo.Data;
using Elredor.WebHelper;
using System.IO;
using System.Xml;

namespace Elredor.JalveZo
{
    /// <summary>
    /// Administrates the users included in the client account.
    /// </summary>
    public class ElredorUser : AsyncInvoker
    {
        /// <summary>
        /// User's roles
        /// </summary>
        public enum Rol
        {
            /// <summary>
            /// Administrator
            /// </summary>
            Administrador = 1,
            /// <summary>
            /// Standard user
            /// </summary>
            Usuario = 2,
            /// <summary>
            /// Restricted user
            /// </summary>
            UsuarioRestringido = 3,
            Visualización = 4,
            Edición = 5,
            userAdmin = Administrador,
            USU = Usuario
        }

        /// <summary>
        /// Element types to define permissions
        /// </summary>
        public enum TypePermission
        {
            /// <summary>
            /// Company
            /// </summary>
            Company,
            /// <summary>
            /// Period
            /// </summary>
            Period
        }

        /// <summary>
        /// Session
        /// </summary>
        private Session m_session;

        /// <summary>
        /// Webservice to create new users
        /// </summary>
        private Elredor.WebHelper.WebWrapper m_wsUsuario;

        /// <summary>
        /// Webservice to administrate user permissions
        /// </summary>
        private Elredor.WebHelper.WebWrapper m_wsPermisos;

        /// <summary>
        /// User object contructor
        /// </summary>
        /// <param name="session">Session established with the elredor's webservices</param>
        public ElredorUser(Session session)
        {
            // The session is kept as given; every public method checks it for null and login
            // before calling a webservice, so a null session only yields empty results or false.
            m_session = session;
            // User data goes to the main site while permissions go to a second site, so the two
            // wrappers must not be swapped.
            m_wsUsuario = new Elredor.WebHelper.WebWrapper(Common.Site);
            m_wsPermisos = new Elredor.WebHelper.WebWrapper(Common.LanratoSite);
        }

        /// <summary>
        /// Gets user information from Elredor webservice
        /// </summary>
        /// <param name="userId">User's Id</param>
        /// <returns>User's information</returns>
        public UserData.UsuarioDataTable LoadByUser(string userId)
        {
            UserData usr_dat = new UserData();

            //Si tenemos sesion realizamos la invocacion al WS, en otro caso, devolvemos un DataTable vacio
            if (m_session != null && m_session.isLogged)
            {
                //Metodo que hay que invocar
                string web_method = "ConsultarUsuario";

                //Parametros
                string sPar = string.Format("&idUsuario={0}", userId);
                //Creamos la URL con la firma
                sPar = m_session.ft(sPar);

                //Stream's used to get data from web-service
                MemoryStream msResult = new MemoryStream();

                //invoke the web-service and get a stream with its result
                bool invoke_result = m_wsUsuario.InvocarSincrono(
                    Acciones.Consultar, web_method,
                    sPar, msResult);

                if (invoke_result)
                {
                    //Load get user infomation and load it in a dataset
                    msResult.Seek(0, System.IO.SeekOrigin.Begin);
                    try
                    {
                        usr_dat.ReadXml(msResult);
                    }
                    catch
                    {
                        // The raw response is attached in Data so callers can inspect what failed
                        // to parse.
                        Exception this_exc = new Exception("Invalid XML");
                        msResult.Seek(0, System.IO.SeekOrigin.Begin);
                        string str_err = Elredor.WebHelper.Comun.StreamToString(msResult);
                        this_exc.Data.Add("ResultStream", str_err);
                        throw this_exc;
                    }
                }
            }

            // With no logged session or a failed call the table is returned empty rather than
            // null.
            return usr_dat.Usuario;
        }

        /// <summary>
        /// Gets user information from Elredor webservice
        /// </summary>
        /// <param name="customer_account_id">Customer account's Id</param>
        /// <returns>User's information</returns>
        public UserData.UsuarioDataTable LoadByCustomerAccount(string customer_account_id)
        {
            UserData usr_dat = new UserData();

            //Si tenemos sesion realizamos la invocacion al WS, en otro caso, devolvemos un DataTable vacio
            if (m_session != null && m_session.isLogged)
            {
                //Metodo que hay que invocar
                string web_method = "ConsultarUsuario";

                //Parametros
                string sPar = string.Format("&?idCuentaCliente={0}?&idUsuario={1}",
                    customer_account_id, m_session.User);
                //Creamos la URL con la firma
                sPar = m_session.ft(sPar);

                //Stream's used to get data from web-service
                MemoryStream msResult = new MemoryStream();

                //invoke the web-service and get a stream with its result
                bool invoke_result = m_wsUsuario.InvocarSincrono(
                    Acciones.Consultar, web_method,
                    sPar, msResult);

                if (invoke_result)
                {
                    //Load get user infomation and load it in a dataset
                    msResult.Seek(0, System.IO.SeekOrigin.Begin);
                    try
                    {
                        usr_dat.ReadXml(msResult);
                    }
                    catch
                    {
                        msResult.Seek(0, System.IO.SeekOrigin.Begin);
                        string str_err = Elredor.WebHelper.Comun.StreamToString(msResult);
                        Exception this_exc = new Exception("Invalid XML" + str_err);
                        throw this_exc;
                    }

                    msResult.Close();
                    msResult.Dispose();
                }
            }

            return usr_dat.Usuario;
        }

        /// <summary>
        /// Create user on Elredor server
        /// </summary>
        /// <param name="user_data">User information to save on the server in DataTable format</param>
        /// <returns>DataTable information</returns>
        public UserData.UsuarioDataTable Add(UserData.UsuarioDataTable user_data)
        {
            //Instanciamos un dataset donde insertar el DataTable con la informacion del usuario
            UserData usr_dat = new UserData();

            //En el caso de tener sesion abierta y el DataTable no nulo y con datos, invocamos al webservice
            //En cualquier otro caso, devolvemos un DataTable vacio
            if (m_session != null && m_session.isLogged &&
                user_data != null && user_data.Rows.Count > 0)
            {
                //Creamos un stream donde vamos a guardar la consulta xml
                MemoryStream msDatToSend = new MemoryStream();

                //Metodo que hay que invocar
                string web_method = "ConsultarUsuario";

                //Parametros
                string sPar = string.Format("&idUsuario={0}", user_data[0]["user_remote_id"]);
                //Creamos la URL con la firma
                sPar = m_session.ft(sPar);

                //Guardamos los datos en el stream, que saldran por POST, y nos ponemos los primeros de la cola
                user_data.WriteXml(msDatToSend);
                // The request body must be rewound after WriteXml, or the wrapper would post from
                // the end and send nothing.
                msDatToSend.Seek(0, System.IO.SeekOrigin.Begin);

                //Stream's used to get due to webservice information
                MemoryStream msResult = new MemoryStream();

                Uri this_url = new Uri(string.Format("{0}{1}", Common.Site, sPar));
                //Invocamos el webservice
                bool resultado_invocacion = m_wsUsuario.InvocarSincrono(
                    Acciones.Alta, web_method,
                    sPar, msDatToSend, ContentType.XML,
                    msResult);

                if (resultado_invocacion)
                {
                    //Leemos el stream con el resultado con la informacion actualizada y lo cargamos en el dataset
                    msResult.Seek(0, System.IO.SeekOrigin.Begin);
                    try
                    {
                        usr_dat.ReadXml(msResult);
                        msResult.Seek(0, System.IO.SeekOrigin.Begin);
                        Elredor.WebHelper.Comun.StreamToString(msResult);
                    }
                    catch
                    {
                        msResult.Seek(0, System.IO.SeekOrigin.Begin);
                        string str_err = Elredor.WebHelper.Comun.StreamToString(msResult);
                        Exception this_exc = new Exception(str_err);
                        throw this_exc;
                    }

                    //Onseguida la informacion, cerramos y liberamos el stream con el resultado
                    msResult.Close();
                    msResult.Dispose();
                }
                //Cerramos y liberamos el stream con los datos a guardar
                msDatToSend.Close();
                msDatToSend.Dispose();
            }

            return usr_dat.Usuario;
        }

        /// <summary>
        /// Updates user information on Elredor server
        /// </summary>
        /// <param name="user_data">User information to save on the server in DataTable format</param>
        /// <returns>DataTable information</returns>
        public UserData.UsuarioDataTable Save(UserData.UsuarioDataTable user_data)
        {
            //Instanciamos un dataset donde insertar el DataTable con la informacion del usuario
            UserData usr_dat = new UserData();

            //En el caso de tener sesion abierta y el DataTable no nulo y con datos, invocamos al webservice
            //En cualquier otro caso, devolvemos un DataTable vacio
            if (m_session != null && m_session.isLogged &&
                user_data != null && user_data.Rows.Count > 0)
            {
                //Creamos un stream donde vamos a guardar la consulta xml
                MemoryStream msDatToSend = new MemoryStream();

                //Metodo que hay que invocar
                string web_method = "ConsultarUsuario";

                //Parametros
                string sPar = string.Format("&idUsuario={0}", user_data[0]["user_remote_id"]);
                //Creamos la URL con la firma
                sPar = m_session.ft(sPar);

                //Guardamos los datos en el stream, que saldran por POST, y nos ponemos los primeros de la cola
                user_data.WriteXml(msDatToSend);
                msDatToSend.Seek(0, System.IO.SeekOrigin.Begin);

                //Stream's used to get due to webservice information
                MemoryStream msResult = new MemoryStream();

                Uri this_url = new Uri(string.Format("{0}{1}", Common.Site, sPar));
                //Invocamos el webservice
                bool resultado_invocacion = m_wsUsuario.InvocarSincrono(
                    Acciones.Modificar, web_method,
                    sPar, msDatToSend, ContentType.XML,
                    msResult);
                if (resultado_invocacion)
                {
                    //Leemos el stream con el resultado con la informacion actualizada y lo cargamos en el dataset
                    msResult.Seek(0, System.IO.SeekOrigin.Begin);
                    try
                    {
                        usr_dat.ReadXml(msResult);
                    }
                    catch
                    {
                        msResult.Seek(0, System.IO.SeekOrigin.Begin);
                        string str_err = Elredor.WebHelper.Comun.StreamToString(msResult);
                        Exception this_exc = new Exception("Invalid XML" + str_err);
                        throw this_exc;
                    }

                    //Onseguida la informacion, cerramos y liberamos el stream con el resultado
                    msResult.Close();
                    msResult.Dispose();
                }
                //Cerramos y liberamos el stream con los datos a guardar
                msDatToSend.Close();
                msDatToSend.Dispose();
            }

            return usr_dat.Usuario;
        }

        /// <summary>
        /// Deletes an user from the Elredor server
        /// </summary>
        /// <param name="user_id">Id user to remove</param>
        /// <returns>True if the user is deleted</returns>
        public bool Delete(string user_id)
        {
            bool result_invoke = false;

            //Si tenemos sesion realizamos la invocacion al WS, en otro caso, devolvemos false
            if (m_session != null && m_session.isLogged)
            {
                // Permissions are removed first; if that fails the user is kept and false is
                // returned.
                result_invoke = DeletePermissions(user_id);

                if (result_invoke)
                {
                    //Eliminamos los permisos sobre ese usuario de la BB.DD
                    //Metodo que hay que invocar
                    string web_method = "PermissionUser";

                    //Parametros
                    string sPar = string.Format("&userId={0}", user_id);
                    //Creamos la URL con la firma
                    sPar = m_session.ft(sPar);

                    //Stream's used to get data from web-service
                    MemoryStream msResult = new MemoryStream();

                    //invoke the web-service and get a stream with its result
                    result_invoke = result_invoke && m_wsPermisos.InvocarSincrono(
                        Acciones.Baja, web_method,
                        sPar, null, ContentType.EXML,
                        msResult);

                    //Cerramos y liberamos el stream con el resultado
                    msResult.Close();
                    msResult.Dispose();

                    //Metodo que hay que invocar
                    web_method = "ConsultarUsuario";

                    //Parametros
                    sPar = string.Format("&idUsuario={0}", user_id);
                    //Creamos la URL con la firma
                    sPar = m_session.ft(sPar);

                    //Stream's used to get data from web-service
                    msResult = new MemoryStream();

                    //invoke the web-service and get a stream with its result
                    result_invoke = m_wsUsuario.InvocarSincrono(
                        Acciones.Baja, web_method,
                        sPar, msResult);

                    if (result_invoke)
                    {
                        //Load get user infomation and load it in a dataset
                        UserData usr_dat = new UserData();
                        msResult.Seek(0, System.IO.SeekOrigin.Begin);
                        try
                        {
                            usr_dat.ReadXml(msResult);
                        }
                        catch
                        {
                            msResult.Seek(0, System.IO.SeekOrigin.Begin);
                            string str_err = Elredor.WebHelper.Comun.StreamToString(msResult);
                            Exception this_exc = new Exception("Invalid XML" + str_err);
                            throw this_exc;
                        }
                        //Cerramos y liberamos el stream con el resultado
                        msResult.Close();
                        msResult.Dispose();
                    }
                }
            }

            return result_invoke;
        }

        /// <summary>
        /// Obtains the list of permissions defined by the user
        /// </summary>
        /// <returns></returns>
        public Data.PermisosUsuarios.PermisosUsuariosDataTable LoadPermissions()
        {
            return LoadPermissions(null);
        }

        /// <summary>
        /// Obtains the list of permissions defined by the user
        /// </summary>
        /// <param name="PeriodsCompanies">Periods and companies associated to all the permissions defined by the user</param>
        /// <returns></returns>
        public Data.PermisosUsuarios.PermisosUsuariosDataTable LoadPermissions(DataTable PeriodsCompanies)
        {
            return LoadPermissions(PeriodsCompanies, string.Empty);
        }

        /// <summary>
        /// Obtains the list of permissions defined by the user
        /// </summary>
        /// <param name="PeriodsCompanies">Periods and companies associated to all the permissions defined by the user</param>
        /// <param name="element_guid">Specific element from which we want to obtain the permissions</param>
        /// <returns></returns>
        public Data.PermisosUsuarios.PermisosUsuariosDataTable LoadPermissions(DataTable PeriodsCompanies, string element_guid)
        {
            //Dataset con los datos para el resultado
            Data.PermisosUsuarios.PermisosUsuariosDataTable result_table = new Data.PermisosUsuarios.PermisosUsuariosDataTable();
            //Si tenemos abierta una sesion con ubyquous, invocamos al webservice para que nos devuelva la informacion de las invitaciones realizadas por el usuario
            if (m_session != null && m_session.isLogged)
            {
                //Metodo que hay que invocar
                string web_method = "PermissionUser";

                // With no element_guid the query carries only the signed parameters and returns
                // all permissions.
                string sPar = string.Empty;

                //Parametros para los identificadores de periodo y sociedad
                #region "Introducir parametros"
                if (!string.IsNullOrEmpty(element_guid))
                    sPar = "&elementId=" + element_guid;

                //Creamos la URL con la firma
                sPar = m_session.ft(sPar);

                //Stream's used to get data from web-service
                MemoryStream msResult = new MemoryStream();
                #endregion
                //invoke the web-service and get a stream with its result
                bool result_invoke = m_wsPermisos.InvocarSincrono(
                                        Acciones.Consultar, web_method,
                                        sPar, msResult);

                if (result_invoke)
                {
                    msResult.Seek(0, System.IO.SeekOrigin.Begin);

                    try
                    {
                        result_table = ConvertPermissions(msResult, PeriodsCompanies);
                    }
                    catch
                    {
                        msResult.Seek(0, System.IO.SeekOrigin.Begin);
                        string str_err = Elredor.WebHelper.Comun.StreamToString(msResult);
                        Exception this_exc = new Exception("Invalid XML" + str_err);
                        throw this_exc;
                    }

                    msResult.Close();
                    msResult.Dispose();
                }
            }
            return result_table;
        }

        /// <summary>
        /// Save user permissions
        /// </summary>
        /// <param name="IdUsuario">Id user to save his permissions</param>
        /// <param name="PeriodsCompanies">Periods and companies associated to all the permissions defined by the user</param>
        /// <returns>DataTable with new permissions saved to user</returns>
        public Data.PermisosUsuarios.PermisosUsuariosDataTable SavePermissions(string IdUsuario,
            Data.PermisosUsuarios.PermisosUsuariosDataTable allowedCompaniesPeriods, DataTable PeriodsCompanies)
        {
            //Dataset con los datos para el resultado
            Data.PermisosUsuarios.PermisosUsuariosDataTable result_table = new Data.PermisosUsuarios.PermisosUsuariosDataTable();
            //Si tenemos abierta una sesion con ubyquous, invocamos al webservice para que nos devuelva la informacion de las invitaciones realizadas por el usuario
            if (m_session != null && m_session.isLogged)
            {
                // A non-empty table is posted as an update; a null or empty table instead deletes
                // all the user's permissions.
                if (allowedCompaniesPeriods != null && allowedCompaniesPeriods.Rows.Count > 0)
                {
                    //Metodo que hay que invocar
                    string web_method = "PermissionUser";

                    // The update call uses the "&?" prefix and passes both the session user and
                    // the user whose permissions are saved.
                    string sPar = string.Format("&?userId={0}&userIdToSave={1}", m_session.User, IdUsuario);
                    //Parametros para los identificadores de periodo y sociedad
                    #region "Introducir parametros"

                    //Creamos la URL con la firma
                    sPar = m_session.ft(sPar);

                    //Un objeto para guardar los datos a invocar
                    MemoryStream msDataToSave = new MemoryStream();
                    ConvertPermissions(allowedCompaniesPeriods, msDataToSave);
                    msDataToSave.Seek(0, System.IO.SeekOrigin.Begin);

                    //Stream's used to get data from web-service
                    MemoryStream msResult = new MemoryStream();
                    #endregion

                    //invoke the web-service and get a stream with its result
                    bool result_invoke = m_wsPermisos.InvocarSincrono(
                        Acciones.Modificar, web_method,
                        sPar, msDataToSave, ContentType.XML,
                        msResult);

                    if (result_invoke)
                    {
                        msResult.Seek(0, System.IO.SeekOrigin.Begin);
                        try
                        {
                            result_table = ConvertPermissions(msResult, PeriodsCompanies);
                        }
                        catch
                        {
                            msResult.Seek(0, System.IO.SeekOrigin.Begin);
                            string str_err = Elredor.WebHelper.Comun.StreamToString(msResult);
                            Exception this_exc = new Exception("Invalid XML" + str_err);
                            throw this_exc;
                        }

                        msResult.Close();
                        msResult.Dispose();
                    }
                    msDataToSave.Close();
                    msDataToSave.Dispose();
                }
                else
                {
                    //Metodo que hay que invocar
                    string web_method = "PermissionUser";

                    string sPar = string.Format("&userId={0}", IdUsuario);
                    //Parametros para los identificadores de periodo y sociedad
                    #region "Introducir parametros"

                    //Creamos la URL con la firma
                    sPar = m_session.ft(sPar);

                    //Stream's used to get data from web-service
                    MemoryStream msResult = new MemoryStream();
                    #endregion

                    //invoke the web-service and get a stream with its result
                    bool result_invoke = m_wsPermisos.InvocarSincrono(
                        Acciones.Baja, web_method,
                        sPar, null, ContentType.EXML,
                        msResult);

                    // In the delete branch the response is parsed even if the call failed;
                    // ConvertPermissions rewinds the stream itself.
                    try
                    {
                        result_table = ConvertPermissions(msResult, PeriodsCompanies);
                    }
                    catch
                    {
                        msResult.Seek(0, System.IO.SeekOrigin.Begin);
                        string str_err = Elredor.WebHelper.Comun.StreamToString(msResult);
                        Exception this_exc = new Exception("Invalid XML" + str_err);
                        throw this_exc;
                    }

                    msResult.Close();
                    msResult.Dispose();
                }
            }
            return result_table;
        }

        /// <summary>
        /// Delete all the permissions associated with an user
        /// </summary>
        /// <param name="user_id">Id user to delete his permissions</param>
        /// <returns>True if the user permissions</returns>
        public bool DeletePermissions(string user_id)
        {
            bool result_invoke = false;

            //Si tenemos sesion realizamos la invocacion al WS, en otro caso, devolvemos false
            if (m_session != null && m_session.isLogged)
            {
                //Eliminamos los permisos sobre ese usuario de la BB.DD
                //Metodo que hay que invocar
                string web_method = "PermissionUser";

                //Parametros
                string sPar = string.Format("&userId={0}", user_id);
                //Creamos la URL con la firma
                sPar = m_session.ft(sPar);

                //invoke the web-service and get a stream with its result
                result_invoke = m_wsPermisos.InvocarSincrono(
                    Acciones.Baja, web_method,
                    sPar, null);
            }
            return result_invoke;
        }

        /// <summary>
        /// Convert the XML response into a DataTable
        /// </summary>
        /// <param name="ioStream"></param>
        /// <returns></returns>
        private Data.PermisosUsuarios.PermisosUsuariosDataTable ConvertPermissions(Stream ioStream, DataTable PeriodsCompanies)
        {
            //Create an instance of the permissions DataTable
            Data.PermisosUsuarios.PermisosUsuariosDataTable result_table = new Data.PermisosUsuarios.PermisosUsuariosDataTable();

            //Make sure the stream is read from the beginning
            ioStream.Seek(0, System.IO.SeekOrigin.Begin);

            //Create an instance of XmlReader with the records stream
            XmlReader xml_read = XmlReader.Create(ioStream);

            //Create an instance of the XElement using the response XML
            XElement element = XElement.Load(xml_read);

            //Select all the elements
            var elems_q = from t in element.XPathSelectElements("//response/results/permission")
                          where t != null
                          select t;

            foreach (XElement elements in elems_q)
            {
                // Each permission element must hold photobook_company_id, type and element_id
                // children; a missing one makes Value throw, which the callers turn into an
                // "Invalid XML" exception.
                string ElementGUID = elements.Element("photobook_company_id").Value;
                string ElementType = elements.Element("type").Value;
                // The element_id value is stored as the visibility column, so the last column of
                // each row carries element_id, not a visibility flag.
                string Visibility = elements.Element("element_id").Value;
                //En caso de que nos llegue una sociedad almacenar en su columna y recuperar el nombre del periodo
                if (ElementType.ToUpper() == TypePermission.Company.ToString().ToUpper())
                {

                    //Insertar una nueva fila a la tabla
                    if (PeriodsCompanies != null)
                    {
                        // Single quotes are doubled so the id can sit inside a DataTable.Select
                        // string literal; for example O'B becomes O''B.
                        DataRow[] rows_result = PeriodsCompanies.Select(string.Format("IdSociedad = '{0}'", ElementGUID.Replace("'", "''")));
                        // A permission whose company is not in PeriodsCompanies is dropped rather
                        // than added with blank columns.
                        if (rows_result.Length != 0)
                        {
                            // The new row is the matching lookup row plus one trailing value, so
                            // PeriodsCompanies must have exactly one column fewer than the result
                            // table, in the same order.
                            object[] new_row = new Object[rows_result[0].ItemArray.Length + 1];
                            rows_result[0].ItemArray.CopyTo(new_row, 0);
                            new_row[new_row.Length - 1] = Visibility;
                            result_table.Rows.Add(new_row);
                        }
                    }
                    else
                    {
                        // Without a lookup table the row is built by position: column 0 holds the
                        // company id, columns 5 and 6 the type and visibility, so the table must
                        // have seven columns in that order.
                        object[] new_row = new Object[result_table.Columns.Count];
                        new_row[0] = ElementGUID;
                        new_row[1] = string.Empty;
                        new_row[2] = string.Empty;
                        new_row[3] = string.Empty;
                        new_row[4] = string.Empty;
                        new_row[5] = ElementType;
                        new_row[6] = Visibility;
                        result_table.Rows.Add(new_row);
                    }
                }

                //En caso de que ncs llegue un periodo almacenar en su columna y recuperar el nombre de la companyia
                if (ElementType.ToUpper() == TypePermission.Period.ToString().ToUpper())
                {
                    //Insertar una nueva fila a la tabla
                    if (PeriodsCompanies != null)
                    {
                        // Periods are matched on IdPeriodo, with the same quote doubling as for
                        // companies.
                        DataRow[] rows_result = PeriodsCompanies.Select(string.Format("IdPeriodo = '{0}'", ElementGUID.Replace("'", "''")));
                        if (rows_result.Length != 0)
                        {
                            object[] new_row = new Object[rows_result[0].ItemArray.Length + 1];
                            rows_result[0].ItemArray.CopyTo(new_row, 0);
                            new_row[new_row.Length - 1] = Visibility;
                            result_table.Rows.Add(new_row);
                        }
                    }
                    else
                    {
                        object[] new_row = new Object[result_table.Columns.Count];
                        new_row[0] = string.Empty;
                        // For a period the id goes in column 1 and column 0 stays empty, the
                        // reverse of the company case.
                        new_row[1] = ElementGUID;
                        new_row[2] = string.Empty;
                        new_row[3] = string.Empty;
                        new_row[4] = string.Empty;
                        new_row[5] = ElementType;
                        new_row[6] = Visibility;
                        result_table.Rows.Add(new_row);
                    }
                }
            }
            return result_table;
        }

        /// <summary>
        /// Convert the DataTable request into a XML
        /// </summary>
        /// <param name="ioStream"></param>
        /// <returns></returns>
        private bool ConvertPermissions(Data.PermisosUsuarios.PermisosUsuariosDataTable dtbPermisos, Stream ioStream)
        {
            XElement result_xml = new XElement("permissions");

            foreach (DataRow row in dtbPermisos.Rows)
            {
                XElement new_element = new XElement("permission");
                new_element.Add(new XElement("element_id", row["element_id"]));
                new_element.Add(new XElement("account_id", m_session.IdCuentaCliente));
                // Type is compared trimmed and case-insensitive; a row whose type is neither
                // Company nor Period is still sent, but with no photobook_company_id element.
                if (Convert.ToString(row["type"]).ToUpper().Trim() == TypePermission.Company.ToString().ToUpper())
                    new_element.Add(new XElement("photobook_company_id", row["IdSociedad"]));
                if (Convert.ToString(row["type"]).ToUpper().Trim() == TypePermission.Period.ToString().ToUpper())
                    new_element.Add(new XElement("photobook_company_id", row["IdPeriodo"]));
                new_element.Add(new XElement("type", row["type"]));
                // Every permission is sent with visibility 1, whatever the row holds.
                new_element.Add(new XElement("visibility", @"1"));
                result_xml.Add(new_element);
            }
            //Create an instance of XmlWriter with the records stream
            XmlWriter xml_write = XmlWriter.Create(ioStream);
            result_xml.Save(xml_write);
            xml_write.Flush();
            // Closing the writer is needed so all XML reaches the stream before the caller rewinds
            // and posts it.
            xml_write.Close();

            return true;
        }
    }
}
