/*
 * Dialog that edits one DataRow. It builds a label and a text box for every column except the
 * deletion mark. On OK it converts each editable text back to its column's type and writes it into
 * the same row object. The caller passes in the row and reads DialogResult; on any conversion
 * error the dialog stays open.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Elredor.NavegaDoc.BusinessRules;

/// <summary>
/// Edits one third party (a row of TerceroListForm's table) in place: a field per column, the
/// deletion mark aside; OK writes the fields back to the row, the list then saves the table.
/// </summary>
internal sealed class FrmTerceroDetail : Form
{
    /// <summary>
    /// Column left off the form, so the dialog never changes the deletion mark.
    /// </summary>
    private const string DeletedColumn = "ThirdParty_Del";
    private readonly DataRow row;
    private readonly TableLayoutPanel fields = new TableLayoutPanel();

    public FrmTerceroDetail(DataRow row, TerceroBR thirdPartyRules, int databaseId)
    {
        this.row = row;
        Text = Multilenguaje.Multilenguaje.GetString("ThirdParty");
        FormBorderStyle = FormBorderStyle.FixedDialog;
        StartPosition = FormStartPosition.CenterParent;
        MaximizeBox = false;
        MinimizeBox = false;
        AutoSize = true;
        AutoSizeMode = AutoSizeMode.GrowAndShrink;
        fields.ColumnCount = 2;
        fields.AutoSize = true;
        fields.Dock = DockStyle.Top;
        // The panel has two columns, so each label and text box pair fills one row in column
        // order.
        foreach (DataColumn column in row.Table.Columns)
        {
            if (column.ColumnName == DeletedColumn)
            {
                continue;
            }
            fields.Controls.Add(new Label { Text = Multilenguaje.Multilenguaje.GetString(column.ColumnName), AutoSize = true, Anchor = AnchorStyles.Left });
            // The text box is named after its column so OkButton_Click can find the column again;
            // Convert.ToString turns DBNull into an empty string.
            fields.Controls.Add(new TextBox { Name = column.ColumnName, Text = Convert.ToString(row[column]), Width = 260, ReadOnly = column.ReadOnly });
        }
        FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
        Button cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
        // Unlike Cancel, OK has no DialogResult, so the dialog closes only when the click handler
        // sets one after every value converts.
        Button okButton = new Button { Text = "OK" };
        okButton.Click += OkButton_Click;
        buttons.Controls.Add(cancelButton);
        buttons.Controls.Add(okButton);
        Controls.Add(fields);
        Controls.Add(buttons);
        AcceptButton = okButton;
        CancelButton = cancelButton;
    }

    private void OkButton_Click(object sender, EventArgs e)
    {
        try
        {
            foreach (Control control in fields.Controls)
            {
                TextBox field = control as TextBox;
                // Skips labels and read-only columns, so read-only values are never written back.
                if (field == null || field.ReadOnly)
                {
                    continue;
                }
                DataColumn column = row.Table.Columns[field.Name];
                // An empty field clears a non-string column to DBNull, while a string column keeps
                // an empty string; for example "12" becomes 12 in an int column, and "abc" throws
                // FormatException.
                row[column] = field.Text.Length == 0 && column.DataType != typeof(string) ? (object)DBNull.Value : Convert.ChangeType(field.Text, column.DataType);
            }
        }
        catch (Exception ex)
        {
            // Fields handled before the failing one are already written to the row, and the dialog
            // stays open.
            MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return;
        }
        // Setting DialogResult closes the modal dialog and returns OK to the caller.
        DialogResult = DialogResult.OK;
    }
}
