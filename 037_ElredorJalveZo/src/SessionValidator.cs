/*
 * Session variant whose checks, login, logout and password resets use the Validation service.
 */
namespace Elredor.JalveZo
{
    public class SessionValidator:Session
    {
        public SessionValidator()
            : base()
        {
        }

        public override string GetRestClass()
        {
            return "Validation";
        }
    }
}
