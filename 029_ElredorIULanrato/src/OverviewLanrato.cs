/*
 * Shows the account's license state and its product list for a Lanrato client. The constructor
 * only builds and translates the controls; Setup then fills them. Setup reads the document counts,
 * the expiry date and a copy of the product table from the client. It rewrites each product row
 * into display text and adds three hidden helper columns. FormatGrid then binds that table and
 * appends a totals row. The three store links open storeUrl with the session token, and storeUrl
 * is only set by Setup.
 */
using System;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;

using Elredor.NavegaDoc.Utils;
using Elredor.Interfaces.ILanratoClient;
using Multilenguaje;
using Elredor.JalveZo;

namespace Elredor.IULanrato
{
    public partial class OverviewLanrato : UserControl
    {
        /// <summary>
        /// Supplies the token for the store URL and is passed to the promo-code and referral
        /// dialogs.
        /// </summary>
        private Session session;
        private NavegadocProfile app_profile;
        private ILanratoClient lanrato_client;
        /// <summary>
        /// A copy of the client's product table, so the added columns and the rewritten text stay
        /// local to this control.
        /// </summary>
        private DataTable products;
        private String storeUrl;

        public OverviewLanrato(Session session)
        {
            InitializeComponent();
            this.session = session;

            // Tag starts as an empty string rather than null.
            Tag = string.Empty;
            
            app_profile = new NavegadocProfile();
            Elredor.IUNavegadoc.Utils.SetMultiLanguage(this);
        }

