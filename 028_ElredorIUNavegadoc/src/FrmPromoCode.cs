/*
 * A modal dialog that validates a promotion code and then activates it through a Reseller object
 * built on the given session. The Redeem button starts validation, and the Activate button starts
 * activation. Both replies come back through the reseller's StatusUpdater event, which picks the
 * display routine by the tables in the returned DataSet. SetElements reads the text box and the
 * result label to decide which buttons are enabled. It runs on load, on each edit, before
 * validation and after every reply.
 */
namespace Elredor.IUNavegadoc
{
    using Elredor.IUJalveZo;
    using Elredor.Multilenguaje;
    using Elredor.JalveZo;
    using System;
    using System.Data;
    using System.Windows.Forms;

    public partial class FrmPromoCode : C1.Win.C1Ribbon.C1RibbonForm
    {
        public FrmPromoCode(JalveZo.Session session)
        {
            // Controls must exist before the helper customizes the form and before any reseller
            // update can touch them.
            this.InitializeComponent();

            _session = session;

            _reseller = new JalveZo.Reseller(_session);
            // Every reply from ValidateCode or ActivateCode arrives through this handler.
            _reseller.StatusUpdater += this.Reseller_StatusUpdater;

            // Customizzazione dell'interfecia utente
            formCustomizationHelper = new ApplicationProfileHelper();
            formCustomizationHelper.Customize(this);
        }

        /// <summary>
        /// Activate stays enabled only while the result label holds text, which only
        /// DisplayPromoCodeRedeem writes.
        /// </summary>
        private void SetElements()
        {
            bool isCodeValidated;
            bool isPromoCodeEmpty;

            isCodeValidated = !string.IsNullOrEmpty(lblRedeemResult.Text);
            isPromoCodeEmpty = string.IsNullOrEmpty(txtPromoCode.Text);

            btnRedeem.Enabled = !isPromoCodeEmpty;
            btnActivate.Enabled = isCodeValidated;
        }

        /// <summary>
        /// Returns false only for an empty code. Otherwise it disables Redeem so the request cannot
        /// be sent twice while it runs, and the outcome arrives later through StatusUpdater.
        /// </summary>
        private bool CheckPromoCode(string promoCode)
        {
            if (string.IsNullOrEmpty(promoCode))
            {
                return (false);
            }

            btnRedeem.Enabled = false;
            _reseller.ValidateCode(promoCode);

            return (true);
        }

        private void RedeemPromoCode(string promoCode)
        {
            if (string.IsNullOrEmpty(promoCode))
            {
                return;
            }

            // Both buttons stay disabled until the reply handler calls SetElements again.
            btnRedeem.Enabled = false;
            btnActivate.Enabled = false;
            _reseller.ActivateCode(promoCode);
        }

        private void DisplayPromoCodeRedeem(DataSet ds)
        {
            lblRedeemResult.Text = string.Empty;

            // Error rows add text only for code 00E0, and other error rows are dropped. Each
            // format string gets NAME as {0} and CODE as {1}.
            foreach (DataRow dr in ds.Tables["Message"].Rows)
            {
                if (dr["TYPE"].ToString() == "error")
                {
                    if (dr["CODE"].ToString() == "00E0")
                    {
                        this.lblRedeemResult.Text += String.Format(Multilenguaje.GetString("PromoError00E0") + Environment.NewLine, dr["NAME"], dr["CODE"]);
                    }
                }
                else
                {
                    this.lblRedeemResult.Text += String.Format(Multilenguaje.GetString("PromoGeneric") + Environment.NewLine, dr["NAME"], dr["CODE"]);
                }
            }
        }

        private void DisplayPromoCodeActivation(DataSet ds)
        {
            bool isPromoCodeActivated = false;

            if (ds.Tables["Message"] != null && ds.Tables["Message"].Rows.Count > 0)
            {
                // Only the first Message row decides. CODE "0001" counts as success, and a missing
                // or empty table counts as failure.
                isPromoCodeActivated = ds.Tables["Message"].Rows[0]["CODE"].ToString() == "0001";
            }

            if (isPromoCodeActivated)
            {
                MessageBox.Show(Multilenguaje.GetString("PromoActivate01"), Multilenguaje.GetString("CommonConfirmTitle"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                // On success the dialog closes, and on failure it stays open so the user can
                // retry.
                this.Close();
            }
            else
            {
                MessageBox.Show(Multilenguaje.GetString("PromoActivated01"), Multilenguaje.GetString("CommonConfirmTitle"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void PromoCode_Load(object sender, EventArgs e)
        {
            this.SetElements();
        }

        private void redeemBt_Click(object sender, EventArgs e)
        {
            // Runs before the check, which then disables Redeem while the request is in progress.
            this.SetElements();
            bool isCodeEntered = this.CheckPromoCode(txtPromoCode.Text);

            if (!isCodeEntered)
            {
                MessageBox.Show(Multilenguaje.GetString("PromoWrong02"));
                txtPromoCode.Focus();
            }
        }

        private void actionBt_Click(object sender, EventArgs e)
        {
            RedeemPromoCode(txtPromoCode.Text);
        }

        private void promocodeTb_TextChanged(object sender, EventArgs e)
        {
            this.SetElements();
        }

        private void Reseller_StatusUpdater(Reseller sender, DataSet ds, string message)
        {
            // The reseller may raise this on another thread, so the call is re-sent to the UI
            // thread before any control is touched.
            if (this.InvokeRequired)
            {
                this.Invoke((System.Windows.Forms.MethodInvoker)delegate { this.Reseller_StatusUpdater(sender, ds, message); });
                return;
            }

            try
            {
                if (ds != null)
                {
                    // Promocode validato
                    if (ds.Tables["Gift"] != null && ds.Tables["Message"] != null)
                    {
                        this.DisplayPromoCodeRedeem(ds);
                    }
                    // Promocode redimito
                    else
                        if (ds.Tables["Message"] != null)
                        {
                            this.DisplayPromoCodeActivation(ds);
                        }
                        else
                        {
                            MessageBox.Show(Multilenguaje.GetString("PromoNoResponse"), "Errore", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                }
                else
                {
                    // A null DataSet means no reply was returned, so the reseller's own message
                    // text is shown instead.
                    MessageBox.Show(message, "Errore", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                // Restores the button states that CheckPromoCode and RedeemPromoCode turned off.
                this.SetElements();
            }
            catch { }
        }
    }
}
