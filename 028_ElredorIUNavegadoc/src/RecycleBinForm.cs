/*
 * Builds a recycle-bin window around a RecycleBinControl. A toolstrip holds two date pickers and
 * buttons that call the control's show, restore, permanent delete and empty operations. The
 * business rule passed in is handed to the control in the constructor, before the form is shown.
 * The control's begin and end process events turn the wait cursor on and off. When the form is
 * first shown it lists the documents deleted in the last month, and closing it disposes the
 * control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Elredor.NavegaDoc.BusinessRules;

namespace Elredor.IUNavegadoc
{
    /// <summary>
    /// Papelera: muestra los documentos borrados entre dos fechas (RecycleBinControl) y permite
    /// restaurarlos, borrarlos definitivamente o vaciar la papelera.
    /// </summary>
    public class RecycleBinForm : Form
    {
        private readonly RecycleBinControl recycleBin = new RecycleBinControl();
        private readonly DateTimePicker dtFrom = new DateTimePicker();
        private readonly DateTimePicker dtTo = new DateTimePicker();

        public RecycleBinForm(RecycleBinBR recycle_bin_br)
        {
            Text = Multilenguaje.Multilenguaje.GetString("IUNavegaDoc_RecycleBin");
            Size = new Size(1000, 700);
            StartPosition = FormStartPosition.CenterParent;
            Icon = new Elredor.NavegaDoc.Utils.NavegadocProfile().GetProductIcon();

            dtFrom.Format = dtTo.Format = DateTimePickerFormat.Short;
            dtFrom.Value = DateTime.Today.AddMonths(-1);
            dtTo.Value = DateTime.Today;
            ToolStrip tools = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden };
            tools.Items.Add(new ToolStripControlHost(dtFrom));
            tools.Items.Add(new ToolStripControlHost(dtTo));
            // The range runs from midnight of the start date to the last tick of the end date. For
            // example, 1 to 31 March becomes 1 March 00:00 through 31 March 23:59:59.9999999, so
            // the whole end day is included.
            tools.Items.Add(Button("IUNavegaDoc_ShowDeletedDocuments", () => recycleBin.ShowDeletedDocuments(dtFrom.Value.Date, dtTo.Value.Date.AddDays(1).AddTicks(-1))));
            tools.Items.Add(new ToolStripSeparator());
            tools.Items.Add(Button("IUNavegaDoc_RestoreDocuments", recycleBin.RestoreSelectedDocuments));
            tools.Items.Add(Button("IUNavegaDoc_DeleteDocuments", recycleBin.DeleteDefinitelySelectedDocuments));
            tools.Items.Add(Button("IUNavegaDoc_EmptyRecycleBin", recycleBin.EmptyRecycleBin));

            recycleBin.Dock = DockStyle.Fill;
            recycleBin.SetRecycleBinBusinessRule(recycle_bin_br);
            recycleBin.onBeginProcess += (sender, text) => UseWaitCursor = true;
            recycleBin.onEndProcess += sender => UseWaitCursor = false;
            Controls.Add(recycleBin);
            // The ToolStrip docks to the top by default. Adding it after the Fill control leaves
            // it at the top edge, and the control fills the remaining space.
            Controls.Add(tools);
            Shown += (s, e) => recycleBin.ShowDeletedDocuments(dtFrom.Value.Date, dtTo.Value.Date.AddDays(1).AddTicks(-1));
            // The control's own Dispose unhooks it from the shared rules' ProcessFinish.
            FormClosed += (s, e) => recycleBin.Dispose();
        }

        /// <summary>
        /// Makes a toolstrip button labelled with the Multilenguaje text for key, whose Click runs
        /// action. An exception thrown by action is not caught here.
        /// </summary>
        private static ToolStripButton Button(string key, Action action)
        {
            ToolStripButton button = new ToolStripButton(Multilenguaje.Multilenguaje.GetString(key));
            button.Click += (s, e) => action();
            return button;
        }
    }
}
