/*
 * Reports two versions to the conversion framework: the schema version stored in an export cache
 * file, and the version this build targets. GetVersion reads the first version row through the
 * SQLite access service for the file. If the read fails or finds no row, it uses the build's own
 * version instead. The static helpers expose that build version both as a DTO described "Initial"
 * and as a DatabaseVersion, which the converter uses as its upgrade target.
 */
using Belridor.Gulliver.ConnectSyncService.DI;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.TelsaTra;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ConnectSyncService.MyRoomLocalExport.Conversion
{
    [BelridorLogging]
    public sealed class MyRoomLocalExportVersionProvider : VersionProviderBase
    {
        private class LogT { }
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        #region Protected Field(s)

        /// <summary>
        /// These three constants define the build's target schema version (1.0.1) and must change
        /// together with the steps registered in MyRoomLocalExportConverter.
        /// </summary>
        private const byte majorVersion = 1;
        private const byte minorVersion = 0;
        private const ushort releaseVersion = 1;

        protected override byte MajorVersion { get { return majorVersion; } }

        protected override byte MinorVersion { get { return minorVersion; } }

        protected override ushort ReleaseVersion { get { return releaseVersion; } }

        /// <summary>
        /// Provides the current GUI data version of the system.
        /// </summary>
        private readonly DatabaseVersion guiVersion = new DatabaseVersion(majorVersion, minorVersion, releaseVersion);
        private readonly MyRoomLocalExportDataFile dataFile;
        #endregion

        public MyRoomLocalExportVersionProvider(MyRoomLocalExportDataFile dataFile)
        {
            this.dataFile = dataFile;
        }

        #region DbVersionProviderBase Overrides

        protected override ApplicationVersion GetVersion()
        {
            PlaceExportVersionDto cacheDBDatabaseVersion = null;
            try
            {
                // .Result blocks on the async select; when several version rows exist,
                // FirstOrDefault takes whichever one the service returns first.
                cacheDBDatabaseVersion = ConnectSyncServicesContainer.GetSqliteDbAccessService(dataFile.FileName).SelectAllAsync<PlaceExportVersionDto>().Result.FirstOrDefault();
            }
            catch (Exception ex)
            {
                // A read error is only logged and leaves the DTO null, so the fallback below
                // applies.
                Log.LogError(ex, "Place Import | {dataFile.FileName} | Unable to read version details", dataFile.FileName);
            }
            // With no row read, the build version stands in as the stored version, so
            // ConvertIfNeeded sees equal versions and converts nothing; the GUI part is always the
            // build version.
            return new ApplicationVersion(cacheDBDatabaseVersion != null ? new DatabaseVersion((byte)cacheDBDatabaseVersion.MajorVersion, (byte)cacheDBDatabaseVersion.MinorVersion, (ushort)cacheDBDatabaseVersion.ReleaseVersion) : GetCurrentCacheDBDatabaseVersion(), guiVersion, ProductType.myRoomXCLocalPackage);
        }
        #endregion

        public static PlaceExportVersionDto GetCurrentCacheDbVersion()
        {
            return new PlaceExportVersionDto()
            {
                MajorVersion = majorVersion,
                MinorVersion = minorVersion,
                ReleaseVersion = releaseVersion,
                Description = "Initial"
            };
        }

        public static DatabaseVersion GetCurrentCacheDBDatabaseVersion()
        {
            // The same byte and ushort narrowing as in GetVersion is applied to the constant DTO,
            // so the two paths produce comparable DatabaseVersion values.
            var placeCacheDBDatabaseVersion = GetCurrentCacheDbVersion();
            return new DatabaseVersion((byte)placeCacheDBDatabaseVersion.MajorVersion,
                            (byte)placeCacheDBDatabaseVersion.MinorVersion,
                            (ushort)placeCacheDBDatabaseVersion.ReleaseVersion);
        }
    }
}
