using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Elredor.JalveZo;
using Elredor.JalveZo.Data;

namespace Elredor.IUJalveZo
{
    /// <summary>
    /// Aspecto de los formularios según el producto que los abre (mismo comportamiento que la copia
    /// interna de 007): sin un perfil de producto conocido el formulario conserva su aspecto.
    /// </summary>
    public class ApplicationProfileHelper
    {
        public enum CallerId
        {
            DesconocidoCaller
        }

        public CallerId callerId = CallerId.DesconocidoCaller;

        public void Customize(Form form)
        {
            if (callerId != CallerId.DesconocidoCaller)
            {
                form.Icon = SystemIcons.Application;
            }
        }
    }

    /// <summary>
    /// Invitaciones (referral) del usuario de la sesión: lista de invitados y envío de una invitación
    /// por correo a través de Elredor.JalveZo.Referral.
    /// </summary>
    public class FrmReferral : Form
    {
        private readonly Referral referral;
        private readonly DataGridView grid = new DataGridView();
        private readonly TextBox txtEmail = new TextBox();
        private readonly Button btnInvite = new Button();
        private readonly Label lblStatus = new Label();

        public FrmReferral(Session session, string title)
        {
            Text = title;
            Size = new Size(520, 380);
            StartPosition = FormStartPosition.CenterParent;
            grid.Dock = DockStyle.Fill;
            grid.ReadOnly = true;
            grid.AllowUserToAddRows = false;
            Panel bottom = new Panel { Dock = DockStyle.Bottom, Height = 56 };
            txtEmail.SetBounds(8, 8, 300, 22);
            btnInvite.SetBounds(316, 7, 90, 24);
            btnInvite.Text = Multilenguaje.Multilenguaje.GetString("IUNavegaDoc_Referral");
            lblStatus.SetBounds(8, 34, 500, 18);
            bottom.Controls.AddRange(new Control[] { txtEmail, btnInvite, lblStatus });
            Controls.Add(grid);
            Controls.Add(bottom);

            referral = new Referral(session);
            referral.ReferralReceived += (s, e) => OnUi(() => grid.DataSource = referral.referrals);
            referral.Invited += (s, e) => OnUi(() => { lblStatus.Text = e.Message; referral.GetReferral(); });
            referral.StatusUpdater += (s, e) => OnUi(() => lblStatus.Text = e.Message);
            btnInvite.Click += (s, e) => Run(() => referral.EnviarInvitacion(txtEmail.Text.Trim()));
            Shown += (s, e) => Run(referral.GetReferral);
        }

        private void Run(Action action)
        {
            try { action(); }
            catch (Exception ex) { lblStatus.Text = ex.Message; }
        }

        private void OnUi(Action action)
        {
            if (IsDisposed) return;
            if (InvokeRequired) BeginInvoke(action); else action();
        }
    }

    /// <summary>
    /// Administración de usuarios: pestañas de resumen (control que entrega el llamador), usuarios
    /// de la cuenta de cliente (Elredor.JalveZo.ElredorUser) y dimensiones.
    /// </summary>
    public class FrmUserAdmin : Form
    {
        public enum Screens
        {
            OverView,
            Users,
            Dimensions
        }

        private readonly Session session;
        private readonly TabControl tabs = new TabControl();
        private readonly TabPage[] pages = new TabPage[3];
        private readonly bool[] visible = { true, true, true };
        private readonly DataGridView usersGrid = new DataGridView();
        private bool saving;

        public FrmUserAdmin(Session session) : this(session, null, null) { }

