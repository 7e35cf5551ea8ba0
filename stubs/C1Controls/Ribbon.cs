// Stand-in for ComponentOne C1Ribbon (namespace C1.Win.C1Ribbon): ribbon form, ribbon, status bar and ribbon items,
// shown with WinForms tool strips (a tab page per ribbon tab, a captioned tool strip per group).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.C1Ribbon
{
    public enum TextImageRelation { ImageBeforeText }

    /// <summary>Form that hosts a ribbon; BackgroundColor is its client back color.</summary>
    public class C1RibbonForm : Form
    {
        public Color BackgroundColor { get { return BackColor; } set { BackColor = value; } }
    }

    public class ImageEntry
    {
        readonly string key;
        readonly Image image;
        public ImageEntry(string key, Image image) { this.key = key; this.image = image; }
    }

    /// <summary>
    /// These settings are only stored and nothing in this stub reads them, while C1Ribbon applies
    /// them to the tool tips it shows.
    /// </summary>
    public class ToolTipSettings
    {
        public Color BorderColor { get; set; }
        public bool Shadow { get; set; }
        public bool StripAmpersands { get; set; }
        public int AutomaticDelay { get; set; }
        public List<ImageEntry> Images { get; } = new List<ImageEntry>();
    }

    /// <summary>Base of every ribbon element; shows itself as one tool strip item.</summary>
    public class RibbonItem : Component
    {
        string _text = "", _toolTip = "";
        bool _visible = true, _enabled = true;
        Image _small, _large;
        internal ToolStripItem view;
        internal Action changed;

        public event EventHandler Click;

        public bool IsDisposed { get; private set; }
        public string Name { get; set; }
        public object Tag { get; set; }
        public Font Font { get; set; }
        TextImageRelation? _relation;
        public TextImageRelation TextImageRelation { get { return _relation ?? TextImageRelation.ImageBeforeText; } set { _relation = value; Sync(); } }
        public string Text { get { return _text; } set { _text = value ?? ""; Sync(); } }
        public string ToolTip { get { return _toolTip; } set { _toolTip = value ?? ""; Sync(); } }
        public bool Visible { get { return _visible; } set { _visible = value; Sync(); } }
        public bool Enabled { get { return _enabled; } set { _enabled = value; Sync(); } }
        public Image SmallImage { get { return _small; } set { _small = value; Sync(); } }
        public Image LargeImage { get { return _large; } set { _large = value; Sync(); } }

        internal virtual ToolStripItem CreateView(bool inMenu)
        {
            if (inMenu) return new ToolStripMenuItem();
            return new ToolStripButton { TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText };
        }

        internal ToolStripItem GetView(bool inMenu)
        {
            if (view == null)
            {
                view = CreateView(inMenu);
                view.Tag = this;
                // A split button's Click is its button part; the arrow only opens the list.
                if (view is ToolStripSplitButton split) split.ButtonClick += (s, e) => OnClick(e);
                else view.Click += (s, e) => OnClick(e);
                Sync();
                AfterCreate();
            }
            return view;
        }

        internal virtual void Sync()
        {
            if (view == null) return;
            view.Name = Name;
            view.Text = _text;
            view.ToolTipText = _toolTip;
            view.Available = _visible;
            view.Enabled = _enabled;
            if (Font != null) view.Font = Font;
            view.ImageScaling = ToolStripItemImageScaling.None;
            if (_relation.HasValue) view.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            if (!(view is ToolStripControlHost))
                view.Image = (view.Owner is ToolStripDropDown || view.Owner is StatusStrip ? _small ?? _large : _large ?? _small);
            if (view.Image != null && view.TextImageRelation == System.Windows.Forms.TextImageRelation.ImageAboveText && view.Owner != null && !(view.Owner is ToolStripDropDown) && !(view.Owner is StatusStrip))
            {
                // A large button: image over its caption, sized here since the strip's layout leaves it one line high.
                Size text = TextRenderer.MeasureText(_text, view.Font);
                view.AutoSize = false;
                view.Size = new Size(Math.Max(text.Width, view.Image.Width) + 12, view.Image.Height + text.Height + 8);
            }
            // A group lays itself out again when an item's text, image or visibility changes.
            (view.Owner?.Tag as Action)?.Invoke();
        }

        internal virtual void AfterCreate() { }

        protected override void Dispose(bool disposing)
        {
            IsDisposed = true;
            view?.Dispose();
            base.Dispose(disposing);
        }

        protected virtual void OnClick(EventArgs e) { Click?.Invoke(this, e); }
    }

    public class RibbonItemCollection : Collection<RibbonItem>
    {
        internal Action changed;
        internal RibbonItemCollection(Action changed) { this.changed = changed; }
        protected override void InsertItem(int index, RibbonItem item) { base.InsertItem(index, item); item.changed = changed; changed?.Invoke(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); changed?.Invoke(); }
        protected override void ClearItems() { base.ClearItems(); changed?.Invoke(); }
    }

    public class RibbonButton : RibbonItem { }

    public class RibbonToggleButton : RibbonItem
    {
        bool _pressed;
        public string ToggleGroupName { get; set; }
        public bool Pressed
        {
            get { return _pressed; }
            set
            {
                if (_pressed == value) return;
                _pressed = value;
                // A button of a toggle group releases the others of its group.
                ToolStrip owner = view?.Owner;
                if (value && !string.IsNullOrEmpty(ToggleGroupName) && owner != null)
                    foreach (ToolStripItem other in owner.Items)
                        if (other != view && other.Tag is RibbonToggleButton t && t.ToggleGroupName == ToggleGroupName)
                            t.Pressed = false;
                Sync();
            }
        }

        internal override void Sync()
        {
            base.Sync();
            if (view is ToolStripButton b) b.Checked = _pressed;
            else if (view is ToolStripMenuItem m) m.Checked = _pressed;
        }

        protected override void OnClick(EventArgs e)
        {
            // A button of a toggle group stays down when clicked again.
            Pressed = !string.IsNullOrEmpty(ToggleGroupName) || !Pressed;
            base.OnClick(e);
        }
    }

    public class RibbonCheckBox : RibbonItem
    {
        bool _checked;
        public event EventHandler CheckedChanged;
        public bool Checked
        {
            get { return _checked; }
            set
            {
                if (_checked == value) return;
                _checked = value;
                Sync();
                CheckedChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        internal override ToolStripItem CreateView(bool inMenu)
        {
            return new ToolStripButton { TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText };
        }

        protected override void OnClick(EventArgs e)
        {
            Checked = !Checked;
            base.OnClick(e);
        }

        internal override void Sync()
        {
            base.Sync();
            if (view == null) return;
            // Shown as a button with a check box glyph before its text.
            Bitmap glyph = new Bitmap(13, 13);
            using (Graphics g = Graphics.FromImage(glyph))
                ControlPaint.DrawCheckBox(g, new Rectangle(0, 0, 13, 13), (_checked ? ButtonState.Checked : ButtonState.Normal) | ButtonState.Flat);
            view.Image = glyph;
        }
    }

    public class RibbonLabel : RibbonItem
    {
        internal override ToolStripItem CreateView(bool inMenu) { return new ToolStripLabel { TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText }; }
    }

    public class RibbonSeparator : RibbonItem
    {
        internal override ToolStripItem CreateView(bool inMenu) { return new ToolStripSeparator(); }
    }

    public class RibbonTextBox : RibbonItem
    {
        public event EventHandler ChangeCommitted;
        public int TextAreaWidth { get; set; }

        internal override ToolStripItem CreateView(bool inMenu)
        {
            ToolStripTextBox box = new ToolStripTextBox();
            // The typed text is committed on Enter or when the box loses focus.
            box.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) Commit(box); };
            box.Leave += (s, e) => Commit(box);
            return box;
        }

        void Commit(ToolStripTextBox box)
        {
            if (box.Text == Text) return;
            Text = box.Text;
            ChangeCommitted?.Invoke(this, EventArgs.Empty);
        }

        internal override void Sync()
        {
            base.Sync();
            if (view is ToolStripTextBox box && TextAreaWidth > 0) box.Width = TextAreaWidth;
        }
    }

    public class RibbonTrackBar : RibbonItem
    {
        int _value, _min, _max = 10;
        public string Description { get; set; }
        public int TickFrequency { get; set; }
        public int Width { get; set; }
        public int Minimum { get { return _min; } set { _min = value; Sync(); } }
        public int Maximum { get { return _max; } set { _max = value; Sync(); } }
        public int Value
        {
            get { return _value; }
            set
            {
                if (_value == value) return;
                _value = value;
                Sync();
            }
        }

        internal override ToolStripItem CreateView(bool inMenu)
        {
            TrackBar bar = new TrackBar { AutoSize = false, Height = 22, TickStyle = TickStyle.None };
            bar.ValueChanged += (s, e) => Value = bar.Value;
            return new ToolStripControlHost(bar);
        }

        internal override void Sync()
        {
            base.Sync();
            if (view is ToolStripControlHost h && h.Control is TrackBar bar)
            {
                bar.Minimum = Math.Min(_min, _max);
                bar.Maximum = Math.Max(_min, _max);
                bar.Value = Math.Max(bar.Minimum, Math.Min(bar.Maximum, _value));
                if (TickFrequency > 0) bar.TickFrequency = TickFrequency;
                if (Width > 0) h.Width = Width;
            }
        }
    }

    public class RibbonProgressBar : RibbonItem
    {
        int _value, _min, _max = 100;
        public int Step { get; set; } = 10;
        public int Minimum { get { return _min; } set { _min = value; Sync(); } }
        public int Maximum { get { return _max; } set { _max = value; Sync(); } }
        public int Value { get { return _value; } set { _value = value; Sync(); } }

        internal override ToolStripItem CreateView(bool inMenu) { return new ToolStripProgressBar(); }

        internal override void Sync()
        {
            base.Sync();
            if (view is ToolStripProgressBar p)
            {
                p.Minimum = Math.Min(_min, _max);
                p.Maximum = Math.Max(_min, _max);
                p.Value = Math.Max(p.Minimum, Math.Min(p.Maximum, _value));
                p.Step = Step;
            }
        }
    }

    /// <summary>Button with a drop-down list of items.</summary>
    public class RibbonSplitButton : RibbonItem
    {
        public RibbonSplitButton() { Items = new RibbonItemCollection(() => { changed?.Invoke(); Fill(); }); }
        public RibbonItemCollection Items { get; }
        public bool DroppedDown
        {
            get { return view is ToolStripDropDownItem d && d.DropDown.Visible; }
            set { if (view is ToolStripDropDownItem d) { if (value) d.ShowDropDown(); else d.HideDropDown(); } }
        }

        internal override ToolStripItem CreateView(bool inMenu)
        {
            ToolStripDropDownItem d = inMenu ? (ToolStripDropDownItem)new ToolStripMenuItem()
                : new ToolStripSplitButton { TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText };
            return d;
        }

        internal override void AfterCreate() { Fill(); }

        void Fill()
        {
            if (!(view is ToolStripDropDownItem d)) return;
            d.DropDownItems.Clear();
            foreach (RibbonItem item in Items) { d.DropDownItems.Add(item.GetView(true)); item.Sync(); }
        }
    }

    /// <summary>Row of small items inside a group.</summary>
    public class RibbonToolBar : RibbonItem
    {
        public RibbonToolBar() { Items = new RibbonItemCollection(() => changed?.Invoke()); }
        public RibbonItemCollection Items { get; }
    }

    public class RibbonGroup : RibbonItem
    {
        internal Label captionLabel;
        internal bool shown;
        public RibbonGroup() { Items = new RibbonItemCollection(() => changed?.Invoke()); }
        public RibbonItemCollection Items { get; }

        internal override void Sync()
        {
            if (captionLabel != null) captionLabel.Text = Text;
            if (shown != Visible) changed?.Invoke();
        }
    }

    public class RibbonTab : RibbonItem
    {
        public RibbonTab() { Groups = new RibbonGroupCollection(() => changed?.Invoke()); }
        public RibbonGroupCollection Groups { get; }
        internal TabPage page;
        internal bool shown;

        internal override void Sync()
        {
            if (page != null) page.Text = Text;
            if (shown != Visible) changed?.Invoke();
        }
    }

    public class RibbonGroupCollection : Collection<RibbonGroup>
    {
        readonly Action changed;
        internal RibbonGroupCollection(Action changed) { this.changed = changed; }
        protected override void InsertItem(int index, RibbonGroup item) { base.InsertItem(index, item); item.changed = changed; changed?.Invoke(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); changed?.Invoke(); }
    }

    public class RibbonTabCollection : Collection<RibbonTab>
    {
        readonly Action changed;
        internal RibbonTabCollection(Action changed) { this.changed = changed; }
        protected override void InsertItem(int index, RibbonTab item) { base.InsertItem(index, item); item.changed = changed; changed?.Invoke(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); changed?.Invoke(); }

        public RibbonTab this[string name]
        {
            get
            {
                foreach (RibbonTab tab in this) if (tab.Name == name) return tab;
                return null;
            }
        }
    }

    public class RibbonApplicationMenu : RibbonItem
    {
        /// <summary>
        /// Only stored: here the application menu is a single button on the top strip, with no
        /// drop-down whose width this could set, unlike C1Ribbon's application menu.
        /// </summary>
        public int DropDownWidth { get; set; }
    }

    public class RibbonQat : RibbonItem { }

    public class RibbonConfigToolBar : RibbonItem
    {
        public RibbonConfigToolBar() { Items = new RibbonItemCollection(() => changed?.Invoke()); }
        public RibbonItemCollection Items { get; }
    }

    /// <summary>The ribbon: one tab page per visible tab, each showing its groups side by side.</summary>
    public class C1Ribbon : Control, ISupportInitialize
    {
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
        readonly TabControl tabControl = new TabControl { Dock = DockStyle.Fill };
        readonly ToolStrip topStrip = new ToolStrip { Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden, RenderMode = ToolStripRenderMode.System };
        bool building;
        RibbonApplicationMenu _appMenu;
        RibbonConfigToolBar _config;
        RibbonQat _qat;

        public event EventHandler SelectedTabChanged;

        public C1Ribbon()
        {
            Tabs = new RibbonTabCollection(Rebuild);
            Dock = DockStyle.Top;
            Height = 118;
            Controls.Add(tabControl);
            Controls.Add(topStrip);
            tabControl.SelectedIndexChanged += (s, e) => { if (!building) SelectedTabChanged?.Invoke(this, EventArgs.Empty); };
        }

        public RibbonTabCollection Tabs { get; }
        public ToolTipSettings ToolTipSettings { get; } = new ToolTipSettings();
        public RibbonApplicationMenu ApplicationMenuHolder { get { return _appMenu; } set { _appMenu = value; if (value != null) value.changed = Rebuild; Rebuild(); } }
        public RibbonConfigToolBar ConfigToolBarHolder { get { return _config; } set { _config = value; if (value != null) value.changed = Rebuild; Rebuild(); } }
        /// <summary>
        /// The holder is kept, and a change to it rebuilds the ribbon, but Rebuild never adds it to
        /// any strip. In this stub no quick access toolbar is shown, unlike C1Ribbon.
        /// </summary>
        public RibbonQat QatHolder { get { return _qat; } set { _qat = value; if (value != null) value.changed = Rebuild; Rebuild(); } }

        public int SelectedTabIndex
        {
            get { RibbonTab t = SelectedTab; return t == null ? -1 : Tabs.IndexOf(t); }
            set { if (value >= 0 && value < Tabs.Count) SelectedTab = Tabs[value]; }
        }

        public RibbonTab SelectedTab
        {
            get { return tabControl.SelectedTab?.Tag as RibbonTab; }
            set { if (value?.page != null && tabControl.TabPages.Contains(value.page)) tabControl.SelectedTab = value.page; }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            Rebuild();
        }

        /// <summary>Lays the tabs, groups and items out again after the collections changed.</summary>
        void Rebuild()
        {
            if (!IsHandleCreated || building) return;
            building = true;
            RibbonTab selected = SelectedTab;
            SuspendLayout();
            topStrip.Items.Clear();
            if (_appMenu != null && _appMenu.Visible) topStrip.Items.Add(_appMenu.GetView(false));
            if (_config != null && _config.Visible)
                foreach (RibbonItem item in _config.Items) { ToolStripItem v = item.GetView(false); v.Alignment = ToolStripItemAlignment.Right; topStrip.Items.Add(v); }
            topStrip.Visible = topStrip.Items.Count > 0;
            tabControl.TabPages.Clear();
            foreach (RibbonTab tab in Tabs)
            {
                tab.changed = Rebuild;
                tab.shown = tab.Visible;
                if (!tab.Visible) continue;
                if (tab.page == null) tab.page = new TabPage { Tag = tab };
                tab.page.Text = tab.Text;
                tab.page.Name = tab.Name;
                tab.page.Controls.Clear();
                FlowLayoutPanel flow = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false, AutoScroll = true };
                foreach (RibbonGroup group in tab.Groups)
                {
                    group.changed = Rebuild;
                    group.shown = group.Visible;
                    if (group.Visible) flow.Controls.Add(BuildGroup(group));
                }
                tab.page.Controls.Add(flow);
                tabControl.TabPages.Add(tab.page);
            }
            if (selected?.page != null && tabControl.TabPages.Contains(selected.page)) tabControl.SelectedTab = selected.page;
            ResumeLayout();
            building = false;
        }

        Control BuildGroup(RibbonGroup group)
        {
            ToolStrip strip = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden, Dock = DockStyle.None, RenderMode = ToolStripRenderMode.System, CanOverflow = false, AutoSize = true, Location = Point.Empty, ImageScalingSize = new Size(32, 32) };
            foreach (RibbonItem item in group.Items)
            {
                item.changed = Rebuild;
                if (item is RibbonToolBar bar)
                    foreach (RibbonItem sub in bar.Items) { sub.changed = Rebuild; strip.Items.Add(sub.GetView(false)); sub.Sync(); }
                else { strip.Items.Add(item.GetView(false)); item.Sync(); }
            }
            Label caption = new Label { Dock = DockStyle.Bottom, Text = group.Text, TextAlign = ContentAlignment.MiddleCenter, Height = 16, ForeColor = SystemColors.GrayText };
            group.captionLabel = caption;
            Panel panel = new Panel { BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle, Margin = new Padding(2), Name = group.Name };
            panel.Controls.Add(strip);
            panel.Controls.Add(caption);
            Action fit = () =>
            {
                // Sized from its items: the strip's own measure ignores the large buttons' height.
                Size pref = new Size(8, 25);
                foreach (ToolStripItem v in strip.Items)
                {
                    if (!v.Available) continue;
                    Size ps = v.AutoSize ? v.GetPreferredSize(Size.Empty) : v.Size;
                    pref = new Size(pref.Width + ps.Width + v.Margin.Horizontal, Math.Max(pref.Height, ps.Height + v.Margin.Vertical + 4));
                }
                strip.AutoSize = false;
                strip.Size = pref;
                panel.Size = new Size(Math.Max(pref.Width, TextRenderer.MeasureText(caption.Text, caption.Font).Width + 8) + 4, Math.Max(pref.Height, 56) + caption.Height + 4);
            };
            fit();
            strip.Tag = fit;
            caption.TextChanged += (s, e) => fit();
            return panel;
        }
    }

    /// <summary>Status bar with items on its left and right panes.</summary>
    public class C1StatusBar : StatusStrip, ISupportInitialize
    {
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
        readonly ToolStripStatusLabel spring = new ToolStripStatusLabel { Spring = true };

        public C1StatusBar()
        {
            LeftPaneItems = new RibbonItemCollection(Rebuild);
            RightPaneItems = new RibbonItemCollection(Rebuild);
            Dock = DockStyle.Bottom;
            Rebuild();
        }

        public RibbonItemCollection LeftPaneItems { get; }
        public RibbonItemCollection RightPaneItems { get; }
        /// <summary>
        /// Only stored: the right pane here is only as wide as its items need, after the spring
        /// label takes the free space, while C1StatusBar sizes that pane from this value.
        /// </summary>
        public int RightPaneWidth { get; set; }

        void Rebuild()
        {
            Items.Clear();
            foreach (RibbonItem item in LeftPaneItems) Add(item);
            Items.Add(spring);
            foreach (RibbonItem item in RightPaneItems) Add(item);
        }

        void Add(RibbonItem item)
        {
            item.changed = Rebuild;
            ToolStripItem v = item.GetView(false);
            v.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            Items.Add(v);
            item.Sync();
        }
    }
}
