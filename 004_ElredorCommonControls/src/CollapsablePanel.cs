/*
 * A user control with a header strip (title label and minimize button) above a fill area, into
 * which every control added to it at runtime is moved. Minimizing hides the whole control and
 * raises PanelMinimizing before the hide and PanelMinimized after it. Restoring shows it again and
 * raises PanelRestored. On load it walks up its parent chain and registers itself with the nearest
 * ICollpasablePanelContainer ancestor and the nearest ICollapsableSplitter ancestor, which
 * subscribe to these events to show a restore header or collapse a splitter side. SetMode and
 * SetFixed only switch the visibility of the header and its button.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace Elredor.Common.Controls
{
    [Designer("System.Windows.Forms.Design.ParentControlDesigner, System.Design", typeof(IDesigner))]
    public partial class CollapsablePanel : UserControl, ICollpasablePanel
    {
        #region Events

        /// <summary>
        /// Each event is raised with this panel as sender; the container and splitter handlers cast
        /// the sender back to the panel.
        /// </summary>
        public event EventHandler PanelMinimizing;
        public event EventHandler PanelMinimized;
        public event EventHandler PanelRestored;

        #endregion

        #region Construction and Initializing Methods

        /// <summary>
        /// The click handler is attached only when DesignMode is false at construction time, so
        /// clicking the button in the designer does not hide the control.
        /// </summary>
        public CollapsablePanel()
        {
            InitializeComponent();
            
            // Event Handlers
            if (!DesignMode)
            {
                this.btnMinimizePanel.Click += new EventHandler(BtnMinimizePanel_Click);
            }
        }

        #endregion

        #region Overrided Methods

        /// <summary>
        /// Runs for every child added directly to this control, including those added by a host
        /// form's generated code. Apart from the two built-in panels, each child is taken out and
        /// re-added to panelContent, so it lays out under the 24-pixel header instead of
        /// overlapping it. In the designer, children stay where they were dropped.
        /// </summary>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (!DesignMode &&
                e.Control != this.panelContent &&
                e.Control != this.p_panelTop)
            {
                this.Controls.Remove(e.Control);
                this.panelContent.Controls.Add(e.Control);
            }
        }
        
        public virtual void SetTitle(string title)
        {
            this.lbTitle.Text = title;
        }

        public virtual string GetTitle()
        {
            return this.lbTitle.Text;
        }

        /// <summary>
        /// nocollapsable shows the header without the button; simplepanel hides the whole header
        /// and leaves the button's own visibility unchanged; collapsable shows both. Any other
        /// value changes nothing.
        /// </summary>
        public virtual void SetMode(CollapsablePanelMode mode)
        {
            switch (mode)
            {
                case CollapsablePanelMode.nocollapsable:
                    this.p_panelTop.Visible = true;
                    this.btnMinimizePanel.Visible = false;
                    break;
                case CollapsablePanelMode.simplepanel:
                    this.p_panelTop.Visible = false;
                    break;
                case CollapsablePanelMode.collapsable:
                    this.btnMinimizePanel.Visible = true;
                    this.p_panelTop.Visible = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The panel is shown before PanelRestored fires, so listeners see it visible again. Always
        /// returns true.
        /// </summary>
        public virtual bool RestorePanel()
        {
            this.Show();
            this.OnPanelRestored(new EventArgs());
            return true;
        }

        /// <summary>
        /// PanelMinimizing fires while the panel is still visible, and PanelMinimized fires after
        /// the hide. Container and splitter listeners react to PanelMinimized. Always returns true.
        /// </summary>
        public virtual bool MinimizePanel()
        {
            this.OnPanelMinimizing(new EventArgs());
            this.Hide();
            this.OnPanelMinimized(new EventArgs());
            return true;
        }

        /// <summary>
        /// Set if the panel should be minimizable
        /// </summary>
        /// <param name="show_fixed"></param>
        public virtual void SetFixed(bool show_fixed)
        {
            // true hides the whole header, button included, so the user cannot minimize the panel;
            // false shows the header again with the button as SetMode last left it.
            if(show_fixed)
            {
                this.p_panelTop.Hide();
            }
            else
            {
                this.p_panelTop.Show();
            }
        }

        /// <summary>
        /// Raises the event only when it has subscribers; this method and the two that follow are
        /// public, so outside code can fire the events without changing visibility.
        /// </summary>
        public virtual void OnPanelMinimizing(EventArgs e)
        {
            if (this.PanelMinimizing != null)
            {
                this.PanelMinimizing(this, e);
            }
            return;
        }
        
        public virtual void OnPanelMinimized(EventArgs e)
        {
            if (this.PanelMinimized != null)
            {
                this.PanelMinimized(this, e);
            }
            return;
        }

        public virtual void OnPanelRestored(EventArgs e)
        {
            if (this.PanelRestored != null)
            {
                this.PanelRestored(this, e);
            }
            return;
        }

        /// <summary>
        /// Each pass moves one level up. The first container ancestor and the first splitter
        /// ancestor are each registered once, and the walk stops when both are found or the top is
        /// reached. The continue means an ancestor that implements both interfaces is taken only as
        /// a container. Example: panel in Panel1 of a CollapsableSplitter inside a
        /// CollapsablePanelContainer gives the path SplitterPanel, CollapsableSplitter
        /// (registered), panelContent, CollapsablePanelContainer (registered), and the walk ends
        /// there.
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
                    panel_parent.AddCollapsablePanel(this);
                    continue;
                }
                ICollapsableSplitter parent_splitter_tmp = parent as ICollapsableSplitter;
                if(parent_splitter_tmp != null && splitter_parent == null)
                {
                    splitter_parent = parent_splitter_tmp;
                    splitter_parent.AddCollapsablePanel(this);
                    continue;
                }
                
            }
        }
        
        #endregion
        
        #region Event Handling Methods

        /// <summary>
        /// Parent is still null in the constructor, so the lookup waits for load. It runs before
        /// base.OnLoad, so the panel is registered before the host's Load handlers run.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            this.FindCollapsableParents();
            base.OnLoad(e);
        }

        /// <summary>
        /// Only reached at runtime, because the handler is wired only outside design mode.
        /// </summary>
        protected virtual void BtnMinimizePanel_Click(object sender, EventArgs e)
        {
            this.MinimizePanel();
        }
        #endregion
    }
}
