/*
 * Start page user control with two faces: a fixed-size panel of labels and transparent click areas
 * over a background image, and a web browser that takes its place when Url is set to a non-empty
 * value. SetData stores the session, version and document counts and refreshes the labels at once
 * through UpdateData, which also works out from the current balance how many operations remain.
 * Most click areas open fixed addresses in the default browser through Process.Start; the rest
 * open modal dialogs that need the session supplied by SetData.
 */
namespace Elredor.IUNavegadoc
{
	using System;
	using System.Windows.Forms;
	using System.Diagnostics;
	using C1.Win.C1Ribbon;
	using Elredor.JalveZo;

	public class InicioRapidoPage : UserControl
	{
		private System.ComponentModel.IContainer components;
		private Panel panel_container;
		private WebBrowser wbInfoRedirect;
		private Label lblDocuments;
		private Label lblContamatica;
		private Label lblValidacion;
		private Label lblVersion;
		private Panel panel_referral;
		private Panel pnlValidacion;
		private Panel panel_newUser;
		private Panel panel2;
		private Panel panel4;
        private Panel panel5;
        private Panel panel6;
        private Panel panel7;
        private frmHelp _help;
        /// <summary>
        /// Zero means no limit is shown; any other value is printed as the denominator of the
        /// document count.
        /// </summary>
        private int _limiteDocumentos;
        private int _documentsCount;
        private string _Version;
        private Session _session;

