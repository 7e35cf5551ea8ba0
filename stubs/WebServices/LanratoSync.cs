// Stand-in for the Lanrato sync service that 042's SyncManager calls under {LanratoSite}sync/:
// keeps the account's elements (documents and pages) in memory and compares them with the
// client's last synchronized hashes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace WebServices
{
    public partial class Server
    {
        private class SyncElement
        {
            public string Parent, Body, Md5;
        }

        private readonly Dictionary<string, SyncElement> syncElements = new Dictionary<string, SyncElement>();

        partial void AddLanratoSyncRoutes()
        {
            Map("GET", "lanrato/sync/metadata", c => Reply.Xml(new XElement("metadata",
                new XElement("documents", syncElements.Values.Count(e => e.Parent.Length == 0)))));
            Map("POST", "lanrato/sync/compare", SyncCompare);
            Map("GET", "lanrato/sync/element/[^/]+", c =>
            {
                SyncElement element;
                if (!syncElements.TryGetValue(c.Segments.Last(), out element))
                    return new Reply { Status = 404, ContentType = "text/plain", Body = Encoding.UTF8.GetBytes("No existe " + c.Segments.Last()) };
                return new Reply { ContentType = "application/octet-stream", Body = Encoding.UTF8.GetBytes(element.Body) };
            });
            Map("PUT", "lanrato/sync/element/[^/]+", c =>
            {
                string md5 = BitConverter.ToString(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(c.Body))).Replace("-", "").ToLower();
                syncElements[c.Segments.Last()] = new SyncElement { Parent = c.Param("parent") ?? string.Empty, Body = c.Body, Md5 = md5 };
                return Reply.Xml(new XElement("element", new XElement("id", c.Segments.Last()), new XElement("md5", md5)));
            });
            Map("DELETE", "lanrato/sync/element/[^/]+", c =>
            {
                string id = c.Segments.Last();
                foreach (string key in syncElements.Where(e => e.Key == id || e.Value.Parent == id).Select(e => e.Key).ToList())
                    syncElements.Remove(key);
                return Reply.Xml(new XElement("element", new XElement("id", id)));
            });
        }

        /// <summary>
        /// Elements the server holds in another state than the client last synchronized (Create when
        /// the client lacks them, Modify when the hash differs), and those it no longer holds (Delete).
        /// </summary>
        private Reply SyncCompare(Call c)
        {
            Dictionary<string, string> client = XElement.Parse(c.Body).Elements("element")
                .ToDictionary(e => (string)e.Element("id"), e => (string)e.Element("md5") ?? string.Empty);
            XElement comparison = new XElement("comparison");
            foreach (KeyValuePair<string, SyncElement> e in syncElements)
            {
                string md5;
                bool known = client.TryGetValue(e.Key, out md5);
                if (!known || md5 != e.Value.Md5)
                    comparison.Add(SyncItem(e.Key, e.Value.Parent, e.Value.Md5, known ? "Modify" : "Create"));
            }
            foreach (XElement e in XElement.Parse(c.Body).Elements("element").Where(e => !syncElements.ContainsKey((string)e.Element("id"))))
                comparison.Add(SyncItem((string)e.Element("id"), (string)e.Element("parent") ?? string.Empty, string.Empty, "Delete"));
            return Reply.Xml(comparison);
        }

        private static XElement SyncItem(string id, string parent, string md5, string operation)
        {
            return new XElement("element", new XElement("id", id), new XElement("parent", parent),
                new XElement("type", parent.Length == 0 ? "Document" : "DocumentPage"), new XElement("md5", md5), new XElement("operation", operation));
        }
    }
}
