/// <summary>
/// Steps of the licence activation wizard (LicenseActivationForm); the value is the index of the
/// wizard's tab page.
/// </summary>
internal enum WizardStep
{
    Login = 0,
    Register = 1,
    Activate = 2,
    Finished = 3
}
