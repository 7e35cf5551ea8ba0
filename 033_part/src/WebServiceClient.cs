/*
 * Sends requests to the licence service and reports their outcome through events. Each public
 * request joins the session's user, account and token with a type or API key into a form-encoded
 * query, which WebWrapper sends asynchronously. Replies come back through one subscription to
 * OnReply. OnReply ignores progress until the request is done, then sends failures and unreadable
 * XML to the MessageEventArgs handlers and readable replies to the StatusEventArgs handlers.
 * Handlers should be registered before a request is sent, because a reply goes only to the
 * handlers registered when it arrives.
 */
using System;
using System.IO;
using System.Xml;
using Elredor.JalveZo;
using Elredor.WebHelper;

/// <summary>
/// Result of a request to the service (LoginForm, LoginForm3): success and the service's message.
/// </summary>
public class StatusEventArgs : EventArgs
{
    private readonly bool _success;
    private readonly string _message;

    public StatusEventArgs(bool success, string message)
    {
        _success = success;
        _message = message;
    }

    /// <summary>
    /// The two pairs of methods are aliases and read the same two fields.
    /// </summary>
    public bool IsSuccess() { return _success; }
    public bool isOk() { return _success; }
    public string GetMessage() { return _message; }
    public string GetError() { return _message; }
}

/// <summary>
/// A request that could not be made (no connection, no reply the client can read).
/// </summary>
public class MessageEventArgs : EventArgs
{
    private readonly string _message;

    public MessageEventArgs(string message)
    {
        _message = message;
    }

    public string GetMessage() { return _message; }
}

/// <summary>
/// Client of the licence service for a signed-in JalveZo user: registers a licence edition
/// (LoginForm3) and asks for the consumption summary (LoginForm). The reply's root carries
/// valido ("1" = done) and mensaje.
/// </summary>
internal class WebServiceClient
{
    private readonly WebWrapper _webWrapper;
    private EventHandler<StatusEventArgs> _statusHandler;
    private EventHandler<MessageEventArgs> _errorHandler;

    public WebServiceClient(string serviceAddress)
    {
        _webWrapper = new WebWrapper(serviceAddress);
        // Every request's progress comes through this one handler, so OnReply serves all requests.
        _webWrapper.OnCambioPeticion += OnReply;
    }

    /// <summary>
    /// The handler's argument type decides which list it joins: status replies here, failures in
    /// the next overload.
    /// </summary>
    public void EvResumen(EventHandler<StatusEventArgs> handler) { _statusHandler += handler; }
    public void EvResumen(EventHandler<MessageEventArgs> handler) { _errorHandler += handler; }
    public void RegisterStatusHandler(EventHandler<StatusEventArgs> handler) { _statusHandler += handler; }

    public void RegisterLicense(Session session, LicenseManager.LicenseType licenseType)
    {
        // tipo is the number behind the enum value, not its name.
        Send(Acciones.Post, "licencias", Query(session) + "&tipo=" + (int)licenseType);
    }

    public void GetResumen(Session session, LicenseManager.LicenseType licenseType)
    {
        Send(Acciones.Get, "consumos", Query(session) + "&tipo=" + (int)licenseType);
    }

    public void GetResumen(Session session, string apiKey)
    {
        Send(Acciones.Get, "consumos", Query(session) + "&apikey=" + Uri.EscapeDataString(apiKey));
    }

    private static string Query(Session session)
    {
        // A null session field becomes an empty parameter. Each value is escaped, so a user "a b"
        // is sent as usuario=a%20b.
        return "usuario=" + Uri.EscapeDataString(session.User ?? string.Empty)
            + "&cuenta=" + Uri.EscapeDataString(session.IdCuentaCliente ?? string.Empty)
            + "&token=" + Uri.EscapeDataString(session.Token ?? string.Empty);
    }

    private void Send(Acciones action, string service, string query)
    {
        _webWrapper.InvocarAsincrono(action, service, query, null, ContentType.FormUrlEncoded, service);
    }

    private void OnReply(object sender, ArgumentoProgresoPeticionWebService e)
    {
        // Events raised before completion return without reaching any handler.
        if (!e.IsAllDone)
        {
            return;
        }
        if (e.Estado == EstadoPeticion.Error)
        {
            _errorHandler?.Invoke(this, new MessageEventArgs(e.ErrorInf != null ? e.ErrorInf.Message : string.Empty));
            return;
        }
        try
        {
            XmlDocument reply = new XmlDocument();
            // Without a resolver, loading does not fetch external resources such as DTDs.
            reply.XmlResolver = null;
            reply.Load(e.Resultado);
            // valido must be exactly "1". If the attribute is missing, GetAttribute returns an
            // empty string, so the result is false and the message is empty.
            _statusHandler?.Invoke(this, new StatusEventArgs(reply.DocumentElement.GetAttribute("valido") == "1", reply.DocumentElement.GetAttribute("mensaje")));
        }
        catch (XmlException ex)
        {
            _errorHandler?.Invoke(this, new MessageEventArgs(ex.Message));
        }
    }
}
