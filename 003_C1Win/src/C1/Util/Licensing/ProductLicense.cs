// Stand-in for the ComponentOne product licence store (ProductLicense, LicenseStatus) and its About/
// evaluation form. It is a licence check: no licence is installed here and none can be made, so every
// lookup reports none and the evaluation path of ProviderInfo stays in force.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Util.Licensing
{
	internal enum LicenseStatus
	{
		Unlicensed,
		Expired,
		Valid
	}

	internal class ProductLicense
	{
		/// <summary>No licence is installed on this machine, so none can be read.</summary>
		internal ProductLicense()
		{
			throw new LicenseException(typeof(ProductLicense), null, "No product licence is installed.");
		}

		internal static ProductLicense GetInstalledLicense(Type type)
		{
			return null;
		}

		internal bool IsExpired { get { return true; } }

		internal string ProductCode { get { return null; } }

		internal string RuntimeKey { get; set; }
	}

	/// <summary>About box, shown as the evaluation notice when no valid licence was found.</summary>
	internal class AboutForm : Form
	{
		internal AboutForm(Type type, LicenseInfo licInfo)
		{
			Text = "About " + (type != null ? type.Name : string.Empty);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			MinimizeBox = MaximizeBox = false;
			ClientSize = new Size(360, 120);
			Label label = new Label();
			label.Dock = DockStyle.Fill;
			label.TextAlign = ContentAlignment.MiddleCenter;
			label.Text = (type != null ? type.FullName : string.Empty) + "\r\n" +
				(licInfo == null ? string.Empty : licInfo.IsExpired ? "Evaluation licence expired." : "Evaluation version: no licence found.");
			Button ok = new Button();
			ok.Text = "OK";
			ok.DialogResult = DialogResult.OK;
			ok.Dock = DockStyle.Bottom;
			Controls.Add(label);
			Controls.Add(ok);
			AcceptButton = ok;
		}
	}
}
