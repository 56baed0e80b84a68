/*
 * Upgrades an SQLite export cache file to the schema version this build expects, using a shared
 * database conversion framework. The base class is given four things: a version provider that
 * reads the version stored in the file, conversion information wrapping the same file, a common
 * algorithm resolved from the container, and a list of registered version steps. ConvertIfNeeded
 * compares the stored version with the build's version. Only when the file is older does it hand
 * the range to the base Convert. WriteVersion records the reached version by inserting a row
 * through the SQLite access service for the same path.
 */
using Belridor.Gulliver.Conversion.SQLite;
using Belridor.Gulliver.ConnectSyncService.DI;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.TelsaTra;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ConnectSyncService.MyRoomLocalExport.Conversion
{
    [BelridorLogging]
    public class MyRoomLocalExportConverter : DatabaseConverterBase, IMyRoomLocalExportConverter
    {
        private class LogT { }
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        #region Private Field(s)
        /// <summary>
        /// The SQLite file path; WriteVersion also uses it to resolve the DB access service, so all
        /// reads and writes go to the same file.
        /// </summary>
        private string _dataFilePath;
        private readonly MyRoomLocalExportDataFile _dataFile;
        #endregion

        public MyRoomLocalExportConverter(string placeCacheDbPath)
        {
            _dataFilePath = placeCacheDbPath;
            // One data file object is shared by the version provider and the conversion
            // information, so both point at the same database.
            _dataFile = new MyRoomLocalExportDataFile(_dataFilePath);
        }

        #region DatabaseConverterBase Overrides

        /// <summary>
        /// Specifies the earliest from version which the database can be converted from.
        /// Databases with versions earlier than this cannot be converted using the DatabaseConverter.
        /// To convert such old versioned databases, we'll need to supply dedicated converters which understand
        /// such early versions.
        /// </summary>
        protected override DatabaseVersion EarliestConvertibleVersion
        {
            get { return DatabaseVersion.InvalidDatabaseVersion; }
        }

        /// <summary>
        /// A derived converter should create a valid <see cref="VersionProviderBase">VersionProvider</see>
        /// instance by overriding this property.
        /// </summary>
        protected override IVersionProvider VersionProvider
        {
            // A new provider is created on every access; it reads the stored version through the
            // shared data file.
            get { return new MyRoomLocalExportVersionProvider(_dataFile); }
        }

        /// <summary>
        /// A derived converter should create a valid <see cref="IDBConversionInformation"/> instance by overriding this method.
        /// </summary>
        protected override IDBConversionInformation GenerateDBConversionInformation()
        {
            return new SQLiteConversionInformation(_dataFile);
        }

        /// <summary>
        /// A derived converter should create a valid <see cref="IDatabaseConverterCommonAlgo"/> instance by overring this method.
        /// </summary>
        protected override IDatabaseConverterCommonAlgo NewDatabaseConverterCommonAlgo()
        {
            return ConnectSyncServicesContainer.GetService<IDatabaseConverterCommonAlgo>();
        }

        /// <summary>
        /// A derived converter should run derived conversions by overriding this method.
        /// </summary>
        protected override void PopulateConversionData()
        {
            // Only one step is registered, 1.0.0 to 1.0.1 through Conversion101. A newer schema
            // needs another AddConversionData entry here and matching constants in
            // MyRoomLocalExportVersionProvider.
            AddConversionData(new DatabaseVersion(1, 0, 0),
                             new DatabaseVersion(1, 0, 1),
                             Conversion101.PerformConversion,
                             1);
        }

        /// <summary>
        /// A derived converter should run the converters it provides in order by overriding this method.
        /// </summary>
        public override void RunConversion(DatabaseVersion fromVersion, DatabaseVersion toVersion)
        {
            ConvertDatabase(fromVersion, toVersion);
        }

        internal override void WriteVersion(ApplicationVersion applicationVersion, VersionOperationTypes operationType)
        {
            WriteVersion(applicationVersion);
        }

        #endregion

        #region IMyRoomLocalExportConverter Members

        public override void WriteVersion(ApplicationVersion applicationVersion)
        {
            try
            {
                // The version row is built from the DB part of the target application version,
                // with a description such as "Convert to 1.0.1".
                var myRoomLocalSchemaVersionDto = new PlaceExportVersionDto()
                {
                    MajorVersion = applicationVersion.DBVersion.MajorVersion,
                    MinorVersion = applicationVersion.DBVersion.MinorVersion,
                    ReleaseVersion = applicationVersion.DBVersion.ReleaseVersion,
                    Description = $"Convert to {applicationVersion.DBVersion.MajorVersion}.{applicationVersion.DBVersion.MinorVersion}.{applicationVersion.DBVersion.ReleaseVersion}"
                };
                // Wait blocks on the async insert, and any failure surfaces as an exception caught
                // below. A new row is inserted each time; no existing row is updated.
                ConnectSyncServicesContainer.GetSqliteDbAccessService(_dataFilePath).InsertAsync(myRoomLocalSchemaVersionDto).Wait();
                Log.LogDebug($"myRoom XC Local Package - Coversion successed and version is updated to {myRoomLocalSchemaVersionDto.MajorVersion}.{myRoomLocalSchemaVersionDto.MinorVersion}.{myRoomLocalSchemaVersionDto.ReleaseVersion}");
            }
            catch (Exception)
            {
                // The exception details are not logged here; the exception is rethrown so the
                // caller sees that no version row was written.
                Log.LogError("myRoom XC Local Package - Conversion failed, error while inserting latest version information");
                throw;
            }
        }

        public bool ConvertIfNeeded()
        {
            // This is the version stored in the file. When the file has no readable version row,
            // the provider falls back to the build's version, which makes the comparison below
            // false.
            var currentSchemaVersion = VersionProvider.CurrentDatabaseVersion.DBVersion;
            // The target is the version this build ships, taken from the provider's constants
            // (1.0.1).
            var cacheDBDatabaseVersion = MyRoomLocalExportVersionProvider.GetCurrentCacheDBDatabaseVersion();
            // For example, a file storing 1.0.0 against a build at 1.0.1 gives 1.0.1 > 1.0.0, so
            // the conversion runs. A file at 1.0.1 or later skips it.
            if (cacheDBDatabaseVersion > currentSchemaVersion)
            {
                ProductType productType = ProductType.myRoomXCLocalPackage;
                // Both the DB part and the GUI part of each application version are set to the
                // same DB version.
                var from = new ApplicationVersion(currentSchemaVersion, currentSchemaVersion, productType);
                var toVersionInformation = new ApplicationVersion(cacheDBDatabaseVersion, cacheDBDatabaseVersion, productType);
                Log.LogDebug($"myRoom XC Local Package - Coversion started from {from} to {toVersionInformation}");
                try
                {
                    Convert(from, toVersionInformation);
                    return true;
                }
                catch (Exception)
                {
                    Log.LogError("myRoom XC Local Package - Conversion failed");
                    // Conversion errors are turned into false instead of being thrown, so the
                    // caller decides whether to keep using the file.
                    return false;
                }
            }
            // Nothing to convert counts as success.
            return true;
        }
        #endregion
    }
}
