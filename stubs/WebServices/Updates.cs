// Stand-in for the update server as 043's Updater reads it: the version check of Licences.cs plus
// <obligatoria> (OK when the data file marks the product's update mandatory="OK", else NO).
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace WebServices
{
    public partial class Server
    {
        private readonly HashSet<string> mandatoryUpdates = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase);

        partial void AddUpdateRoutes(string dataFile)
        {
            foreach (XElement v in XElement.Load(dataFile).Elements("update").Where(v => (string)v.Attribute("mandatory") == "OK"))
                mandatoryUpdates.Add((string)v.Attribute("product"));
            Map("GET", "updates/(?!files/).+", c =>
            {
                Reply reply = UpdateCheck(c);
                if (reply.Status != 200)
                    return reply;
                XElement update = XElement.Parse(Encoding.UTF8.GetString(reply.Body));
                update.Element("patch").AddAfterSelf(new XElement("obligatoria", mandatoryUpdates.Contains((string)update.Element("producto")) ? "OK" : "NO"));
                return Reply.Xml(update);
            });
        }
    }
}
