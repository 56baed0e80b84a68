/*
 * Converts the global SQLite preference database, a static database, from the version stored in it
 * up to the version this software expects. It registers a chain of single-script steps from 2.0.2
 * to 2.0.8 and hands the run to the SQLite conversion algorithm. Afterwards it writes the new
 * version into the version table over its own connection. Convert skips everything and logs both
 * versions unless the software version is higher than the database version.
 */
using System;
using System.Text;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLite;
using Belridor.Gulliver.Conversion.SQLite.Conversion;
using Belridor.Gulliver.SQLiteDataReaders.DataReader.GlobalDatabaseReaders;
using Belridor.Gulliver.SQLiteDataWriterService;
using System.Data;
using Belridor.Gulliver.Infrastructure;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.Conversion.SQLite
{
    [BelridorLoggingAttribute]
    public class SQLiteGlobalDatabaseConverter : DatabaseConverterBase
    {
        /// <summary>
        /// Shared by the conversion information and WriteVersion, so both act on the same data
        /// file.
        /// </summary>
        readonly SQLiteGlobalDBDataFile globalDataFile = new SQLiteGlobalDBDataFile();
        /// <summary>
        /// Composite format whose placeholders take major, minor and release in that order; the
        /// statement has no WHERE clause, so it updates every row of the version table.
        /// </summary>
        readonly string writeVersionScript = "update TBLDATABASEVERSION set majorVersion = {0}, MinorVersion = {1}, ReleaseVersion = {2}";

        internal override bool IsStaticDatabase
        {
            get { return true; }
        }

        protected override DatabaseVersion EarliestConvertibleVersion
        {
            get { return DatabaseVersion.InvalidDatabaseVersion; }
        }

        protected override IVersionProvider VersionProvider
        {
            // A new provider object is returned on every read of this property.
            get { return new SQLiteGlobalDatabaseVersionProvider(); }
        }


        protected override IDBConversionInformation GenerateDBConversionInformation()
        {
            return new SQLiteConversionInformation(globalDataFile);
        }
        protected override IDatabaseConverterCommonAlgo NewDatabaseConverterCommonAlgo()
        {
            return new SQLiteDatabaseConverterCommonAlgo();
        }
        /// <summary>
        /// Each entry's target is the next entry's start, so the conversion loop can walk from
        /// 2.0.2 to 2.0.8 without a gap. A new version needs one more entry starting at the current
        /// last target. The last target here equals the version SQLiteGlobalDatabaseVersionProvider
        /// declares.
        /// </summary>
        protected override void PopulateConversionData()
        {
            AddConversionData(new DatabaseVersion(2,0,2), new DatabaseVersion(2,0,3), Conversion_2_0_3.PerformConversion2_0_2To2_0_3, Conversion_2_0_3.stepCount);
            AddConversionData(new DatabaseVersion(2, 0, 3), new DatabaseVersion(2, 0, 4), Conversion_2_0_4.PerformConversion2_0_3To2_0_4, Conversion_2_0_4.stepCount);
            AddConversionData(new DatabaseVersion(2, 0, 4), new DatabaseVersion(2, 0, 5), Conversion_2_0_5.PerformConversion2_0_4To2_0_5, Conversion_2_0_5.stepCount);
            AddConversionData(new DatabaseVersion(2, 0, 5), new DatabaseVersion(2, 0, 6), Conversion_2_0_6.PerformConversion2_0_5To2_0_6, Conversion_2_0_6.stepCount);
            AddConversionData(new DatabaseVersion(2, 0, 6), new DatabaseVersion(2, 0, 7), Conversion_2_0_7.PerformConversion2_0_6To2_0_7, Conversion_2_0_7.stepCount);
            AddConversionData(new DatabaseVersion(2, 0, 7), new DatabaseVersion(2, 0, 8), Conversion_2_0_8.PerformConversion2_0_7To2_0_8, Conversion_2_0_8.stepCount);
        }

        public override void RunConversion(DatabaseVersion fromVersion, DatabaseVersion toVersion)
        {
            ConvertDatabase(fromVersion, toVersion);
        }

        public override void WriteVersion(ApplicationVersion applicationVersion)
        {
            // For version 2.0.8 the statement becomes an update setting majorVersion = 2,
            // MinorVersion = 0 and ReleaseVersion = 8.
            string versionScript = string.Format(writeVersionScript, applicationVersion.DBVersion.MajorVersion, applicationVersion.DBVersion.MinorVersion, applicationVersion.DBVersion.ReleaseVersion);


            // Opens its own connection, separate from the one the conversion steps used, so this
            // write does not share their connection or transaction.
            using (IDbConnection writeVersionConnection = new SQLiteDatabaseConnectionProvider(globalDataFile).GetConnection())
            {
                writeVersionConnection.Open();
                using (IDbCommand command = writeVersionConnection.CreateCommand())
                {
                    command.CommandText = versionScript;
                    command.ExecuteNonQuery();
                }
            }

        }

        internal override void WriteVersion(ApplicationVersion applicationVersion, VersionOperationTypes operationType) => this.WriteVersion(applicationVersion);

        static ILogger<SQLiteGlobalDatabaseConverter> Log { get { return BelridorLogging<SQLiteGlobalDatabaseConverter>.Log; } }

        public override void Convert()
        {
            // Equal versions, or a database newer than the software, only log and leave the file
            // untouched; only a strictly higher software version converts, for example database
            // 2.0.5 with software 2.0.8.
            if (CurrentSoftwareVersion.DBVersion > CurrentDatabaseVersion.DBVersion)
            {
                base.Convert();
            }
            else
            {
                Log.LogInformation("Will not convert global preference database. Current Database Version: {CurrentDatabaseVersion} Current Software Version: {CurrentSoftwareVersion}",CurrentDatabaseVersion.DBVersion.ToString(), CurrentSoftwareVersion.DBVersion.ToString());
            }
        }

    }
}
