/*
 * Delegate for events raised when a long operation starts, carrying progress-bar text.
 */
namespace Elredor.IUNavegadoc
{
    public delegate void BeginProcess (object sender, string ProgressBarText);
}
