// Stand-in for the web services the suite calls over HTTP: the accounts, users, permissions,
// credits, promo codes and product versions the server answers from (seeded from data.xml).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace WebServices
{
    public class User
    {
        public string Id, Login, Password, Account, Role, Email, Name, ApiKey;
        public List<Permission> Permissions = new List<Permission>();
        public List<string> Referrals = new List<string>();
    }

    public class Permission
    {
        public string Type, CompanyId, ElementId;
    }

    public partial class Server
    {
        private readonly List<User> users = new List<User>();
        private readonly Dictionary<string, User> tokens = new Dictionary<string, User>();
        private readonly Dictionary<string, decimal> credits = new Dictionary<string, decimal>();
        private readonly Dictionary<string, decimal> promoCodes = new Dictionary<string, decimal>();
        private readonly List<XElement> products = new List<XElement>();
        private readonly Dictionary<string, string> versions = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private string dataFolder;
        private decimal standardPrice, validationPrice;
        private int statistics;
        private readonly List<XElement> usage = new List<XElement>();

        private void LoadData(string file)
        {
            dataFolder = Path.GetDirectoryName(Path.GetFullPath(file));
            XElement data = XElement.Load(file);
            foreach (XElement u in data.Elements("user"))
            {
                User user = new User
                {
                    Id = (string)u.Attribute("id"), Login = (string)u.Attribute("login"), Password = (string)u.Attribute("password"),
                    Account = (string)u.Attribute("account"), Role = (string)u.Attribute("role"), Email = (string)u.Attribute("email"),
                    Name = (string)u.Attribute("name"), ApiKey = (string)u.Attribute("apikey")
                };
                foreach (XElement p in u.Elements("permission"))
                    user.Permissions.Add(new Permission { Type = (string)p.Attribute("type"), CompanyId = (string)p.Attribute("company"), ElementId = (string)p.Attribute("element") });
                users.Add(user);
            }
            XElement prices = data.Element("prices");
            standardPrice = prices == null ? 0 : decimal.Parse((string)prices.Attribute("standard"), CultureInfo.InvariantCulture);
            validationPrice = prices == null ? 0 : decimal.Parse((string)prices.Attribute("validation"), CultureInfo.InvariantCulture);
            products.AddRange(data.Elements("Producto"));
            foreach (XElement v in data.Elements("update"))
                versions[(string)v.Attribute("product")] = (string)v.Attribute("version");
        }

        /// <summary>The user of a session token, or null.</summary>
        private User ByToken(string token)
        {
            User user;
            return token != null && tokens.TryGetValue(token, out user) ? user : null;
        }

        private decimal Credit(string account)
        {
            decimal credit;
            return credits.TryGetValue(account ?? string.Empty, out credit) ? credit : 0m;
        }

        private static string Text(decimal value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }
    }
}
