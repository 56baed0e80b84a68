/*
 * Stores per-user project backup records with separate add, update and delete calls, each offered
 * for one record or for a list.
 */

namespace Belridor.Gulliver.TelsaTra;

/// <summary>
/// Unlike the inventory contract's combined AddOrUpdateAsync, add and update are split here, so the
/// caller chooses between insert and update itself.
/// </summary>
public interface IProjectBackupReposity
{
    Task<IEnumerable<BackupProjectDetails>> GetAllAsync(string userId, CancellationToken cancellationToken);
    Task<BackupProjectDetails?> GetAsync(string userId, Guid projectId, CancellationToken cancellationToken);
    Task AddAsync(List<BackupProjectDetails> projectsDetail, CancellationToken cancellationToken);
    Task AddAsync(BackupProjectDetails projectDetails, CancellationToken cancellationToken);
    Task UpdateAsync(List<BackupProjectDetails> projectsDetail, CancellationToken cancellationToken);
    Task UpdateAsync(BackupProjectDetails projectDetails, CancellationToken cancellationToken);
    Task DeleteAsync(List<BackupProjectDetails> projectsDetail, CancellationToken cancellationToken);
    Task DeleteAsync(BackupProjectDetails projectDetails, CancellationToken cancellationToken);
}