        public FrmUserAdmin(Session session, Control overview, DataTable companies)
        {
            this.session = session;
            Text = Multilenguaje.Multilenguaje.GetString("IUNavegaDoc_UserAdmin");
            Size = new Size(760, 520);
            StartPosition = FormStartPosition.CenterParent;
            tabs.Dock = DockStyle.Fill;
            Controls.Add(tabs);
            foreach (Screens screen in Enum.GetValues(typeof(Screens)))
            {
                pages[(int)screen] = new TabPage(screen.ToString()) { Name = screen.ToString() };
            }
            if (overview != null)
            {
                overview.Dock = DockStyle.Fill;
                pages[(int)Screens.OverView].Controls.Add(overview);
            }
            usersGrid.Dock = DockStyle.Fill;
            usersGrid.AllowUserToAddRows = false;
            pages[(int)Screens.Users].Controls.Add(usersGrid);
            ShowTabs();
            Load += (s, e) => LoadUsers();
        }

        public void AddTab(Control control)
        {
            TabPage page = new TabPage(Convert.ToString(control.Tag));
            control.Dock = DockStyle.Fill;
            page.Controls.Add(control);
            tabs.TabPages.Add(page);
        }

        public void TabVisitility(Screens screen, bool isVisible)
        {
            visible[(int)screen] = isVisible;
            ShowTabs();
        }

        public void SelectScreen(Screens screen)
        {
            if (visible[(int)screen])
                tabs.SelectedTab = pages[(int)screen];
        }

        /// <summary>Abre una fila nueva con el rol dado en la lista de usuarios; se da de alta al escribir su nombre o correo.</summary>
        public void AddUser(ElredorUser.Rol rol)
        {
            SelectScreen(Screens.Users);
            DataTable users = usersGrid.DataSource as DataTable;
            if (users != null && users.Columns.Contains("rol"))
            {
                DataRow row = users.NewRow();
                row["rol"] = rol.ToString();
                users.Rows.Add(row);
            }
        }

        private void ShowTabs()
        {
            tabs.TabPages.Clear();
            for (int i = 0; i < pages.Length; i++)
            {
                if (visible[i]) tabs.TabPages.Add(pages[i]);
            }
        }

        private void LoadUsers()
        {
            if (session == null || !session.isLogged) return;
            try
            {
                UserData.UsuarioDataTable users = new ElredorUser(session).LoadByCustomerAccount(session.IdCuentaCliente);
                users.AcceptChanges();
                users.RowChanged += (s, e) => SaveUser(e.Row);
                users.RowDeleting += (s, e) => DeleteUser(e.Row);
                usersGrid.DataSource = users;
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Una fila nueva se da de alta (ElredorUser.Add) en cuanto tiene nombre o correo; una ya dada
        /// de alta guarda sus cambios (ElredorUser.Save). El servidor devuelve el usuario como queda.
        /// </summary>
        private void SaveUser(DataRow row)
        {
            if (saving || (row.RowState != DataRowState.Added && row.RowState != DataRowState.Modified)) return;
            if (row.RowState == DataRowState.Added && string.IsNullOrEmpty(Convert.ToString(row["user_name"])) && string.IsNullOrEmpty(Convert.ToString(row["email"]))) return;
            saving = true;
            try
            {
                UserData.UsuarioDataTable one = new UserData().Usuario;
                one.ImportRow(row);
                ElredorUser user = new ElredorUser(session);
                UserData.UsuarioDataTable saved = row.RowState == DataRowState.Added ? user.Add(one) : user.Save(one);
                if (saved.Rows.Count > 0)
                {
                    row.ItemArray = saved.Rows[0].ItemArray;
                    row.AcceptChanges();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                saving = false;
            }
        }

        /// <summary>
        /// Da de baja (ElredorUser.Delete) el usuario de la fila borrada; si el servidor no lo borra,
        /// la lista se vuelve a leer y la fila vuelve.
        /// </summary>
        private void DeleteUser(DataRow row)
        {
            if (row.RowState == DataRowState.Added) return;
            bool deleted = false;
            try
            {
                deleted = new ElredorUser(session).Delete(Convert.ToString(row["user_remote_id"]));
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            if (!deleted) BeginInvoke(new MethodInvoker(LoadUsers));
        }
    }
}

namespace Elredor.IUNavegadoc
{
    /// <summary>Ventana de ayuda de InicioRapidoPage (campo reservado, sin uso en la página).</summary>
    public class frmHelp : Form
    {
    }
}
