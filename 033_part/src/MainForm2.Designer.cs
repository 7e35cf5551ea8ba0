using Elredor.Common.Controls;
using System;
using System.Drawing;

public sealed partial class MainForm2 : C1.Win.C1Ribbon.C1RibbonForm
{
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm2));
        statusBar = new C1.Win.C1Ribbon.C1StatusBar();
        ribbonLabel82 = new C1.Win.C1Ribbon.RibbonLabel();
        ribbonLabel17 = new C1.Win.C1Ribbon.RibbonLabel();
        ribbonProgressBar16 = new C1.Win.C1Ribbon.RibbonProgressBar();
        ribbonLabel18 = new C1.Win.C1Ribbon.RibbonLabel();
        ribbonLabel5 = new C1.Win.C1Ribbon.RibbonLabel();
        ribbonToggle2 = new C1.Win.C1Ribbon.RibbonToggleButton();
        ribbonToggle3 = new C1.Win.C1Ribbon.RibbonToggleButton();
        ribbonToggle4 = new C1.Win.C1Ribbon.RibbonToggleButton();
        ribbonLabel6 = new C1.Win.C1Ribbon.RibbonLabel();
        ribbonTrackBar1 = new C1.Win.C1Ribbon.RibbonTrackBar();
        commandHolder = new C1.Win.C1Command.C1CommandHolder();
        command = new C1.Win.C1Command.C1Command();
        commandControl = new C1.Win.C1Command.C1CommandControl();
        ribbonTab11 = new C1.Win.C1Ribbon.RibbonTab();
        ribbonGroup20 = new C1.Win.C1Ribbon.RibbonGroup();
        ribbonLabel21 = new C1.Win.C1Ribbon.RibbonLabel();
        ribbonGroup12 = new C1.Win.C1Ribbon.RibbonGroup();
        ribbonButton13 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonButton14 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonButton22 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonButton15 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonGroup90 = new C1.Win.C1Ribbon.RibbonGroup();
        ribbonSplitButton91 = new C1.Win.C1Ribbon.RibbonSplitButton();
        ribbonSplitButton168 = new C1.Win.C1Ribbon.RibbonSplitButton();
        ribbonToggle169 = new C1.Win.C1Ribbon.RibbonToggleButton();
        ribbonToggle170 = new C1.Win.C1Ribbon.RibbonToggleButton();
        ribbonButton160 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonSeparator161 = new C1.Win.C1Ribbon.RibbonSeparator();
        ribbonButton92 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonGroup75 = new C1.Win.C1Ribbon.RibbonGroup();
        ribbonSplitButton76 = new C1.Win.C1Ribbon.RibbonSplitButton();
        ribbonButton131 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonButton77 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonConfigToolBar9 = new C1.Win.C1Ribbon.RibbonConfigToolBar();
        ribbonButton95 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonLabel96 = new C1.Win.C1Ribbon.RibbonLabel();
        ribbonApplicationMenu8 = new C1.Win.C1Ribbon.RibbonApplicationMenu();
        ribbonQat10 = new C1.Win.C1Ribbon.RibbonQat();
        ribbon = new C1.Win.C1Ribbon.C1Ribbon();
        ribbonTab23 = new C1.Win.C1Ribbon.RibbonTab();
        ribbonGroup25 = new C1.Win.C1Ribbon.RibbonGroup();
        ribbonSplitButton113 = new C1.Win.C1Ribbon.RibbonSplitButton();
        ribbonButton114 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonButton115 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonSeparator164 = new C1.Win.C1Ribbon.RibbonSeparator();
        ribbonSplitButton162 = new C1.Win.C1Ribbon.RibbonSplitButton();
        ribbonButton163 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonGroup174 = new C1.Win.C1Ribbon.RibbonGroup();
        ribbonSplitButton171 = new C1.Win.C1Ribbon.RibbonSplitButton();
        ribbonButton172 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonButton173 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonButton167 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonGroup166 = new C1.Win.C1Ribbon.RibbonGroup();
        ribbonButton165 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonGroup26 = new C1.Win.C1Ribbon.RibbonGroup();
        ribbonButton30 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonSeparator89 = new C1.Win.C1Ribbon.RibbonSeparator();
        ribbonButton80 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonButton88 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonButton87 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonGroup141 = new C1.Win.C1Ribbon.RibbonGroup();
        ribbonButton144 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonButton145 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonButton143 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonButton154 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonButton155 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonSplitButton151 = new C1.Win.C1Ribbon.RibbonSplitButton();
        ribbonButton152 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonButton153 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonSplitButton146 = new C1.Win.C1Ribbon.RibbonSplitButton();
        ribbonButton148 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonButton147 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonButton149 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonButton150 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonGroup34 = new C1.Win.C1Ribbon.RibbonGroup();
        ribbonToolBar139 = new C1.Win.C1Ribbon.RibbonToolBar();
        ribbonTextBox35 = new C1.Win.C1Ribbon.RibbonTextBox();
        ribbonButton140 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonToolBar132 = new C1.Win.C1Ribbon.RibbonToolBar();
        ribbonLabel133 = new C1.Win.C1Ribbon.RibbonLabel();
        ribbonToggle138 = new C1.Win.C1Ribbon.RibbonToggleButton();
        ribbonToggle134 = new C1.Win.C1Ribbon.RibbonToggleButton();
        ribbonToggle135 = new C1.Win.C1Ribbon.RibbonToggleButton();
        ribbonToggle136 = new C1.Win.C1Ribbon.RibbonToggleButton();
        ribbonToggle142 = new C1.Win.C1Ribbon.RibbonToggleButton();
        ribbonToggle137 = new C1.Win.C1Ribbon.RibbonToggleButton();
        ribbonButton158 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonGroup31 = new C1.Win.C1Ribbon.RibbonGroup();
        ribbonSplitButton175 = new C1.Win.C1Ribbon.RibbonSplitButton();
        ribbonButton176 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonButton177 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonButton32 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonButton33 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonGroup85 = new C1.Win.C1Ribbon.RibbonGroup();
        ribbonButton86 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonGroup111 = new C1.Win.C1Ribbon.RibbonGroup();
        ribbonSplitButton27 = new C1.Win.C1Ribbon.RibbonSplitButton();
        ribbonButton28 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonButton29 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonGroup24 = new C1.Win.C1Ribbon.RibbonGroup();
        ribbonButton93 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonTab36 = new C1.Win.C1Ribbon.RibbonTab();
        ribbonGroup37 = new C1.Win.C1Ribbon.RibbonGroup();
        ribbonLabel38 = new C1.Win.C1Ribbon.RibbonLabel();
        ribbonSeparator39 = new C1.Win.C1Ribbon.RibbonSeparator();
        ribbonButton40 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonButton41 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonSplitButton42 = new C1.Win.C1Ribbon.RibbonSplitButton();
        ribbonButton43 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonButton44 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonGroup45 = new C1.Win.C1Ribbon.RibbonGroup();
        ribbonButton46 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonButton47 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonButton48 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonButton79 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonSplitButton49 = new C1.Win.C1Ribbon.RibbonSplitButton();
        ribbonButton50 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonButton51 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonGroup52 = new C1.Win.C1Ribbon.RibbonGroup();
        ribbonButton53 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonGroup156 = new C1.Win.C1Ribbon.RibbonGroup();
        ribbonButton157 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonGroup54 = new C1.Win.C1Ribbon.RibbonGroup();
        ribbonButton55 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonButton56 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonSplitButton57 = new C1.Win.C1Ribbon.RibbonSplitButton();
        ribbonButton58 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonButton123 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonSeparator124 = new C1.Win.C1Ribbon.RibbonSeparator();
        ribbonButton59 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonButton125 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonSplitButton60 = new C1.Win.C1Ribbon.RibbonSplitButton();
        ribbonButton61 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonButton62 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonGroup63 = new C1.Win.C1Ribbon.RibbonGroup();
        ribbonButton64 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonButton65 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonGroup66 = new C1.Win.C1Ribbon.RibbonGroup();
        ribbonButton67 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonButton68 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonButton69 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonButton70 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonButton71 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonGroup72 = new C1.Win.C1Ribbon.RibbonGroup();
        ribbonButton73 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonButton78 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonToolBar117 = new C1.Win.C1Ribbon.RibbonToolBar();
        ribbonLabel126 = new C1.Win.C1Ribbon.RibbonLabel();
        ribbonToggle118 = new C1.Win.C1Ribbon.RibbonToggleButton();
        ribbonToggle120 = new C1.Win.C1Ribbon.RibbonToggleButton();
        ribbonToggle122 = new C1.Win.C1Ribbon.RibbonToggleButton();
        ribbonToggle121 = new C1.Win.C1Ribbon.RibbonToggleButton();
        ribbonToggle119 = new C1.Win.C1Ribbon.RibbonToggleButton();
        ribbonButton159 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonGroup97 = new C1.Win.C1Ribbon.RibbonGroup();
        ribbonSplitButton98 = new C1.Win.C1Ribbon.RibbonSplitButton();
        ribbonButton99 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonButton100 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonButton101 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonSeparator110 = new C1.Win.C1Ribbon.RibbonSeparator();
        ribbonButton109 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonSplitButton102 = new C1.Win.C1Ribbon.RibbonSplitButton();
        ribbonButton103 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonButton104 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonButton105 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonGroup127 = new C1.Win.C1Ribbon.RibbonGroup();
        ribbonSplitButton128 = new C1.Win.C1Ribbon.RibbonSplitButton();
        ribbonButton129 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonButton130 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonGroup83 = new C1.Win.C1Ribbon.RibbonGroup();
        ribbonButton84 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonGroup112 = new C1.Win.C1Ribbon.RibbonGroup();
        ribbonSplitButton106 = new C1.Win.C1Ribbon.RibbonSplitButton();
        ribbonButton107 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonButton108 = new C1.Win.C1Ribbon.RibbonButton();
        ribbonGroup74 = new C1.Win.C1Ribbon.RibbonGroup();
        ribbonButton94 = new C1.Win.C1Ribbon.RibbonButton();
        dockingTabPage19 = new C1.Win.C1Command.C1DockingTabPage();
        tabs = new GenericTabs();
        ribbonLabel116 = new C1.Win.C1Ribbon.RibbonLabel();
        ((System.ComponentModel.ISupportInitialize)(statusBar)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(commandHolder)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(ribbon)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(tabs)).BeginInit();
        this.SuspendLayout();
        // 
        // statusBar
        // 
        this.statusBar.CausesValidation = false;
        this.statusBar.LeftPaneItems.Add(this.ribbonLabel82);
        this.statusBar.Name = "oe";
        this.statusBar.RightPaneItems.Add(this.ribbonLabel17);
        this.statusBar.RightPaneItems.Add(this.ribbonProgressBar16);
        this.statusBar.RightPaneItems.Add(this.ribbonLabel18);
        this.statusBar.RightPaneItems.Add(this.ribbonLabel5);
        this.statusBar.RightPaneItems.Add(this.ribbonToggle2);
        this.statusBar.RightPaneItems.Add(this.ribbonToggle3);
        this.statusBar.RightPaneItems.Add(this.ribbonToggle4);
        this.statusBar.RightPaneItems.Add(this.ribbonLabel6);
        this.statusBar.RightPaneItems.Add(this.ribbonTrackBar1);
        this.statusBar.SizingGrip = false;
        // 
        // ribbonLabel82
        // 
        this.ribbonLabel82.Name = "rn";
        // 
        // ribbonLabel17
        // 
        this.ribbonLabel17.Name = "pa";
        this.ribbonLabel17.Text = "";
        this.ribbonLabel17.Visible = false;
        // 
        // ribbonProgressBar16
        // 
        this.ribbonProgressBar16.Name = "oz";
        this.ribbonProgressBar16.Step = 100;
        this.ribbonProgressBar16.Visible = false;
        // 
        // ribbonLabel18
        // 
        this.ribbonLabel18.Name = "pb";
        // 
        // ribbonLabel5
        // 
        this.ribbonLabel5.Name = "om";
        // 
        // ribbonToggle2
        // 
        this.ribbonToggle2.Name = "oj";
        this.ribbonToggle2.Pressed = true;
        this.ribbonToggle2.SmallImage = ((System.Drawing.Image)(resources.GetObject("oj.SmallImage")));
        this.ribbonToggle2.ToggleGroupName = "l";
        this.ribbonToggle2.ToolTip = "{57553E45-87D2-4160-9EFB-8721EB05A7E9}";
        this.ribbonToggle2.Visible = false;
        // 
        // ribbonToggle3
        // 
        this.ribbonToggle3.Name = "ok";
        this.ribbonToggle3.SmallImage = ((System.Drawing.Image)(resources.GetObject("ok.SmallImage")));
        this.ribbonToggle3.ToggleGroupName = "l";
        this.ribbonToggle3.ToolTip = "{96194566-46CB-483D-A502-1E46579A42C7}";
        this.ribbonToggle3.Visible = false;
        // 
        // ribbonToggle4
        // 
        this.ribbonToggle4.Name = "ol";
        this.ribbonToggle4.SmallImage = ((System.Drawing.Image)(resources.GetObject("ol.SmallImage")));
        this.ribbonToggle4.ToggleGroupName = "l";
        this.ribbonToggle4.ToolTip = "{912AE138-7F77-4B6A-BDD3-3E00502CFEAC}";
        this.ribbonToggle4.Visible = false;
        // 
        // ribbonLabel6
        // 
        this.ribbonLabel6.Name = "oo";
        this.ribbonLabel6.Text = "{C4A574A0-743B-400D-B8A7-0AFC874F82DE}";
        this.ribbonLabel6.Visible = false;
        // 
        // ribbonTrackBar1
        // 
        this.ribbonTrackBar1.Description = "h";
        this.ribbonTrackBar1.Maximum = 400;
        this.ribbonTrackBar1.Minimum = 10;
        this.ribbonTrackBar1.Name = "oi";
        this.ribbonTrackBar1.TickFrequency = 400;
        this.ribbonTrackBar1.Value = 100;
        this.ribbonTrackBar1.Visible = false;
        this.ribbonTrackBar1.Width = 130;
        // 
        // commandHolder
        // 
        this.commandHolder.Commands.Add(this.command);
        this.commandHolder.Commands.Add(this.commandControl);
        this.commandHolder.Owner = this;
        // 
        // command
        // 
        this.command.Name = "g";
        this.command.Text = "g";
        // 
        // commandControl
        // 
        this.commandControl.Name = "oh";
        this.commandControl.Text = "g";
        // 
        // ribbonTab11
        // 
        this.ribbonTab11.Groups.Add(this.ribbonGroup20);
        this.ribbonTab11.Groups.Add(this.ribbonGroup12);
        this.ribbonTab11.Groups.Add(this.ribbonGroup90);
        this.ribbonTab11.Groups.Add(this.ribbonGroup75);
        this.ribbonTab11.Name = "ou";
        this.ribbonTab11.Text = "{4F6EECCB-1A72-48A2-AD65-878FF4548469}";
        // 
        // ribbonGroup20
        // 
        this.ribbonGroup20.Items.Add(this.ribbonLabel21);
        this.ribbonGroup20.Name = "pd";
        this.ribbonGroup20.Text = "{7A905753-382C-420E-A16B-D1204A9FD074}";
        this.ribbonGroup20.Visible = false;
        // 
        // ribbonLabel21
        // 
        this.ribbonLabel21.Name = "pe";
        this.ribbonLabel21.SmallImage = ((System.Drawing.Image)(resources.GetObject("pe.SmallImage")));
        // 
        // ribbonGroup12
        // 
        this.ribbonGroup12.Items.Add(this.ribbonButton13);
        this.ribbonGroup12.Items.Add(this.ribbonButton14);
        this.ribbonGroup12.Items.Add(this.ribbonButton22);
        this.ribbonGroup12.Items.Add(this.ribbonButton15);
        this.ribbonGroup12.Name = "ov";
        this.ribbonGroup12.Text = "{44879DA9-3F81-4887-8A85-2FB81BD76222}";
        // 
        // ribbonButton13
        // 
        this.ribbonButton13.LargeImage = ((System.Drawing.Image)(resources.GetObject("ow.LargeImage")));
        this.ribbonButton13.Name = "ow";
        this.ribbonButton13.SmallImage = ((System.Drawing.Image)(resources.GetObject("ow.SmallImage")));
        this.ribbonButton13.Text = "{99151424-6689-481A-B841-B47757E69DC8}";
        this.ribbonButton13.Visible = false;
        // 
        // ribbonButton14
        // 
        this.ribbonButton14.LargeImage = ((System.Drawing.Image)(resources.GetObject("ox.LargeImage")));
        this.ribbonButton14.Name = "ox";
        this.ribbonButton14.SmallImage = ((System.Drawing.Image)(resources.GetObject("ox.SmallImage")));
        this.ribbonButton14.Text = "{58923F08-2B95-428E-B5FF-1A01D6D8914F}";
        this.ribbonButton14.Visible = false;
        // 
        // ribbonButton22
        // 
        this.ribbonButton22.LargeImage = ((System.Drawing.Image)(resources.GetObject("pf.LargeImage")));
        this.ribbonButton22.Name = "pf";
        this.ribbonButton22.SmallImage = ((System.Drawing.Image)(resources.GetObject("pf.SmallImage")));
        this.ribbonButton22.Text = "{21CF4FFB-C2FC-4394-B315-AFFB299418F3}";
        this.ribbonButton22.ToolTip = "{32A69E51-A99D-4540-B78A-85B65995A466}";
        // 
        // ribbonButton15
        // 
        this.ribbonButton15.LargeImage = ((System.Drawing.Image)(resources.GetObject("oy.LargeImage")));
        this.ribbonButton15.Name = "oy";
        this.ribbonButton15.SmallImage = ((System.Drawing.Image)(resources.GetObject("oy.SmallImage")));
        this.ribbonButton15.Text = "{E64EDB70-5363-4291-A099-B480C999FC03}";
        this.ribbonButton15.Visible = false;
        // 
        // ribbonGroup90
        // 
        this.ribbonGroup90.Items.Add(this.ribbonSplitButton91);
        this.ribbonGroup90.Name = "rv";
        this.ribbonGroup90.Text = "{9DA112C6-792F-489A-AB65-068C44F3AF9D}";
        // 
        // ribbonSplitButton91
        // 
        this.ribbonSplitButton91.Items.Add(this.ribbonSplitButton168);
        this.ribbonSplitButton91.Items.Add(this.ribbonButton160);
        this.ribbonSplitButton91.Items.Add(this.ribbonSeparator161);
        this.ribbonSplitButton91.Items.Add(this.ribbonButton92);
        this.ribbonSplitButton91.LargeImage = ((System.Drawing.Image)(resources.GetObject("rw.LargeImage")));
        this.ribbonSplitButton91.Name = "rw";
        this.ribbonSplitButton91.SmallImage = ((System.Drawing.Image)(resources.GetObject("rw.SmallImage")));
        this.ribbonSplitButton91.Text = "{A181E981-EC6A-446F-8CB2-A7A53A29DA85}";
        this.ribbonSplitButton91.ToolTip = "{A181E981-EC6A-446F-8CB2-A7A53A29DA85}";
        // 
        // ribbonSplitButton168
        // 
        this.ribbonSplitButton168.Items.Add(this.ribbonToggle169);
        this.ribbonSplitButton168.Items.Add(this.ribbonToggle170);
        this.ribbonSplitButton168.LargeImage = ((System.Drawing.Image)(resources.GetObject("uv.LargeImage")));
        this.ribbonSplitButton168.Name = "uv";
        this.ribbonSplitButton168.SmallImage = ((System.Drawing.Image)(resources.GetObject("uv.SmallImage")));
        this.ribbonSplitButton168.Text = "{F9893397-94CD-457D-B87E-F710C28273D7}";
        // 
        // ribbonToggle169
        // 
        this.ribbonToggle169.Name = "uw";
        this.ribbonToggle169.Pressed = true;
        this.ribbonToggle169.Text = "{B09909C9-F691-491F-A159-F1F58A947618}";
        // 
        // ribbonToggle170
        // 
        this.ribbonToggle170.Name = "ux";
        this.ribbonToggle170.Text = "{DC6165C4-AF70-469C-A01D-9E47D42FCF8E}";
        // 
        // ribbonButton160
        // 
        this.ribbonButton160.Name = "un";
        this.ribbonButton160.SmallImage = ((System.Drawing.Image)(resources.GetObject("un.SmallImage")));
        this.ribbonButton160.Text = "{E619DBBB-184A-4637-8DC0-515512E296F7}";
        // 
        // ribbonSeparator161
        // 
        this.ribbonSeparator161.Name = "uo";
        // 
        // ribbonButton92
        // 
        this.ribbonButton92.Name = "rx";
        this.ribbonButton92.SmallImage = ((System.Drawing.Image)(resources.GetObject("rx.SmallImage")));
        this.ribbonButton92.Text = "{BA4C29C1-E3B2-43B8-91C4-F19E0CE61931}";
        // 
        // ribbonGroup75
        // 
        this.ribbonGroup75.Items.Add(this.ribbonSplitButton76);
        this.ribbonGroup75.Name = "rg";
        this.ribbonGroup75.Text = "Ribbon_SeccionNew";
        // 
        // ribbonSplitButton76
        // 
        this.ribbonSplitButton76.Items.Add(this.ribbonButton131);
        this.ribbonSplitButton76.Items.Add(this.ribbonButton77);
        this.ribbonSplitButton76.LargeImage = ((System.Drawing.Image)(resources.GetObject("rh.LargeImage")));
        this.ribbonSplitButton76.Name = "rh";
        this.ribbonSplitButton76.SmallImage = ((System.Drawing.Image)(resources.GetObject("rh.SmallImage")));
        this.ribbonSplitButton76.Click += new System.EventHandler(this.ribbonSplitButton76_Click);
        // 
        // ribbonButton131
        // 
        this.ribbonButton131.Name = "tk";
        this.ribbonButton131.SmallImage = ((System.Drawing.Image)(resources.GetObject("tk.SmallImage")));
        this.ribbonButton131.Text = "1";
        this.ribbonButton131.Click += new System.EventHandler(this.ribbonButton131_Click);
        // 
        // ribbonButton77
        // 
        this.ribbonButton77.Name = "ri";
        this.ribbonButton77.Text = "2";
        // 
        // ribbonConfigToolBar9
        // 
        this.ribbonConfigToolBar9.Items.Add(this.ribbonButton95);
        this.ribbonConfigToolBar9.Items.Add(this.ribbonLabel96);
        this.ribbonConfigToolBar9.Name = "os";
        // 
        // ribbonButton95
        // 
        this.ribbonButton95.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.ribbonButton95.Name = "sa";
        this.ribbonButton95.SmallImage = ((System.Drawing.Image)(resources.GetObject("sa.SmallImage")));
        this.ribbonButton95.Text = "1";
        this.ribbonButton95.ToolTip = "{F122BCDC-F500-49FB-8ED1-B50F2308B65A}";
        this.ribbonButton95.Click += new System.EventHandler(this.ribbonButton95_Click);
        // 
        // ribbonLabel96
        // 
        this.ribbonLabel96.Name = "sb";
        this.ribbonLabel96.Text = "6";
        // 
        // ribbonApplicationMenu8
        // 
        this.ribbonApplicationMenu8.DropDownWidth = 220;
        this.ribbonApplicationMenu8.LargeImage = ((System.Drawing.Image)(resources.GetObject("oq.LargeImage")));
        this.ribbonApplicationMenu8.Name = "oq";
        this.ribbonApplicationMenu8.SmallImage = ((System.Drawing.Image)(resources.GetObject("oq.SmallImage")));
        this.ribbonApplicationMenu8.Text = "{9714F98E-DC58-46D7-BFBD-5DDE61F25F8B}";
        // 
        // ribbonQat10
        // 
        this.ribbonQat10.Name = "ot";
        this.ribbonQat10.Visible = false;
        // 
        // ribbon
        // 
        this.ribbon.AccessibleRole = System.Windows.Forms.AccessibleRole.OutlineButton;
        this.ribbon.ApplicationMenuHolder = this.ribbonApplicationMenu8;
        this.ribbon.ConfigToolBarHolder = this.ribbonConfigToolBar9;
        this.ribbon.Name = "op";
        this.ribbon.QatHolder = this.ribbonQat10;
        this.ribbon.Tabs.Add(this.ribbonTab11);
        this.ribbon.Tabs.Add(this.ribbonTab23);
        this.ribbon.Tabs.Add(this.ribbonTab36);
        this.ribbon.ToolTipSettings.BorderColor = Color.Gray;
        this.ribbon.ToolTipSettings.Shadow = false;
        this.ribbon.ToolTipSettings.StripAmpersands = true;
        // 
        // ribbonTab23
        // 
        this.ribbonTab23.Groups.Add(this.ribbonGroup25);
        this.ribbonTab23.Groups.Add(this.ribbonGroup174);
        this.ribbonTab23.Groups.Add(this.ribbonGroup166);
        this.ribbonTab23.Groups.Add(this.ribbonGroup26);
        this.ribbonTab23.Groups.Add(this.ribbonGroup141);
        this.ribbonTab23.Groups.Add(this.ribbonGroup34);
        this.ribbonTab23.Groups.Add(this.ribbonGroup31);
        this.ribbonTab23.Groups.Add(this.ribbonGroup85);
        this.ribbonTab23.Groups.Add(this.ribbonGroup111);
        this.ribbonTab23.Groups.Add(this.ribbonGroup24);
        this.ribbonTab23.Name = "pg";
        this.ribbonTab23.Text = "{4EBCC6C6-81DF-4086-87A0-45DE91E34AE6}";
        // 
        // ribbonGroup25
        // 
        this.ribbonGroup25.Items.Add(this.ribbonSplitButton113);
        this.ribbonGroup25.Name = "pi";
        this.ribbonGroup25.Text = "Ribbon_SeccionNew";
        // 
        // ribbonSplitButton113
        // 
        this.ribbonSplitButton113.Items.Add(this.ribbonButton114);
        this.ribbonSplitButton113.Items.Add(this.ribbonButton115);
        this.ribbonSplitButton113.Items.Add(this.ribbonSeparator164);
        this.ribbonSplitButton113.Items.Add(this.ribbonSplitButton162);
        this.ribbonSplitButton113.LargeImage = ((System.Drawing.Image)(resources.GetObject("ss.LargeImage")));
        this.ribbonSplitButton113.Name = "ss";
        this.ribbonSplitButton113.SmallImage = ((System.Drawing.Image)(resources.GetObject("ss.SmallImage")));
        this.ribbonSplitButton113.Text = "Ribbon_OptionsMenuNew";
        this.ribbonSplitButton113.ToolTip = "Ribbon_AddToMyDocumentsTooltip";
        // 
        // ribbonButton114
        // 
        this.ribbonButton114.Name = "st";
        this.ribbonButton114.SmallImage = ((System.Drawing.Image)(resources.GetObject("st.SmallImage")));
        this.ribbonButton114.Text = "Ribbon_AddToMyDocuments";
        // 
        // ribbonButton115
        // 
        this.ribbonButton115.Name = "su";
        this.ribbonButton115.SmallImage = ((System.Drawing.Image)(resources.GetObject("su.SmallImage")));
        this.ribbonButton115.Text = "Ribbon_AddToMyBin";
        // 
        // ribbonSeparator164
        // 
        this.ribbonSeparator164.Name = "ur";
        // 
        // ribbonSplitButton162
        // 
        this.ribbonSplitButton162.Items.Add(this.ribbonButton163);
        this.ribbonSplitButton162.Name = "up";
        this.ribbonSplitButton162.SmallImage = ((System.Drawing.Image)(resources.GetObject("up.SmallImage")));
        this.ribbonSplitButton162.Text = "{D265257D-C0E5-457D-943E-046B9A4B52DE}";
        // 
        // ribbonButton163
        // 
        this.ribbonButton163.Name = "uq";
        this.ribbonButton163.SmallImage = ((System.Drawing.Image)(resources.GetObject("uq.SmallImage")));
        this.ribbonButton163.Text = "{88E9968C-3A71-42A5-A204-3B5373C0DBE5}";
        // 
        // ribbonGroup174
        // 
        this.ribbonGroup174.Items.Add(this.ribbonSplitButton171);
        this.ribbonGroup174.Items.Add(this.ribbonButton167);
        this.ribbonGroup174.Name = "vb";
        this.ribbonGroup174.Text = "{A7CA08AA-4BBD-457F-8785-93E509FC0CD0}";
        // 
        // ribbonSplitButton171
        // 
        this.ribbonSplitButton171.Items.Add(this.ribbonButton172);
        this.ribbonSplitButton171.Items.Add(this.ribbonButton173);
        this.ribbonSplitButton171.LargeImage = ((System.Drawing.Image)(resources.GetObject("uy.LargeImage")));
        this.ribbonSplitButton171.Name = "uy";
        this.ribbonSplitButton171.SmallImage = ((System.Drawing.Image)(resources.GetObject("uy.SmallImage")));
        this.ribbonSplitButton171.Text = "{CE533840-7DE6-4AD1-9B84-2ADA727F3E78}";
        // 
        // ribbonButton172
        // 
        this.ribbonButton172.Name = "uz";
        this.ribbonButton172.SmallImage = ((System.Drawing.Image)(resources.GetObject("uz.SmallImage")));
        this.ribbonButton172.Text = "{11FB3206-10B7-4853-9E70-0BA4681D69A7}";
        // 
        // ribbonButton173
        // 
        this.ribbonButton173.Name = "va";
        this.ribbonButton173.SmallImage = ((System.Drawing.Image)(resources.GetObject("va.SmallImage")));
        this.ribbonButton173.Text = "{080B533C-9FE5-453C-A7BF-827D890A5BF3}";
        // 
        // ribbonButton167
        // 
        this.ribbonButton167.LargeImage = ((System.Drawing.Image)(resources.GetObject("uu.LargeImage")));
        this.ribbonButton167.Name = "uu";
        this.ribbonButton167.SmallImage = ((System.Drawing.Image)(resources.GetObject("uu.SmallImage")));
        this.ribbonButton167.Text = "{FDDF6DCE-321D-43D1-8E83-5F2EC4531FBF}";
        // 
        // ribbonGroup166
        // 
        this.ribbonGroup166.Items.Add(this.ribbonButton165);
        this.ribbonGroup166.Name = "ut";
        this.ribbonGroup166.Text = "{7C8E7BA7-2102-44BB-905B-D897CC7EB32C}";
        // 
        // ribbonButton165
        // 
        this.ribbonButton165.LargeImage = ((System.Drawing.Image)(resources.GetObject("us.LargeImage")));
        this.ribbonButton165.Name = "us";
        this.ribbonButton165.SmallImage = ((System.Drawing.Image)(resources.GetObject("us.SmallImage")));
        this.ribbonButton165.Text = "{893DE8B5-0332-4684-8D43-2AE1A3513729}";
        this.ribbonButton165.ToolTip = "{15A37446-8271-4137-AFBD-5E53F0C9668D}";
        // 
        // ribbonGroup26
        // 
        this.ribbonGroup26.Items.Add(this.ribbonButton30);
        this.ribbonGroup26.Items.Add(this.ribbonSeparator89);
        this.ribbonGroup26.Items.Add(this.ribbonButton80);
        this.ribbonGroup26.Items.Add(this.ribbonButton88);
        this.ribbonGroup26.Items.Add(this.ribbonButton87);
        this.ribbonGroup26.Name = "pj";
        this.ribbonGroup26.Text = "{4EBCC6C6-81DF-4086-87A0-45DE91E34AE6}";
        // 
        // ribbonButton30
        // 
        this.ribbonButton30.LargeImage = ((System.Drawing.Image)(resources.GetObject("pn.LargeImage")));
        this.ribbonButton30.Name = "pn";
        this.ribbonButton30.SmallImage = ((System.Drawing.Image)(resources.GetObject("pn.SmallImage")));
        this.ribbonButton30.Text = "Language_Ribbon_AddToMyBin";
        this.ribbonButton30.ToolTip = "Language_Ribbon_AddToMyBin";
        // 
        // ribbonSeparator89
        // 
        this.ribbonSeparator89.Name = "ru";
        // 
        // ribbonButton80
        // 
        this.ribbonButton80.Name = "rl";
        this.ribbonButton80.SmallImage = ((System.Drawing.Image)(resources.GetObject("rl.SmallImage")));
        this.ribbonButton80.Text = "Ribbon_PreviousDoc";
        this.ribbonButton80.ToolTip = "Ribbon_PreviousDocTooltip";
        // 
        // ribbonButton88
        // 
        this.ribbonButton88.Name = "rt";
        this.ribbonButton88.SmallImage = ((System.Drawing.Image)(resources.GetObject("rt.SmallImage")));
        this.ribbonButton88.Text = "Ribbon_NextDoc";
        this.ribbonButton88.ToolTip = "Ribbon_NextDocTooltip";
        // 
        // ribbonButton87
        // 
        this.ribbonButton87.Name = "rs";
        this.ribbonButton87.SmallImage = ((System.Drawing.Image)(resources.GetObject("rs.SmallImage")));
        this.ribbonButton87.Text = "Ribbon_RecentItems";
        this.ribbonButton87.ToolTip = "Ribbon_RecentItemsTooltip";
        // 
        // ribbonGroup141
        // 
        this.ribbonGroup141.Items.Add(this.ribbonButton144);
        this.ribbonGroup141.Items.Add(this.ribbonButton145);
        this.ribbonGroup141.Items.Add(this.ribbonButton143);
        this.ribbonGroup141.Items.Add(this.ribbonButton154);
        this.ribbonGroup141.Items.Add(this.ribbonButton155);
        this.ribbonGroup141.Items.Add(this.ribbonSplitButton151);
        this.ribbonGroup141.Items.Add(this.ribbonSplitButton146);
        this.ribbonGroup141.Name = "tu";
        this.ribbonGroup141.Text = "{23D9FB5E-BD82-4E28-8C13-0B71DF191DE9}";
        // 
        // ribbonButton144
        // 
        this.ribbonButton144.LargeImage = ((System.Drawing.Image)(resources.GetObject("tx.LargeImage")));
        this.ribbonButton144.Name = "tx";
        this.ribbonButton144.SmallImage = ((System.Drawing.Image)(resources.GetObject("tx.SmallImage")));
        this.ribbonButton144.Text = "{13C9A767-8D7C-4EC4-B3D5-EFE7B7BF99A6}";
        this.ribbonButton144.ToolTip = "{C5084F23-AAF1-4941-8419-FFBC53D4C16E}";
        this.ribbonButton144.Visible = false;
        // 
        // ribbonButton145
        // 
        this.ribbonButton145.LargeImage = ((System.Drawing.Image)(resources.GetObject("ty.LargeImage")));
        this.ribbonButton145.Name = "ty";
        this.ribbonButton145.SmallImage = ((System.Drawing.Image)(resources.GetObject("ty.SmallImage")));
        this.ribbonButton145.Text = "{18BD3970-538B-4086-82B6-0B16E9A0A89C}";
        this.ribbonButton145.ToolTip = "{11BE8ADF-4525-4F64-923D-96737707F157}";
        this.ribbonButton145.Visible = false;
        // 
        // ribbonButton143
        // 
        this.ribbonButton143.LargeImage = ((System.Drawing.Image)(resources.GetObject("tw.LargeImage")));
        this.ribbonButton143.Name = "tw";
        this.ribbonButton143.SmallImage = ((System.Drawing.Image)(resources.GetObject("tw.SmallImage")));
        this.ribbonButton143.Text = "{3088E05A-FA7E-405E-BF34-C51967C940CE}";
        this.ribbonButton143.ToolTip = "{513FBE94-067C-4C26-B64F-A03141B85C6C}";
        this.ribbonButton143.Visible = false;
        // 
        // ribbonButton154
        // 
        this.ribbonButton154.LargeImage = ((System.Drawing.Image)(resources.GetObject("uh.LargeImage")));
        this.ribbonButton154.Name = "uh";
        this.ribbonButton154.SmallImage = ((System.Drawing.Image)(resources.GetObject("uh.SmallImage")));
        this.ribbonButton154.Text = "{E371AE47-B8F2-42D3-84E5-DE9FC2A510A6}";
        this.ribbonButton154.ToolTip = "{42B5C781-F6CB-4A89-9942-8BF078C98BC1}";
        this.ribbonButton154.Visible = false;
        // 
        // ribbonButton155
        // 
        this.ribbonButton155.LargeImage = ((System.Drawing.Image)(resources.GetObject("ui.LargeImage")));
        this.ribbonButton155.Name = "ui";
        this.ribbonButton155.SmallImage = ((System.Drawing.Image)(resources.GetObject("ui.SmallImage")));
        this.ribbonButton155.Text = "{C97A8870-76E3-4102-88FE-4C0642D3C194}";
        this.ribbonButton155.ToolTip = "{84FA0EFF-88C8-4F54-902C-1A75F210A1AE}";
        this.ribbonButton155.Visible = false;
        // 
        // ribbonSplitButton151
        // 
        this.ribbonSplitButton151.Items.Add(this.ribbonButton152);
        this.ribbonSplitButton151.Items.Add(this.ribbonButton153);
        this.ribbonSplitButton151.LargeImage = ((System.Drawing.Image)(resources.GetObject("ue.LargeImage")));
        this.ribbonSplitButton151.Name = "ue";
        this.ribbonSplitButton151.SmallImage = ((System.Drawing.Image)(resources.GetObject("ue.SmallImage")));
        this.ribbonSplitButton151.Text = "{7D2874C2-21C0-4A70-B0EC-37BDE41283E0}";
        this.ribbonSplitButton151.ToolTip = "{3B78B914-7622-498E-AA53-C72F929CC597}";
        // 
        // ribbonButton152
        // 
        this.ribbonButton152.Name = "uf";
        this.ribbonButton152.SmallImage = ((System.Drawing.Image)(resources.GetObject("uf.SmallImage")));
        this.ribbonButton152.Text = "{C174C354-DF40-4AEE-8CBD-A751E5C6C7CC}";
        // 
        // ribbonButton153
        // 
        this.ribbonButton153.Name = "ug";
        this.ribbonButton153.SmallImage = ((System.Drawing.Image)(resources.GetObject("ug.SmallImage")));
        this.ribbonButton153.Text = "{00F718A1-B58D-4EC8-82D3-E7CD04894E58}";
        // 
        // ribbonSplitButton146
        // 
        this.ribbonSplitButton146.Items.Add(this.ribbonButton148);
        this.ribbonSplitButton146.Items.Add(this.ribbonButton147);
        this.ribbonSplitButton146.Items.Add(this.ribbonButton149);
        this.ribbonSplitButton146.Items.Add(this.ribbonButton150);
        this.ribbonSplitButton146.LargeImage = ((System.Drawing.Image)(resources.GetObject("tz.LargeImage")));
        this.ribbonSplitButton146.Name = "tz";
        this.ribbonSplitButton146.SmallImage = ((System.Drawing.Image)(resources.GetObject("tz.SmallImage")));
        this.ribbonSplitButton146.Text = "{F9893397-94CD-457D-B87E-F710C28273D7}";
        this.ribbonSplitButton146.Visible = false;
        // 
        // ribbonButton148
        // 
        this.ribbonButton148.Name = "ub";
        this.ribbonButton148.SmallImage = ((System.Drawing.Image)(resources.GetObject("ub.SmallImage")));
        this.ribbonButton148.Text = "{C565C710-5F98-4C09-9C2C-8573C9A3036D}";
        // 
        // ribbonButton147
        // 
        this.ribbonButton147.Name = "ua";
        this.ribbonButton147.SmallImage = ((System.Drawing.Image)(resources.GetObject("ua.SmallImage")));
        this.ribbonButton147.Text = "Ribbon_ClearFilters";
        // 
        // ribbonButton149
        // 
        this.ribbonButton149.Name = "uc";
        this.ribbonButton149.SmallImage = ((System.Drawing.Image)(resources.GetObject("uc.SmallImage")));
        this.ribbonButton149.Text = "{3A295999-89BC-4373-BC44-E880D99FBDD1}";
        // 
        // ribbonButton150
        // 
        this.ribbonButton150.Name = "ud";
        this.ribbonButton150.SmallImage = ((System.Drawing.Image)(resources.GetObject("ud.SmallImage")));
        this.ribbonButton150.Text = "Ribbon_SessionFilter";
        // 
        // ribbonGroup34
        // 
        this.ribbonGroup34.Items.Add(this.ribbonToolBar139);
        this.ribbonGroup34.Items.Add(this.ribbonToolBar132);
        this.ribbonGroup34.Name = "pr";
        this.ribbonGroup34.Text = "{FE5209A2-B1F6-4ABC-B0C8-B8A27F8AB635}";
        // 
        // ribbonToolBar139
        // 
        this.ribbonToolBar139.Items.Add(this.ribbonTextBox35);
        this.ribbonToolBar139.Items.Add(this.ribbonButton140);
        this.ribbonToolBar139.Name = "ts";
        // 
        // ribbonTextBox35
        // 
        this.ribbonTextBox35.Name = "ps";
        this.ribbonTextBox35.SmallImage = ((System.Drawing.Image)(resources.GetObject("ps.SmallImage")));
        this.ribbonTextBox35.TextAreaWidth = 101;
        this.ribbonTextBox35.ToolTip = "{202474B1-EA25-4001-BF1D-A42070352731}";
        this.ribbonTextBox35.ChangeCommitted += new System.EventHandler(this.ribbonTextBox35_ChangeCommitted);
        // 
        // ribbonButton140
        // 
        this.ribbonButton140.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.ribbonButton140.Name = "tt";
        this.ribbonButton140.SmallImage = ((System.Drawing.Image)(resources.GetObject("tt.SmallImage")));
        // 
        // ribbonToolBar132
        // 
        this.ribbonToolBar132.Items.Add(this.ribbonLabel133);
        this.ribbonToolBar132.Items.Add(this.ribbonToggle138);
        this.ribbonToolBar132.Items.Add(this.ribbonToggle134);
        this.ribbonToolBar132.Items.Add(this.ribbonToggle135);
        this.ribbonToolBar132.Items.Add(this.ribbonToggle136);
        this.ribbonToolBar132.Items.Add(this.ribbonToggle142);
        this.ribbonToolBar132.Items.Add(this.ribbonToggle137);
        this.ribbonToolBar132.Items.Add(this.ribbonButton158);
        this.ribbonToolBar132.Name = "tl";
        // 
        // ribbonLabel133
        // 
        this.ribbonLabel133.Name = "tm";
        this.ribbonLabel133.Text = "{7C3B59DA-D64F-42D1-85BD-D4EDFC6A4416}";
        // 
        // ribbonToggle138
        // 
        this.ribbonToggle138.Name = "tr";
        this.ribbonToggle138.SmallImage = ((System.Drawing.Image)(resources.GetObject("tr.SmallImage")));
        this.ribbonToggle138.ToolTip = "{46C97195-FDF0-43EF-9D30-803612F64F8C}";
        // 
        // ribbonToggle134
        // 
        this.ribbonToggle134.Name = "tn";
        this.ribbonToggle134.SmallImage = ((System.Drawing.Image)(resources.GetObject("tn.SmallImage")));
        this.ribbonToggle134.ToolTip = "{87375852-E25E-4A30-A603-6144E955278A}";
        // 
        // ribbonToggle135
        // 
        this.ribbonToggle135.Name = "to";
        this.ribbonToggle135.SmallImage = ((System.Drawing.Image)(resources.GetObject("to.SmallImage")));
        this.ribbonToggle135.ToolTip = "{AC6D3532-6428-4964-88FE-489FF145C8E8}";
        this.ribbonToggle135.Visible = false;
        // 
        // ribbonToggle136
        // 
        this.ribbonToggle136.Name = "tp";
        this.ribbonToggle136.SmallImage = ((System.Drawing.Image)(resources.GetObject("tp.SmallImage")));
        this.ribbonToggle136.ToolTip = "Ribbon_OrderAscTooltip";
        this.ribbonToggle136.Visible = false;
        // 
        // ribbonToggle142
        // 
        this.ribbonToggle142.Name = "tv";
        this.ribbonToggle142.SmallImage = ((System.Drawing.Image)(resources.GetObject("tv.SmallImage")));
        this.ribbonToggle142.ToolTip = "{97CC949F-0D00-4537-9CC8-58FA82CF12D7}";
        // 
        // ribbonToggle137
        // 
        this.ribbonToggle137.Name = "tq";
        this.ribbonToggle137.SmallImage = ((System.Drawing.Image)(resources.GetObject("tq.SmallImage")));
        this.ribbonToggle137.ToolTip = "{378E17CD-FCAE-42A6-B1D0-B4925FFA3E79}";
        // 
        // ribbonButton158
        // 
        this.ribbonButton158.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold);
        this.ribbonButton158.Name = "ul";
        this.ribbonButton158.SmallImage = ((System.Drawing.Image)(resources.GetObject("ul.SmallImage")));
        // 
        // ribbonGroup31
        // 
        this.ribbonGroup31.Items.Add(this.ribbonSplitButton175);
        this.ribbonGroup31.Items.Add(this.ribbonButton32);
        this.ribbonGroup31.Items.Add(this.ribbonButton33);
        this.ribbonGroup31.Name = "po";
        this.ribbonGroup31.Text = "Ribbon_SeccionModify";
        // 
        // ribbonSplitButton175
        // 
        this.ribbonSplitButton175.Items.Add(this.ribbonButton176);
        this.ribbonSplitButton175.Items.Add(this.ribbonButton177);
        this.ribbonSplitButton175.Name = "vc";
        this.ribbonSplitButton175.SmallImage = ((System.Drawing.Image)(resources.GetObject("vc.SmallImage")));
        this.ribbonSplitButton175.Text = "Ribbon_SeccionModify";
        // 
        // ribbonButton176
        // 
        this.ribbonButton176.Name = "vd";
        this.ribbonButton176.SmallImage = ((System.Drawing.Image)(resources.GetObject("vd.SmallImage")));
        this.ribbonButton176.Text = "Ribbon_Modify";
        // 
        // ribbonButton177
        // 
        this.ribbonButton177.Name = "ve";
        this.ribbonButton177.SmallImage = ((System.Drawing.Image)(resources.GetObject("ve.SmallImage")));
        this.ribbonButton177.Text = "Ribbon_Duplicate";
        // 
        // ribbonButton32
        // 
        this.ribbonButton32.Name = "pp";
        this.ribbonButton32.SmallImage = ((System.Drawing.Image)(resources.GetObject("pp.SmallImage")));
        this.ribbonButton32.Text = "Ribbon_ModifyOption1";
        this.ribbonButton32.ToolTip = "Ribbon_ModifyOption1Tooltip";
        // 
        // ribbonButton33
        // 
        this.ribbonButton33.Name = "pq";
        this.ribbonButton33.SmallImage = ((System.Drawing.Image)(resources.GetObject("pq.SmallImage")));
        this.ribbonButton33.Text = "Ribbon_ModifyOption2";
        this.ribbonButton33.ToolTip = "Ribbon_ModifyOption2Tooltip";
        // 
        // ribbonGroup85
        // 
        this.ribbonGroup85.Items.Add(this.ribbonButton86);
        this.ribbonGroup85.Name = "rq";
        this.ribbonGroup85.Text = "Ribbon_SeccionHelp";
        // 
        // ribbonButton86
        // 
        this.ribbonButton86.LargeImage = ((System.Drawing.Image)(resources.GetObject("rr.LargeImage")));
        this.ribbonButton86.Name = "rr";
        this.ribbonButton86.SmallImage = ((System.Drawing.Image)(resources.GetObject("rr.SmallImage")));
        this.ribbonButton86.Text = "Ribbon_HelpMenu";
        this.ribbonButton86.ToolTip = "Ribbon_HelpMenuTooltip";
        // 
        // ribbonGroup111
        // 
        this.ribbonGroup111.Items.Add(this.ribbonSplitButton27);
        this.ribbonGroup111.Name = "sq";
        this.ribbonGroup111.Text = "Ribbon_SeccionNew";
        this.ribbonGroup111.Visible = false;
        // 
        // ribbonSplitButton27
        // 
        this.ribbonSplitButton27.Items.Add(this.ribbonButton28);
        this.ribbonSplitButton27.Items.Add(this.ribbonButton29);
        this.ribbonSplitButton27.LargeImage = ((System.Drawing.Image)(resources.GetObject("pk.LargeImage")));
        this.ribbonSplitButton27.Name = "pk";
        this.ribbonSplitButton27.SmallImage = ((System.Drawing.Image)(resources.GetObject("pk.SmallImage")));
        this.ribbonSplitButton27.Text = "Language_Administration";
        this.ribbonSplitButton27.ToolTip = "Ribbon_OptionsMenuFil";
        // 
        // ribbonButton28
        // 
        this.ribbonButton28.Name = "pl";
        this.ribbonButton28.SmallImage = ((System.Drawing.Image)(resources.GetObject("pl.SmallImage")));
        this.ribbonButton28.Text = "Ribbon_AddNewStructure";
        // 
        // ribbonButton29
        // 
        this.ribbonButton29.Name = "pm";
        this.ribbonButton29.SmallImage = ((System.Drawing.Image)(resources.GetObject("pm.SmallImage")));
        this.ribbonButton29.Text = "Ribbon_AddNewPhysicalSupport";
        // 
        // ribbonGroup24
        // 
        this.ribbonGroup24.Items.Add(this.ribbonButton93);
        this.ribbonGroup24.Name = "ph";
        this.ribbonGroup24.Text = "Ribbon_SeccionNew";
        // 
        // ribbonButton93
        // 
        this.ribbonButton93.Name = "ry";
        this.ribbonButton93.SmallImage = ((System.Drawing.Image)(resources.GetObject("ry.SmallImage")));
        this.ribbonButton93.Click += new System.EventHandler(this.ribbonButton93_Click);
        // 
        // ribbonTab36
        // 
        this.ribbonTab36.Groups.Add(this.ribbonGroup37);
        this.ribbonTab36.Groups.Add(this.ribbonGroup45);
        this.ribbonTab36.Groups.Add(this.ribbonGroup52);
        this.ribbonTab36.Groups.Add(this.ribbonGroup156);
        this.ribbonTab36.Groups.Add(this.ribbonGroup54);
        this.ribbonTab36.Groups.Add(this.ribbonGroup63);
        this.ribbonTab36.Groups.Add(this.ribbonGroup66);
        this.ribbonTab36.Groups.Add(this.ribbonGroup72);
        this.ribbonTab36.Groups.Add(this.ribbonGroup97);
        this.ribbonTab36.Groups.Add(this.ribbonGroup127);
        this.ribbonTab36.Groups.Add(this.ribbonGroup83);
        this.ribbonTab36.Groups.Add(this.ribbonGroup112);
        this.ribbonTab36.Groups.Add(this.ribbonGroup74);
        this.ribbonTab36.Name = "pt";
        this.ribbonTab36.Text = "{CC9DB30C-636D-4D29-B3F9-156ABBEC4535}";
        // 
        // ribbonGroup37
        // 
        this.ribbonGroup37.Items.Add(this.ribbonLabel38);
        this.ribbonGroup37.Items.Add(this.ribbonSeparator39);
        this.ribbonGroup37.Items.Add(this.ribbonButton40);
        this.ribbonGroup37.Items.Add(this.ribbonButton41);
        this.ribbonGroup37.Items.Add(this.ribbonSplitButton42);
        this.ribbonGroup37.Name = "pu";
        this.ribbonGroup37.Text = "{CC9DB30C-636D-4D29-B3F9-156ABBEC4535}";
        this.ribbonGroup37.Visible = false;
        // 
        // ribbonLabel38
        // 
        this.ribbonLabel38.Name = "pv";
        this.ribbonLabel38.SmallImage = ((System.Drawing.Image)(resources.GetObject("pv.SmallImage")));
        this.ribbonLabel38.ToolTip = ((string)(resources.GetObject("pv.ToolTip")));
        // 
        // ribbonSeparator39
        // 
        this.ribbonSeparator39.Name = "pw";
        this.ribbonSeparator39.Visible = false;
        // 
        // ribbonButton40
        // 
        this.ribbonButton40.LargeImage = ((System.Drawing.Image)(resources.GetObject("px.LargeImage")));
        this.ribbonButton40.Name = "px";
        this.ribbonButton40.SmallImage = ((System.Drawing.Image)(resources.GetObject("px.SmallImage")));
        this.ribbonButton40.Text = "{2A912CE1-A87F-4116-BF20-4AA00DFB752F}";
        this.ribbonButton40.Visible = false;
        // 
        // ribbonButton41
        // 
        this.ribbonButton41.LargeImage = ((System.Drawing.Image)(resources.GetObject("py.LargeImage")));
        this.ribbonButton41.Name = "py";
        this.ribbonButton41.SmallImage = ((System.Drawing.Image)(resources.GetObject("py.SmallImage")));
        this.ribbonButton41.Text = "{8313C88E-C990-43D6-B623-CAFDDC52C48A}";
        this.ribbonButton41.Visible = false;
        // 
        // ribbonSplitButton42
        // 
        this.ribbonSplitButton42.Items.Add(this.ribbonButton43);
        this.ribbonSplitButton42.Items.Add(this.ribbonButton44);
        this.ribbonSplitButton42.LargeImage = ((System.Drawing.Image)(resources.GetObject("pz.LargeImage")));
        this.ribbonSplitButton42.Name = "pz";
        this.ribbonSplitButton42.SmallImage = ((System.Drawing.Image)(resources.GetObject("pz.SmallImage")));
        this.ribbonSplitButton42.Text = "{5B64FE94-03D1-4629-9894-B8D96C2FF087}";
        this.ribbonSplitButton42.Visible = false;
        // 
        // ribbonButton43
        // 
        this.ribbonButton43.Name = "qa";
        this.ribbonButton43.SmallImage = ((System.Drawing.Image)(resources.GetObject("qa.SmallImage")));
        this.ribbonButton43.Text = "{3110E878-00EE-4FCB-A729-07448E7B5840}";
        // 
        // ribbonButton44
        // 
        this.ribbonButton44.Name = "qb";
        this.ribbonButton44.SmallImage = ((System.Drawing.Image)(resources.GetObject("qb.SmallImage")));
        this.ribbonButton44.Text = "{3049CA32-415E-419C-BD29-C1D70522EB6F}";
        // 
        // ribbonGroup45
        // 
        this.ribbonGroup45.Items.Add(this.ribbonButton46);
        this.ribbonGroup45.Items.Add(this.ribbonButton47);
        this.ribbonGroup45.Items.Add(this.ribbonButton48);
        this.ribbonGroup45.Items.Add(this.ribbonButton79);
        this.ribbonGroup45.Items.Add(this.ribbonSplitButton49);
        this.ribbonGroup45.Name = "qc";
        this.ribbonGroup45.Text = "{F0C8207C-9306-498E-BEC9-582751AEAC8D}";
        this.ribbonGroup45.Visible = false;
        // 
        // ribbonButton46
        // 
        this.ribbonButton46.LargeImage = ((System.Drawing.Image)(resources.GetObject("qd.LargeImage")));
        this.ribbonButton46.Name = "qd";
        this.ribbonButton46.SmallImage = ((System.Drawing.Image)(resources.GetObject("qd.SmallImage")));
        this.ribbonButton46.Text = "{E398589C-97B3-44EC-8A4E-D3764E599125}";
        this.ribbonButton46.Visible = false;
        // 
        // ribbonButton47
        // 
        this.ribbonButton47.LargeImage = ((System.Drawing.Image)(resources.GetObject("qe.LargeImage")));
        this.ribbonButton47.Name = "qe";
        this.ribbonButton47.SmallImage = ((System.Drawing.Image)(resources.GetObject("qe.SmallImage")));
        this.ribbonButton47.Text = "{33EDE6B1-68F6-46CC-9900-E85CFE08E49B}";
        this.ribbonButton47.Visible = false;
        // 
        // ribbonButton48
        // 
        this.ribbonButton48.LargeImage = ((System.Drawing.Image)(resources.GetObject("qf.LargeImage")));
        this.ribbonButton48.Name = "qf";
        this.ribbonButton48.SmallImage = ((System.Drawing.Image)(resources.GetObject("qf.SmallImage")));
        this.ribbonButton48.Text = "Language_Ribbon_AddToMyBin";
        this.ribbonButton48.Visible = false;
        // 
        // ribbonButton79
        // 
        this.ribbonButton79.LargeImage = ((System.Drawing.Image)(resources.GetObject("rk.LargeImage")));
        this.ribbonButton79.Name = "rk";
        this.ribbonButton79.SmallImage = ((System.Drawing.Image)(resources.GetObject("rk.SmallImage")));
        this.ribbonButton79.Text = "Ribbon_UnfilterVersions";
        this.ribbonButton79.ToolTip = "Ribbon_UnfilterVersionsTooltip";
        this.ribbonButton79.Visible = false;
        // 
        // ribbonSplitButton49
        // 
        this.ribbonSplitButton49.Items.Add(this.ribbonButton50);
        this.ribbonSplitButton49.Items.Add(this.ribbonButton51);
        this.ribbonSplitButton49.LargeImage = ((System.Drawing.Image)(resources.GetObject("qg.LargeImage")));
        this.ribbonSplitButton49.Name = "qg";
        this.ribbonSplitButton49.SmallImage = ((System.Drawing.Image)(resources.GetObject("qg.SmallImage")));
        this.ribbonSplitButton49.Text = "{7D130370-3530-4D0F-8EE0-4D27FF5A9E88}";
        // 
        // ribbonButton50
        // 
        this.ribbonButton50.Name = "qh";
        this.ribbonButton50.SmallImage = ((System.Drawing.Image)(resources.GetObject("qh.SmallImage")));
        this.ribbonButton50.Text = "{78674F2C-A546-4F73-A3B0-FE1F2C849A00}";
        // 
        // ribbonButton51
        // 
        this.ribbonButton51.Name = "qi";
        this.ribbonButton51.SmallImage = ((System.Drawing.Image)(resources.GetObject("qi.SmallImage")));
        this.ribbonButton51.Text = "{B34E2712-D923-48A9-8138-3850B92055B1}";
        // 
        // ribbonGroup52
        // 
        this.ribbonGroup52.Items.Add(this.ribbonButton53);
        this.ribbonGroup52.Name = "qj";
        this.ribbonGroup52.Text = "{79A098E7-2D95-4CA2-A292-8D1569024A0C}";
        this.ribbonGroup52.Visible = false;
        // 
        // ribbonButton53
        // 
        this.ribbonButton53.LargeImage = ((System.Drawing.Image)(resources.GetObject("qk.LargeImage")));
        this.ribbonButton53.Name = "qk";
        this.ribbonButton53.SmallImage = ((System.Drawing.Image)(resources.GetObject("qk.SmallImage")));
        this.ribbonButton53.Text = "{30045DD6-89EB-4E0E-A7C0-835C939E7F37}";
        // 
        // ribbonGroup156
        // 
        this.ribbonGroup156.Items.Add(this.ribbonButton157);
        this.ribbonGroup156.Name = "uj";
        this.ribbonGroup156.Text = "{75EE2DE5-D4DE-4D88-B791-CA92B5AE6752}";
        this.ribbonGroup156.Visible = false;
        // 
        // ribbonButton157
        // 
        this.ribbonButton157.LargeImage = ((System.Drawing.Image)(resources.GetObject("uk.LargeImage")));
        this.ribbonButton157.Name = "uk";
        this.ribbonButton157.Text = "{6DF84056-3696-439C-90C0-C3B8C4590EFB}";
        // 
        // ribbonGroup54
        // 
        this.ribbonGroup54.Items.Add(this.ribbonButton55);
        this.ribbonGroup54.Items.Add(this.ribbonButton56);
        this.ribbonGroup54.Items.Add(this.ribbonSplitButton57);
        this.ribbonGroup54.Items.Add(this.ribbonSplitButton60);
        this.ribbonGroup54.Name = "ql";
        this.ribbonGroup54.Text = "{775B11B4-3E86-4EA8-B894-A6F113EA9B67}";
        // 
        // ribbonButton55
        // 
        this.ribbonButton55.Name = "qm";
        this.ribbonButton55.SmallImage = ((System.Drawing.Image)(resources.GetObject("qm.SmallImage")));
        this.ribbonButton55.Text = "{EE95E7B3-0310-426E-B739-4C950D88BEF6}";
        this.ribbonButton55.ToolTip = "{AEBEC308-F2CB-4DF9-BC8B-40E358792DF1}";
        // 
        // ribbonButton56
        // 
        this.ribbonButton56.LargeImage = ((System.Drawing.Image)(resources.GetObject("qn.LargeImage")));
        this.ribbonButton56.Name = "qn";
        this.ribbonButton56.SmallImage = ((System.Drawing.Image)(resources.GetObject("qn.SmallImage")));
        this.ribbonButton56.Text = "{6BE74CA7-EB38-4B7F-94BA-1DB285F5D428}";
        this.ribbonButton56.Visible = false;
        // 
        // ribbonSplitButton57
        // 
        this.ribbonSplitButton57.Items.Add(this.ribbonButton58);
        this.ribbonSplitButton57.Items.Add(this.ribbonButton123);
        this.ribbonSplitButton57.Items.Add(this.ribbonSeparator124);
        this.ribbonSplitButton57.Items.Add(this.ribbonButton59);
        this.ribbonSplitButton57.Items.Add(this.ribbonButton125);
        this.ribbonSplitButton57.Name = "qo";
        this.ribbonSplitButton57.SmallImage = ((System.Drawing.Image)(resources.GetObject("qo.SmallImage")));
        this.ribbonSplitButton57.Text = "{CBDBC84D-A97D-46C9-BB86-E71B1E63F5EC}";
        this.ribbonSplitButton57.ToolTip = "{B0E617CE-B221-48FA-89A2-76F290C19218}";
        // 
        // ribbonButton58
        // 
        this.ribbonButton58.Name = "qp";
        this.ribbonButton58.SmallImage = ((System.Drawing.Image)(resources.GetObject("qp.SmallImage")));
        this.ribbonButton58.Text = "{47B86403-E2E1-4899-9022-1EA3EA19B79A}";
        // 
        // ribbonButton123
        // 
        this.ribbonButton123.Name = "tc";
        this.ribbonButton123.SmallImage = ((System.Drawing.Image)(resources.GetObject("tc.SmallImage")));
        this.ribbonButton123.Text = "{9D251BC8-E47B-4B84-8FF0-5ECB0BC4D582}";
        // 
        // ribbonSeparator124
        // 
        this.ribbonSeparator124.Name = "td";
        // 
        // ribbonButton59
        // 
        this.ribbonButton59.Name = "qq";
        this.ribbonButton59.SmallImage = ((System.Drawing.Image)(resources.GetObject("qq.SmallImage")));
        this.ribbonButton59.Text = "{5F071B30-5A82-4FC0-90AD-5BC60BCFA206}";
        // 
        // ribbonButton125
        // 
        this.ribbonButton125.Name = "te";
        this.ribbonButton125.SmallImage = ((System.Drawing.Image)(resources.GetObject("te.SmallImage")));
        this.ribbonButton125.Text = "{22EA2D18-5CB9-44BA-AE06-FD85FADBDEE8}";
        // 
        // ribbonSplitButton60
        // 
        this.ribbonSplitButton60.Items.Add(this.ribbonButton61);
        this.ribbonSplitButton60.Items.Add(this.ribbonButton62);
        this.ribbonSplitButton60.Name = "qr";
        this.ribbonSplitButton60.SmallImage = ((System.Drawing.Image)(resources.GetObject("qr.SmallImage")));
        this.ribbonSplitButton60.Text = "{5D9D3CE6-AAAD-4239-B55E-D5042013EF5E}";
        this.ribbonSplitButton60.ToolTip = "{8BA1B313-0E66-4909-B47C-2AB9DCF4263E}";
        // 
        // ribbonButton61
        // 
        this.ribbonButton61.Name = "qs";
        this.ribbonButton61.SmallImage = ((System.Drawing.Image)(resources.GetObject("qs.SmallImage")));
        this.ribbonButton61.Text = "{F4534090-9DFF-430B-B23D-7F8999803EE3}";
        // 
        // ribbonButton62
        // 
        this.ribbonButton62.Name = "qt";
        this.ribbonButton62.SmallImage = ((System.Drawing.Image)(resources.GetObject("qt.SmallImage")));
        this.ribbonButton62.Text = "{72FE1EDB-3789-4E52-BC14-09072ACC3694}";
        // 
        // ribbonGroup63
        // 
        this.ribbonGroup63.Items.Add(this.ribbonButton64);
        this.ribbonGroup63.Items.Add(this.ribbonButton65);
        this.ribbonGroup63.Name = "qu";
        this.ribbonGroup63.Text = "{8378C3F2-0039-43DA-917A-A8240F07FB37}";
        this.ribbonGroup63.Visible = false;
        // 
        // ribbonButton64
        // 
        this.ribbonButton64.LargeImage = ((System.Drawing.Image)(resources.GetObject("qv.LargeImage")));
        this.ribbonButton64.Name = "qv";
        this.ribbonButton64.SmallImage = ((System.Drawing.Image)(resources.GetObject("qv.SmallImage")));
        this.ribbonButton64.Text = "{F4BB9F8E-7B39-4515-BC43-F295DDF24E31}";
        // 
        // ribbonButton65
        // 
        this.ribbonButton65.LargeImage = ((System.Drawing.Image)(resources.GetObject("qw.LargeImage")));
        this.ribbonButton65.Name = "qw";
        this.ribbonButton65.SmallImage = ((System.Drawing.Image)(resources.GetObject("qw.SmallImage")));
        this.ribbonButton65.Text = "{FE5209A2-B1F6-4ABC-B0C8-B8A27F8AB635}";
        // 
        // ribbonGroup66
        // 
        this.ribbonGroup66.Items.Add(this.ribbonButton67);
        this.ribbonGroup66.Items.Add(this.ribbonButton68);
        this.ribbonGroup66.Items.Add(this.ribbonButton69);
        this.ribbonGroup66.Items.Add(this.ribbonButton70);
        this.ribbonGroup66.Items.Add(this.ribbonButton71);
        this.ribbonGroup66.Name = "qx";
        this.ribbonGroup66.Text = "{9FA7A2E9-3F53-4F75-A531-252742F043DB}";
        this.ribbonGroup66.Visible = false;
        // 
        // ribbonButton67
        // 
        this.ribbonButton67.LargeImage = ((System.Drawing.Image)(resources.GetObject("qy.LargeImage")));
        this.ribbonButton67.Name = "qy";
        this.ribbonButton67.SmallImage = ((System.Drawing.Image)(resources.GetObject("qy.SmallImage")));
        this.ribbonButton67.Text = "{A6C22F65-AA4A-43CC-BFCC-F80F9C2DA1C9}";
        // 
        // ribbonButton68
        // 
        this.ribbonButton68.Name = "qz";
        this.ribbonButton68.SmallImage = ((System.Drawing.Image)(resources.GetObject("qz.SmallImage")));
        this.ribbonButton68.Text = "{72FE1EDB-3789-4E52-BC14-09072ACC3694}";
        // 
        // ribbonButton69
        // 
        this.ribbonButton69.Name = "ra";
        this.ribbonButton69.SmallImage = ((System.Drawing.Image)(resources.GetObject("ra.SmallImage")));
        this.ribbonButton69.Text = "{F4534090-9DFF-430B-B23D-7F8999803EE3}";
        // 
        // ribbonButton70
        // 
        this.ribbonButton70.Name = "rb";
        this.ribbonButton70.SmallImage = ((System.Drawing.Image)(resources.GetObject("rb.SmallImage")));
        this.ribbonButton70.Text = "{8378C3F2-0039-43DA-917A-A8240F07FB37}";
        // 
        // ribbonButton71
        // 
        this.ribbonButton71.Name = "rc";
        this.ribbonButton71.SmallImage = ((System.Drawing.Image)(resources.GetObject("rc.SmallImage")));
        this.ribbonButton71.Text = "{3A302721-E5F7-4A4B-AD9E-6BE3DC1B101E}";
        // 
        // ribbonGroup72
        // 
        this.ribbonGroup72.Items.Add(this.ribbonButton73);
        this.ribbonGroup72.Items.Add(this.ribbonButton78);
        this.ribbonGroup72.Items.Add(this.ribbonToolBar117);
        this.ribbonGroup72.Name = "rd";
        this.ribbonGroup72.Text = "{AD0E73E4-00FF-47A2-A229-8B00F829C6C2}";
        // 
        // ribbonButton73
        // 
        this.ribbonButton73.LargeImage = ((System.Drawing.Image)(resources.GetObject("re.LargeImage")));
        this.ribbonButton73.Name = "re";
        this.ribbonButton73.SmallImage = ((System.Drawing.Image)(resources.GetObject("re.SmallImage")));
        this.ribbonButton73.Text = "{439FC649-0C81-48A9-AC50-8F83154045F9}";
        this.ribbonButton73.Visible = false;
        // 
        // ribbonButton78
        // 
        this.ribbonButton78.LargeImage = ((System.Drawing.Image)(resources.GetObject("rj.LargeImage")));
        this.ribbonButton78.Name = "rj";
        this.ribbonButton78.SmallImage = ((System.Drawing.Image)(resources.GetObject("rj.SmallImage")));
        this.ribbonButton78.Text = "{160971BF-09D2-44AA-A863-C94C6C44A715}";
        this.ribbonButton78.Visible = false;
        // 
        // ribbonToolBar117
        // 
        this.ribbonToolBar117.Items.Add(this.ribbonLabel126);
        this.ribbonToolBar117.Items.Add(this.ribbonToggle118);
        this.ribbonToolBar117.Items.Add(this.ribbonToggle120);
        this.ribbonToolBar117.Items.Add(this.ribbonToggle122);
        this.ribbonToolBar117.Items.Add(this.ribbonToggle121);
        this.ribbonToolBar117.Items.Add(this.ribbonToggle119);
        this.ribbonToolBar117.Items.Add(this.ribbonButton159);
        this.ribbonToolBar117.Name = "sw";
        // 
        // ribbonLabel126
        // 
        this.ribbonLabel126.Name = "tf";
        this.ribbonLabel126.Text = "{7C3B59DA-D64F-42D1-85BD-D4EDFC6A4416}";
        // 
        // ribbonToggle118
        // 
        this.ribbonToggle118.Name = "sx";
        this.ribbonToggle118.SmallImage = ((System.Drawing.Image)(resources.GetObject("sx.SmallImage")));
        this.ribbonToggle118.ToolTip = "{0B22F129-FD38-461A-951D-0A99DE2D1694}";
        // 
        // ribbonToggle120
        // 
        this.ribbonToggle120.Name = "sz";
        this.ribbonToggle120.SmallImage = ((System.Drawing.Image)(resources.GetObject("sz.SmallImage")));
        this.ribbonToggle120.ToolTip = "{AC6D3532-6428-4964-88FE-489FF145C8E8}";
        this.ribbonToggle120.Visible = false;
        // 
        // ribbonToggle122
        // 
        this.ribbonToggle122.Name = "tb";
        this.ribbonToggle122.SmallImage = ((System.Drawing.Image)(resources.GetObject("tb.SmallImage")));
        this.ribbonToggle122.ToolTip = "Ribbon_OrderAscTooltip";
        this.ribbonToggle122.Visible = false;
        // 
        // ribbonToggle121
        // 
        this.ribbonToggle121.Name = "ta";
        this.ribbonToggle121.SmallImage = ((System.Drawing.Image)(resources.GetObject("ta.SmallImage")));
        this.ribbonToggle121.ToolTip = "{97CC949F-0D00-4537-9CC8-58FA82CF12D7}";
        // 
        // ribbonToggle119
        // 
        this.ribbonToggle119.Name = "sy";
        this.ribbonToggle119.SmallImage = ((System.Drawing.Image)(resources.GetObject("sy.SmallImage")));
        this.ribbonToggle119.ToolTip = "{23C8075B-BBCF-4F37-A837-CBEE2C87FB51}";
        // 
        // ribbonButton159
        // 
        this.ribbonButton159.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold);
        this.ribbonButton159.Name = "um";
        this.ribbonButton159.SmallImage = ((System.Drawing.Image)(resources.GetObject("um.SmallImage")));
        // 
        // ribbonGroup97
        // 
        this.ribbonGroup97.Items.Add(this.ribbonSplitButton98);
        this.ribbonGroup97.Items.Add(this.ribbonSplitButton102);
        this.ribbonGroup97.Items.Add(this.ribbonButton105);
        this.ribbonGroup97.Name = "sc";
        this.ribbonGroup97.Text = "{BC353925-1EBF-436E-A763-E581451D9C82}";
        // 
        // ribbonSplitButton98
        // 
        this.ribbonSplitButton98.Items.Add(this.ribbonButton99);
        this.ribbonSplitButton98.Items.Add(this.ribbonButton100);
        this.ribbonSplitButton98.Items.Add(this.ribbonButton101);
        this.ribbonSplitButton98.Items.Add(this.ribbonSeparator110);
        this.ribbonSplitButton98.Items.Add(this.ribbonButton109);
        this.ribbonSplitButton98.Name = "sd";
        this.ribbonSplitButton98.SmallImage = ((System.Drawing.Image)(resources.GetObject("sd.SmallImage")));
        this.ribbonSplitButton98.Text = "Ribbon_SidebarProperties";
        this.ribbonSplitButton98.TextImageRelation = C1.Win.C1Ribbon.TextImageRelation.ImageBeforeText;
        this.ribbonSplitButton98.ToolTip = "Ribbon_SidebarPropertiesTooltip";
        // 
        // ribbonButton99
        // 
        this.ribbonButton99.Name = "se";
        this.ribbonButton99.SmallImage = ((System.Drawing.Image)(resources.GetObject("se.SmallImage")));
        this.ribbonButton99.Text = "Ribbon_Thumbnail";
        this.ribbonButton99.Visible = false;
        // 
        // ribbonButton100
        // 
        this.ribbonButton100.Name = "sf";
        this.ribbonButton100.SmallImage = ((System.Drawing.Image)(resources.GetObject("sf.SmallImage")));
        this.ribbonButton100.Text = "{C174C354-DF40-4AEE-8CBD-A751E5C6C7CC}";
        // 
        // ribbonButton101
        // 
        this.ribbonButton101.Name = "sg";
        this.ribbonButton101.SmallImage = ((System.Drawing.Image)(resources.GetObject("sg.SmallImage")));
        this.ribbonButton101.Text = "{00F718A1-B58D-4EC8-82D3-E7CD04894E58}";
        // 
        // ribbonSeparator110
        // 
        this.ribbonSeparator110.Name = "sp";
        this.ribbonSeparator110.Visible = false;
        // 
        // ribbonButton109
        // 
        this.ribbonButton109.Enabled = false;
        this.ribbonButton109.Name = "so";
        this.ribbonButton109.SmallImage = ((System.Drawing.Image)(resources.GetObject("so.SmallImage")));
        this.ribbonButton109.Text = "Ribbon_Filter";
        this.ribbonButton109.Visible = false;
        // 
        // ribbonSplitButton102
        // 
        this.ribbonSplitButton102.Items.Add(this.ribbonButton103);
        this.ribbonSplitButton102.Items.Add(this.ribbonButton104);
        this.ribbonSplitButton102.Name = "sh";
        this.ribbonSplitButton102.SmallImage = ((System.Drawing.Image)(resources.GetObject("sh.SmallImage")));
        this.ribbonSplitButton102.Text = "Ribbon_RelationProperties";
        this.ribbonSplitButton102.ToolTip = "Ribbon_RelationPropertiesTooltip";
        // 
        // ribbonButton103
        // 
        this.ribbonButton103.Name = "si";
        this.ribbonButton103.SmallImage = ((System.Drawing.Image)(resources.GetObject("si.SmallImage")));
        this.ribbonButton103.Text = "Ribbon_ParentRelations";
        // 
        // ribbonButton104
        // 
        this.ribbonButton104.Name = "sj";
        this.ribbonButton104.SmallImage = ((System.Drawing.Image)(resources.GetObject("sj.SmallImage")));
        this.ribbonButton104.Text = "{650BA203-3966-4114-ABC0-9A899E21E6DC}";
        // 
        // ribbonButton105
        // 
        this.ribbonButton105.Name = "sk";
        this.ribbonButton105.SmallImage = ((System.Drawing.Image)(resources.GetObject("sk.SmallImage")));
        this.ribbonButton105.Text = "Ribbon_RecentItems";
        this.ribbonButton105.ToolTip = "Ribbon_RecentItemsTooltip";
        // 
        // ribbonGroup127
        // 
        this.ribbonGroup127.Items.Add(this.ribbonSplitButton128);
        this.ribbonGroup127.Name = "tg";
        this.ribbonGroup127.Text = "{D69E3039-86EC-46E1-B53B-3729B405B412}";
        this.ribbonGroup127.Visible = false;
        // 
        // ribbonSplitButton128
        // 
        this.ribbonSplitButton128.Items.Add(this.ribbonButton129);
        this.ribbonSplitButton128.Items.Add(this.ribbonButton130);
        this.ribbonSplitButton128.LargeImage = ((System.Drawing.Image)(resources.GetObject("th.LargeImage")));
        this.ribbonSplitButton128.Name = "th";
        this.ribbonSplitButton128.SmallImage = ((System.Drawing.Image)(resources.GetObject("th.SmallImage")));
        this.ribbonSplitButton128.Text = "{E569837C-2BC0-4D61-855F-3FE070E53E25}";
        // 
        // ribbonButton129
        // 
        this.ribbonButton129.Name = "ti";
        this.ribbonButton129.SmallImage = ((System.Drawing.Image)(resources.GetObject("ti.SmallImage")));
        this.ribbonButton129.Text = "{E569837C-2BC0-4D61-855F-3FE070E53E25}";
        // 
        // ribbonButton130
        // 
        this.ribbonButton130.Name = "tj";
        this.ribbonButton130.SmallImage = ((System.Drawing.Image)(resources.GetObject("tj.SmallImage")));
        this.ribbonButton130.Text = "{E3CD0CB3-C990-4B29-8302-CEF039CD6E20}";
        // 
        // ribbonGroup83
        // 
        this.ribbonGroup83.Items.Add(this.ribbonButton84);
        this.ribbonGroup83.Name = "ro";
        this.ribbonGroup83.Text = "Ribbon_SeccionHelp";
        // 
        // ribbonButton84
        // 
        this.ribbonButton84.LargeImage = ((System.Drawing.Image)(resources.GetObject("rp.LargeImage")));
        this.ribbonButton84.Name = "rp";
        this.ribbonButton84.SmallImage = ((System.Drawing.Image)(resources.GetObject("rp.SmallImage")));
        this.ribbonButton84.Text = "Ribbon_HelpMenu";
        this.ribbonButton84.ToolTip = "Ribbon_HelpMenuTooltip";
        // 
        // ribbonGroup112
        // 
        this.ribbonGroup112.Items.Add(this.ribbonSplitButton106);
        this.ribbonGroup112.Name = "sr";
        this.ribbonGroup112.Text = "Ribbon_SeccionNew";
        this.ribbonGroup112.ToolTip = "Ribbon_OptionsMenuFil";
        this.ribbonGroup112.Visible = false;
        // 
        // ribbonSplitButton106
        // 
        this.ribbonSplitButton106.Items.Add(this.ribbonButton107);
        this.ribbonSplitButton106.Items.Add(this.ribbonButton108);
        this.ribbonSplitButton106.LargeImage = ((System.Drawing.Image)(resources.GetObject("sl.LargeImage")));
        this.ribbonSplitButton106.Name = "sl";
        this.ribbonSplitButton106.SmallImage = ((System.Drawing.Image)(resources.GetObject("sl.SmallImage")));
        this.ribbonSplitButton106.Text = "Language_Administration";
        // 
        // ribbonButton107
        // 
        this.ribbonButton107.Name = "sm";
        this.ribbonButton107.SmallImage = ((System.Drawing.Image)(resources.GetObject("sm.SmallImage")));
        this.ribbonButton107.Text = "Ribbon_AddNewStructure";
        // 
        // ribbonButton108
        // 
        this.ribbonButton108.Name = "sn";
        this.ribbonButton108.SmallImage = ((System.Drawing.Image)(resources.GetObject("sn.SmallImage")));
        this.ribbonButton108.Text = "Ribbon_AddNewPhysicalSupport";
        // 
        // ribbonGroup74
        // 
        this.ribbonGroup74.Items.Add(this.ribbonButton94);
        this.ribbonGroup74.Name = "rf";
        this.ribbonGroup74.Text = "Ribbon_SeccionNew";
        // 
        // ribbonButton94
        // 
        this.ribbonButton94.Name = "rz";
        this.ribbonButton94.SmallImage = ((System.Drawing.Image)(resources.GetObject("rz.SmallImage")));
        this.ribbonButton94.Click += new System.EventHandler(this.ribbonButton94_Click);
        // 
        // dockingTabPage19
        // 
        this.dockingTabPage19.AllowDrop = true;
        this.dockingTabPage19.Location = new System.Drawing.Point(0, 0);
        this.dockingTabPage19.Name = "pc";
        this.dockingTabPage19.Size = new System.Drawing.Size(0, 0);
        this.dockingTabPage19.TabIndex = 0;
        // 
        // tabs
        // 
        this.tabs.Alignment = System.Windows.Forms.TabAlignment.Bottom;
        this.tabs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                    | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
        this.tabs.ItemSize = new System.Drawing.Size(1, 1);
        this.tabs.Location = new System.Drawing.Point(0, 156);
        this.tabs.Name = "rm";
        this.tabs.ShowSingleTab = false;
        this.tabs.Size = new System.Drawing.Size(1161, 1220);
        this.tabs.TabIndex = 1;
        this.tabs.TabsHeadersVisible = false;
        this.tabs.TabsSpacing = 5;
        this.tabs.TabStyle = C1.Win.C1Command.TabStyleEnum.Office2007;
        this.tabs.VisualStyleBase = C1.Win.C1Command.VisualStyle.Office2007Blue;
        // 
        // ribbonLabel116
        // 
        this.ribbonLabel116.Name = "sv";
        this.ribbonLabel116.Text = "Added";
        // 
        // MainForm2
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
        this.ClientSize = new System.Drawing.Size(1161, 732);
        this.Controls.Add(this.statusBar);
        this.Controls.Add(this.tabs);
        this.Controls.Add(this.ribbon);
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
        this.Name = "s";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = "{4BBFE38C-E4A3-4E39-9E46-2F435169B12F}";
        this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
        ((System.ComponentModel.ISupportInitialize)(statusBar)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(commandHolder)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(ribbon)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(tabs)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();

    }
}
