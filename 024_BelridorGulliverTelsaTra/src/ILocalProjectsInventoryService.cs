/*
 * Describes per-user storage of local project backup records: lookup of all records for a user or
 * of one by project ID, where GetAsync may return null, plus writes that merge insert and update
 * into one call.
 */

namespace Belridor.Gulliver.TelsaTra;

public interface ILocalProjectsInventoryService
{
    Task<IEnumerable<BackupProjectDetails>> GetAllAsync(string userId, CancellationToken cancellationToken);
    Task<BackupProjectDetails?> GetAsync(string userId, Guid projectId, CancellationToken cancellationToken);
    /// <summary>
    /// Each write has a list overload for batches and a single-record overload, so callers choose
    /// by how many records they hold.
    /// </summary>
    Task AddOrUpdateAsync(List<BackupProjectDetails> projectsDetail, CancellationToken cancellationToken);
    Task AddOrUpdateAsync(BackupProjectDetails projectDetails, CancellationToken cancellationToken);
    Task DeleteAsync(List<BackupProjectDetails> projectsDetail, CancellationToken cancellationToken);
    Task DeleteAsync(BackupProjectDetails projectDetails, CancellationToken cancellationToken);
}
