/*
 * Creates and opens Repository instances backed by a database helper from BBDDHelperFactory, and
 * updates existing repositories to a new version. Every path uses the single BehaviorHelper that
 * Common caches. A repository can be opened only when its local Index folder holds a file named
 * after it with a .data extension; otherwise the open methods return null. Creation builds the
 * database first and then re-indexes. An update backs up, rebuilds and re-indexes the database,
 * then records the new version, stopping at the first step that fails.
 */
using System.Collections.Generic;
using Elredor.DocumentRepository.Interfaces;
using System;
using System.IO;
namespace Elredor.DocumentRepository.IndexBBDDImplements
{
    #region RepositoryFactory
    /// <summary>
    /// This class assures the creation instances of repository.
    /// </summary>
    internal class RepositoryFactory : IRepositoryFactory, IRepositoryUpdate
    {

        #region IRepositoryFactory

        /// <summary>
        /// Create repository instsnce wit the name.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public IDocumentRepository Create(string name, string user_id)
        {
            return CreateRepository(name, user_id);
        }

        /// <summary>
        /// Open repository instsnce wit the name.
        /// </summary>
        /// <param name="repository_name"></param>
        /// <returns></returns>
        public IDocumentRepository Open(string repository_name, string user_id)
        {
            return OpenRepository(repository_name, user_id);
        }

        /// <summary>
        /// Destroy the repository instance.
        /// </summary>
        /// <param name="name"></param>
        public bool Delete(string name)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Close the repository instance.
        /// </summary>
        /// <param name="repository"></param>
        public bool Close(IDocumentRepository repository)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Keeps each folder under the repositories base directory that has an Index subfolder. The
        /// .data file is not checked here, so a listed name can still fail to open.
        /// </summary>
        public List<string> GetRepositoryInstances()
        {
            List<string> repositorys = new List<string>();

            string DIR = Common.GetRepositoryBaseDir();

            DirectoryInfo dir = new DirectoryInfo(DIR);

            foreach (DirectoryInfo repository in dir.GetDirectories())
            {
                if (repository.GetDirectories("Index").Length > 0)
                {
                    repositorys.Add(repository.Name);
                }
            }

            return repositorys;
        }

        public string GetVersion(string repository_name)
        {
            string version = string.Empty;

            BehaviorHelper behavior = Common.GetRepositoryBehavior();

            // Version queries and updates run under the fixed user id "updater" rather than a
            // caller's id.
            IBBDDHelper bd_helper = BBDDHelperFactory.CreateHelper(repository_name, "updater", behavior);

            version = bd_helper.GetVersion();

            return version;
        }

        public bool UpdateRepository(string repository_name, string version)
        {
            bool result = true;

            BehaviorHelper behavior = Common.GetRepositoryBehavior();

            IBBDDHelper bd_helper = BBDDHelperFactory.CreateHelper(repository_name, "updater", behavior);

            // If the backup fails, nothing else runs and the database is left untouched. The
            // backup name is Update_backup_ plus the current date and time.
            result = bd_helper.BackUp(String.Format("Update_backup_{0}", DateTime.Now.ToString("yyyyMMdd_hhmmss")));

            if (result)
            {
                result = bd_helper.RecreateRepositoryBBDD();
            }

            Repository repository;

            if (result)
            {
                // Reuses the helper that rebuilt the database, so re-indexing writes into the
                // freshly recreated store.
                repository = OpenRepository(repository_name, "updater", bd_helper, behavior);

                result = repository.ReIndex();
            }

            if (result)
            {
                // The version is recorded only after backup, rebuild and re-index all succeed, so
                // an update that fails leaves the previous version in place.
                bd_helper.SetVersion(version.ToString());
            }

            return result;
        }

        #endregion

        #region Properties

        #endregion

        #region Methods

        internal Repository OpenRepository(string repository_name, string user_id)
        {
            BehaviorHelper behavior = Common.GetRepositoryBehavior();

            IBBDDHelper database_helper = BBDDHelperFactory.CreateHelper(repository_name, user_id, behavior);

            return OpenRepository(repository_name, user_id, database_helper, behavior);
        }

        /// <summary>
        /// Returns null when database creation fails, or when no .data file is found in the Index
        /// folder afterwards. The result of ReIndex is not checked, so the repository is returned
        /// even if indexing reports failure.
        /// </summary>
        internal Repository CreateRepository(string repository_name, string user_id)
        {
            BehaviorHelper behavior = Common.GetRepositoryBehavior();

            IBBDDHelper database_helper = BBDDHelperFactory.CreateHelper(repository_name, user_id, behavior);

            bool result = CreateRepositoryDDBB(repository_name, database_helper, behavior);

            Repository repository;
            if (result)
            {
                repository = OpenRepository(repository_name, user_id, database_helper, behavior);

                if (repository != null)
                {
                    repository.ReIndex();
                }
            }
            else
            {
                return null;
            }

            return repository;
        }

        /// <summary>
        /// For a repository named Sales, this looks for &lt;base&gt;\Sales\Index\Sales.data.
        /// GetRepositoryIndexLocalDir creates the Index folder as a side effect, so opening an
        /// unknown name leaves a folder that GetRepositoryInstances will then list.
        /// </summary>
        private Repository OpenRepository(string repository_name, string user_id, IBBDDHelper database_helper, BehaviorHelper behavior)
        {
            Repository repository = null;
            
            string path = String.Format("{0}\\{1}.data", Common.GetRepositoryIndexLocalDir(repository_name), repository_name);
            if (File.Exists(path))
            {
                repository = new Repository(database_helper, repository_name, user_id, behavior);
            }

            return repository;
        }

        private bool CreateRepositoryDDBB(string repository_name, IBBDDHelper database_helper, BehaviorHelper behavior)
        {
            bool result = database_helper.CreateRepositoryBBDD();
            return result;
        }
        #endregion
    }
    #endregion
}