        /// <summary>
        /// documentosLocal is used only to choose the colour of the free-documents count; the bar
        /// and the labels use the server counts.
        /// </summary>
        public void Setup(int documentosLocal, ILanratoClient lanrato_client, string storeUrl)
        {
            this.storeUrl = storeUrl;
            this.lanrato_client = lanrato_client;

            //Recuperar de server maxi
            int maxDocumentos = Convert.ToInt32(this.lanrato_client.GetMaxLicensedDocuments());
            //Recuperar de server documentos usados
            int usedDocumentos = Convert.ToInt32(this.lanrato_client.GetActualServerDocumentsCount());
            string producto = String.Empty;

            // Copy() before adding columns, so the client's own table is left unchanged.
            products = this.lanrato_client.GetProducts().Copy();
            products.Columns.Add("Sum");
            products.Columns.Add("SumDocuments");
            products.Columns.Add("SumUsers");

            DateTime licenseExpire = this.lanrato_client.GetLicenseExpiration();

            // Each row gets the helper columns that the grid subtotals later read, then its
            // visible fields are rewritten as formatted strings.
            foreach (DataRow prod in products.Rows)
            {
                decimal active = 0, documents = 0, users = 0;
                decimal.TryParse(prod["Activo"].ToString(), out active);
                decimal.TryParse(prod["Documentos"].ToString(), out documents);
                decimal.TryParse(prod["Usuarios"].ToString(), out users);
                //for totals
                prod["Sum"] = 1;
                // Inactive products add nothing to the totals. For example, Documentos 2000 with
                // Activo 1 gives 2000, and with Activo 0 it gives 0. Text that fails to parse
                // counts as 0.
                prod["SumDocuments"] = documents * active;
                prod["SumUsers"] = users * active;
                
                //desc months
                int periodo = 0;
                int.TryParse(Convert.ToString(prod["Periodo"]), out periodo);
                string desc_mes = Multilenguaje.Multilenguaje.GetString("meses");
                // A period of 0 or less reads as forever and a period of 1 takes the singular
                // word. For example, Periodo 1 turns "Lanrato 2k" into "Lanrato 2k - 1 mes".
                if (periodo <= 0)
                {
                    desc_mes = Multilenguaje.Multilenguaje.GetString("Para siempre");
                }
                else if (periodo == 1)
                {
                    desc_mes = Multilenguaje.Multilenguaje.GetString("mes");
                }
                string desc_meses = string.Format("{0} - {1} {2}", prod["Descripcion"], prod["Periodo"], desc_mes);
                prod["Descripcion"] = desc_meses;
                
                //formating values
                decimal price = 0;
                // Dots are turned into commas before parsing. The value is then stored back as
                // text with two decimals and group separators.
                decimal.TryParse(prod["Precio"].ToString().Replace(".", ","), out price);
                prod["Precio"] = String.Format("{0:#,##0.00}", price);

                decimal cant_doc = 0;
                decimal.TryParse(prod["Documentos"].ToString().Replace(".", ","), out cant_doc);
                prod["Documentos"] = String.Format("{0:#,##0}", cant_doc);

                decimal cant_users = 0;
                decimal.TryParse(prod["Usuarios"].ToString().Replace(".", ","), out cant_users);
                prod["Usuarios"] = String.Format("{0:#,##0}", cant_users);

                //fecha venc
                DateTime fecha_venc = DateTime.MinValue;
                // A value that fails to parse is left as DateTime.MinValue.
                DateTime.TryParse(prod["Vencimiento"].ToString(), out fecha_venc);

                // The header shows the product whose expiry equals the license expiry. If several
                // rows match, the last one wins; if none match, the label stays empty.
                if (licenseExpire == fecha_venc)
                {
                    producto = desc_meses;
                }
            }

            lblProducto.Text = producto;
            lblFechaLicencia.Text = this.lanrato_client.GetLicenseExpiration().ToString("dd/MM/yyyy");
            //Change the font color to red if the license has expired
            if (this.lanrato_client.GetLicenseExpiration() < DateTime.Now)
            { 
                //Red
                lblFechaLicencia.ForeColor = System.Drawing.Color.Red;
                lblContratado.Text = Multilenguaje.Multilenguaje.GetString("La cuenta expiró el día");
            }
            else
            { 
                //Black
                lblFechaLicencia.ForeColor = System.Drawing.Color.Black;
                lblContratado.Text = Multilenguaje.Multilenguaje.GetString("Activa hasta el día");

            }

            //Barra esta por encima de la licencia? (por promociones en socios)
            if (usedDocumentos > maxDocumentos)
            {                                
                //barra al maximo de documentos usados
                progressBar.Maximum = usedDocumentos;                
            }
            else
            {
                //barra al maximo de licencia
                progressBar.Maximum = maxDocumentos;                
            }
            // Maximum was set to the larger of the used and licensed counts, so a used count above
            // the license still fits the bar. For example, max 2000 and used 2500 give Maximum
            // 2500 with a full bar, and the free label reads (-500).
            progressBar.Value = usedDocumentos;
            lblDocsUsados.Text = "(" + Convert.ToString(usedDocumentos) + ")";
            lblDocumentosLibres.Text = "(" + Convert.ToString(maxDocumentos - usedDocumentos) + ")";
            // The colour compares documentosLocal with the license maximum, while the number shown
            // is maxDocumentos minus usedDocumentos.
            lblDocumentosLibres.ForeColor = (maxDocumentos - documentosLocal) < 0 ? System.Drawing.Color.Red : System.Drawing.Color.Black;
                    
            FormatGrid();
        }
        
        #region Events

        private void linkUpgrade_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // storeUrl acts as a format string whose {0} placeholder receives the session token;
            // the result is handed to the shell to open.
            Process.Start(string.Format(storeUrl, session.Token));
        }

