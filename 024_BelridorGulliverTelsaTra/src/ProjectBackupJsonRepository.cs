/*
 * Stores project backup records for all users in one JSON array on disk, reading and rewriting the
 * file whole on every operation. The constructor makes sure the directory and file exist and, for
 * a file that already exists, repairs it by dropping unreadable or incomplete entries after saving
 * a copy. Reads go through GetAllAsync, which returns only the given user's records; add, update
 * and delete change the given user's records in memory and write them back together with all
 * other users' records, holding the lock from read to write. One static semaphore guards the
 * file across all instances.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.TelsaTra
{
    [BelridorLogging]
    internal class ProjectBackupJSONRepository : IProjectBackupReposity
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        /// <summary>
        /// Static, so every repository in the process shares one lock whatever its file path; it is
        /// taken for each read and held across the whole read and write of each change.
        /// </summary>
        private static readonly SemaphoreSlim semaphoreSlimLock = new SemaphoreSlim(1, 1);

        private readonly string filePath;

        /// <summary>
        /// Runs the synchronous setup before the instance is used, so later methods can assume the
        /// file exists.
        /// </summary>
        internal ProjectBackupJSONRepository(string filePath)
        {
            this.filePath = filePath;
            CreateFileIfNotExists();
        }
        /// <summary>
        /// Rejects Guid.Empty before touching the file, then returns the first of the user's
        /// records whose GUIProjectId matches, or the default value when none does.
        /// </summary>
        public async Task<BackupProjectDetails> GetAsync(string userId, Guid projectId, CancellationToken cancellationToken)
        {
            this.IsGuidValid(projectId);
            IEnumerable<BackupProjectDetails> userProjectDetails = await this.GetAllAsync(userId, cancellationToken);
            return userProjectDetails.FirstOrDefault(project => project.GUIProjectId == projectId);
        }

        private void IsGuidValid(Guid guid)
        {
            if (guid == Guid.Empty)
            {
                throw new ArgumentException("Guid must not be Empty");
            }
        }

        /// <summary>
        /// Items are processed one at a time, each with its own read and write; an exception stops
        /// the loop, and items already processed stay written.
        /// </summary>
        public async Task UpdateAsync(List<BackupProjectDetails> projectsDetail, CancellationToken cancellationToken)
        {
            foreach (BackupProjectDetails backupProjectDetails in projectsDetail)
            {
                await this.UpdateAsync(backupProjectDetails, cancellationToken);
            }
        }

        /// <summary>
        /// Example: stored records [A, B, C] and an updated B give [A, C, B], since the match is
        /// removed and the new value appended. Remove uses BackupProjectDetails equality, so what
        /// counts as the same record depends on its Equals.
        /// </summary>
        public async Task UpdateAsync(BackupProjectDetails projectDetails, CancellationToken cancellationToken)
        {
            IsUserIdValid(projectDetails.UserId);
            await semaphoreSlimLock.WaitAsync();
            try
            {
                List<BackupProjectDetails> allProjectsDetails = await this.ReadAllProjectDetails(cancellationToken);
                List<BackupProjectDetails> updatedBackupProjectsDetails = FilterByUser(allProjectsDetails, projectDetails.UserId, true).ToList();
                if (updatedBackupProjectsDetails.Remove(projectDetails))
                {
                    updatedBackupProjectsDetails.Add(projectDetails);
                    await this.WriteProjectDetails(FilterByUser(allProjectsDetails, projectDetails.UserId, false).Concat(updatedBackupProjectsDetails).ToList(), cancellationToken);
                }
                else
                {
                    // Nothing is written when no stored record equals projectDetails.
                    throw new Exception("The project details does not exists");
                }
            }
            finally
            {
                semaphoreSlimLock.Release();
            }
        }

        public async Task DeleteAsync(List<BackupProjectDetails> projectsDetail, CancellationToken cancellationToken)
        {
            foreach (BackupProjectDetails backupProjectDetails in projectsDetail)
            {
                await this.DeleteAsync(backupProjectDetails, cancellationToken);
            }
        }

        /// <summary>
        /// Same read, remove and write steps as UpdateAsync, without adding the record back.
        /// </summary>
        public async Task DeleteAsync(BackupProjectDetails projectDetails, CancellationToken cancellationToken)
        {
            IsUserIdValid(projectDetails.UserId);
            await semaphoreSlimLock.WaitAsync();
            try
            {
                List<BackupProjectDetails> allProjectsDetails = await this.ReadAllProjectDetails(cancellationToken);
                List<BackupProjectDetails> updatedBackupProjectsDetails = FilterByUser(allProjectsDetails, projectDetails.UserId, true).ToList();
                if (updatedBackupProjectsDetails.Remove(projectDetails))
                {
                    await this.WriteProjectDetails(FilterByUser(allProjectsDetails, projectDetails.UserId, false).Concat(updatedBackupProjectsDetails).ToList(), cancellationToken);
                }
                else
                {
                    throw new Exception("The project doesn't exist");
                }
            }
            finally
            {
                semaphoreSlimLock.Release();
            }
        }

        /// <summary>
        /// The token passed to Task.Run only stops the read from starting if it is already
        /// cancelled; once started, the read and parse run to the end.
        /// </summary>
        private async Task<List<BackupProjectDetails>> ReadAllProjectDetails(CancellationToken cancellationToken)
        {
            List<BackupProjectDetails> projectsDetailsList = await Task.Run(() =>
                JsonConvert.DeserializeObject<List<BackupProjectDetails>>(File.ReadAllText(this.filePath)), cancellationToken);
            return projectsDetailsList ?? new List<BackupProjectDetails>();
        }

        private static IEnumerable<BackupProjectDetails> FilterByUser(IEnumerable<BackupProjectDetails> projects, string userId, bool matching)
        {
            return projects.Where(projectData => userId.Equals(projectData.UserId, StringComparison.OrdinalIgnoreCase) == matching);
        }

        /// <summary>
        /// Validates userId first, so a null or blank id throws ArgumentException before the lock
        /// is taken.
        /// </summary>
        public async Task<IEnumerable<BackupProjectDetails>> GetAllAsync(string userId, CancellationToken cancellationToken)
        {
            IsUserIdValid(userId);
            try
            {
                // The wait is given no cancellation token, so cancellation cannot interrupt
                // waiting for the lock.
                await semaphoreSlimLock.WaitAsync();
                // A null parse result yields an empty list; matching ignores case, so "Ab" and "aB"
                // name the same user. The Where is evaluated lazily after the lock is released, over
                // a list already in memory.
                return FilterByUser(await this.ReadAllProjectDetails(cancellationToken), userId, true);
            }
            finally
            {
                semaphoreSlimLock.Release();
            }
        }

        private static void IsUserIdValid(string userId)
        {
            if (string.IsNullOrWhiteSpace(userId))
            {
                throw new ArgumentException("User id must not be null or empty");
            }
        }

        /// <summary>
        /// Serializes the given records as indented JSON and replaces the file's whole content with
        /// them.
        /// </summary>
        private async Task WriteProjectDetails(IEnumerable<BackupProjectDetails> projects, CancellationToken cancellationToken)
        {
            await Task.Run(() => File.WriteAllText(this.filePath, JsonConvert.SerializeObject(projects, Formatting.Indented)), cancellationToken);
        }

        public async Task AddAsync(List<BackupProjectDetails> projectsDetail, CancellationToken cancellationToken)
        {
            foreach (BackupProjectDetails backupProjectDetails in projectsDetail)
            {
                await AddAsync(backupProjectDetails, cancellationToken);
            }
        }

        /// <summary>
        /// Contains uses the same equality as Remove in UpdateAsync; a record equal to one already
        /// stored throws and leaves the file unchanged.
        /// </summary>
        public async Task AddAsync(BackupProjectDetails projectDetails, CancellationToken cancellationToken)
        {
            IsUserIdValid(projectDetails.UserId);
            await semaphoreSlimLock.WaitAsync();
            try
            {
                List<BackupProjectDetails> allProjectsDetails = await this.ReadAllProjectDetails(cancellationToken);
                List<BackupProjectDetails> updatedBackupProjectsDetails = FilterByUser(allProjectsDetails, projectDetails.UserId, true).ToList();
                if (updatedBackupProjectsDetails.Contains(projectDetails))
                {
                    throw new Exception("The project details already exists");
                }
                updatedBackupProjectsDetails.Add(projectDetails);
                await this.WriteProjectDetails(FilterByUser(allProjectsDetails, projectDetails.UserId, false).Concat(updatedBackupProjectsDetails).ToList(), cancellationToken);
            }
            finally
            {
                semaphoreSlimLock.Release();
            }
        }

        /// <summary>
        /// Uses a blocking Wait because it runs from the constructor, which cannot await; the lock
        /// covers the existence checks and the sanitize step.
        /// </summary>
        private void CreateFileIfNotExists()
        {
            try
            {
                semaphoreSlimLock.Wait();
                if (!Directory.Exists(Path.GetDirectoryName(filePath)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(filePath));
                }
                if (!File.Exists(this.filePath))
                {
                    // Close releases the handle that File.Create opens, so later reads and writes
                    // can open the file; the new file is empty.
                    File.Create(this.filePath).Close();
                }
                else
                {
                    this.SanitizeData();
                }
            }
            finally
            {
                semaphoreSlimLock.Release();
            }
        }

        /// <summary>
        /// Runs only for a file that already existed, inside the lock taken by
        /// CreateFileIfNotExists.
        /// </summary>
        private void SanitizeData()
        {
            try
            {
                bool errorOccuredWhileParsingData = false;
                // The Error handler marks each parse error as handled, so the deserializer skips
                // the broken part and carries on, and it sets the flag so the file gets rewritten.
                List<BackupProjectDetails> backupProjectDetailsList = JsonConvert.DeserializeObject<List<BackupProjectDetails>>(File.ReadAllText(filePath), new JsonSerializerSettings()
                {
                    Error = (s, e) =>
                    {
                        e.ErrorContext.Handled = true;
                        errorOccuredWhileParsingData = true;
                    }
                });
                if (backupProjectDetailsList != null)
                {
                    // Example: three stored records, one with an empty PlaceId, give
                    // unexpectedCount 1, so a copy is saved and the file is rewritten with the
                    // other two.
                    int unexpectedCount = backupProjectDetailsList.RemoveAll(data => data.PlaceId == Guid.Empty || data.ArtifactId == Guid.Empty || data.DesignOptionId == Guid.Empty);
                    if (unexpectedCount > 0)
                    {
                        errorOccuredWhileParsingData = true;
                    }
                    if (errorOccuredWhileParsingData)
                    {
                        try
                        {
                            // The copy goes into the same directory under the name
                            // FileManager.GetNextAvailableFileName returns; if copying fails it is
                            // only logged, and the rewrite still happens.
                            FileManager.Copy(filePath, Path.Combine(Path.GetDirectoryName(filePath), FileManager.GetNextAvailableFileName(filePath, Path.GetDirectoryName(filePath))));
                        }
                        catch (Exception ex)
                        {
                            Log.LogError(ex, "Error occurred while creating backup copy of local inventory json file");
                        }
                        // When no records remain, the file is written empty, the same content a
                        // newly created file has.
                        File.WriteAllText(filePath, backupProjectDetailsList.Any() ? JsonConvert.SerializeObject(backupProjectDetailsList, Formatting.Indented) : string.Empty);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while sanitizing is logged and swallowed, so the constructor still
                // completes.
                Log.LogError(ex, "Error occurred while sanitizing local inventory");
            }
        }
    }
}