		public InicioRapidoPage()
		{
			#region InitializeComponents
			InitializeComponent();
          
			#endregion

			this.Dock = DockStyle.Fill;

			// The control starts on the panel view; only the Url setter switches it to the
			// browser.
			panel_container.Visible = true;
			wbInfoRedirect.Visible = false;

			wbInfoRedirect.Navigated += new WebBrowserNavigatedEventHandler(InicioRapidoPage_Navigated);
            panel7.Click += new EventHandler(panel7_Click);
            panel5.Click += new EventHandler(panel5_Click);
            // Binds to the EventArgs overload of InicioRapidoPage_Navigated, not the browser's
            // Navigated handler, so this area opens an external address.
            panel4.Click += new EventHandler(InicioRapidoPage_Navigated);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( InicioRapidoPage ) );
			this.panel_container = new System.Windows.Forms.Panel();
			this.panel6 = new System.Windows.Forms.Panel();
			this.panel7 = new System.Windows.Forms.Panel();
			this.panel4 = new System.Windows.Forms.Panel();
			this.panel5 = new System.Windows.Forms.Panel();
			this.panel_newUser = new System.Windows.Forms.Panel();
			this.panel_referral = new System.Windows.Forms.Panel();
			this.pnlValidacion = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.lblContamatica = new System.Windows.Forms.Label();
			this.lblValidacion = new System.Windows.Forms.Label();
			this.lblVersion = new System.Windows.Forms.Label();
			this.lblDocuments = new System.Windows.Forms.Label();
			this.wbInfoRedirect = new System.Windows.Forms.WebBrowser();
			this.panel_container.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel_container
			// 
			this.panel_container.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.panel_container.AutoScroll = true;
			this.panel_container.AutoScrollMinSize = new System.Drawing.Size( 987 , 625 );
			this.panel_container.BackColor = System.Drawing.Color.FromArgb( 239 , 243 , 255 );
			this.panel_container.BackgroundImage = ( (System.Drawing.Image)( resources.GetObject( "panel_container.BackgroundImage" ) ) );
			this.panel_container.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.panel_container.Controls.Add( this.panel6 );
			this.panel_container.Controls.Add( this.panel7 );
			this.panel_container.Controls.Add( this.panel4 );
			this.panel_container.Controls.Add( this.panel5 );
			this.panel_container.Controls.Add( this.panel_newUser );
			this.panel_container.Controls.Add( this.panel_referral );
			this.panel_container.Controls.Add( this.pnlValidacion );
			this.panel_container.Controls.Add( this.panel2 );
			this.panel_container.Controls.Add( this.lblContamatica );
			this.panel_container.Controls.Add( this.lblValidacion );
			this.panel_container.Controls.Add( this.lblVersion );
			this.panel_container.Controls.Add( this.lblDocuments );
			this.panel_container.Location = new System.Drawing.Point( 14 , 25 );
			this.panel_container.MinimumSize = new System.Drawing.Size( 987 , 625 );
			this.panel_container.Name = "panel_container";
			this.panel_container.Size = new System.Drawing.Size( 987 , 625 );
			this.panel_container.TabIndex = 6;
			// 
			// panel6
			// 
			this.panel6.BackColor = System.Drawing.Color.Transparent;
			this.panel6.Cursor = System.Windows.Forms.Cursors.Hand;
			this.panel6.Location = new System.Drawing.Point( 43 , 416 );
			this.panel6.Name = "panel6";
			this.panel6.Size = new System.Drawing.Size( 213 , 32 );
			this.panel6.TabIndex = 16;
			this.panel6.Click += new System.EventHandler( this.panel6_Click );
			// 
			// panel7
			// 
			this.panel7.BackColor = System.Drawing.Color.Transparent;
			this.panel7.Cursor = System.Windows.Forms.Cursors.Hand;
			this.panel7.Location = new System.Drawing.Point( 925 , 588 );
			this.panel7.Name = "panel7";
			this.panel7.Size = new System.Drawing.Size( 21 , 23 );
			this.panel7.TabIndex = 20;
			// 
			// panel4
			// 
			this.panel4.BackColor = System.Drawing.Color.Transparent;
			this.panel4.Cursor = System.Windows.Forms.Cursors.Hand;
			this.panel4.Location = new System.Drawing.Point( 958 , 589 );
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size( 24 , 23 );
			this.panel4.TabIndex = 19;
			// 
			// panel5
			// 
			this.panel5.BackColor = System.Drawing.Color.Transparent;
			this.panel5.Cursor = System.Windows.Forms.Cursors.Hand;
			this.panel5.Location = new System.Drawing.Point( 887 , 589 );
			this.panel5.Name = "panel5";
			this.panel5.Size = new System.Drawing.Size( 24 , 23 );
			this.panel5.TabIndex = 18;
			// 
			// panel_newUser
			// 
			this.panel_newUser.BackColor = System.Drawing.Color.Transparent;
			this.panel_newUser.Cursor = System.Windows.Forms.Cursors.Hand;
			this.panel_newUser.Location = new System.Drawing.Point( 774 , 589 );
			this.panel_newUser.Name = "panel_newUser";
			this.panel_newUser.Size = new System.Drawing.Size( 54 , 23 );
			this.panel_newUser.TabIndex = 17;
			this.panel_newUser.Click += new System.EventHandler( this.panel_newUser_Click );
			// 
			// panel_referral
			// 
			this.panel_referral.BackColor = System.Drawing.Color.Transparent;
			this.panel_referral.Cursor = System.Windows.Forms.Cursors.Hand;
			this.panel_referral.Location = new System.Drawing.Point( 538 , 106 );
			this.panel_referral.Name = "panel_referral";
			this.panel_referral.Size = new System.Drawing.Size( 230 , 25 );
			this.panel_referral.TabIndex = 16;
			this.panel_referral.Click += new System.EventHandler( this.panel_referral_Click );
			// 
			// pnlValidacion
			// 
			this.pnlValidacion.BackColor = System.Drawing.Color.Transparent;
			this.pnlValidacion.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pnlValidacion.Location = new System.Drawing.Point( 538 , 75 );
			this.pnlValidacion.Name = "pnlValidacion";
			this.pnlValidacion.Size = new System.Drawing.Size( 313 , 25 );
			this.pnlValidacion.TabIndex = 26;
			this.pnlValidacion.Click += new System.EventHandler( this.pnlValidacion_Click );
			// 
			// panel2
			// 
			this.panel2.BackColor = System.Drawing.Color.Transparent;
			this.panel2.Cursor = System.Windows.Forms.Cursors.Hand;
			this.panel2.Location = new System.Drawing.Point( 758 , 496 );
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size( 159 , 73 );
			this.panel2.TabIndex = 15;
			this.panel2.Click += new System.EventHandler( this.panel2_Click );
			// 
			// lblContamatica
			// 
			this.lblContamatica.BackColor = System.Drawing.Color.White;
			this.lblContamatica.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblContamatica.Font = new System.Drawing.Font( "Tahoma" , 9.75F , System.Drawing.FontStyle.Regular , System.Drawing.GraphicsUnit.Point , ( (byte)( 0 ) ) );
			this.lblContamatica.Location = new System.Drawing.Point( 257 , 137 );
			this.lblContamatica.Name = "lblContamatica";
			this.lblContamatica.Size = new System.Drawing.Size( 183 , 25 );
			this.lblContamatica.TabIndex = 24;
			this.lblContamatica.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblValidacion
			// 
			this.lblValidacion.BackColor = System.Drawing.Color.White;
			this.lblValidacion.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblValidacion.Font = new System.Drawing.Font( "Tahoma" , 9.75F , System.Drawing.FontStyle.Regular , System.Drawing.GraphicsUnit.Point , ( (byte)( 0 ) ) );
			this.lblValidacion.Location = new System.Drawing.Point( 257 , 106 );
			this.lblValidacion.Name = "lblValidacion";
			this.lblValidacion.Size = new System.Drawing.Size( 183 , 25 );
			this.lblValidacion.TabIndex = 23;
			this.lblValidacion.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblVersion
			// 
			this.lblVersion.BackColor = System.Drawing.Color.Transparent;
			this.lblVersion.Cursor = System.Windows.Forms.Cursors.Hand;
			this.lblVersion.Font = new System.Drawing.Font( "Tahoma" , 9.75F , System.Drawing.FontStyle.Bold , System.Drawing.GraphicsUnit.Point , ( (byte)( 0 ) ) );
			this.lblVersion.ForeColor = System.Drawing.Color.MidnightBlue;
			this.lblVersion.Location = new System.Drawing.Point( 257 , 39 );
			this.lblVersion.Name = "lblVersion";
			this.lblVersion.Size = new System.Drawing.Size( 183 , 18 );
			this.lblVersion.TabIndex = 18;
			this.lblVersion.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.lblVersion.Click += new System.EventHandler( this.panel_UserAdmin_Click );
			// 
			// lblDocuments
			// 
			this.lblDocuments.BackColor = System.Drawing.Color.White;
			this.lblDocuments.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblDocuments.Font = new System.Drawing.Font( "Tahoma" , 9.75F , System.Drawing.FontStyle.Regular , System.Drawing.GraphicsUnit.Point , ( (byte)( 0 ) ) );
			this.lblDocuments.Location = new System.Drawing.Point( 257 , 75 );
			this.lblDocuments.Name = "lblDocuments";
			this.lblDocuments.Size = new System.Drawing.Size( 183 , 25 );
			this.lblDocuments.TabIndex = 17;
			this.lblDocuments.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// wbInfoRedirect
			// 
			this.wbInfoRedirect.AllowNavigation = false;
			this.wbInfoRedirect.AllowWebBrowserDrop = false;
			this.wbInfoRedirect.Dock = System.Windows.Forms.DockStyle.Fill;
			this.wbInfoRedirect.IsWebBrowserContextMenuEnabled = false;
			this.wbInfoRedirect.Location = new System.Drawing.Point( 0 , 0 );
			this.wbInfoRedirect.MinimumSize = new System.Drawing.Size( 20 , 20 );
			this.wbInfoRedirect.Name = "wbInfoRedirect";
			this.wbInfoRedirect.ScriptErrorsSuppressed = true;
			this.wbInfoRedirect.Size = new System.Drawing.Size( 1020 , 700 );
			this.wbInfoRedirect.TabIndex = 7;
			this.wbInfoRedirect.TabStop = false;
			this.wbInfoRedirect.Url = new System.Uri( "" , System.UriKind.Relative );
			this.wbInfoRedirect.WebBrowserShortcutsEnabled = false;
			// 
			// InicioRapidoPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F , 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScroll = true;
			this.AutoScrollMinSize = new System.Drawing.Size( 987 , 625 );
			this.BackColor = System.Drawing.Color.FromArgb( 239 , 243 , 255 );
			this.Controls.Add( this.panel_container );
			this.Controls.Add( this.wbInfoRedirect );
			this.DoubleBuffered = true;
			this.Font = new System.Drawing.Font( "Microsoft Sans Serif" , 8.25F , System.Drawing.FontStyle.Regular , System.Drawing.GraphicsUnit.Point , ( (byte)( 0 ) ) );
			this.Name = "InicioRapidoPage";
			this.Size = new System.Drawing.Size( 1020 , 700 );
			this.panel_container.ResumeLayout( false );
			this.ResumeLayout( false );
		}

