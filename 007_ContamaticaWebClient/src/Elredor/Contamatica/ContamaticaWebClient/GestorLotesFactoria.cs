using Elredor.Interfaces.IBatchManager;
using Elredor.JalveZo;

namespace Elredor.Contamatica.ContamaticaWebClient
{
    public class GestorLotesFactoria : IBatchManagerFactory
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public GestorLotesFactoria()
        {
        }

        /// <summary>
        /// Obtiene una instancia del gestor de lotes
        /// </summary>
        /// <param name="user_id">Id del usuario</param>
        /// <returns></returns>
        public IBatchManager CreateBatchManager(string user_id, object session)
        {
            // A session of any other type becomes null and makes the new manager fail on its first
            // session check, including the one in its constructor.
            Session serverSession = session as Session;
            // Each call builds a new manager, which opens its own progress window and resumes
            // pending batches again.
            IBatchManager result = new GestorLotes(user_id, serverSession);
            return result;
        }
    }
}
