/*
 * Fetches and posts data through the site's web wrapper for a user session. GetProduct asks the
 * site for a resource, loads the XML reply into a DataSet and returns one named table from it.
 * SendEmailNotifications collects the non-empty email addresses from the user's permission rows
 * for a company into an XML list and pushes that list to the site. Each call gets a new action
 * token from the session before it invokes the wrapper.
 */
using System;
using Elredor.WebHelper;
using System.Data;
using System.Xml.Linq;
using System.IO;

namespace Elredor.JalveZo
{
    public class Lanrato : AsyncInvoker
    {
        Session _userSession;

        /// <summary>
        /// The session is kept for every later call because it supplies the action tokens.
        /// </summary>
        public Lanrato(Session UserSession)
        {
            _userSession = UserSession;
        }

        public DataTable GetProduct()
        {
            WebWrapper semenvelope = new WebWrapper(Common.Site);
            // datos del st envelope.

            System.IO.Stream iStream = new System.IO.MemoryStream();

            string TokenAction = _userSession.GetAction(String.Empty);

            semenvelope.InvocarSincrono(Acciones.Obtener, a.l(926016119), TokenAction, (System.IO.Stream)iStream);

            DataSet iDataSet = null;
            try
            {
                // Writing the reply leaves the stream's position at its end, so it is rewound
                // before ReadXml, which reads from the current position.
                iStream.Seek(0, SeekOrigin.Begin);
                iDataSet = new DataSet();
                iDataSet.ReadXml(iStream);
            }
            catch (Exception) { }

            return iDataSet.Tables[a.l(926016100)];
        }

        public bool SendEmailNotifications(string company_guid)
        {
            ElredorUser iUser = new ElredorUser(_userSession);
            Elredor.JalveZo.Data.PermisosUsuarios.PermisosUsuariosDataTable permisos = iUser.LoadPermissions(null, company_guid);

            if (permisos != null)
            {
                XElement iXmlUsuarioQueue = new XElement(a.l(926018996));

                String email = "";

                foreach (System.Data.DataRow dr in permisos.Rows)
                {
                    email = System.Convert.ToString(dr[a.l(926022468)]);
                    // A row with an empty email adds no element, so the list can end up with no
                    // children and is still sent.
                    if (!string.IsNullOrEmpty(email))
                    {
                        iXmlUsuarioQueue.Add(new XElement(a.l(926016106), email));
                    }
                }

                WebHelper.WebWrapper semenvelope = new WebHelper.WebWrapper(Common.Site);
                {
                    System.IO.Stream xmlstreambegin = new System.IO.MemoryStream();
                    {
                        System.IO.Stream strstreambeginrea = new System.IO.MemoryStream();
                        {
                            System.Xml.XmlWriter w = System.Xml.XmlWriter.Create(xmlstreambegin);
                            iXmlUsuarioQueue.Save(w);
                            w.Flush();
                            w.Close();

                            xmlstreambegin.Seek(0, System.IO.SeekOrigin.Begin);

                            string TokenAction = _userSession.GetAction(String.Empty);

                            semenvelope.InvocarSincrono(Acciones.SetPush, a.l(926016093), TokenAction, xmlstreambegin, ContentType.XML, strstreambeginrea);

                            // The wrapper's result is not checked. True means only that
                            // permissions were found and the push was issued.
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }

}