		public string Url
		{
			get
			{
				return wbInfoRedirect.Url.AbsolutePath;
			}
			set
			{
				// A non-empty value shows the browser and hides the panel; null or empty shows the
				// panel again without navigating. Scrolling is enabled only while the panel is
				// visible.
				wbInfoRedirect.Visible = !string.IsNullOrEmpty( value );
				panel_container.Visible = string.IsNullOrEmpty( value );
				this.AutoScroll = panel_container.Visible;
				panel_container.AutoScroll = panel_container.Visible;

				if( !string.IsNullOrEmpty( value ) )
				{
					// Navigation is switched off in InitializeComponent, so it is re-enabled here
					// before Navigate is called.
					wbInfoRedirect.AllowNavigation = true;
					wbInfoRedirect.Navigate( value );
				}
			}
		}

		public void SetData( Session session , string version , int documentsCount , int limiteDocumentos )
		{
			_session = session;
			_Version = version;
			_documentsCount = documentsCount;
			_limiteDocumentos = limiteDocumentos;

			UpdateData();
		}

		private void UpdateData()
		{
			// Nothing is updated until a logged-in session is set; the labels keep whatever text
			// they had.
			if( _session == null || !_session.isLogged )
			{
				return;
			}

			// For example, 12 documents with limit 0 reads "12 documentos", and with limit 50
			// reads "12 de 50 documentos".
			lblDocuments.Text = _limiteDocumentos == 0
				? _documentsCount.ToString() + " documentos"
				: _documentsCount.ToString() + " de " + string.Format( "{0} documentos" , _limiteDocumentos );

			lblVersion.Text = "Versión " + _Version;

			Saldo saldo = new Saldo( _session );
			saldo.UpdateSaldo( true );

			if( saldo.ContamaticaWithValidationPrice != 0 )
			{
				// Shows how many operations the balance covers, rounded with Math.Round's default
				// to-even rule: balance 10 at price 4 gives 2.5, shown as 2. A zero price skips
				// the update, avoiding a division by zero and leaving the old text.
				lblValidacion.Text = string.Format( "{0}" , Math.Round( saldo.saldoActual / saldo.ContamaticaWithValidationPrice ) );
			}

			if( saldo.ContamaticaStandardPrice != 0 )
			{
				lblContamatica.Text = string.Format( "{0}" , Math.Round( saldo.saldoActual / saldo.ContamaticaStandardPrice ) );
			}
		}

