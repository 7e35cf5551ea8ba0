/*
 * Shows a fixed-size, borderless help form that explains version conflicts with two illustrated
 * cases: two versions, or one remaining version. Hovering a transparent pin shows its hidden popup
 * panel, and leaving hides it again. Two pins also swap which of two stacked images is visible.
 * The checkbox reads the "ShowTipsConflicto" profile value when the form is shown, and writes it
 * back on every change.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Elredor.NavegaDoc.Utils;
using C1.Win.C1Ribbon;
using System.Xml.Linq;
using System.Security.Cryptography;
using Elredor.Common.Controls;

namespace Elredor.IULanrato {
	public class FrmInfoConflicto : C1RibbonForm {
		private IContainer components;
		private Label label1;
		private Label label2;
		private Label label3;
		private Label label4;
		private Button btnClose;
		private CheckBox ckMostrarInicio;
		/// <summary>
		/// Read in the Shown handler and written on each checkbox change, so it must not be null by
		/// the time the form is shown.
		/// </summary>
		private UserProfile user_profile;
        private Panel PanelUpdDel_1;
        private Panel PanelUpdDel_2;
        private Label label7;
        private Label label8;
        private Label label9;
        private Panel Panel2Upd_2;
        private Panel Panel2Upd_1;
        private Panel panel2Upd_1_POP;
        private Label label10;
        private Panel panel2;
        private TransparentPanel pinUpdDel_2;
        private TransparentPanel pinUpdDel_1;
        private TransparentPanel pin2Upd_2;
        private TransparentPanel pin2Upd_1;
        private Panel panel2Upd_POP;
        private Label label12;
        private Panel panel2Upd_2_POP;
        private Label label13;
        private TransparentPanel pin2Upd;
        private TransparentPanel pinUpdDel;
        private Panel panelUpdDel_2_POP;
        private Label label5;
        private Panel panelUpdDel_1_POP;
        private Label label14;
        private Panel panelUpdDel_POP;
        private Label label6;
        private Panel panel2Upd;
        private Panel panelUpdDel;

		protected override void Dispose( bool disposing ) {
			if(disposing && components != null) {
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Controls added to panel2 earlier sit higher in z-order. The pins therefore stay above
		/// the popups and image panels, and each _1 image covers the _2 image placed at the same
		/// spot.
		/// </summary>
		private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmInfoConflicto));
            this.label7 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.PanelUpdDel_1 = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.btnClose = new System.Windows.Forms.Button();
            this.ckMostrarInicio = new System.Windows.Forms.CheckBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.PanelUpdDel_2 = new System.Windows.Forms.Panel();
            this.Panel2Upd_2 = new System.Windows.Forms.Panel();
            this.Panel2Upd_1 = new System.Windows.Forms.Panel();
            this.panel2Upd_1_POP = new System.Windows.Forms.Panel();
            this.label10 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.pin2Upd = new Elredor.Common.Controls.TransparentPanel();
            this.pinUpdDel = new Elredor.Common.Controls.TransparentPanel();
            this.pin2Upd_2 = new Elredor.Common.Controls.TransparentPanel();
            this.pin2Upd_1 = new Elredor.Common.Controls.TransparentPanel();
            this.panel2Upd_POP = new System.Windows.Forms.Panel();
            this.label12 = new System.Windows.Forms.Label();
            this.panel2Upd_2_POP = new System.Windows.Forms.Panel();
            this.label13 = new System.Windows.Forms.Label();
            this.pinUpdDel_1 = new Elredor.Common.Controls.TransparentPanel();
            this.pinUpdDel_2 = new Elredor.Common.Controls.TransparentPanel();
            this.panelUpdDel_2_POP = new System.Windows.Forms.Panel();
            this.label5 = new System.Windows.Forms.Label();
            this.panelUpdDel_1_POP = new System.Windows.Forms.Panel();
            this.label14 = new System.Windows.Forms.Label();
            this.panelUpdDel_POP = new System.Windows.Forms.Panel();
            this.label6 = new System.Windows.Forms.Label();
            this.panel2Upd = new System.Windows.Forms.Panel();
            this.panelUpdDel = new System.Windows.Forms.Panel();
            this.panel2Upd_1_POP.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel2Upd_POP.SuspendLayout();
            this.panel2Upd_2_POP.SuspendLayout();
            this.panelUpdDel_2_POP.SuspendLayout();
            this.panelUpdDel_1_POP.SuspendLayout();
            this.panelUpdDel_POP.SuspendLayout();
            this.SuspendLayout();
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("Segoe UI Semibold", 14.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label7.Location = new System.Drawing.Point(176, 40);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(368, 25);
            this.label7.TabIndex = 7;
            this.label7.Text = "Se ha producido un conflicto de versiones";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(46, 159);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(162, 20);
            this.label3.TabIndex = 3;
            this.label3.Text = "¿Qué tengo que hacer?";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(52, 192);
            this.label4.MaximumSize = new System.Drawing.Size(600, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(596, 30);
            this.label4.TabIndex = 4;
            this.label4.Text = "En el formulario que ves detrás tienes que decidir qué hacer con este documento. " +
    "Es muy sencillo (pasa el ratón por los pins).";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Segoe UI", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(46, 98);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(220, 20);
            this.label1.TabIndex = 1;
            this.label1.Text = "¿Por qué aparece esta pantalla?";
            // 
            // PanelUpdDel_1
            // 
            this.PanelUpdDel_1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("PanelUpdDel_1.BackgroundImage")));
            this.PanelUpdDel_1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.PanelUpdDel_1.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.PanelUpdDel_1.Location = new System.Drawing.Point(390, 283);
            this.PanelUpdDel_1.Name = "PanelUpdDel_1";
            this.PanelUpdDel_1.Size = new System.Drawing.Size(280, 148);
            this.PanelUpdDel_1.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(52, 130);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(533, 15);
            this.label2.TabIndex = 2;
            this.label2.Text = "Porque has hecho cambios en un documento que ha sido modificado o eliminado por o" +
    "tro usuario.";
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(595, 472);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 25);
            this.btnClose.TabIndex = 11;
            this.btnClose.Text = "Continuar";
            this.btnClose.UseVisualStyleBackColor = true;
            // 
            // ckMostrarInicio
            // 
            this.ckMostrarInicio.AutoSize = true;
            this.ckMostrarInicio.Checked = true;
            this.ckMostrarInicio.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckMostrarInicio.Location = new System.Drawing.Point(50, 477);
            this.ckMostrarInicio.Name = "ckMostrarInicio";
            this.ckMostrarInicio.Size = new System.Drawing.Size(109, 17);
            this.ckMostrarInicio.TabIndex = 10;
            this.ckMostrarInicio.Text = "Volver a mostrar";
            this.ckMostrarInicio.UseVisualStyleBackColor = true;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.BackColor = System.Drawing.Color.Transparent;
            this.label8.Font = new System.Drawing.Font("Segoe UI Semibold", 12F, System.Drawing.FontStyle.Bold);
            this.label8.Location = new System.Drawing.Point(51, 232);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(187, 21);
            this.label8.TabIndex = 12;
            this.label8.Text = "Ves 2 pestañas porque...";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Font = new System.Drawing.Font("Segoe UI Semibold", 12F, System.Drawing.FontStyle.Bold);
            this.label9.Location = new System.Drawing.Point(389, 232);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(216, 21);
            this.label9.TabIndex = 13;
            this.label9.Text = "Solo hay 1 pestaña porque...";
            // 
            // PanelUpdDel_2
            // 
            this.PanelUpdDel_2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("PanelUpdDel_2.BackgroundImage")));
            this.PanelUpdDel_2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.PanelUpdDel_2.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.PanelUpdDel_2.Location = new System.Drawing.Point(390, 283);
            this.PanelUpdDel_2.Name = "PanelUpdDel_2";
            this.PanelUpdDel_2.Size = new System.Drawing.Size(280, 148);
            this.PanelUpdDel_2.TabIndex = 1;
            // 
            // Panel2Upd_2
            // 
            this.Panel2Upd_2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("Panel2Upd_2.BackgroundImage")));
            this.Panel2Upd_2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.Panel2Upd_2.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.Panel2Upd_2.Location = new System.Drawing.Point(50, 284);
            this.Panel2Upd_2.Name = "Panel2Upd_2";
            this.Panel2Upd_2.Size = new System.Drawing.Size(280, 147);
            this.Panel2Upd_2.TabIndex = 1;
            // 
            // Panel2Upd_1
            // 
            this.Panel2Upd_1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("Panel2Upd_1.BackgroundImage")));
            this.Panel2Upd_1.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.Panel2Upd_1.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.Panel2Upd_1.Location = new System.Drawing.Point(50, 284);
            this.Panel2Upd_1.Name = "Panel2Upd_1";
            this.Panel2Upd_1.Size = new System.Drawing.Size(280, 147);
            this.Panel2Upd_1.TabIndex = 2;
            // 
            // panel2Upd_1_POP
            // 
            this.panel2Upd_1_POP.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel2Upd_1_POP.BackgroundImage")));
            this.panel2Upd_1_POP.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.panel2Upd_1_POP.Controls.Add(this.label10);
            this.panel2Upd_1_POP.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.panel2Upd_1_POP.Location = new System.Drawing.Point(49, 193);
            this.panel2Upd_1_POP.Name = "panel2Upd_1_POP";
            this.panel2Upd_1_POP.Size = new System.Drawing.Size(222, 97);
            this.panel2Upd_1_POP.TabIndex = 3;
            this.panel2Upd_1_POP.Visible = false;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.BackColor = System.Drawing.Color.Transparent;
            this.label10.Font = new System.Drawing.Font("Segoe UI Light", 10F);
            this.label10.ForeColor = System.Drawing.Color.White;
            this.label10.Location = new System.Drawing.Point(10, 16);
            this.label10.MaximumSize = new System.Drawing.Size(210, 97);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(207, 57);
            this.label10.TabIndex = 14;
            this.label10.Text = "En esta pestaña ves tu versión del documento. Pulsa en \"Mantener tu versión\" para" +
    " escogerla.";
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Transparent;
            this.panel2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel2.BackgroundImage")));
            this.panel2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.panel2.Controls.Add(this.pin2Upd);
            this.panel2.Controls.Add(this.pinUpdDel);
            this.panel2.Controls.Add(this.pin2Upd_2);
            this.panel2.Controls.Add(this.pin2Upd_1);
            this.panel2.Controls.Add(this.panel2Upd_1_POP);
            this.panel2.Controls.Add(this.panel2Upd_POP);
            this.panel2.Controls.Add(this.panel2Upd_2_POP);
            this.panel2.Controls.Add(this.Panel2Upd_1);
            this.panel2.Controls.Add(this.Panel2Upd_2);
            this.panel2.Controls.Add(this.pinUpdDel_1);
            this.panel2.Controls.Add(this.pinUpdDel_2);
            this.panel2.Controls.Add(this.PanelUpdDel_1);
            this.panel2.Controls.Add(this.PanelUpdDel_2);
            this.panel2.Controls.Add(this.panelUpdDel_2_POP);
            this.panel2.Controls.Add(this.panelUpdDel_1_POP);
            this.panel2.Controls.Add(this.panelUpdDel_POP);
            this.panel2.Controls.Add(this.panel2Upd);
            this.panel2.Controls.Add(this.panelUpdDel);
            this.panel2.Controls.Add(this.label8);
            this.panel2.Controls.Add(this.label7);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Controls.Add(this.label2);
            this.panel2.Controls.Add(this.label4);
            this.panel2.Controls.Add(this.ckMostrarInicio);
            this.panel2.Controls.Add(this.label3);
            this.panel2.Controls.Add(this.btnClose);
            this.panel2.Controls.Add(this.label9);
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.MaximumSize = new System.Drawing.Size(720, 540);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(720, 540);
            this.panel2.TabIndex = 14;
            // 
            // pin2Upd
            // 
            this.pin2Upd.Location = new System.Drawing.Point(231, 214);
            this.pin2Upd.Name = "pin2Upd";
            this.pin2Upd.Size = new System.Drawing.Size(34, 36);
            this.pin2Upd.TabIndex = 24;
            this.pin2Upd.MouseEnter += new System.EventHandler(this.panel2Upd_MouseEnter);
            this.pin2Upd.MouseLeave += new System.EventHandler(this.panel2Upd_MouseLeave);
            // 
            // pinUpdDel
            // 
            this.pinUpdDel.Location = new System.Drawing.Point(600, 214);
            this.pinUpdDel.Name = "pinUpdDel";
            this.pinUpdDel.Size = new System.Drawing.Size(34, 36);
            this.pinUpdDel.TabIndex = 23;
            this.pinUpdDel.MouseEnter += new System.EventHandler(this.panelUpdDel_MouseEnter);
            this.pinUpdDel.MouseLeave += new System.EventHandler(this.panelUpdDel_MouseLeave);
            // 
            // pin2Upd_2
            // 
            this.pin2Upd_2.Location = new System.Drawing.Point(262, 291);
            this.pin2Upd_2.Name = "pin2Upd_2";
            this.pin2Upd_2.Size = new System.Drawing.Size(34, 36);
            this.pin2Upd_2.TabIndex = 22;
            this.pin2Upd_2.MouseEnter += new System.EventHandler(this.pin2Upd_2_MouseEnter);
            this.pin2Upd_2.MouseLeave += new System.EventHandler(this.pin2Upd_2_MouseLeave);
            // 
            // pin2Upd_1
            // 
            this.pin2Upd_1.Location = new System.Drawing.Point(123, 291);
            this.pin2Upd_1.Name = "pin2Upd_1";
            this.pin2Upd_1.Size = new System.Drawing.Size(34, 36);
            this.pin2Upd_1.TabIndex = 21;
            this.pin2Upd_1.MouseEnter += new System.EventHandler(this.pin2Upd_1_MouseEnter);
            this.pin2Upd_1.MouseLeave += new System.EventHandler(this.pin2Upd_1_MouseLeave);
            // 
            // panel2Upd_POP
            // 
            this.panel2Upd_POP.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel2Upd_POP.BackgroundImage")));
            this.panel2Upd_POP.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.panel2Upd_POP.Controls.Add(this.label12);
            this.panel2Upd_POP.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.panel2Upd_POP.Location = new System.Drawing.Point(8, 192);
            this.panel2Upd_POP.Name = "panel2Upd_POP";
            this.panel2Upd_POP.Size = new System.Drawing.Size(222, 97);
            this.panel2Upd_POP.TabIndex = 15;
            this.panel2Upd_POP.Visible = false;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.BackColor = System.Drawing.Color.Transparent;
            this.label12.Font = new System.Drawing.Font("Segoe UI Light", 10F);
            this.label12.ForeColor = System.Drawing.Color.White;
            this.label12.Location = new System.Drawing.Point(8, 17);
            this.label12.MaximumSize = new System.Drawing.Size(210, 97);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(197, 57);
            this.label12.TabIndex = 14;
            this.label12.Text = "Hay 2 versiones porque otro usuario ha hecho cambios en el mismo documento que t" +
    "u.";
            // 
            // panel2Upd_2_POP
            // 
            this.panel2Upd_2_POP.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel2Upd_2_POP.BackgroundImage")));
            this.panel2Upd_2_POP.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.panel2Upd_2_POP.Controls.Add(this.label13);
            this.panel2Upd_2_POP.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.panel2Upd_2_POP.Location = new System.Drawing.Point(118, 193);
            this.panel2Upd_2_POP.Name = "panel2Upd_2_POP";
            this.panel2Upd_2_POP.Size = new System.Drawing.Size(222, 97);
            this.panel2Upd_2_POP.TabIndex = 15;
            this.panel2Upd_2_POP.Visible = false;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.BackColor = System.Drawing.Color.Transparent;
            this.label13.Font = new System.Drawing.Font("Segoe UI Light", 10F);
            this.label13.ForeColor = System.Drawing.Color.White;
            this.label13.Location = new System.Drawing.Point(10, 16);
            this.label13.MaximumSize = new System.Drawing.Size(210, 97);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(203, 57);
            this.label13.TabIndex = 14;
            this.label13.Text = "En esta pestaña ves la versión de la nube. Pulsa en \"Mantener esta versión\" para " +
    "escogerla.\r\n";
            // 
            // pinUpdDel_1
            // 
            this.pinUpdDel_1.Location = new System.Drawing.Point(435, 290);
            this.pinUpdDel_1.Name = "pinUpdDel_1";
            this.pinUpdDel_1.Size = new System.Drawing.Size(34, 36);
            this.pinUpdDel_1.TabIndex = 19;
            this.pinUpdDel_1.MouseEnter += new System.EventHandler(this.pinUpdDel_1_MouseEnter);
            this.pinUpdDel_1.MouseLeave += new System.EventHandler(this.pinUpdDel_1_MouseLeave);
            // 
            // pinUpdDel_2
            // 
            this.pinUpdDel_2.Location = new System.Drawing.Point(524, 289);
            this.pinUpdDel_2.Name = "pinUpdDel_2";
            this.pinUpdDel_2.Size = new System.Drawing.Size(34, 36);
            this.pinUpdDel_2.TabIndex = 20;
            this.pinUpdDel_2.MouseEnter += new System.EventHandler(this.pinUpdDel_2_MouseEnter);
            this.pinUpdDel_2.MouseLeave += new System.EventHandler(this.pinUpdDel_2_MouseLeave);
            // 
            // panelUpdDel_2_POP
            // 
            this.panelUpdDel_2_POP.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelUpdDel_2_POP.BackgroundImage")));
            this.panelUpdDel_2_POP.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.panelUpdDel_2_POP.Controls.Add(this.label5);
            this.panelUpdDel_2_POP.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.panelUpdDel_2_POP.Location = new System.Drawing.Point(460, 192);
            this.panelUpdDel_2_POP.Name = "panelUpdDel_2_POP";
            this.panelUpdDel_2_POP.Size = new System.Drawing.Size(222, 97);
            this.panelUpdDel_2_POP.TabIndex = 17;
            this.panelUpdDel_2_POP.Visible = false;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.BackColor = System.Drawing.Color.Transparent;
            this.label5.Font = new System.Drawing.Font("Segoe UI Light", 10F);
            this.label5.ForeColor = System.Drawing.Color.White;
            this.label5.Location = new System.Drawing.Point(10, 16);
            this.label5.MaximumSize = new System.Drawing.Size(210, 97);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(185, 57);
            this.label5.TabIndex = 14;
            this.label5.Text = "Has eliminado un documento modificado. Escoje entre mantenerlo o eliminarlo.";
            // 
            // panelUpdDel_1_POP
            // 
            this.panelUpdDel_1_POP.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelUpdDel_1_POP.BackgroundImage")));
            this.panelUpdDel_1_POP.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.panelUpdDel_1_POP.Controls.Add(this.label14);
            this.panelUpdDel_1_POP.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.panelUpdDel_1_POP.Location = new System.Drawing.Point(377, 192);
            this.panelUpdDel_1_POP.Name = "panelUpdDel_1_POP";
            this.panelUpdDel_1_POP.Size = new System.Drawing.Size(222, 97);
            this.panelUpdDel_1_POP.TabIndex = 16;
            this.panelUpdDel_1_POP.Visible = false;
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.BackColor = System.Drawing.Color.Transparent;
            this.label14.Font = new System.Drawing.Font("Segoe UI Light", 10F);
            this.label14.ForeColor = System.Drawing.Color.White;
            this.label14.Location = new System.Drawing.Point(10, 15);
            this.label14.MaximumSize = new System.Drawing.Size(210, 97);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(194, 57);
            this.label14.TabIndex = 14;
            this.label14.Text = "Has modificado un documento eliminado. Escoje entre mantenerlo o eliminarlo.";
            // 
            // panelUpdDel_POP
            // 
            this.panelUpdDel_POP.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelUpdDel_POP.BackgroundImage")));
            this.panelUpdDel_POP.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.panelUpdDel_POP.Controls.Add(this.label6);
            this.panelUpdDel_POP.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.panelUpdDel_POP.Location = new System.Drawing.Point(376, 192);
            this.panelUpdDel_POP.Name = "panelUpdDel_POP";
            this.panelUpdDel_POP.Size = new System.Drawing.Size(222, 97);
            this.panelUpdDel_POP.TabIndex = 18;
            this.panelUpdDel_POP.Visible = false;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.BackColor = System.Drawing.Color.Transparent;
            this.label6.Font = new System.Drawing.Font("Segoe UI Light", 10F);
            this.label6.ForeColor = System.Drawing.Color.White;
            this.label6.Location = new System.Drawing.Point(8, 17);
            this.label6.MaximumSize = new System.Drawing.Size(210, 97);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(210, 57);
            this.label6.TabIndex = 14;
            this.label6.Text = "Solo hay 1 versión porque otro usuario ha modificado el doc que intentas eliminar" +
    " (o viceversa).";
            // 
            // panel2Upd
            // 
            this.panel2Upd.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panel2Upd.BackgroundImage")));
            this.panel2Upd.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.panel2Upd.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.panel2Upd.Location = new System.Drawing.Point(231, 214);
            this.panel2Upd.Name = "panel2Upd";
            this.panel2Upd.Size = new System.Drawing.Size(30, 39);
            this.panel2Upd.TabIndex = 15;
            // 
            // panelUpdDel
            // 
            this.panelUpdDel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("panelUpdDel.BackgroundImage")));
            this.panelUpdDel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.panelUpdDel.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.panelUpdDel.Location = new System.Drawing.Point(600, 214);
            this.panelUpdDel.Name = "panelUpdDel";
            this.panelUpdDel.Size = new System.Drawing.Size(30, 40);
            this.panelUpdDel.TabIndex = 16;
            // 
            // FrmInfoConflicto
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(720, 540);
            this.Controls.Add(this.panel2);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(720, 540);
            this.MinimizeBox = false;
            this.Name = "FrmInfoConflicto";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Conflicto de versiones";
            this.TopMost = true;
            this.panel2Upd_1_POP.ResumeLayout(false);
            this.panel2Upd_1_POP.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel2Upd_POP.ResumeLayout(false);
            this.panel2Upd_POP.PerformLayout();
            this.panel2Upd_2_POP.ResumeLayout(false);
            this.panel2Upd_2_POP.PerformLayout();
            this.panelUpdDel_2_POP.ResumeLayout(false);
            this.panelUpdDel_2_POP.PerformLayout();
            this.panelUpdDel_1_POP.ResumeLayout(false);
            this.panelUpdDel_1_POP.PerformLayout();
            this.panelUpdDel_POP.ResumeLayout(false);
            this.panelUpdDel_POP.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion
		
		public FrmInfoConflicto( UserProfile user_profile) {
			InitializeComponent();
			this.user_profile = user_profile;
			// Handlers are attached after InitializeComponent, so the designer's Checked = true
			// does not save the profile.
			this.Shown += new EventHandler(FrmInfoConflicto_Shown);
			btnClose.Click += new EventHandler(btnClose_Click);
			ckMostrarInicio.CheckedChanged += new EventHandler(ckMostrarInicio_CheckedChanged);

			
		}

		#region Eventos

		private void FrmInfoConflicto_Shown(object sender,EventArgs e){
			// Any value other than "1" unchecks the box. A real change raises CheckedChanged,
			// which saves again: for example, "0" turns the designer's true into false and
			// rewrites "0".
			if (user_profile.GetUserProfileSectionValue("ShowTipsConflicto").Value == "1"){
				ckMostrarInicio.Checked = true;
			}else{
				ckMostrarInicio.Checked = false;
			}			
		}
		private void ckMostrarInicio_CheckedChanged(object sender,EventArgs e){			
			// Stores "1" or "0" and saves immediately, once per toggle.
			user_profile.UpdateUserProfileSection("ShowTipsConflicto",new XElement("Value",((CheckBox)sender).Checked?"1":"0"));
			user_profile.SaveUserProfile();
		}
		private void btnClose_Click(object sender,EventArgs e){
			Close();
		}
		#endregion

        #region Hover
        /// <summary>
        /// Wired to pinUpdDel, which lies over panelUpdDel, not to the panel itself.
        /// </summary>
        private void panelUpdDel_MouseEnter(object sender, EventArgs e)
        {
            panelUpdDel_POP.Visible = true;
        }

        private void panelUpdDel_MouseLeave(object sender, EventArgs e)
        {
            panelUpdDel_POP.Visible = false;
        }

        /// <summary>
        /// Wired to pin2Upd, which overlays panel2Upd.
        /// </summary>
        private void panel2Upd_MouseEnter(object sender, EventArgs e)
        {
            panel2Upd_POP.Visible = true;
        }

        private void panel2Upd_MouseLeave(object sender, EventArgs e)
        {
            panel2Upd_POP.Visible = false;
        }

        private void pin2Upd_1_MouseEnter(object sender, EventArgs e)
        {
            panel2Upd_1_POP.Visible = true;
        }

        private void pin2Upd_1_MouseLeave(object sender, EventArgs e)
        {
            panel2Upd_1_POP.Visible = false;
        }

        private void pin2Upd_2_MouseEnter(object sender, EventArgs e)
        {
            // Panel2Upd_1 and Panel2Upd_2 share location and size, so hiding _1 shows _2 while the
            // pointer stays on the pin. Leaving the pin restores _1.
            Panel2Upd_1.Visible = false;
            panel2Upd_2_POP.Visible = true;
        }

        private void pin2Upd_2_MouseLeave(object sender, EventArgs e)
        {
            Panel2Upd_1.Visible = true;
            panel2Upd_2_POP.Visible = false;
        }

        private void pinUpdDel_1_MouseEnter(object sender, EventArgs e)
        {
            panelUpdDel_1_POP.Visible = true;
        }

        private void pinUpdDel_1_MouseLeave(object sender, EventArgs e)
        {
            panelUpdDel_1_POP.Visible = false;
        }

        private void pinUpdDel_2_MouseEnter(object sender, EventArgs e)
        {
            panelUpdDel_2_POP.Visible = true;
            // Same swap as the two-version pin: hiding PanelUpdDel_1 reveals PanelUpdDel_2
            // underneath.
            PanelUpdDel_1.Visible = false;
        }

        private void pinUpdDel_2_MouseLeave(object sender, EventArgs e)
        {
            panelUpdDel_2_POP.Visible = false;
            PanelUpdDel_1.Visible = true;
        }



        #endregion

    }
}
