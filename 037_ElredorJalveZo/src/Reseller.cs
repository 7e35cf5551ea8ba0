/*
 * Checks and activates reseller codes through asynchronous web service calls and reports every
 * outcome through the single StatusUpdater event. ValidateCode and ActivateCode build the same
 * query from the code and the session token and differ only in the action they send.
 * OnStateChangedWebService, wired in the constructor, hands a finished reply to subscribers as a
 * DataSet, or passes null with an error text; a token error found in the reply empties the session
 * token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elredor.WebHelper;
using System.IO;
using System.Data;

namespace Elredor.JalveZo
{
    public class Reseller
    {
        /// <summary>
        /// Handlers get a DataSet only on success; on every error path it is null and extraInfo
        /// carries the message or the raw reply.
        /// </summary>
        public delegate void StatusUpdaterEvent(Reseller sender, System.Data.DataSet resellerInfo, string extraInfo);

        private Session m_session;
        private Elredor.WebHelper.WebWrapper m_wsWrapper;
        private StatusUpdaterEvent evStatusUpdater;

        /// <summary>
        /// Reseller object contructor
        /// </summary>
        /// <param name="session">Session established with the elredor's webservices</param>
        public Reseller(Session session)
        {
            m_wsWrapper = new Elredor.WebHelper.WebWrapper(Common.Site);
            m_wsWrapper.OnCambioPeticion += new EventHandler<ArgumentoProgresoPeticionWebService>(
                OnStateChangedWebService);
            m_session = session;
        }

        /// <summary>
        /// Status updater event, called when a referral state change
        /// </summary>
        public event StatusUpdaterEvent StatusUpdater
        {
            // Lock-free subscribe: CompareExchange installs the combined list only if the field is
            // unchanged since it was read, otherwise the loop retries with the newer list.
            add
            {
                StatusUpdaterEvent handler = this.evStatusUpdater;
                StatusUpdaterEvent comparand;
                do
                {
                    comparand = handler;
                    StatusUpdaterEvent updated = (StatusUpdaterEvent)Delegate.Combine(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<StatusUpdaterEvent>(ref this.evStatusUpdater, updated, comparand);
                }
                while (handler != comparand);
            }

            // Same retry loop, removing the handler instead of adding it.
            remove
            {
                StatusUpdaterEvent handler = this.evStatusUpdater;
                StatusUpdaterEvent comparand;
                do
                {
                    comparand = handler;
                    StatusUpdaterEvent updated = (StatusUpdaterEvent)Delegate.Remove(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange<StatusUpdaterEvent>(ref this.evStatusUpdater, updated, comparand);
                }
                while (handler != comparand);
            }
        }

        /// <summary>
        /// Validate the user code
        /// </summary>
        /// <param name="code"></param>
        public void ValidateCode(string code)
        {
            //Sanity check
            if (string.IsNullOrEmpty(m_session.Token))
                throw new Exception(Resources.REFERRAL_INVALIDTOKEN);

            // Both methods use the RESELLERVALIDATE template and the same ft call with code and
            // token; only the action passed below differs.
            string urlString = string.Format(Resources.RESELLERVALIDATE, code);
            urlString = m_session.ft(urlString, code, m_session.Token);

            // Returns immediately; the result reaches callers only through StatusUpdater.
            m_wsWrapper.InvocarAsincrono(Acciones.Consultar, Resources.RESELLERWEBSERVICEURL, urlString, null, ContentType.XML, null);
        }

        /// <summary>
        /// Activate the user code
        /// </summary>
        /// <param name="code"></param>
        public void ActivateCode(string code)
        {
            //Sanity check
            if (string.IsNullOrEmpty(m_session.Token))
                throw new Exception(Resources.REFERRAL_INVALIDTOKEN);

            string urlString = string.Format(Resources.RESELLERVALIDATE, code);
            urlString = m_session.ft(urlString, code, m_session.Token);

            // Alta instead of Consultar is the only difference from ValidateCode.
            m_wsWrapper.InvocarAsincrono(Acciones.Alta, Resources.RESELLERWEBSERVICEURL, urlString, null, ContentType.XML, null);
        }

        /// <summary>
        /// Web service request completed or failed action
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="evArg"></param>
        private void OnStateChangedWebService(object sender, ArgumentoProgresoPeticionWebService evArg)
        {
            string strResult = string.Empty;
            try
            {
                // Intermediate progress states match neither branch and raise nothing.
                if (evArg.Estado == EstadoPeticion.Finalizado && evArg.IsAllDone)
                {
                    DataSet dsResultados = new DataSet();
                    // A reply that is not valid XML throws here and is handled by the catch block,
                    // so subscribers still receive an error.
                    dsResultados.ReadXml(evArg.Resultado);

                    if (evStatusUpdater != null)
                    {
                        evStatusUpdater(this, dsResultados, string.Empty);
                    }
                }
                else if (evArg.Estado == EstadoPeticion.Error)
                {
                    if (evStatusUpdater != null)
                    {
                        // Request failures pass the error's message as extraInfo with no DataSet.
                        evStatusUpdater(this, null, evArg.ErrorInf.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                // Only exceptions whose Source matches the resource value lead to reading the
                // reply body.
                if (ex.Source == Resources.LEXREPORT_ERRORLEX)
                {
                    evArg.Resultado.Seek(0, SeekOrigin.Begin);
                    StreamReader sr = new StreamReader(evArg.Resultado);
                    // Untrimmed raw reply text, which is also what subscribers receive below.
                    strResult = sr.ReadToEnd();
                    // Token error text in the reply empties the session token; ValidateCode and
                    // ActivateCode then throw on their token check.
                    if (strResult.Contains(Resources.TOKEN_ERROR_CONTENIDO))
                    {
                        //Borramos los datos del token, tenemos que volver a hacer el login
                        m_session.Token = string.Empty;
                    }
                    if (evStatusUpdater != null)
                    {
                        evStatusUpdater(this, null, strResult);
                    }
                }
                else if (evStatusUpdater != null)
                {
                    // Any other exception is reported with its own message.
                    evStatusUpdater(this, null, ex.Message);
                }
            }
        }
    }
}