		private void InicioRapidoPage_Navigated( object sender , WebBrowserNavigatedEventArgs e )
		{
			if( wbInfoRedirect.Document != null && wbInfoRedirect.Document.Url != null && wbInfoRedirect.Document.Url.Host != null )
			{
				// When the browser lands on the Outlook web host, the page is replaced with the
				// embedded quick-start HTML.
				if( wbInfoRedirect.Document.Url.Host == "outlook.office365.com" )
				{
					wbInfoRedirect.DocumentText = Resources.HelpPageResource.inicioRapidoHTML;
				}
			}
		}

		private void InicioRapidoPage_Navigated( object sender , EventArgs e )
		{
			Process.Start( "https://mail.google.com/mail/?tab=wm#inbox/13af89b9a3e57122" );
		}

		private void panel7_Click( object sender , EventArgs e )
		{
			Process.Start( "http://www.elredor.es/apps/login/" );
		}

		private void panel5_Click( object sender , EventArgs e )
		{
			Process.Start( "http://www.elredor.es/apps/register" );
		}

		private void panel6_Click( object sender , EventArgs e )
		{
			Process.Start( "http://www.elredor.es/apps/login/" );
		}

		private void panel2_Click( object sender , EventArgs e )
		{
			Process.Start( "http://www.elredor.es/apps/register" );
		}

		private void pnlValidacion_Click( object sender, EventArgs e )
		{
			NavegaDoc.Utils.NavegadocProfile perfil = new NavegaDoc.Utils.NavegadocProfile();

			// The store address is a format string whose {0} receives the session token, so
			// SetData must have supplied a session first.
			System.Diagnostics.Process.Start( string.Format( perfil.GetStoreURL() , _session.Token ) );
		}

		private void panel_search_Click(object sender, EventArgs e)
		{
			NavegaDoc.Utils.NavegadocProfile perfil = new NavegaDoc.Utils.NavegadocProfile();

			System.Diagnostics.Process.Start(string.Format(perfil.GetStoreURL(), _session.Token));
		}

		private void panel_referral_Click(object sender, EventArgs e)
		{
            Elredor.IUJalveZo.FrmReferral referralForm = new Elredor.IUJalveZo.FrmReferral(_session, Multilenguaje.Multilenguaje.GetString("IUNavegaDoc_Referral"));
            referralForm.ShowDialog();
		}

		private void panel_newUser_Click(object sender, EventArgs e)
		{
			System.Diagnostics.Process.Start("http://www.docs-portal.example/nuevoCliente.php");
		}

        /// <summary>
        /// Wired to the version label's click; opens the user administration dialog modally with
        /// the current session.
        /// </summary>
        private void panel_UserAdmin_Click(object sender, EventArgs e)
        {
            Elredor.IUJalveZo.FrmUserAdmin _frmUserAdmin = new IUJalveZo.FrmUserAdmin(_session);
            _frmUserAdmin.ShowDialog();
        }
	}
}
