/*
 * A SplitContainer that collapses one side when a collapsable panel inside that side is minimized,
 * and brings the side back when the panel is restored. Two flags record which sides are hidden and
 * are copied to Panel1Collapsed and Panel2Collapsed after each change. When a hide finds the other
 * side already hidden, it raises SplitterCollapsed. An ancestor CollapsableSplitter subscribed to
 * that event collapses the side holding this splitter, so the collapse climbs through nested
 * splitters, and every restore raises SplitterRestored to undo it the same way. Panels register on
 * their own load; this splitter registers with its nearest splitter ancestor on its first resize
 * that has a Parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Elredor.Common.Controls
{
    public class CollapsableSplitter : System.Windows.Forms.SplitContainer, ICollapsableSplitter
    {
        #region Events

        public event EventHandler SplitterCollapsed;
        public event EventHandler SplitterRestored;

        #endregion

        #region Attributes Properties
        /// <summary>
        /// Set once the ancestor lookup has run, so the walk happens at most once even if no
        /// ancestor splitter was found.
        /// </summary>
        private bool collapsable_parent_find;
        private List<ICollpasablePanel> collapsable_panels;
        private List<ICollapsableSplitter> collapsable_splitters;
        /// <summary>
        /// true while this side holds a minimized panel or a fully collapsed nested splitter.
        /// </summary>
        private bool panel1_hide;
        private bool panel2_hide;
        #endregion

        #region Construction and Initializing Methods
        public CollapsableSplitter()
        {
            this.collapsable_parent_find = false;
            this.collapsable_panels = new List<ICollpasablePanel>();
            this.collapsable_splitters = new List<ICollapsableSplitter>();
            this.panel1_hide = false;
            this.panel2_hide = false;
        }
        #endregion

        #region Implementation Methods

        /// <summary>
        /// Set the current panel collapsed
        /// </summary>
        /// <param name="panel"></param>
        public bool HideCollapsablePanel(Control panel)
        {
            // The side is found by a recursive search of each side's controls by Name, so bound
            // panels need names that are unique within the splitter; a name found in both sides
            // sets both flags. Example: Panel2 is already hidden and a panel in Panel1 is
            // minimized, so fire_event becomes true, both flags are true, SplitterCollapsed is
            // raised, and true is returned.
            bool fire_event = false;
            if (panel != null)
            {
                if (this.Panel1.Controls.Find(panel.Name, true).Length > 0)
                {
                    if (this.panel2_hide == true) fire_event = true;
                    this.panel1_hide = true;
                }
                if (this.Panel2.Controls.Find(panel.Name, true).Length > 0)
                {
                    if (this.panel1_hide == true) fire_event = true;
                    this.panel2_hide = true;
                }
                this.Panel1Collapsed = this.panel1_hide;
                this.Panel2Collapsed = this.panel2_hide;
            }
            else
            {
                // Reached when a handler passes a null sender or a caller passes null.
                throw new Exception("Panel non definito");
            }

            if (fire_event)
            {
                this.OnSplitterCollapsed(new EventArgs());
            }
            return fire_event;
        }

        /// <summary>
        /// Restore the collapsed panel
        /// </summary>
        /// <param name="panel"></param>
        public bool RestoreCollapsablePanel(Control panel)
        {
            // Clears the flag of the side holding the control. SplitterRestored is raised on every
            // non-null call, even while the other side stays hidden, so an ancestor splitter also
            // uncollapses its side. Always returns true.
            if (panel != null)
            {
                if (this.Panel1.Controls.Find(panel.Name, true).Length > 0)
                {
                    this.panel1_hide = false;
                }
                if (this.Panel2.Controls.Find(panel.Name, true).Length > 0)
                {
                    this.panel2_hide = false;
                }
                this.Panel1Collapsed = this.panel1_hide;
                this.Panel2Collapsed = this.panel2_hide;

                this.OnSplitterRestored(new EventArgs());
            }
            else
            {
                throw new Exception("Panel non definito");
            }
            return true;
        }
        
        /// <summary>
        /// Called by CollapsablePanel when it finds this splitter as an ancestor; both events are
        /// hooked, so minimize and restore are both followed.
        /// </summary>
        public void AddCollapsablePanel(ICollpasablePanel panel)
        {
            if (!this.collapsable_panels.Contains(panel))
            {
                panel.PanelMinimized += PanelMinimized;
                panel.PanelRestored += PanelRestored;
            }
        }

        /// <summary>
        /// Called by a nested CollapsableSplitter on its first resize, so this splitter follows
        /// that splitter's collapse and restore.
        /// </summary>
        public void AddCollapsableSplitter(ICollapsableSplitter splitter)
        {
            if (!this.collapsable_splitters.Contains(splitter))
            {
                splitter.SplitterCollapsed += SpliterCollapsed;
                splitter.SplitterRestored += SpliterRestored;
            }
        }
        public virtual void OnSplitterCollapsed(EventArgs e)
        {
            if (this.SplitterCollapsed != null)
            {
                this.SplitterCollapsed(this, e);
            }
        }

        public virtual void OnSplitterRestored(EventArgs e)
        {
            if (this.SplitterRestored != null)
            {
                this.SplitterRestored(this, e);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Parent is null during construction, so the lookup is deferred until a resize happens
        /// after the control has a parent. The flag is set before the walk, so the walk is not
        /// repeated.
        /// </summary>
        private void NotifyToParentSplitters()
        {
            if (!this.collapsable_parent_find && this.Parent != null)
            {
                this.collapsable_parent_find = true;
                this.FindCollapsableParents();
            }
        }

        /// <summary>
        /// Same walk as in CollapsablePanel. A container ancestor is only noted, not registered
        /// with, and it still counts towards ending the walk. The first splitter ancestor is
        /// registered with, and the walk stops once both kinds are found or the top is reached.
        /// </summary>
        protected virtual void FindCollapsableParents()
        {
            if (DesignMode) return;
            Control parent = this;
            ICollpasablePanelContainer panel_parent = null;
            ICollapsableSplitter splitter_parent = null;
            while (parent != null && (panel_parent == null || splitter_parent == null))
            {
                parent = parent.Parent;
                ICollpasablePanelContainer parent_panel_tmp = parent as ICollpasablePanelContainer;
                if (parent_panel_tmp != null && panel_parent == null)
                {
                    panel_parent = parent_panel_tmp;
                    continue;
                }
                ICollapsableSplitter parent_splitter_tmp = parent as ICollapsableSplitter;
                if (parent_splitter_tmp != null && splitter_parent == null)
                {
                    splitter_parent = parent_splitter_tmp;
                    splitter_parent.AddCollapsableSplitter(this);
                    continue;
                }

            }
        }

        #endregion

        #region Event Handling Methods
        /// <summary>
        /// The resize hook runs the one-time parent lookup before normal resize handling.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            this.NotifyToParentSplitters();
            base.OnResize(e);
        }

        /// <summary>
        /// The sender is the minimized CollapsablePanel, looked up by its Name on both sides.
        /// </summary>
        private void PanelMinimized(object sender, EventArgs e)
        {
            this.HideCollapsablePanel((Control)sender);
        }

        private void PanelRestored(object sender, EventArgs e)
        {
            this.RestoreCollapsablePanel((Control)sender);
        }

        /// <summary>
        /// The sender is a nested splitter whose two sides are both hidden; its Name locates the
        /// side that holds it.
        /// </summary>
        private void SpliterCollapsed(object sender, EventArgs e)
        {
            this.HideCollapsablePanel((Control)sender);
        }

        private void SpliterRestored(object sender, EventArgs e)
        {
            this.RestoreCollapsablePanel((Control)sender);
        }
        #endregion
    }
}
