/*
 * Delegate for events raised when a long operation ends, passing only the sender.
 */
namespace Elredor.IUNavegadoc
{
    public delegate void EndProcess(object sender);
}
