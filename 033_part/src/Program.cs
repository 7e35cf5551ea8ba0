using System;
using System.Windows.Forms;

internal static class Program
{
    /// <summary>
    /// Starts the application behind the licence check: without a valid licence the activation
    /// wizard opens, and the application ends if the licence is still not valid when it closes.
    /// Then the main window opens and asks the user to sign in.
    /// </summary>
    [STAThread]
    private static void Main()
    {
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        if (!AppState.CheckLicense())
        {
            using (LicenseActivationForm activation = new LicenseActivationForm(Application.ExecutablePath))
            {
                activation.ShowDialog();
            }
            if (!AppState.CheckLicense())
            {
                return;
            }
        }
        Application.Run(new MainForm2());
    }
}