        private void linkRenovar_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(string.Format(storeUrl, session.Token));
        }

        private void linkUpgradeDocs_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Process.Start(string.Format(storeUrl, session.Token));
        }

        private void linkNumSerie_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens modally, blocking this control until the dialog closes.
            Elredor.IUNavegadoc.FrmPromoCode frm = new Elredor.IUNavegadoc.FrmPromoCode(session);
            frm.ShowDialog();
        }        

        private void panelBonos_Click(object sender, EventArgs e)
        {
            Elredor.IUJalveZo.FrmReferral frm = new Elredor.IUJalveZo.FrmReferral(session, Multilenguaje.Multilenguaje.GetString("Navegadoc"));
            frm.ShowDialog();
        }

        #endregion

        #region generals

        /// <summary>
        /// Needs Setup to have filled products, since it binds that table and reads its Sum,
        /// SumDocuments, SumUsers and Precio columns.
        /// </summary>
        private void FormatGrid()
        {
            gridProductos.DataSource = products;

            //desc
            if (gridProductos.Cols["Descripcion"] != null)
                gridProductos.Cols["Descripcion"].Move(0);

            // Moving Descripcion to 0 and then Sum to 0 leaves Sum first and Descripcion second.
            if (gridProductos.Cols["Sum"] != null)
                gridProductos.Cols["Sum"].Move(0);

            gridProductos.SubtotalPosition = C1.Win.C1FlexGrid.SubtotalPositionEnum.BelowData;

            // Each row has Sum equal to 1, so grouping on the Sum column puts every row in one
            // group. This yields a single totals row below the data, and the three calls fill its
            // SumDocuments, SumUsers and Precio cells.
            gridProductos.Subtotal(C1.Win.C1FlexGrid.AggregateEnum.Sum
                 , gridProductos.Cols["Sum"].Index
                 , gridProductos.Cols["Sum"].Index
                 , gridProductos.Cols["SumDocuments"].Index);

            gridProductos.Subtotal(C1.Win.C1FlexGrid.AggregateEnum.Sum
                 , gridProductos.Cols["Sum"].Index
                 , gridProductos.Cols["Sum"].Index
                 , gridProductos.Cols["SumUsers"].Index);

            gridProductos.Subtotal(C1.Win.C1FlexGrid.AggregateEnum.Sum
                 , gridProductos.Cols["Sum"].Index
                 , gridProductos.Cols["Sum"].Index
                 , gridProductos.Cols["Precio"].Index);

            foreach (C1.Win.C1FlexGrid.Row row in gridProductos.Rows)
            {
                //Para siempre
                if (Convert.ToString(row["Expirable"]) == "0")
                {
                    row["Vencimiento"] = Multilenguaje.Multilenguaje.GetString("Para siempre");
                }

                // Subtotal rows are nodes; ordinary product rows are not.
                if (!row.IsNode)
                {
                    // Inactive products are drawn in red.
                    row.StyleDisplay.ForeColor = (Convert.ToString(row["Activo"]) == "0") ? Color.Red : Color.Black;
                }
                else
                {
                    gridProductos[row.Index, gridProductos.Cols["Descripcion"].Index]
                        = Multilenguaje.Multilenguaje.GetString("Total cuenta");

                    // The totals row shows the sums over active products only, copied from the
                    // hidden helper columns into the visible Documentos and Usuarios columns.
                    gridProductos[row.Index, gridProductos.Cols["Documentos"].Index]
                            = gridProductos[row.Index, gridProductos.Cols["SumDocuments"].Index]; 
                    
                    gridProductos[row.Index, gridProductos.Cols["Usuarios"].Index]
                            = gridProductos[row.Index, gridProductos.Cols["SumUsers"].Index]; 
                }
            }
            foreach (C1.Win.C1FlexGrid.Column col in gridProductos.Cols)
            { 
                switch (col.Name)
                { 
                    case "Documentos":
                        col.TextAlign = C1.Win.C1FlexGrid.TextAlignEnum.RightCenter;
                        col.Format = "#,##0";
                        col.Visible = true;
                        break;
                    case "Usuarios":
                        col.TextAlign = C1.Win.C1FlexGrid.TextAlignEnum.RightCenter;
                        col.Format = "#,##0";
                        col.Visible = true;
                        break;
                    case "Descripcion":
                        col.TextAlign = C1.Win.C1FlexGrid.TextAlignEnum.LeftCenter;
                        col.Visible = true;
                        col.Width = 200;
                        break;
                    case "Precio":
                        col.TextAlign = C1.Win.C1FlexGrid.TextAlignEnum.RightCenter;
                        col.Format = "#,##0.00";
                        col.Visible = true;
                        break;
                    // Only Documentos, Usuarios, Descripcion and Precio stay visible. The helper
                    // columns, Vencimiento and all other source columns are hidden.
                    default:
                        col.Visible = false;
                        break;
                }
            }
        }
        #endregion

    }
}
