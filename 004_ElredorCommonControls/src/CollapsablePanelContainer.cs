/*
 * A user control with a fill area for panels and a bottom bar that stays hidden until a registered
 * panel is minimized. Panels register through AddCollapsablePanel, which CollapsablePanel calls
 * while walking its ancestors on load. On PanelMinimized, a CollapsablePanelHeader standing for
 * that panel is added to the bar. Clicking the header's button restores the panel, removes the
 * header, and hides the bar once it is empty.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Elredor.Common.Controls
{
    public partial class CollapsablePanelContainer : UserControl, ICollpasablePanelContainer
    {
        #region Attributes Properties

        private List<ICollpasablePanel> collapsable_panels;
        
        #endregion

        #region Construction and Initializing Methods

        public CollapsablePanelContainer()
        {
            InitializeComponent();
            this.collapsable_panels = new List<ICollpasablePanel>();
            // The bar starts hidden and is first shown by a minimize.
            this.panelBottom.Hide();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Methods
        
        /// <summary>
        /// Only PanelMinimized is hooked. Headers are removed only through their own button, so a
        /// panel restored by other code keeps its header in the bar.
        /// </summary>
        public void AddCollapsablePanel(ICollpasablePanel panel)
        {
            if (!collapsable_panels.Contains(panel))
            {
                panel.PanelMinimized += OnPanelMinimized;
            }
        }

        /// <summary>
        /// The panel is restored before its header is removed. Example: two minimized panels give
        /// two headers; restoring one leaves a count of 1 and the bar stays, and restoring the
        /// second brings it to 0 and hides the bar.
        /// </summary>
        private void RestorePanelFromHeader(CollapsablePanelHeader btn)
        {
            ICollpasablePanel panel = btn.GetOwnerPanel();
            panel.RestorePanel();
            btn.Visible = false;
            this.panelBottom.Controls.Remove(btn);

            if (this.panelBottom.Controls.Count == 0)
            {
                this.panelBottom.Hide();
            }
        }

        /// <summary>
        /// Each minimize adds a new header docked Left, so headers sit side by side along the bar.
        /// The header carries the panel reference that RestorePanelFromHeader later restores.
        /// </summary>
        private void ShowRestoreBar_OnPanelMinimized(ICollpasablePanel sender)
        {
            this.panelBottom.Show();
            CollapsablePanelHeader btn_show = new CollapsablePanelHeader(sender);
            btn_show.SetTitle(sender.GetTitle());
            btn_show.MaximizePanel += RestoreClick;
            btn_show.Padding = new Padding(2, 1, 2, 1);
            btn_show.Dock = DockStyle.Left;
            this.panelBottom.Controls.Add(btn_show);
            btn_show.Show();
        }

        #endregion

        #region Event Handling Methods

        /// <summary>
        /// The sender is the header itself, because CollapsablePanelHeader raises MaximizePanel
        /// with this as sender.
        /// </summary>
        private void RestoreClick(object sender, EventArgs e)
        {
            this.RestorePanelFromHeader((CollapsablePanelHeader)sender);
        }
        /// <summary>
        /// The sender is the minimized panel, which passes itself when raising PanelMinimized.
        /// </summary>
        private void OnPanelMinimized(object sender, EventArgs e)
        {
            this.ShowRestoreBar_OnPanelMinimized((ICollpasablePanel)sender);
        }
        #endregion
    }
}
