using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Elredor.JalveZo;
using Elredor.Neutral_BBDD;
using Xunit;

namespace App.Tests
{
    /// <summary>Jobs of the signed-in account against the web stand-in on 127.0.0.1:8085 and MariaDB.</summary>
    public class AccountTests
    {
        // Signs the session in through Session.Login and waits for its login event.
        static Session SignIn(Session session)
        {
            ManualResetEvent done = new ManualResetEvent(false);
            session.StatusUpdater += (s, type, extra) => { if (type == Session.EventType.Login) done.Set(); };
            session.Login("admin@elredor.test", "admin");
            Assert.True(done.WaitOne(15000) && session.isLogged, "no sign-in");
            return session;
        }

        // The Firebird server (user firebird) writes the signed-in account repository's index there.
        static void MakeRepositoryIndexFolder()
        {
            string index = Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(typeof(Elredor.DocumentRepository.RepositoryHelper).Assembly.Location)), "Repositories", "Cliente" + AppGlobals.Session.IdCuentaCliente, "Index");
            Directory.CreateDirectory(index);
            System.Diagnostics.Process.Start("chmod", "777 " + index).WaitForExit();
        }

        static int StatisticsReceived()
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:8085/admin/stats");
            request.KeepAlive = false;
            using (WebResponse response = request.GetResponse())
                return (int)XElement.Load(response.GetResponseStream()).Attribute("recibidas");
        }

        // Loading the signed-in user's session opens the repository and posts the login statistics.
        [Fact]
        public void SessionLoad_PostsLoginStatistics()
        {
            using (MainForm2 form = new MainForm2())
            {
                // The window's handle, as on screen: the session's outcomes come back through it.
                Assert.NotEqual(IntPtr.Zero, form.Handle);
                SignIn(AppGlobals.Session);
                MakeRepositoryIndexFolder();
                int before = StatisticsReceived();
                // The load stops later, at what this machine lacks, with a message box: close it.
                System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 200 };
                closer.Tick += (s, e) => { foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList()) box.Close(); };
                closer.Start();
                typeof(MainForm2).GetMethod("LoadUserSession", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, null);
                closer.Stop();
                for (int i = 0; i < 300 && StatisticsReceived() == before; i++)
                    Thread.Sleep(100);
                Assert.True(StatisticsReceived() > before);
            }
        }

        // The company names of the documents page's company/period tree.
        static string[] DocumentsTree(MainForm2 form)
        {
            const BindingFlags ALL = BindingFlags.Instance | BindingFlags.NonPublic;
            object view = typeof(MainForm2).GetField("documentsView", ALL).GetValue(form);
            object filter = view.GetType().GetField("documentsFilter", ALL).GetValue(view);
            object tree = filter.GetType().GetField("CompanyPeriodControl", ALL).GetValue(filter);
            C1.Win.C1FlexGrid.C1FlexGrid grid = (C1.Win.C1FlexGrid.C1FlexGrid)tree.GetType().GetField("gridControl", ALL).GetValue(tree);
            return grid.Rows.Cast<C1.Win.C1FlexGrid.Row>().Select(r => ((DataRow)r.UserData)["NAME"].ToString()).ToArray();
        }

        // After the ribbon's sign-out, the other user's sign-in loads that user's session: a batch
        // manager of its own, the login statistics posted again and the account's companies as
        // they are now.
        [Fact]
        public void SignOut_NextSignInLoadsItsOwnSession()
        {
            using (MainForm2 form = new MainForm2())
            {
                Assert.NotEqual(IntPtr.Zero, form.Handle);
                SignIn(AppGlobals.Session);
                MakeRepositoryIndexFolder();
                // The test host's base folder has no closing separator: what the load writes and reads
                // there (<base>temp, <base>Media\Boxes.xml) is beside it.
                string home = AppDomain.CurrentDomain.BaseDirectory;
                Directory.CreateDirectory(home + "temp");
                Directory.CreateDirectory(home + "Media");
                File.Copy(Path.Combine(home, "Media", "Boxes.xml"), home + "Media/Boxes.xml", true);
                const BindingFlags ALL = BindingFlags.Instance | BindingFlags.NonPublic;
                bool answered = false;
                // Closes the message boxes; fills the sign-in that the sign-out brings back, and closes
                // it once signed in and the licence stand-in's refusal is answered, as a user would.
                System.Windows.Forms.Timer user = new System.Windows.Forms.Timer { Interval = 200 };
                user.Tick += (s, e) =>
                {
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList()) { box.Close(); answered = true; }
                    LoginForm3 login = Application.OpenForms.OfType<LoginForm3>().FirstOrDefault(f => f.Visible);
                    TextBox name = login == null ? null : (TextBox)typeof(LoginForm3).GetField("userTextBox", ALL).GetValue(login);
                    if (name != null && name.Text == "")
                    {
                        name.Text = "usuario@elredor.test";
                        ((TextBox)typeof(LoginForm3).GetField("passwordTextBox", ALL).GetValue(login)).Text = "usuario";
                        answered = false;
                        ((Button)typeof(LoginForm3).GetField("acceptButton", ALL).GetValue(login)).PerformClick();
                    }
                    else if (name != null && answered && AppGlobals.Session.isLogged) login.Close();
                };
                // A company that the first session lists and that is gone before the next one.
                string gone = "Gone company " + Guid.NewGuid().ToString("N");
                typeof(MainForm2).GetMethod("SwitchUserDatabase", ALL).Invoke(form, new object[] { AppGlobals.Session.IdCuentaCliente });
                Neutral_BBDD db = new Neutral_BBDD();
                db.connectDataBase((Estructuras.ParametrosConexion)typeof(MainForm2).GetField("connectionParams", ALL).GetValue(form));
                DataTable company = new DataTable();
                company.Columns.Add("NOMBRE");
                string guid = Elredor.NavegaDoc.BusinessRules.CompanyPeriodBR.InsertCompany(company.Rows.Add(gone), "", db, null).guid;
                user.Start();
                int before = StatisticsReceived();
                typeof(MainForm2).GetMethod("LoadUserSession", ALL).Invoke(form, null);
                object first = AppGlobals.BatchManager;
                for (int i = 0; i < 300 && StatisticsReceived() == before; i++)
                    Thread.Sleep(100);
                Assert.Contains(gone, DocumentsTree(form));
                db.ejecutaCommando("DELETE FROM Empresa WHERE GuidEmpresa = ?", new List<object> { guid });
                db.Dispose();
                before = StatisticsReceived();
                // The sign-out item of the ribbon's settings drop-down is clicked.
                object signOut = typeof(MainForm2).GetField("ribbonButton92", ALL).GetValue(form);
                typeof(C1.Win.C1Ribbon.RibbonItem).GetMethod("OnClick", ALL).Invoke(signOut, new object[] { EventArgs.Empty });
                for (int i = 0; i < 300 && (AppGlobals.BatchManager == first || StatisticsReceived() == before); i++, Thread.Sleep(100))
                    Application.DoEvents();
                user.Stop();
                Assert.Equal("usuario@elredor.test", AppGlobals.Session.User);
                Assert.NotSame(first, AppGlobals.BatchManager);
                Assert.True(StatisticsReceived() > before);
                Assert.DoesNotContain(gone, DocumentsTree(form));
            }
        }

        // A user added in the user administration window is there when the account's users are read again.
        [Fact]
        public void UserAdmin_AddedUserIsListedAgain()
        {
            Session session = SignIn(new Session("MAQUINA-TEST"));
            string name = "i15-" + Guid.NewGuid().ToString("N").Substring(0, 8);
            using (Elredor.IUJalveZo.FrmUserAdmin form = new Elredor.IUJalveZo.FrmUserAdmin(session))
            {
                form.Show();
                Application.DoEvents();
                form.AddUser(ElredorUser.Rol.Usuario);
                DataTable users = (DataTable)FindGrids(form).First().DataSource;
                DataRow row = users.Rows[users.Rows.Count - 1];
                row["user_name"] = name;
                row["email"] = name + "@elredor.test";
            }
            DataRow listed = new ElredorUser(session).LoadByCustomerAccount(session.IdCuentaCliente).Select("user_name = '" + name + "'").Single();
            Assert.Equal(name + "@elredor.test", listed["email"]);
            Assert.Equal(ElredorUser.Rol.Usuario, Enum.Parse(typeof(ElredorUser.Rol), (string)listed["rol"]));
            new ElredorUser(session).Delete(Convert.ToString(listed["user_remote_id"]));
        }

        static IEnumerable<DataGridView> FindGrids(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                if (c is DataGridView) yield return (DataGridView)c;
                foreach (DataGridView g in FindGrids(c)) yield return g;
            }
        }

        // Linking an ERP folder writes the repository folder's id (from its link file) in that folder's row.
        [Fact]
        public void ErpLink_WritesTheChosenFolderRow()
        {
            string erpId = "i15-erp-" + Guid.NewGuid().ToString("N");
            string folder = Path.Combine(Path.GetTempPath(), erpId);
            Directory.CreateDirectory(Path.Combine(folder, "_erp_link"));
            Neutral_BBDD db = new Neutral_BBDD();
            db.connectDataBase(AppGlobals.GetConnectionParameters());
            db.ejecutaCommando("INSERT INTO t_erp_folders_linked (erp_folder_id) VALUES (@id)", new List<object> { erpId });
            using (ProfileInstallerForm form = new ProfileInstallerForm(AppGlobals.GetConnectionParameters()))
                typeof(ProfileInstallerForm).GetMethod("Link", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { AppDomain.CurrentDomain.BaseDirectory, erpId, folder });
            string linkId = File.ReadAllText(Path.Combine(folder, "_erp_link", "erp_folder.id"));
            DataTable dt = new DataTable();
            db.consulta("SELECT nddb_folder_id FROM t_erp_folders_linked WHERE erp_folder_id = @id", dt, new List<object> { erpId });
            db.ejecutaCommando("DELETE FROM t_erp_folders_linked WHERE erp_folder_id = @id OR erp_folder_id = @link", new List<object> { erpId, linkId });
            db.disconnectDataBase();
            Assert.Equal(linkId, dt.Rows[0]["nddb_folder_id"]);
        }

        // The consumption summary counts the documents the account's users sent to OCR.
        [Fact]
        public void ConsumptionSummary_CountsDocumentsSentToOcr()
        {
            Session session = SignIn(new Session("MAQUINA-TEST"));
            Func<int> sent = () =>
            {
                WebServiceClient client = new WebServiceClient(AppState.LoginData);
                StatusEventArgs reply = null;
                ManualResetEvent done = new ManualResetEvent(false);
                client.EvResumen((EventHandler<StatusEventArgs>)((s, e) => { reply = e; done.Set(); }));
                client.GetResumen(session, LicenseManager.LicenseType.Basica);
                Assert.True(done.WaitOne(15000) && reply.isOk(), reply == null ? "no summary" : reply.GetMessage());
                return int.Parse(Regex.Match(reply.GetMessage(), @"(\d+) documentos enviados a OCR").Groups[1].Value);
            };
            int before = sent();
            new Elredor.NavegaDoc.BusinessRules.StadisticsBR(null, session, AppGlobals.GetConnectionParameters()).GenerateSendOCRStadistics(Guid.NewGuid().ToString(), 7, "", "");
            int after = before;
            for (int i = 0; i < 100 && after == before; i++, Thread.Sleep(100))
                after = sent();
            Assert.Equal(before + 7, after);
        }
    }
}
