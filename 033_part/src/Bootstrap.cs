using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Elredor.Interfaces.IBatchManager;

/// <summary>
/// Entry helpers of the application.
/// </summary>
internal sealed class Bootstrap
{
    internal static class Helper
    {
        // The batch manager (007) ships beside the application and is loaded by reflection.
        private const string BatchManagerAssembly = "Elredor.Contamatica.ContamaticaWebClient.dll";

        /// <summary>
        /// Creates the user's batch manager through the IBatchManagerFactory of the batch manager
        /// assembly; path is the folder of the caller's batches, created when missing.
        /// </summary>
        internal static IBatchManager GetBatchManagerInstance(string user, object session, string path)
        {
            Directory.CreateDirectory(path);
            Assembly assembly = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, BatchManagerAssembly));
            Type factoryType = assembly.GetTypes().First(t => typeof(IBatchManagerFactory).IsAssignableFrom(t) && !t.IsAbstract);
            IBatchManagerFactory factory = (IBatchManagerFactory)Activator.CreateInstance(factoryType);
            return factory.CreateBatchManager(user, session);
        }
    }
}
