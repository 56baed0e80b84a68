/*
 * Creates a fresh, writable copy of a bundled skeleton SQLite database for one processor system
 * when the object is constructed, and exposes the file's path and a connection string built from
 * it. The constructor uses the given path, or builds one under the transfer log directory's
 * "Latest" folder. CreateFile then removes any old file at that path or creates the missing
 * folder, and CopySchemaFile copies the template over and makes it writable. Any failure is logged
 * and rethrown, so it escapes the constructor. Dispose only records a flag, because the class
 * holds no open handle.
 */
using System;
using System.IO;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLite;
using Belridor.Gulliver.Infrastructure.ProcessorSystemDataWriter;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.SQLiteDataWriters;
[BelridorLogging]
public class SQLiteProcessorSystemDataFile : IProcessorSystemDataFile, ISQLiteDataFile
{
		public const string DBDirectoryName = "Latest";

		public const string DBFileNameFormat = "belridor-phoenix-processor-db_{0}.sqlite";

		public const string DBFileNameSystemIdFormat = "{0}.sqlite";

		private readonly string SQLiteDBPath;

		private bool isDisposed;

		public string FileName { get; private set; }

		public uint SystemId { get; private set; }

        /// <summary>
        /// The configured connection string must have a {0} placeholder, which receives the full
        /// file path.
        /// </summary>
        public string ConnectionString => string.Format(GulliverConfiguration.Instance.SQLiteDatabaseConnectionString,FileName);

		public SQLiteProcessorSystemDataFile(uint systemObjectID) :
			this(systemObjectID, null)
		{

		}

		public SQLiteProcessorSystemDataFile(uint systemObjectID, string fileName)
		{
            SQLiteDBPath = Path.Combine(GulliverCoreConfiguration.Instance.ApplicationFolderPathForReadOnlyFiles, "belridor-athena-db-skeleton.sqlite");
            SystemId = systemObjectID;
            // Only null triggers the computed name. An empty string is kept, and CreateFile then
            // logs an error and returns without creating a file.
            FileName = fileName ?? GetFileName();

			CreateFile();
		}

        private void CreateFile()
        {
			try
			{
				var fileDirectory = Path.GetDirectoryName(FileName);
				// A bare name such as "a.sqlite" has no directory part. In that case the
				// constructor still succeeds, but no database file exists.
				if (string.IsNullOrEmpty(fileDirectory))
				{
					Log.LogError("SQLiteProcessorSystemDataFile: Directory name is empty");
					return;
				}

				// When the folder already exists, an old database at this path is removed so no
				// stale rows survive. File.Delete does nothing if the file is absent.
				if (Directory.Exists(fileDirectory))
				{
					File.Delete(FileName);
				}
				else
				{
					Directory.CreateDirectory(fileDirectory);
				}
				CopySchemaFile();

				Log.LogInformation("SQLite db created at: {FileName}", FileName);
			}
			catch (Exception ex)
			{
				Log.LogError(ex, "FileName: {FileName}", FileName);
				throw;
			}
        }

        private void CopySchemaFile()
        {
			try
			{
                FileManager.Copy(SQLiteDBPath, FileName, true);

                var fileInfo = new FileInfo(FileName);
                // The template comes from the read-only files folder, so the read-only attribute
                // is cleared to let SQLite write to the copy.
                fileInfo.IsReadOnly = false;
                FileManager.SetFullPermissionToCurrentUser(FileName);
            }
            catch (Exception ex)
			{
				Log.LogError(ex, "Exception at path: {SqliteDbPath}", SQLiteDBPath);
                Log.LogInformation("File {SqliteDbPath} exists - {FileExists}.", SQLiteDBPath, File.Exists(SQLiteDBPath));
				Log.LogInformation("File {FileName} exists - {FileExists}.", FileName, File.Exists(FileName));
                throw;
            }
        }

		private string GetFileName()
		{
			// For SystemId 42 this gives "42", or "42_1234" in test mode with process id 1234, so
			// each test process gets its own file.
			var fileName = CoreInfrastructureUtilities.IsInTestMode ? $"{SystemId.ToString()}_{System.Diagnostics.Process.GetCurrentProcess().Id}" : SystemId.ToString();
			// The cloud id always comes from the first processor system, whatever SystemId this
			// file is for.
			var cloudObjectId = Project.Fetch().AllProcessorSystems[0].GetCloudSyncableObjectDetails().CloudObjectId;
			var fileNameToReturn = string.Format(DBFileNameFormat, fileName);
			
			if (GulliverConfiguration.Instance.IsBulkRemoteTransfer)
			{
				if (cloudObjectId != null)
				{
					fileName = cloudObjectId.Value.ToString();
					// In bulk remote transfer the name becomes "<cloudId>.sqlite", which drops the
					// prefix and any test suffix. Without a cloud id, the prefixed name is kept.
					fileNameToReturn = string.Format(DBFileNameSystemIdFormat, fileName);
				}
				else
				{
					Log.LogInformation("SQLiteProcessorSystemDataFile - Bulk Transfer - System cluster id is not present in DB.");
				}
			}

			// Example: "<TransferLogFileDirectory>/Latest/belridor-phoenix-processor-db_42.sqlite".
			return Path.Combine(GulliverCoreConfiguration.Instance.TransferLogFileDirectory, Path.Combine(DBDirectoryName,
				fileNameToReturn));
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!isDisposed)
			{
				isDisposed = true;
			}
		}

        private static ILogger<SQLiteProcessorSystemDataFile> Log => BelridorLogging<SQLiteProcessorSystemDataFile>.Log;
    }
