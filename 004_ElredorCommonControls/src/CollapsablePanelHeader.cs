/*
 * A small title bar standing in for a minimized panel. It holds the panel it stands for and turns
 * clicks on its button into MaximizePanel, with itself as sender, so the container can get the
 * panel back through GetOwnerPanel.
 */
using System;
using System.Windows.Forms;

namespace Elredor.Common.Controls
{
    public partial class CollapsablePanelHeader : UserControl
    {
        #region Events
        public event EventHandler MaximizePanel;
        #endregion

        #region Attributes Properties
        private ICollpasablePanel owner_panel;
        #endregion
        
        #region Construction and Initializing Methods

        public CollapsablePanelHeader()
        {
            InitializeComponent();
            this.owner_panel = null;
            this.btnMax.Click += btnMax_Click;
        }

        /// <summary>
        /// Chains to the parameterless constructor, so the components and click handler are set up
        /// before the owner is stored.
        /// </summary>
        public CollapsablePanelHeader(ICollpasablePanel owner_panel)
            :this()
        {
            this.owner_panel = owner_panel;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Returns null for a header built with the parameterless constructor.
        /// </summary>
        public ICollpasablePanel GetOwnerPanel()
        {
            return this.owner_panel;
        }

        public void SetTitle(string title)
        {
            this.lbTitle.Text = title;
        }

        public string GetTitle()
        {
            return this.lbTitle.Text;
        }


        /// <summary>
        /// Passes this header, not the button, as sender, because the container casts the sender to
        /// CollapsablePanelHeader.
        /// </summary>
        protected virtual void OnMaximizePanel(EventArgs e)
        {
            if (this.MaximizePanel != null)
            {
                this.MaximizePanel(this, e);
                return;
            }
        }
        #endregion

        #region Event Handling Methods
        private void btnMax_Click(object sender, EventArgs e)
        {
            this.OnMaximizePanel(e);
        }
        #endregion
    }
}
