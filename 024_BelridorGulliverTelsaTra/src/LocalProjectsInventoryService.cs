/*
 * Records which projects a user has backed up locally by forwarding every call to an
 * IProjectBackupReposity. The constructor only stores the file path, and the repository is set
 * afterwards through the ProjectBackupReposity property. That property must be set before any
 * method runs, or each call throws a NullReferenceException. The single-item upsert is the only
 * method with logic of its own: it looks the project up and then chooses Update or Add, and the
 * list overload repeats this for each item in order.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.TelsaTra
{
    internal class LocalProjectsInventoryService : ILocalProjectsInventoryService
    {
        internal LocalProjectsInventoryService(string filePath)
        {
            // The path must not be null, empty or whitespace. Any other string is stored without
            // checking whether the file exists.
            if (string.IsNullOrWhiteSpace(filePath))
            {
                throw new ArgumentException("File path can't be null or empty.");
            }

            FilePath = filePath;
        }

        /// <summary>
        /// This property is settable, so the repository can be assigned or replaced after
        /// construction. None of the methods check it for null.
        /// </summary>
        internal IProjectBackupReposity ProjectBackupReposity { get; set; }

        internal string FilePath { get; private set; }

        /// <inheritdoc/>
        public async Task<IEnumerable<BackupProjectDetails>> GetAllAsync(string userId, CancellationToken cancellationToken)
        {
            return await ProjectBackupReposity.GetAllAsync(userId, cancellationToken);
        }

        /// <inheritdoc/>
        public async Task<BackupProjectDetails> GetAsync(string userId, Guid projectId, CancellationToken cancellationToken)
        {
            return await ProjectBackupReposity.GetAsync(userId, projectId, cancellationToken);
        }

        /// <inheritdoc/>
        public async Task AddOrUpdateAsync(List<BackupProjectDetails> projectsDetail, CancellationToken cancellationToken)
        {
            // Items are processed one after another, with two repository calls each. If one item
            // throws, earlier items stay written and later ones are skipped. An empty list does
            // nothing, and a null list throws.
            foreach (var projectDetails in projectsDetail)
            {
                await AddOrUpdateAsync(projectDetails, cancellationToken);
            }
        }

        /// <inheritdoc/>
        public async Task AddOrUpdateAsync(BackupProjectDetails projectDetails, CancellationToken cancellationToken)
        {
            // Existing projects are matched by UserId and GUIProjectId together. A second entry
            // with the same pair in a list is looked up only after the first has been written, so
            // it takes the Update path.
            var existingProject = await GetAsync(projectDetails.UserId, projectDetails.GUIProjectId, cancellationToken);

            // The lookup and the write are separate calls, so another writer acting between them
            // can make this choice stale.
            if (existingProject != null)
            {
                await ProjectBackupReposity.UpdateAsync(projectDetails, cancellationToken);
            }
            else
            {
                await ProjectBackupReposity.AddAsync(projectDetails, cancellationToken);
            }
        }

        /// <inheritdoc/>
        public async Task DeleteAsync(List<BackupProjectDetails> projectsDetail, CancellationToken cancellationToken)
        {
            // Unlike AddOrUpdateAsync, deletion hands the whole list to the repository in a single
            // call.
            await ProjectBackupReposity.DeleteAsync(projectsDetail, cancellationToken);
        }

        /// <inheritdoc/>
        public async Task DeleteAsync(BackupProjectDetails projectDetails, CancellationToken cancellationToken)
        {
            await ProjectBackupReposity.DeleteAsync(projectDetails, cancellationToken);
        }
    }
}
