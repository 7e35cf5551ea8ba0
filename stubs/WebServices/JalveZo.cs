// Stand-in for the JalveZo web services (sign-in, session, balance, users, referrals, promo codes)
// and the Lanrato permission service: routes under /jalvezo/ and /lanrato/.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace WebServices
{
    public partial class Server
    {
        private const string TokenError = "Token no encontrado";
        private readonly List<XElement> movements = new List<XElement>();

        private void AddJalveZoRoutes()
        {
            Map("PUT", "jalvezo/(User|Validation)/Login/.*", Login);
            Map("POST", "jalvezo/(User|Validation)/ResetPassword/.*", ResetPassword);
            Map("DELETE", "jalvezo/(User|Validation)/Logout/.*", Logout);
            Map("GET", "jalvezo/(User|Validation)/Token/.*", CheckSession);
            Map("GET", "jalvezo/Saldo/.*", Balance);
            Map("GET", "jalvezo/Movimientos/.*", Movements);
            Map("GET", "jalvezo/Productos", c => Reply.Xml(new XElement("Productos", products)));
            Map("*", "jalvezo/ConsultarUsuario", Users);
            Map("*", "jalvezo/ReferralWS", Referrals);
            Map("*", "jalvezo/Reseller", PromoCode);
            Map("*", "lanrato/PermissionUser", Permissions);
        }

        private static XElement Resp(string message, string state, params XAttribute[] attributes)
        {
            XElement resp = new XElement("Resp", new XAttribute("Mensaje", message), attributes);
            if (state != null)
                resp.Add(new XAttribute("Estado", state));
            return resp;
        }

        private static Reply NoToken()
        {
            return Reply.Xml(new XElement("Error", TokenError));
        }

        /// <summary>PUT User/Login/User/{u}/PassWord/{p}/MachineId/{m}/TimeStamp/{t}/ValueHash/{h}</summary>
        private Reply Login(Call c)
        {
            string login = c.Between("User", "PassWord"), password = c.Between("PassWord", "MachineId");
            User user = users.FirstOrDefault(u => (string.Equals(u.Login, login, StringComparison.OrdinalIgnoreCase)
                || string.Equals(u.Email, login, StringComparison.OrdinalIgnoreCase)) && u.Password == password);
            if (user == null)
                return Reply.Xml(Resp("Login", "ERROR", new XAttribute("Token", ""), new XAttribute("InfoExtra", "Usuario o contraseña incorrectos: " + login)));
            string token = System.Guid.NewGuid().ToString("N");
            tokens[token] = user;
            return Reply.Xml(Resp("Login", "OK", new XAttribute("Version", "1.0.0.0"), new XAttribute("Token", token),
                new XAttribute("EmailCuentaCliente", user.Email), new XAttribute("IdCuentaCliente", user.Account), new XAttribute("IdUsuario", user.Id),
                new XAttribute("NombreRol", user.Role), new XAttribute("GuidArmarioCuentaCliente", AccountGuid(user.Account, "armario")),
                new XAttribute("GuidAccountingMaster", AccountGuid(user.Account, "contabilidad"))));
        }

        /// <summary>A stable GUID per account and use.</summary>
        private static string AccountGuid(string account, string use)
        {
            byte[] hash = System.Security.Cryptography.MD5.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes(account + "/" + use));
            return new System.Guid(hash).ToString();
        }

        private Reply ResetPassword(Call c)
        {
            string email = c.Between("Email", "TimeStamp");
            if (users.Any(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase)))
                return Reply.Xml(Resp("ResetPassword", null, new XAttribute("EmailCuentaCliente", "SinPassword")));
            // Without Estado, so that a signed-in session keeps its token.
            return Reply.Xml(Resp("ResetPassword", null, new XAttribute("InfoExtra", "No existe el correo " + email)));
        }

        private Reply Logout(Call c)
        {
            string token = c.Between("Token", "TimeStamp");
            bool known = tokens.Remove(token ?? string.Empty);
            return Reply.Xml(Resp("Logout", null, new XAttribute("InfoExtra", known ? "" : TokenError)));
        }

        private Reply CheckSession(Call c)
        {
            string token = c.Between("Token", "TimeStamp");
            if (ByToken(token) == null)
                return Reply.Xml(Resp("Session", "ERROR", new XAttribute("Token", ""), new XAttribute("InfoExtra", TokenError)));
            return Reply.Xml(Resp("Session", null, new XAttribute("Token", token)));
        }

        private Reply Balance(Call c)
        {
            User user = ByToken(c.Between("Token", "TimeStamp"));
            if (user == null)
                return NoToken();
            decimal credit = Credit(user.Account);
            return Reply.Xml(new XElement("Saldo", new XAttribute("Credito", Text(credit)),
                new XAttribute("ContamaticaPrecioEstandar", Text(standardPrice)), new XAttribute("ContamaticaPrecioValidacion", Text(validationPrice)),
                new XAttribute("ContamaticaDisponibleVSM", credit >= validationPrice && credit > 0 ? "SI" : "NO")));
        }

        private Reply Movements(Call c)
        {
            User user = ByToken(c.Between("Token", "TimeStamp"));
            if (user == null)
                return NoToken();
            return Reply.Xml(new XElement("Movimientos", movements.Where(m => (string)m.Element("Cuenta") == user.Account)));
        }

        private void AddCredit(string account, decimal amount, string concept)
        {
            credits[account] = Credit(account) + amount;
            movements.Add(new XElement("MovimientoSaldo", new XElement("Cuenta", account), new XElement("Fecha", DateTime.Now.ToString("s")),
                new XElement("Importe", Text(amount)), new XElement("Concepto", concept), new XElement("Saldo", Text(credits[account]))));
        }

        private static XElement UserXml(User u)
        {
            return new XElement("Usuario", new XElement("user_remote_id", u.Id), new XElement("account_id", u.Account),
                new XElement("user_name", u.Login), new XElement("email", u.Email), new XElement("rol", u.Role));
        }

        /// <summary>ConsultarUsuario: GET lists (by account or id), POST adds, PUT changes, DELETE removes users of the caller's account.</summary>
        private Reply Users(Call c)
        {
            User caller = ByToken(c.Param("token"));
            if (caller == null)
                return NoToken();
            XElement result = new XElement("UserData");
            string id = c.Param("idUsuario");
            List<User> account = users.Where(u => u.Account == caller.Account).ToList();
            switch (c.Method)
            {
                case "GET":
                    string accountId = c.Param("idCuentaCliente");
                    result.Add((accountId != null ? account.Where(u => u.Account == accountId) : account.Where(u => u.Id == id)).Select(UserXml));
                    break;
                case "POST":
                    foreach (XElement row in XElement.Parse(c.Body).Elements("Usuario"))
                    {
                        User added = new User { Id = (users.Max(u => int.Parse(u.Id)) + 1).ToString(), Account = caller.Account, Password = "" };
                        Fill(added, row);
                        users.Add(added);
                        result.Add(UserXml(added));
                    }
                    break;
                case "PUT":
                    User changed = account.FirstOrDefault(u => u.Id == id);
                    if (changed != null)
                    {
                        Fill(changed, XElement.Parse(c.Body).Element("Usuario"));
                        result.Add(UserXml(changed));
                    }
                    break;
                case "DELETE":
                    users.RemoveAll(u => u.Id == id && u.Account == caller.Account);
                    break;
            }
            return Reply.Xml(result);
        }

        private static void Fill(User user, XElement row)
        {
            user.Login = (string)row.Element("user_name") ?? user.Login;
            user.Email = (string)row.Element("email") ?? user.Email;
            user.Role = (string)row.Element("rol") ?? user.Role ?? "Usuario";
        }

        private Reply Referrals(Call c)
        {
            User caller = ByToken(c.Param("token"));
            if (caller == null)
                return NoToken();
            if (c.Method == "GET")
                return Reply.Xml(new XElement("results", caller.Referrals.Select(e => new XElement("response", new XElement("email", e)))));
            string email = c.Param("email") ?? string.Empty;
            bool known = caller.Referrals.Contains(email, StringComparer.OrdinalIgnoreCase) || email.IndexOf('@') < 0;
            if (!known)
                caller.Referrals.Add(email);
            return Reply.Xml(new XElement("response", new XElement("result_id", known ? "1" : "0"),
                new XElement("result_desc", (known ? "Invitación no enviada a " : "Invitación enviada a ") + email)));
        }

        /// <summary>Reseller: GET validates a promo code, POST redeems it; unknown codes are refused (00E0).</summary>
        private Reply PromoCode(Call c)
        {
            User caller = ByToken(c.Param("token"));
            if (caller == null)
                return NoToken();
            string code = c.Param("code") ?? string.Empty;
            decimal gift;
            bool known = promoCodes.TryGetValue(code, out gift);
            XElement message = new XElement("Message", new XElement("TYPE", known ? "info" : "error"), new XElement("NAME", code));
            XElement reply = new XElement("Reseller");
            if (c.Method == "GET")
            {
                reply.Add(new XElement("Gift", new XElement("CODE", code), new XElement("CREDITS", Text(known ? gift : 0))));
                message.Add(new XElement("CODE", known ? "0000" : "00E0"));
            }
            else
            {
                if (known)
                {
                    promoCodes.Remove(code);
                    AddCredit(caller.Account, gift, "Código promocional " + code);
                }
                message.Add(new XElement("CODE", known ? "0001" : "00E0"));
            }
            reply.Add(message);
            return Reply.Xml(reply);
        }

        private static XElement PermissionXml(Permission p, User u)
        {
            return new XElement("permission", new XElement("photobook_company_id", p.CompanyId), new XElement("type", p.Type),
                new XElement("element_id", p.ElementId), new XElement("email", u.Email));
        }

        /// <summary>PermissionUser: GET the caller's permissions (or everyone's on elementId), PUT replaces, DELETE clears a user's.</summary>
        private Reply Permissions(Call c)
        {
            User caller = ByToken(c.Param("token"));
            if (caller == null)
                return NoToken();
            XElement results = new XElement("results");
            List<User> account = users.Where(u => u.Account == caller.Account).ToList();
            switch (c.Method)
            {
                case "GET":
                    string element = c.Param("elementId");
                    foreach (User u in element == null ? new List<User> { caller } : account)
                        results.Add(u.Permissions.Where(p => element == null || p.CompanyId == element || p.ElementId == element).Select(p => PermissionXml(p, u)));
                    break;
                case "PUT":
                    User saved = account.FirstOrDefault(u => u.Id == c.Param("userIdToSave"));
                    if (saved != null)
                    {
                        saved.Permissions = XElement.Parse(c.Body).Elements("permission").Select(p => new Permission
                        {
                            Type = (string)p.Element("type"), CompanyId = (string)p.Element("photobook_company_id"), ElementId = (string)p.Element("element_id")
                        }).ToList();
                        results.Add(saved.Permissions.Select(p => PermissionXml(p, saved)));
                    }
                    break;
                case "DELETE":
                    foreach (User u in account.Where(u => u.Id == c.Param("userId")))
                        u.Permissions.Clear();
                    break;
            }
            // The client selects //response/results/permission from the root element, so response sits below it.
            return Reply.Xml(new XElement("PermissionUser", new XElement("response", results)));
        }
    }
}
