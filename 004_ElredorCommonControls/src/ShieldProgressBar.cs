using System;
using System.Drawing;
using System.Windows.Forms;

namespace Elredor.Common.Controls
{
    /// <summary>
    /// Shield shown over a form while it is busy: a borderless window covering the owner, with a
    /// running progress bar, that keeps the user off the form until it is hidden.
    /// </summary>
    public class ShieldProgressBar : Form
    {
        private readonly Form owner;
        private readonly ProgressBar bar;

        public ShieldProgressBar(Form owner)
        {
            this.owner = owner;
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            BackColor = Color.White;
            Opacity = 0.7;
            bar = new ProgressBar();
            bar.Style = ProgressBarStyle.Marquee;
            bar.Size = new Size(200, 20);
            Controls.Add(bar);
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            if (Visible && owner != null)
            {
                Owner = owner;
                Bounds = owner.Bounds;
                bar.Location = new Point((ClientSize.Width - bar.Width) / 2, (ClientSize.Height - bar.Height) / 2);
            }
            base.OnVisibleChanged(e);
        }
    }
}
