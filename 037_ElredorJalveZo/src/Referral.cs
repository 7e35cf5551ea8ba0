/*
 * Sends signed referral requests to the "ReferralWS" web service and turns its XML replies into
 * events. GetReferral and EnviarInvitacion both check the shared Session, sign the current token
 * plus a timestamp with MD5, and fire an asynchronous call through the WebWrapper built in the
 * constructor. Replies come back only through the wrapper's progress event, handled by
 * OnStateChangedWebService. That handler reads the reply's root element and raises
 * ReferralReceived, Invited or StatusUpdater. Callers should subscribe before calling, since
 * nothing is returned directly; the handler may replace the public referrals table and may clear
 * the session token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elredor.WebHelper;
using System.IO;
using System.Data;
using System.Xml;

namespace Elredor.JalveZo
{
    /// <summary>
    /// Carries a result code and a message to the Referral events; both are set once in the
    /// constructor and are read-only afterwards.
    /// </summary>
    public class ReferalEventArg : EventArgs
    {
        private string m_strResult;
        private string m_strMessage;

        /// <summary>
        /// Result comes first: the handler passes "Success", "Error" or the service's own result id
        /// here, and a description or exception text as Message.
        /// </summary>
        public ReferalEventArg(string Result, string Message)
        {
            m_strMessage = Message;
            m_strResult = Result;
        }

        public virtual string Message
        {
            get { return m_strMessage; }
        }

        public virtual string Result
        {
            get { return m_strResult; }
        }
    }

    public class Referral
    {
        /// <summary>
        /// Shared with the caller: its token is read on every request and is set to empty when a
        /// reply signals a token error.
        /// </summary>
        private Session m_session;
        /// <summary>
        /// Starts as an empty table and is replaced whole by the "response" table of a "results"
        /// reply; if that reply has no such table the indexer yields null and so does this field.
        /// </summary>
        public DataTable referrals;
        private Elredor.WebHelper.WebWrapper m_wsWrapper;
        private EventHandler<ReferalEventArg> m_evInvited;
        private EventHandler<ReferalEventArg> m_evReferralReceived;
        private EventHandler<ReferalEventArg> m_evStatusUpdater;

        /// <summary>
        /// Referral object contructor
        /// </summary>
        /// <param name="session">Session established with the elredor's webservices</param>
        public Referral(Session session)
        {
            m_session = session;
            referrals = new DataTable();
            m_wsWrapper = new Elredor.WebHelper.WebWrapper(Common.Site);
            // Subscribed once per instance, so every state change of every request made through
            // this wrapper lands in OnStateChangedWebService.
            m_wsWrapper.OnCambioPeticion += new EventHandler<ArgumentoProgresoPeticionWebService>(
                OnStateChangedWebService);
        }

        /// <summary>
        /// Invitations completed event handler
        /// </summary>
        public event EventHandler<ReferalEventArg> Invited
        {
            // Adds without a lock: combine onto the current delegate, then swap it in only if the
            // field still holds that value; if another thread changed it first, CompareExchange
            // returns the newer delegate, which differs from comparand, and the loop retries with
            // it.
            add
            {
                EventHandler<ReferalEventArg> handler = this.m_evInvited;
                EventHandler<ReferalEventArg> comparand;
                do
                {
                    comparand = handler;
                    EventHandler<ReferalEventArg> updated = (EventHandler<ReferalEventArg>)Delegate.Combine(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<ReferalEventArg>>(ref this.m_evInvited, updated, comparand);
                }
                while (handler != comparand);
            }

            // Delegate.Remove drops the last matching handler; removing the only one leaves null,
            // which the handler's null checks rely on to skip raising.
            remove
            {
                EventHandler<ReferalEventArg> handler = this.m_evInvited;
                EventHandler<ReferalEventArg> comparand;
                do
                {
                    comparand = handler;
                    EventHandler<ReferalEventArg> updated = (EventHandler<ReferalEventArg>)Delegate.Remove(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<ReferalEventArg>>(ref this.m_evInvited, updated, comparand);
                }
                while (handler != comparand);
            }
        }

        /// <summary>
        /// Referrals completed event handler
        /// </summary>
        public event EventHandler<ReferalEventArg> ReferralReceived
        {
            // Same compare-and-swap loop as Invited, on its own backing field.
            add
            {
                EventHandler<ReferalEventArg> handler = this.m_evReferralReceived;
                EventHandler<ReferalEventArg> comparand;
                do
                {
                    comparand = handler;
                    EventHandler<ReferalEventArg> updated = (EventHandler<ReferalEventArg>)Delegate.Combine(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<ReferalEventArg>>(ref this.m_evReferralReceived, updated, comparand);
                }
                while (handler != comparand);
            }

            remove
            {
                EventHandler<ReferalEventArg> handler = this.m_evReferralReceived;
                EventHandler<ReferalEventArg> comparand;
                do
                {
                    comparand = handler;
                    EventHandler<ReferalEventArg> updated = (EventHandler<ReferalEventArg>)Delegate.Remove(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<ReferalEventArg>>(ref this.m_evReferralReceived, updated, comparand);
                }
                while (handler != comparand);
            }
        }

        /// <summary>
        /// Status updater event, called when a referral state change
        /// </summary>
        public event EventHandler<ReferalEventArg> StatusUpdater
        {
            // Same compare-and-swap loop again; this event receives every "Error" outcome,
            // including failures inside the other events' handlers.
            add
            {
                EventHandler<ReferalEventArg> handler = this.m_evStatusUpdater;
                EventHandler<ReferalEventArg> comparand;
                do
                {
                    comparand = handler;
                    EventHandler<ReferalEventArg> updated = (EventHandler<ReferalEventArg>)Delegate.Combine(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<ReferalEventArg>>(ref this.m_evStatusUpdater, updated, comparand);
                }
                while (handler != comparand);
            }

            remove
            {
                EventHandler<ReferalEventArg> handler = this.m_evStatusUpdater;
                EventHandler<ReferalEventArg> comparand;
                do
                {
                    comparand = handler;
                    EventHandler<ReferalEventArg> updated = (EventHandler<ReferalEventArg>)Delegate.Remove(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<EventHandler<ReferalEventArg>>(ref this.m_evStatusUpdater, updated, comparand);
                }
                while (handler != comparand);
            }
        }

        /// <summary>
        /// Make a request to get the referrals made by the user
        /// </summary>
        public void GetReferral()
        {
            // Nothing is sent unless there is a non-empty token, the session is logged in and it
            // is not offline; otherwise a plain Exception with the resource message is thrown.
            if (string.IsNullOrEmpty(m_session.Token) || !m_session.isLogged || m_session.logginOffLine)
                throw new Exception(Resources.REFERRAL_INVALIDTOKEN);

            //Substracting time
            DateTime dtTime = DateTime.Now;
            // Local time in the current culture's default format; the exact same text is hashed
            // and sent, so the signature only matches if both use this string unchanged.
            string strTime = dtTime.ToString();

            //Creating signature
            string strMD5 = Elredor.JalveZo.Common.MD5(m_session.Token.Trim() + strTime);

            // The query is built by straight concatenation of resource prefixes, token, time and
            // signature.
            string urlParameters = Resources.URLTOKEN + m_session.Token.Trim() +
                   Resources.URLTIME + strTime + Resources.URLSIGNATURE + strMD5;

            // Returns at once; the list arrives later as a "results" reply that raises
            // ReferralReceived.
            m_wsWrapper.InvocarAsincrono(Acciones.Consultar, "ReferralWS", urlParameters, null, ContentType.XML, null);
        }

        /// <summary>
        /// Sends a referral invitation to the given e-mail address
        /// </summary>
        /// <param name="emailDestinatario">E-mail address of the invited person</param>
        public void EnviarInvitacion(string emailDestinatario)
        {

            //Sanity check
            if (string.IsNullOrEmpty(m_session.Token) || !m_session.isLogged || m_session.logginOffLine)
                throw new Exception(Resources.REFERRAL_INVALIDTOKEN);

            //Substracting time
            DateTime dtTime = DateTime.Now;
            // Same signing scheme as GetReferral.
            string strTime = dtTime.ToString();

            //Creating signature
            string strMD5 = Elredor.JalveZo.Common.MD5(m_session.Token.Trim() + strTime);

            string urlParameters = Resources.URLTOKEN + m_session.Token.Trim() +
                Resources.URLTIME + strTime + Resources.URLSIGNATURE + strMD5;

            // The address is appended through the REFERRAL_URLREFERRAL format; the reply is
            // expected with root "response", which raises Invited.
            m_wsWrapper.InvocarAsincrono(Acciones.Alta, "ReferralWS", urlParameters +
                    string.Format(Resources.REFERRAL_URLREFERRAL, emailDestinatario), null, ContentType.XML, null);
        }

        /// <summary>
        /// Watcher completed or failed action
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="evArg"></param>
        private void OnStateChangedWebService(object sender, ArgumentoProgresoPeticionWebService evArg)
        {
            // Only filled in the catch block, when the raw body is read as text.
            String strResult = String.Empty;

            try
            {
                // Intermediate states are ignored; parsing happens only when the request is
                // finished and fully done.
                if (evArg.Estado == EstadoPeticion.Finalizado && evArg.IsAllDone)
                {
                    // Rewound before each read because the stream is read up to three times: for
                    // the root name, for the DataSet, and as text on failure.
                    evArg.Resultado.Seek(0, SeekOrigin.Begin);
                    XmlDocument responseDoc = new XmlDocument();
                    // No resolver, so external entities or DTDs in the reply are not fetched.
                    responseDoc.XmlResolver = null;
                    responseDoc.Load(evArg.Resultado);

                    switch (responseDoc.DocumentElement.Name)
                    {
                        case "results":
                            // Load left the stream at its end, so it must be rewound again before
                            // ReadXml.
                            evArg.Resultado.Seek(0, SeekOrigin.Begin);
                            DataSet dsResults = new DataSet();
                            dsResults.ReadXml(evArg.Resultado);
                            // The repeated "response" elements under "results" become the rows of
                            // this table.
                            referrals = dsResults.Tables["response"];
                            if (m_evReferralReceived != null)
                                m_evReferralReceived.Invoke(this, new ReferalEventArg("Success", string.Empty));
                            break;
                        // When nobody listens to Invited the reply is not parsed at all.
                        case "response":

                            if (m_evInvited != null)
                            {
                                evArg.Resultado.Seek(0, SeekOrigin.Begin);
                                string strMessage = string.Empty;
                                // Defaults raised when the table has no rows; a missing "response"
                                // table throws instead and is reported through StatusUpdater.
                                string strResultID = "Error";
                                dsResults = new DataSet();
                                dsResults.ReadXml(evArg.Resultado);
                                if (dsResults.Tables["response"].Rows.Count > 0)
                                {
                                    // Column names come from resources; a missing column throws
                                    // and ends in the catch block.
                                    strResultID = dsResults.Tables["response"].Rows[0][Resources.REFERRAL_RESULTID].ToString();
                                    strMessage = dsResults.Tables["response"].Rows[0][Resources.REFERRAL_RESULTDESC].ToString();
                                }
                                m_evInvited.Invoke(this, new ReferalEventArg(strResultID, strMessage));
                            }
                            break;
                        // Any other root element, such as an error document, is reported as
                        // "Error" with an empty message.
                        default:
                            if (m_evStatusUpdater != null)
                                m_evStatusUpdater.Invoke(this, new ReferalEventArg("Error", string.Empty));
                            break;
                    }
                }

                // Checked separately, so a failed request raises StatusUpdater without any
                // parsing.
                if (evArg.Estado == EstadoPeticion.Error)
                {
                    if (m_evStatusUpdater != null)
                        m_evStatusUpdater.Invoke(this, new ReferalEventArg("Error", string.Empty));
                }
            }
            catch (Exception ex)
            {
                // Only for exceptions whose Source matches the lex error resource or for XML parse
                // errors is the body read; other exceptions go straight to StatusUpdater.
                if (ex.Source == Resources.LEXREPORT_ERRORLEX || ex is XmlException)
                {
                    // The response body is read first so the token error can be detected.
                    evArg.Resultado.Seek(0, SeekOrigin.Begin);
                    StreamReader sr = new StreamReader(evArg.Resultado);
                    strResult = sr.ReadToEnd().Trim();
                    // With the token emptied, the next GetReferral or EnviarInvitacion throws the
                    // invalid-token exception until the session gets a new one.
                    if (strResult.Contains(Resources.TOKEN_ERROR_CONTENIDO))
                    {
                        //Borramos los datos del token, tenemos que volver a hacer el login
                        m_session.Token = string.Empty;
                    }
                }

                // Every caught exception ends here, including one thrown by a subscriber of the
                // events raised above, with the exception text as Message.
                if (m_evStatusUpdater != null)
                    m_evStatusUpdater.Invoke(this, new ReferalEventArg("Error", ex.Message));
            }
        }
    }
}
