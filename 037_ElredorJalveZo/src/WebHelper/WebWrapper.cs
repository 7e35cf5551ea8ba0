/*
 * Sends HTTP requests for service actions and copies each response body into a caller's stream.
 * Acciones sets the HTTP verb (Metodo) and where the query goes in the address (Direccion). Enviar
 * issues the request and copies the body, including an error body, before rethrowing. The
 * synchronous calls turn a server error into false through Responder. InvocarAsincrono and
 * DescargarFichero run on thread-pool threads and report through OnCambioPeticion, which is raised
 * on those threads.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace Elredor.WebHelper
{
    /// <summary>
    /// Acción pedida al servicio: los verbos REST en mayúsculas llevan la consulta en la ruta,
    /// Get/Post/Delete la llevan como formulario y el resto como parámetros tras el nombre del servicio.
    /// </summary>
    public enum Acciones { GET, POST, PUT, DELETE, Get, Post, Delete, Send1, Alta, Baja, Consultar, Modificar, Obtener, Guardar, SetPush }

    /// <summary>
    /// Sets only the Content-Type header, and only when a body is sent: form encoding,
    /// application/xml for EXML, or text/xml for XML, both XML types in UTF-8.
    /// </summary>
    public enum ContentType { XML, EXML, FormUrlEncoded }

    /// <summary>
    /// Finalizada and Finalizado take Completada's value, so all three compare equal; Error and
    /// Aborted follow as 2 and 3.
    /// </summary>
    public enum EstadoPeticion { EnCurso, Completada, Finalizada = Completada, Finalizado = Completada, Error, Aborted }

    /// <summary>
    /// Estado de una petición: se notifica con el evento OnCambioPeticion.
    /// </summary>
    public class ArgumentoProgresoPeticionWebService : EventArgs
    {
        public EstadoPeticion Estado { get; set; }
        public bool IsAllDone { get; set; }
        public Stream Resultado { get; set; }
        public Exception ErrorInf { get; set; }
        public object Pedidor { get; set; }
        public int Porcentaje { get; set; }
    }

    public static class Comun
    {
        /// <summary>
        /// The reader detects a byte-order mark, falls back to UTF-8 and leaves the stream open. It
        /// reads from the current position, so a caller rewinds first when needed.
        /// </summary>
        public static string StreamToString(Stream stream)
        {
            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8, true, 4096, true))
                return reader.ReadToEnd();
        }
    }

    /// <summary>
    /// Invoca los servicios web sobre HttpWebRequest, de forma síncrona o en un hilo del pool.
    /// </summary>
    public class WebWrapper
    {
        private string m_baseUrl;

        public event EventHandler<ArgumentoProgresoPeticionWebService> OnCambioPeticion;

        public WebWrapper() : this(string.Empty) { }

        public WebWrapper(string baseUrl)
        {
            // A null base becomes empty, and Direccion then starts the address with the service
            // name.
            m_baseUrl = baseUrl ?? string.Empty;
        }

        /// <summary>
        /// Devuelve false si el servidor responde con error (su respuesta queda en resultado);
        /// sin respuesta del servidor, lanza la WebException.
        /// </summary>
        public bool InvocarSincrono(Uri uri, Acciones accion, Stream resultado)
        {
            return Responder(uri, accion, null, ContentType.XML, resultado);
        }

        public bool InvocarSincrono(Acciones accion, string servicio, string consulta, Stream resultado)
        {
            return InvocarSincrono(accion, servicio, consulta, null, ContentType.XML, resultado);
        }

        public bool InvocarSincrono(Acciones accion, string servicio, string consulta, Stream cuerpo, ContentType tipo, Stream resultado)
        {
            // Only Acciones.Post moves the query into the body: the text becomes UTF-8 bytes and
            // the address gets no query after the service name.
            if (cuerpo == null && accion == Acciones.Post)
            {
                // Los formularios viajan en el cuerpo
                cuerpo = new MemoryStream(Encoding.UTF8.GetBytes(consulta ?? string.Empty));
                consulta = string.Empty;
            }
            return Responder(Direccion(accion, servicio, consulta), accion, cuerpo, tipo, resultado);
        }

        public bool InvocarAsincrono(Acciones accion, string servicio, string consulta, Stream cuerpo, ContentType tipo, object estado)
        {
            // Returns whether the work item was queued, not whether the request succeeded. The
            // outcome arrives through OnCambioPeticion, with estado handed back as Pedidor.
            return ThreadPool.QueueUserWorkItem(delegate
            {
                ArgumentoProgresoPeticionWebService arg = new ArgumentoProgresoPeticionWebService();
                arg.Pedidor = estado;
                arg.Resultado = new MemoryStream();
                try
                {
                    if (cuerpo == null && accion == Acciones.Post)
                    {
                        cuerpo = new MemoryStream(Encoding.UTF8.GetBytes(consulta ?? string.Empty));
                        consulta = string.Empty;
                    }
                    // This path calls Enviar directly, unlike the synchronous one. A server error
                    // response therefore ends in the Error state, with its body already copied
                    // into Resultado.
                    Enviar(Direccion(accion, servicio, consulta), accion, cuerpo, tipo, arg.Resultado);
                    arg.Estado = EstadoPeticion.Completada;
                }
                catch (Exception ex)
                {
                    arg.Estado = EstadoPeticion.Error;
                    arg.ErrorInf = ex;
                }
                arg.IsAllDone = true;
                arg.Porcentaje = 100;
                arg.Resultado.Seek(0, SeekOrigin.Begin);
                Notificar(arg);
            });
        }

        /// <summary>
        /// Descarga el fichero en segundo plano, notificando el porcentaje; al terminar entrega el
        /// propio fichero en Resultado.
        /// </summary>
        public void DescargarFichero(Uri uri, FileStream fichero, object estado)
        {
            ThreadPool.QueueUserWorkItem(delegate
            {
                ArgumentoProgresoPeticionWebService arg = new ArgumentoProgresoPeticionWebService();
                arg.Pedidor = estado;
                // The file itself becomes the result; on success it stays open, with its position
                // at the end of what was written.
                arg.Resultado = fichero;
                try
                {
                    HttpWebRequest peticion = (HttpWebRequest)WebRequest.Create(uri);
                    using (WebResponse respuesta = peticion.GetResponse())
                    using (Stream origen = respuesta.GetResponseStream())
                    {
                        // ContentLength is -1 when the server sends no length; total > 0 then
                        // skips both the progress events and the division.
                        long total = respuesta.ContentLength, leido = 0;
                        byte[] buffer = new byte[8192];
                        int n, porcentaje = -1;
                        while ((n = origen.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            fichero.Write(buffer, 0, n);
                            leido += n;
                            // A notification goes out only when the whole percentage changes. With
                            // total 20000, a first 8192-byte read gives 8192*100/20000 = 40, and a
                            // later read that leaves it at 40 raises nothing.
                            if (total > 0 && (int)(leido * 100 / total) != porcentaje)
                            {
                                porcentaje = (int)(leido * 100 / total);
                                Notificar(new ArgumentoProgresoPeticionWebService { Estado = EstadoPeticion.EnCurso, Porcentaje = porcentaje, Pedidor = estado });
                            }
                        }
                    }
                    arg.Estado = EstadoPeticion.Completada;
                    arg.Porcentaje = 100;
                }
                catch (Exception ex)
                {
                    // On any failure the file is closed before the Aborted notification, so the
                    // handler gets a closed stream together with the exception.
                    fichero.Close();
                    arg.Estado = EstadoPeticion.Aborted;
                    arg.ErrorInf = ex;
                }
                arg.IsAllDone = true;
                Notificar(arg);
            });
        }

        private void Notificar(ArgumentoProgresoPeticionWebService arg)
        {
            // Copying the delegate first means a handler removed on another thread between the
            // check and the call cannot leave a null to invoke.
            EventHandler<ArgumentoProgresoPeticionWebService> handler = OnCambioPeticion;
            if (handler != null)
                handler(this, arg);
        }

        private Uri Direccion(Acciones accion, string servicio, string consulta)
        {
            // Base and service are joined with no separator, so any slash between them must end
            // the base or start the service.
            string url = m_baseUrl + servicio;
            if (!string.IsNullOrEmpty(consulta))
            {
                // With service "svc" and query "5", GET, POST, PUT or DELETE give "svc/5" and
                // every other action gives "svc?5". A query that already starts with "/" or "?" is
                // appended unchanged.
                if (consulta[0] == '/' || consulta[0] == '?')
                    url += consulta;
                else if (accion == Acciones.GET || accion == Acciones.POST || accion == Acciones.PUT || accion == Acciones.DELETE)
                    url += "/" + consulta;
                else
                    url += "?" + consulta;
            }
            return new Uri(url);
        }

        private static string Metodo(Acciones accion)
        {
            // Every action not listed falls to POST: POST, Post, Send1, Alta, Guardar and SetPush.
            switch (accion)
            {
                case Acciones.GET:
                case Acciones.Get:
                case Acciones.Consultar:
                case Acciones.Obtener:
                    return "GET";
                case Acciones.PUT:
                case Acciones.Modificar:
                    return "PUT";
                case Acciones.DELETE:
                case Acciones.Delete:
                case Acciones.Baja:
                    return "DELETE";
                default:
                    return "POST";
            }
        }

        private bool Responder(Uri uri, Acciones accion, Stream cuerpo, ContentType tipo, Stream resultado)
        {
            try
            {
                Enviar(uri, accion, cuerpo, tipo, resultado);
                return true;
            }
            catch (WebException ex)
            {
                // With no response at all, such as a connection or timeout failure, the exception
                // propagates. An error status returns false, with its body already in resultado.
                if (ex.Response == null)
                    throw;
                return false;
            }
        }

        private static void Enviar(Uri uri, Acciones accion, Stream cuerpo, ContentType tipo, Stream resultado)
        {
            HttpWebRequest peticion = (HttpWebRequest)WebRequest.Create(uri);
            peticion.Method = Metodo(accion);
            if (cuerpo != null)
            {
                peticion.ContentType = tipo == ContentType.FormUrlEncoded ? "application/x-www-form-urlencoded"
                    : tipo == ContentType.EXML ? "application/xml; charset=utf-8" : "text/xml; charset=utf-8";
                using (Stream destino = peticion.GetRequestStream())
                    cuerpo.CopyTo(destino);
            }
            else if (peticion.Method != "GET")
            {
                peticion.ContentLength = 0;
            }
            try
            {
                using (WebResponse respuesta = peticion.GetResponse())
                using (Stream origen = respuesta.GetResponseStream())
                    if (resultado != null)
                        origen.CopyTo(resultado);
            }
            catch (WebException ex)
            {
                // The error body is copied so the caller can read the server's message. throw
                // rethrows the same exception to Responder or to the asynchronous catch.
                if (ex.Response != null && resultado != null)
                    using (Stream origen = ex.Response.GetResponseStream())
                        origen.CopyTo(resultado);
                throw;
            }
        }
    }
}
