/*
 * A user control whose Border switch adds one pixel of bottom padding and triggers a layout pass;
 * Padding is redeclared private, so Border is the only outside way to change it.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace C1.Win.XmlEditor.Internal
{
	#region BorderedUserControl

	internal class BorderedUserControl : System.Windows.Forms.UserControl
	{
		private bool _border;
        private System.ComponentModel.IContainer components;

		public BorderedUserControl()
		{
			// _border starts false, so setting true here passes the change check and applies the
			// padding.
			Border = true;
            InitializeComponent();
		}

		[DefaultValue(true)]
		public bool Border
		{
			get
			{
				return _border;
			}
			set
			{
				if (_border != value)
				{
					_border = value;
					this.Padding = _border ? new Padding(0, 0, 0, 1) : Padding.Empty; 
					this.PerformLayout();
				}
			}
		}

        /// <summary>
        /// Hidden from designer serialization, so padding derived from Border is never written into
        /// designer code.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		private new Padding Padding
		{
			get
			{
				return base.Padding;
			}
			set
			{
				base.Padding = value;
			}
		}

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if( components != null )
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Inherit;
        }

        #endregion

	}

	#endregion


}
