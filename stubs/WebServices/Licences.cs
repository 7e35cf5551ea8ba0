// Stand-in for the licence server (always refuses; its consumption summary is computed from the
// account's usage held here), the update server (product status from the version asked), the
// statistics collector (accepts, counts and keeps what it can read) and a test-only admin path.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace WebServices
{
    public partial class Server
    {
        private void AddLicenceRoutes()
        {
            // Licence server: users and licences are never granted.
            Map("POST", "licencias/servicio/usuarios", c => Reply.Xml(new XElement("respuesta", new XAttribute("valido", "0"),
                new XAttribute("mensaje", "El usuario " + c.Param("usuario") + " no tiene licencias disponibles."))));
            Map("GET", "licencias/servicio/usuarios", c => Reply.Xml(new XElement("respuesta", new XAttribute("valido", "0"), new XAttribute("recordatorio", "0"),
                new XAttribute("mensaje", "No se encuentra el usuario " + c.Param("usuario") + "."))));
            Map("POST", "licencias/servicio/licencias", c => Reply.Xml(new XElement("respuesta", new XAttribute("valido", "0"),
                new XAttribute("mensaje", "No se puede registrar la cuenta " + c.Param("cuenta") + "."))));
            Map("GET", "licencias/servicio/licencias", c => Reply.Xml(new XElement("respuesta", new XAttribute("resultado", "0"),
                new XAttribute("mensaje", "El código " + c.Param("codigo") + " no es válido para el equipo " + c.Param("equipo") + "."))));
            Map("DELETE", "licencias/servicio/licencias/baja", c => Reply.Xml(new XElement("respuesta", new XAttribute("resultado", "0"),
                new XAttribute("mensaje", "La licencia " + c.Param("licencia") + " no está registrada."))));

            Map("GET", "updates/files/.+", UpdateFile);
            Map("GET", "updates/.+", UpdateCheck);

            Map("GET", "licencias/servicio/consumos", Consumption);

            Map("POST", "stat", c => { statistics++; KeepStatistics(c.Body); return Reply.Xml(new XElement("stat", new XAttribute("recibidas", statistics))); });

            // Test-only: credit and promo codes exist only when a test's own call sets them.
            Map("POST", "admin/credit", c => { AddCredit(c.Param("account"), decimal.Parse(c.Param("amount"), CultureInfo.InvariantCulture), "admin"); return Reply.Xml(new XElement("credit", Text(Credit(c.Param("account"))))); });
            Map("POST", "admin/promo", c => { promoCodes[c.Param("code")] = decimal.Parse(c.Param("credits"), CultureInfo.InvariantCulture); return Reply.Xml(new XElement("promo", c.Param("code"))); });
            Map("GET", "admin/stats", c => Reply.Xml(new XElement("stat", new XAttribute("recibidas", statistics))));
        }

        /// <summary>
        /// A statistics post is the AES text StadisticsBR writes (key and IV from its password and
        /// seed); what decrypts to XML is kept as the account's usage, anything else only counted.
        /// </summary>
        private void KeepStatistics(string body)
        {
            try
            {
                using (System.Security.Cryptography.Rfc2898DeriveBytes key = new System.Security.Cryptography.Rfc2898DeriveBytes("ENCRYPTION_PASSWORD", Encoding.UTF8.GetBytes("ENCRYPTION_SEED")))
                using (System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create())
                {
                    aes.Key = key.GetBytes(32);
                    aes.IV = key.GetBytes(16);
                    byte[] data = Convert.FromBase64String(body.Trim());
                    using (System.Security.Cryptography.ICryptoTransform decryptor = aes.CreateDecryptor())
                        lock (usage)
                            usage.Add(XElement.Parse(Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length))));
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is System.Security.Cryptography.CryptographicException || ex is System.Xml.XmlException)
            {
            }
        }

        /// <summary>
        /// GET licencias/servicio/consumos?usuario&amp;cuenta&amp;token&amp;(tipo|apikey): the signed-in
        /// account's consumption, from the statistics its users sent (documents sent to and received
        /// from OCR, documents in the repository at the last sign-in) and its balance movements.
        /// A summary asked by API key needs a key of the account (data.xml).
        /// </summary>
        private Reply Consumption(Call c)
        {
            User user = ByToken(c.Param("token"));
            if (user == null)
                return Reply.Xml(new XElement("respuesta", new XAttribute("valido", "0"), new XAttribute("mensaje", TokenError)));
            if (c.Param("apikey") != null && !users.Any(u => u.Account == user.Account && u.ApiKey != null && u.ApiKey == c.Param("apikey")))
                return Reply.Xml(new XElement("respuesta", new XAttribute("valido", "0"), new XAttribute("mensaje", "La clave " + c.Param("apikey") + " no está registrada.")));
            string[] ids = users.Where(u => u.Account == user.Account).Select(u => u.Id).ToArray();
            XElement[] mine;
            lock (usage)
                mine = usage.Where(u => ids.Contains((string)u.Descendants().Attributes("UserId").FirstOrDefault() ?? (string)u.Descendants("UserId").FirstOrDefault())).ToArray();
            int sent = mine.Elements("DocumentosEnviadosOCR").Sum(e => (int)e.Attribute("NumeroDocumentos"));
            int received = mine.Elements("DocumentosRecibidosOCR").Sum(e => (int)e.Attribute("NumeroDocumentos"));
            XElement lastLogin = mine.Elements("Login").LastOrDefault();
            XElement[] moves = movements.Where(m => (string)m.Element("Cuenta") == user.Account).ToArray();
            decimal amount = moves.Sum(m => decimal.Parse((string)m.Element("Importe"), CultureInfo.InvariantCulture));
            string summary = string.Format("Cuenta {0}: {1} documentos enviados a OCR, {2} recibidos, {3} en el repositorio; {4} movimientos por {5} créditos, saldo {6}.",
                user.Account, sent, received, lastLogin == null ? 0 : (int)lastLogin.Element("NumeroDocumentos"), moves.Length, Text(amount), Text(Credit(user.Account)));
            return Reply.Xml(new XElement("respuesta", new XAttribute("valido", "1"), new XAttribute("mensaje", summary),
                new XAttribute("enviadosOCR", sent), new XAttribute("recibidosOCR", received), new XAttribute("movimientos", moves.Length)));
        }

        /// <summary>
        /// GET updates/{path}/{file}: the product is the file name's first word, the installed
        /// version the first dotted number in it; the reply says whether a newer version exists.
        /// </summary>
        private Reply UpdateCheck(Call c)
        {
            string file = c.Segments.Last();
            string product = Regex.Match(file, @"^[A-Za-z]+").Value;
            Match asked = Regex.Match(file, @"\d+(\.\d+)+");
            string latest;
            if (!versions.TryGetValue(product, out latest))
                return new Reply { Status = 404, ContentType = "text/plain", Body = Encoding.UTF8.GetBytes("Producto desconocido: " + product) };
            Version installed;
            bool pending = !Version.TryParse(asked.Value.TrimEnd('.'), out installed) || installed < Version.Parse(latest);
            string package = product + "_" + latest + ".exe";
            string local = Path.Combine(dataFolder, "files", package);
            return Reply.Xml(new XElement("update",
                new XElement("producto", product), new XElement("version", latest), new XElement("versionInstalada", asked.Value),
                new XElement("estado", pending ? "UpdatePending" : "UpToDate"),
                new XElement("patch", pending ? "NEW_VERSION" : "OK"),
                new XElement("filename", BaseUrl + "updates/files/" + package),
                new XElement("md5", File.Exists(local) ? BitConverter.ToString(System.Security.Cryptography.MD5.Create().ComputeHash(File.ReadAllBytes(local))).Replace("-", "") : "")));
        }

        private Reply UpdateFile(Call c)
        {
            string local = Path.Combine(dataFolder, "files", Path.GetFileName(c.Segments.Last()));
            if (!File.Exists(local))
                return new Reply { Status = 404, ContentType = "text/plain", Body = Encoding.UTF8.GetBytes("No existe " + c.Segments.Last()) };
            return new Reply { ContentType = "application/octet-stream", Body = File.ReadAllBytes(local) };
        }
    }
}
