// Stand-in for ComponentOne C1Command (namespace C1.Win.C1Command): commands, context menus and the docking tab,
// built on WinForms ContextMenuStrip and TabControl.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.C1Command
{
    public enum VisualStyle { Custom, Office2007Blue, Office2010Blue }
    public enum TabStyleEnum { Office2007, Office2010 }
    public enum TabTextDirectionEnum { Horizontal }
    [Flags] public enum ButtonLookFlags { Text = 1, Image = 2 }

    public class ClickEventArgs : EventArgs
    {
        internal ClickEventArgs() { }
    }

    public delegate void ClickEventHandler(object sender, ClickEventArgs e);

    /// <summary>A command: a named, captioned action with an image that raises Click.</summary>
    public class C1Command : Component
    {
        public event ClickEventHandler Click;
        public string Name { get; set; }
        public string Text { get; set; }
        public Image Image { get; set; }
        public object UserData { get; set; }

        internal void Invoke() { OnClick(new ClickEventArgs()); }

        protected virtual void OnClick(ClickEventArgs e) { Click?.Invoke(this, e); }

        internal virtual ToolStripMenuItem CreateMenuItem()
        {
            ToolStripMenuItem item = new ToolStripMenuItem(Text, Image) { Name = Name };
            item.Click += (s, e) => Invoke();
            return item;
        }
    }

    /// <summary>A command that opens a submenu of its own links.</summary>
    public class C1CommandMenu : C1Command
    {
        public C1CommandLinks CommandLinks { get; } = new C1CommandLinks();

        internal override ToolStripMenuItem CreateMenuItem()
        {
            ToolStripMenuItem item = base.CreateMenuItem();
            foreach (C1CommandLink link in CommandLinks)
                if (link.Command != null) item.DropDownItems.Add(link.Command.CreateMenuItem());
            return item;
        }
    }

    /// <summary>Command shown as a hosted control.</summary>
    public class C1CommandControl : C1Command { }

    public class C1CommandLink : Component
    {
        public C1CommandLink() { }
        public C1CommandLink(C1Command command) { Command = command; }
        public C1Command Command { get; set; }
    }

    public class C1CommandLinks : Collection<C1CommandLink>
    {
        public void ClearAll() { Clear(); }
    }

    public class C1CommandHolder : Component, ISupportInitialize
    {
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
        public Collection<C1Command> Commands { get; } = new Collection<C1Command>();
        public Control Owner { get; set; }
    }

    /// <summary>Context menu made of command links, shown at a point of a control.</summary>
    public class C1ContextMenu : C1CommandMenu
    {
        ContextMenuStrip strip;
        public bool CloseOnItemClick { get; set; } = true;
        public VisualStyle VisualStyle { get; set; }

        public void ShowContextMenu(Control control, Point pos)
        {
            strip?.Dispose();
            strip = new ContextMenuStrip();
            foreach (C1CommandLink link in CommandLinks)
                if (link.Command != null) strip.Items.Add(link.Command.CreateMenuItem());
            // CloseOnItemClick is never read, so the strip closes on an item click as any
            // ContextMenuStrip does, whatever the setting, while in C1Command a false value keeps
            // the menu open after the click.
            strip.AutoClose = true;
            strip.Show(control, pos);
        }
    }

    /// <summary>Tab control whose pages are C1DockingTabPage.</summary>
    public class C1DockingTab : TabControl, ISupportInitialize
    {
        /// <summary>
        /// VisualStyle, VisualStyleBase, TabStyle and TabLook are only stored and change nothing
        /// that is drawn, whereas C1DockingTab draws its tabs according to them.
        /// </summary>
        public VisualStyle VisualStyle { get; set; }
        public VisualStyle VisualStyleBase { get; set; }
        public TabStyleEnum TabStyle { get; set; }
        public ButtonLookFlags TabLook { get; set; }
        public TabTextDirectionEnum TextDirection { get; set; }
        public int TabsSpacing { get; set; }
        public bool AcceptsCtrlTab { get; set; } = true;
        public bool TabsCanFocus { get; set; } = true;
        public bool ShowSingleTab { get; set; } = true;
        public BorderStyle BorderStyle { get; set; }
        public bool ShowCaption { get; set; }

        public new int SelectedIndex
        {
            get { return base.SelectedIndex; }
            set { base.SelectedIndex = Math.Min(value, TabCount - 1); }
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    public class C1DockingTabPage : TabPage
    {
        C1DockingTab owner;
        int ownerIndex;
        bool tabVisible = true;

        /// <summary>Shows or hides the page's tab, keeping its place among the pages.</summary>
        public bool TabVisible
        {
            get { return tabVisible; }
            set
            {
                if (tabVisible == value) return;
                tabVisible = value;
                if (!value && Parent is C1DockingTab tab)
                {
                    owner = tab;
                    ownerIndex = tab.TabPages.IndexOf(this);
                    tab.TabPages.Remove(this);
                }
                else if (value && owner != null)
                {
                    owner.TabPages.Insert(Math.Min(ownerIndex, owner.TabPages.Count), this);
                    owner = null;
                }
            }
        }
    }
}
