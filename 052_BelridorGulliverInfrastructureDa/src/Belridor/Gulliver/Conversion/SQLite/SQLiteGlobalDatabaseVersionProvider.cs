/*
 * Reports the global preference database's stored version together with the version this software
 * declares. GetVersion reads the first row of the version table. When the table has no row, it
 * treats the database as 2.0.2, the start of the conversion chain, so every step would run. Both
 * cases pair the database version with the same GUI version and the configured product type.
 */
using Belridor.Gulliver.SQLiteDataReaders.DataReader.GlobalDatabaseReaders;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;


namespace Belridor.Gulliver.Conversion.SQLite
{
    class SQLiteGlobalDatabaseVersionProvider : VersionProviderBase
    {
        readonly DatabaseVersion GUIVersion = new DatabaseVersion(2, 0, 8); //for the 2.0.8 release
        /// <summary>
        /// These constants describe the same 2.0.8 version as GUIVersion and need to be raised
        /// together with it.
        /// </summary>
        private const byte majorVersion = 2;
        private const byte minorVersion = 0;
        private const ushort releaseVersion = 8;

        protected sealed override byte MajorVersion
        {
            get { return majorVersion; }
        }

        protected sealed override byte MinorVersion
        {
            get { return minorVersion; }
        }

        protected sealed override ushort ReleaseVersion
        {
            get { return releaseVersion; }
        }

        protected override ApplicationVersion GetVersion()
        {
            ApplicationVersion databaseApplicationVersion = null;
            using (VersionSQLiteDataReader versionReader = new VersionSQLiteDataReader())
            {
                using (var reader = versionReader.GetReader())
                {
                    if (reader.Read())
                    {
                        // Reading Value on these nullable results throws InvalidOperationException
                        // when the reader returns null, so a row with a missing part fails instead
                        // of falling back to a default.
                        byte? majorV = reader.GetByte("MajorVersion");
                        byte? minorV = reader.GetByte("MinorVersion");
                        var releaseV = reader.GetUInt16("ReleaseVersion");

                        databaseApplicationVersion = new ApplicationVersion(new DatabaseVersion(majorV.Value, minorV.Value, releaseV.Value), GUIVersion, Belridor.Gulliver.Infrastructure.Configuration.GulliverConfiguration.Instance.ProductType);
                    }
                    else
                    {
                        databaseApplicationVersion = new ApplicationVersion(new DatabaseVersion(2, 0, 2),
                            GUIVersion, Belridor.Gulliver.Infrastructure.Configuration.GulliverConfiguration.Instance.ProductType);
                    }
                }
            }
            return databaseApplicationVersion;
        }
    }
}
