// Stand-in for the licence server (always refuses), the update server (product status from the
// version asked), the statistics collector (accepts and counts) and a test-only admin path.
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

            Map("POST", "stat", c => { statistics++; return Reply.Xml(new XElement("stat", new XAttribute("recibidas", statistics))); });

            // Test-only: credit and promo codes exist only when a test's own call sets them.
            Map("POST", "admin/credit", c => { AddCredit(c.Param("account"), decimal.Parse(c.Param("amount"), CultureInfo.InvariantCulture), "admin"); return Reply.Xml(new XElement("credit", Text(Credit(c.Param("account"))))); });
            Map("POST", "admin/promo", c => { promoCodes[c.Param("code")] = decimal.Parse(c.Param("credits"), CultureInfo.InvariantCulture); return Reply.Xml(new XElement("promo", c.Param("code"))); });
            Map("GET", "admin/stats", c => Reply.Xml(new XElement("stat", new XAttribute("recibidas", statistics))));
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
