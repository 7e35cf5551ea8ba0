/*
 * Runs the JalveZo client classes against a web server on a local port and checks login, session,
 * balance, user, permission and referral behaviour. xUnit builds the StandIn fixture once for the
 * class: it probes the port and starts WebServices.Server in this process only if the connection
 * fails. Login wraps the asynchronous Session.Login by waiting on an event set from the
 * StatusUpdater callback, giving up after 15 seconds. Answer calls a private response handler by
 * reflection with a finished request body, so replies such as a plain-text token error are tested
 * without the network. The last test loads the client in a second AppDomain whose config names a
 * site that cannot resolve, reaching the offline login path.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Elredor.IUJalveZo;
using Elredor.JalveZo;
using Xunit;

namespace Web.Tests
{
    /// <summary>Uses the stand-in on 127.0.0.1:8085, starting one in-process if none answers.</summary>
    public class StandIn
    {
        public const int Port = 8085;

        public StandIn()
        {
            try
            {
                // A successful connection means a server already listens; it is closed at once and
                // nothing is started.
                new TcpClient("127.0.0.1", Port).Close();
            }
            catch (SocketException)
            {
                // Reached on a SocketException such as a refused connection; the server reads
                // data.xml from the test output folder, and the fixture keeps no reference to it.
                new WebServices.Server(Port, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.xml")).Start();
            }
        }
    }

    public class JalveZoTests : IClassFixture<StandIn>
    {
        /// <summary>
        /// The parameter is unused; asking for it is what makes xUnit build StandIn before any test
        /// in this class runs.
        /// </summary>
        public JalveZoTests(StandIn standIn) { }

        /// <summary>Logs in through Session.Login and waits for its login event.</summary>
        private static Session Login(string user, string password, out string info)
        {
            Session session = new Session("MAQUINA-TEST");
            string received = null;
            ManualResetEvent done = new ManualResetEvent(false);
            // Only the Login event is kept; other status events are ignored so they cannot release
            // the wait early with the wrong text.
            session.StatusUpdater += (s, type, extra) => { if (type == Session.EventType.Login) { received = extra; done.Set(); } };
            session.Login(user, password);
            // Fails the test if no Login event arrives within 15000 ms; info is read only after
            // the wait, so it holds the text set in the callback.
            Assert.True(done.WaitOne(15000), "no login answer");
            info = received;
            return session;
        }

        [Fact]
        public void Login_GoodCredentials_OpensOnlineSession()
        {
            string info;
            Session session = Login("admin@elredor.test", "admin", out info);
            Assert.True(session.isLogged);
            Assert.False(session.logginOffLine);
            Assert.Equal("1001", session.IdCuentaCliente);
            Assert.Equal(ElredorUser.Rol.Administrador, session.Rol);
        }

        [Fact]
        public void Login_PasswordWithHash_OpensOnlineSession()
        {
            string info;
            // The password contains a '#', which must reach the server intact for this login to
            // succeed; info carries the failure text if it does not.
            Assert.True(Login("clave@elredor.test", "clave#2026", out info).isLogged, info);
        }

        [Fact]
        public void Login_BadCredentials_IsRefused()
        {
            string info;
            Session session = Login("admin@elredor.test", "wrong", out info);
            Assert.False(session.isLogged);
            // The refusal reason arrives as the Login event's extra text.
            Assert.Contains("incorrectos", info);
        }

        [Fact]
        public void CheckSession_HoldsAfterLogin_EndsAfterLogout()
        {
            string info;
            Session session = Login("admin@elredor.test", "admin", out info);
            string token = session.Token;
            Assert.True(session.checkSession());

            ManualResetEvent done = new ManualResetEvent(false);
            // Any status event releases this wait, so the session check below runs only once the
            // logout has answered.
            session.StatusUpdater += (s, type, extra) => done.Set();
            session.Logout();
            Assert.True(done.WaitOne(15000), "no logout answer");
            Assert.False(session.checkSession());

            // The server itself has dropped the token.
            Session reused = new Session();
            // A fresh Session holding the old token asks the server directly, so the first
            // session's local state plays no part.
            reused.Token = token;
            Assert.False(reused.checkSession());
        }

        /// <summary>Hands the object's response handler a completed request with the given body.</summary>
        private static void Answer(object handlerOwner, string body, string handler = "mrWebLink_OnCambioPeticion")
        {
            // The request is marked completed and all done, and its result stream holds the body
            // as UTF-8, which the handler reads as the server's answer.
            var e = new Elredor.WebHelper.ArgumentoProgresoPeticionWebService { Estado = Elredor.WebHelper.EstadoPeticion.Completada, IsAllDone = true, Resultado = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(body)) };
            // The handler is looked up by name among non-public instance methods and called with a
            // null sender; if the name does not exist, GetMethod returns null and Invoke throws.
            handlerOwner.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(handlerOwner, new object[] { null, e });
        }

        // The server's token-not-found answer is plain text, not XML.
        [Fact]
        public void Session_TokenNotFoundText_ClearsTokenAndNotifies()
        {
            // A token is set first so that isLogged false afterwards shows the plain-text reply
            // was taken as a lost token.
            Session session = new Session { Token = "caducado" };
            string received = null;
            session.StatusUpdater += (s, type, extra) => received = extra;
            Answer(session, "Token no encontrado");
            Assert.False(session.isLogged);
            Assert.Equal("Token no encontrado", received);
        }

        [Fact]
        public void Balance_TokenNotFoundText_ClearsTokenAndNotifies()
        {
            Session session = new Session { Token = "caducado" };
            // Saldo works on the same session, so the balance handler clearing the token logs that
            // session out too.
            Saldo saldo = new Saldo(session);
            string received = null;
            saldo.StatusUpdater += (s, extra) => received = extra;
            Answer(saldo, "Token no encontrado");
            Assert.False(session.isLogged);
            Assert.Equal("Token no encontrado", received);
        }

        [Fact]
        public void Referral_TokenNotFoundText_ClearsToken()
        {
            Session session = new Session { Token = "caducado" };
            // Referral's response handler has a different name, given as the third argument.
            Answer(new Referral(session), "Token no encontrado", "OnStateChangedWebService");
            Assert.False(session.isLogged);
        }

        [Fact]
        public void Balance_IsUnpaid()
        {
            string info;
            Session session = Login("admin@elredor.test", "admin", out info);
            Saldo saldo = new Saldo(session);
            // The balance is read right after UpdateSaldo(true) with no wait, so with true the
            // update has finished when the call returns.
            saldo.UpdateSaldo(true);
            Assert.Equal(0m, saldo.saldoActual);
            Assert.False(saldo.AvailableContamaticaPlus);
        }

        [Fact]
        public void Users_OfAccount_AndPermissionsOfRestrictedUser()
        {
            string info;
            Session admin = Login("admin@elredor.test", "admin", out info);
            var accountUsers = new ElredorUser(admin).LoadByCustomerAccount("1001");
            // User ids are sorted before comparing, so the order in which the server returns rows
            // does not matter.
            Assert.Equal(new[] { "1", "2" }, accountUsers.Rows.Cast<DataRow>().Select(r => (string)r["user_remote_id"]).OrderBy(x => x));
            // An administrator gets no permission table: PermisosUsuario stays null.
            Assert.Null(admin.PermisosUsuario);

            Session restricted = Login("usuario@elredor.test", "usuario", out info);
            Assert.Equal(ElredorUser.Rol.UsuarioRestringido, restricted.Rol);
            var permissions = restricted.PermisosUsuario;
            // The checks below rely on row order: the company permission first, then the period
            // permission.
            Assert.Equal(2, permissions.Rows.Count);
            Assert.Equal("EMP-0001", permissions.Rows[0]["IdSociedad"]);
            Assert.Equal("PER-2026", permissions.Rows[1]["IdPeriodo"]);
            Assert.Equal("Period", permissions.Rows[1]["type"]);
        }

        [Fact]
        public void Referral_InviteThenList()
        {
            string info;
            Referral referral = new Referral(Login("admin@elredor.test", "admin", out info));
            // A new GUID-based address each run keeps this invitation apart from any left by
            // earlier runs.
            string email = Guid.NewGuid().ToString("N") + "@amigo.test", result = null;
            // An AutoResetEvent is reused for both steps: the first WaitOne consumes the Invited
            // signal and the second waits for the list.
            AutoResetEvent done = new AutoResetEvent(false);
            referral.Invited += (s, e) => { result = e.Result; done.Set(); };
            referral.ReferralReceived += (s, e) => done.Set();
            referral.EnviarInvitacion(email);
            Assert.True(done.WaitOne(15000), "no invitation answer");
            Assert.Equal("0", result);
            referral.GetReferral();
            Assert.True(done.WaitOne(15000), "no referral list");
            Assert.Contains(email, referral.referrals.Rows.Cast<DataRow>().Select(r => (string)r["email"]));
        }

        // The referral window shows the invitation's answer, also after the list it then reads again.
        [Fact]
        public void ReferralForm_ShowsTheInvitationAnswer()
        {
            string info, email = Guid.NewGuid().ToString("N") + "@amigo.test";
            using (FrmReferral form = new FrmReferral(Login("admin@elredor.test", "admin", out info), "Invitaciones"))
            {
                AutoResetEvent listed = new AutoResetEvent(false);
                ((Referral)typeof(FrmReferral).GetField("referral", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).ReferralReceived += (s, e) => listed.Set();
                // Pumps the message loop in 100 ms slices, at most 150 times (about 15 s), until
                // the list arrives, then once more so the form's own handlers can update its
                // controls.
                Action waitList = () => { for (int i = 0; i < 150 && !listed.WaitOne(100); i++) Application.DoEvents(); Application.DoEvents(); };
                form.Show();
                waitList();
                // The form is expected to hold one Panel with one TextBox, one Button and one
                // Label; Single throws if that layout changes.
                Control bottom = form.Controls.OfType<Panel>().Single();
                bottom.Controls.OfType<TextBox>().Single().Text = email;
                bottom.Controls.OfType<Button>().Single().PerformClick();
                waitList();
                // Checked after the second list load, so the label must keep the invitation
                // message even after the list is read again.
                Assert.Equal("Invitación enviada a " + email, bottom.Controls.OfType<Label>().Single().Text);
            }
        }

        [Fact]
        public void Users_AddSaveDelete_WithPermissions()
        {
            string info;
            ElredorUser admin = new ElredorUser(Login("admin@elredor.test", "admin", out info));
            var user = new Elredor.JalveZo.Data.UserData().Usuario;
            // The first two columns are left null; Add returns the row with user_remote_id filled
            // in, which is read next.
            user.Rows.Add(null, null, "nuevo@elredor.test", "nuevo@elredor.test", "UsuarioRestringido");
            var added = admin.Add(user);
            string id = (string)added[0]["user_remote_id"];
            added[0]["email"] = "cambiado@elredor.test";
            // Save returns the stored rows, so reading back the changed email shows that the
            // change reached the server.
            Assert.Equal("cambiado@elredor.test", admin.Save(added)[0]["email"]);

            var permissions = new Elredor.JalveZo.Data.PermisosUsuarios.PermisosUsuariosDataTable();
            permissions.Rows.Add("EMP-0001", "", "", "", "", "Company", "7");
            // The last value of the permission row comes back as element_id in the rows
            // SavePermissions returns.
            Assert.Equal("7", admin.SavePermissions(id, permissions, null).Rows[0]["element_id"]);

            Assert.True(admin.Delete(id));
            // After Delete, loading by the same id returns no rows.
            Assert.Equal(0, admin.LoadByUser(id).Rows.Count);
        }

        /// <summary>Logs in from another AppDomain whose config points JalveZo.Site at a host that does not resolve.</summary>
        public class UnreachableSite : MarshalByRefObject
        {
            /// <summary>
            /// Runs inside the other AppDomain, so Session reads that domain's config; the results
            /// come back as one string across the domain boundary.
            /// </summary>
            public string LoginResult(string user, string password)
            {
                string info;
                Session session = Login(user, password, out info);
                return session.isLogged + " " + session.logginOffLine + " " + session.IdCuentaCliente;
            }
        }

        [Fact]
        public void Login_ServerUnreachable_FallsBackToOfflineFile()
        {
            string info;
            // An online login is done first in this process; the offline login below expects the
            // same account id.
            Assert.True(Login("admin@elredor.test", "admin", out info).isLogged);

            string config = Path.Combine(Path.GetTempPath(), "web-tests-offline.config");
            // The .invalid top-level domain never resolves, so the client in the new domain cannot
            // reach any server.
            File.WriteAllText(config, "<configuration><appSettings><add key=\"JalveZo.Site\" value=\"http://servidor.invalid/jalvezo/\" /></appSettings></configuration>");
            AppDomain domain = AppDomain.CreateDomain("offline", null,
                new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
            try
            {
                var offline = (UnreachableSite)domain.CreateInstanceAndUnwrap(typeof(UnreachableSite).Assembly.FullName, typeof(UnreachableSite).FullName);
                // With the right password: logged in, offline, account 1001; with a wrong one: not
                // logged in, not offline, and an empty account id.
                Assert.Equal("True True 1001", offline.LoginResult("admin@elredor.test", "admin"));
                Assert.Equal("False False ", offline.LoginResult("admin@elredor.test", "otra"));
            }
            finally
            {
                // Unloading in finally removes the second domain even when an assertion has
                // failed.
                AppDomain.Unload(domain);
            }
        }
    }
}
