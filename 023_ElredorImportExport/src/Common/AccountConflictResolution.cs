/*
 * Shows one account code conflict: the incoming account row, the existing row that already holds
 * its code, and an editable replacement code. A host calls ShowConflict to keep both rows, write
 * their descriptions into the labels and prefill the code. It then reads the rows and the trimmed
 * code back through the getters. Only the last pair shown is kept, so a second ShowConflict
 * replaces it.
 */
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace Elredor.Import_Export.Common
{
    /// <summary>
    /// Shows an account to be exported or imported next to the account that already holds its code,
    /// and the code the user gives to renumber it. The conflict forms of the plug-ins host it.
    /// </summary>
    public class AccountConflictResolution : UserControl
    {
        private DataRow navegaDocAccount;
        private DataRow existingAccount;
        private Label lblNavegaDoc = new Label();
        private Label lblNavegaDocAccount = new Label();
        private Label lblExisting = new Label();
        private Label lblExistingAccount = new Label();
        private Label lblReenumeracion = new Label();
        private TextBox txtReenumeracion = new TextBox();

        public AccountConflictResolution()
        {
            lblNavegaDoc.Text = Multilenguaje.Multilenguaje.GetString("Cuenta de NavegaDoc");
            lblExisting.Text = Multilenguaje.Multilenguaje.GetString("Cuenta existente");
            lblReenumeracion.Text = Multilenguaje.Multilenguaje.GetString("Nuevo código");
            // The labels are stacked 30 pixels apart from y=10, at 10, 40, 70, 100 and 130, which
            // is why the text box is placed at 160.
            Label[] labels = { lblNavegaDoc, lblNavegaDocAccount, lblExisting, lblExistingAccount, lblReenumeracion };
            for (int i = 0; i < labels.Length; i++)
            {
                labels[i].Location = new Point(10, 10 + i * 30);
                labels[i].Size = new Size(600, 24);
                Controls.Add(labels[i]);
            }
            // Both heading labels share one bold Font, built from the control's font as it is at
            // construction.
            lblNavegaDoc.Font = lblExisting.Font = new Font(Font, FontStyle.Bold);
            txtReenumeracion.Location = new Point(10, 160);
            txtReenumeracion.Size = new Size(200, 24);
            Controls.Add(txtReenumeracion);
        }

        public void ShowConflict(DataRow navegaDocAccount, DataRow existingAccount, string reenumeracionCode)
        {
            this.navegaDocAccount = navegaDocAccount;
            this.existingAccount = existingAccount;
            lblNavegaDocAccount.Text = Describe(navegaDocAccount);
            lblExistingAccount.Text = Describe(existingAccount);
            txtReenumeracion.Text = reenumeracionCode;
        }

        public DataRow GetNavegaDocAccount()
        {
            return navegaDocAccount;
        }

        public DataRow GetExistingAccount()
        {
            return existingAccount;
        }

        public string GetReenumeracionCode()
        {
            // A code typed with spaces around it comes back bare, and a cleared box gives an empty
            // string.
            return txtReenumeracion.Text.Trim();
        }

        private static string Describe(DataRow account)
        {
            if (account == null)
                return string.Empty;
            // Each of CODIGO, TITULO and NIF found in the row's table adds its trimmed value plus
            // two spaces. A DBNull value adds only the spaces, so CODIGO "4300001" with no TITULO
            // or NIF in the table gives "4300001  ". The item array is joined only when none of
            // the three columns exists.
            string text = string.Empty;
            foreach (string column in new[] { "CODIGO", "TITULO", "NIF" })
                if (account.Table.Columns.Contains(column))
                    text += account[column].ToString().Trim() + "  ";
            return text.Length > 0 ? text : string.Join("  ", account.ItemArray);
        }
    }
}
