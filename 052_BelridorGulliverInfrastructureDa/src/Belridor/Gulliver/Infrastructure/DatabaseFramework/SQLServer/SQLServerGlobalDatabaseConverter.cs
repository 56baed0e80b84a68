/*
 * Converts the global preference reference database, which is attached from an .mdf file. It
 * supplies DatabaseConverterBase with SQL Server connection details, the ordered chain of
 * version-to-version conversion steps and a way to write the new version. Convert compares the
 * software and database versions and calls the base conversion only when the software is newer;
 * otherwise it just logs both versions.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;

using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer
{
    [BelridorLogging]
    internal class SQLServerGlobalDatabaseConverter : DatabaseConverterBase
    {
        #region Properties

        internal override bool IsStaticDatabase => true;

        private static ILogger<SQLServerGlobalDatabaseConverter> Log => BelridorLogging<SQLServerGlobalDatabaseConverter>.Log;

        protected override DatabaseVersion EarliestConvertibleVersion => DatabaseVersion.InvalidDatabaseVersion;

        /// <summary>
        /// A new provider instance is created on every read of this property.
        /// </summary>
        protected override IVersionProvider VersionProvider => new Common.BaseClasses.GlobalDatabaseVersionProvider();
        #endregion Properties

        #region Protected methods

        protected override IDBConversionInformation GenerateDBConversionInformation()
        {
            // Builds the connection string by appending an AttachDBFileName that points to
            // SqlGlobalPreferenceInfoData.mdf in the configured global reference folder.
            // Transactions are turned off, and the command timeout comes from the project
            // conversion setting.
            SQLConversionInformation conversionInformation = new(Configuration.GulliverConfiguration.Instance.CommonGlobalReferenceDataSQLConnectionString +
          ";AttachDBFileName=" + Path.Combine(Configuration.GulliverConfiguration.Instance.GetFolderPathForGlobalReferenceDB(), "SqlGlobalPreferenceInfoData.mdf") + ";", false,
          Configuration.GulliverConfiguration.Instance.ProjectConversionCommandTimeout);
            return conversionInformation;
        }

        protected override IDatabaseConverterCommonAlgo NewDatabaseConverterCommonAlgo()
        {
            return new SQLDatabaseConverterCommonAlgo();
        }

        protected override void PopulateConversionData()
        {
            //minor version higher or equal to its counterpart
            this.AddConversionData(new DatabaseVersion(1, 1, 0), new DatabaseVersion(1, 2, 0), GlobalPreference.Conversion_1_2_0.PerformProjectConversion1_1_0To1_2_0, GlobalPreference.Conversion_1_2_0.projectStepCount);
            // Each step starts at the version where the previous one ended, forming an unbroken
            // chain from 1.1.0 to 2.0.4. A new step must start at 2.0.4 to extend it.
            this.AddConversionData(new DatabaseVersion(1, 2, 0), new DatabaseVersion(1, 2, 1), GlobalPreference.Conversion_1_2_1.PerformProjectConversion1_2_0To1_2_1, GlobalPreference.Conversion_1_2_1.projectStepCount);
            this.AddConversionData(new DatabaseVersion(1, 2, 1), new DatabaseVersion(2, 0, 0), GlobalPreference.Conversion_2_0_0.PerformProjectConversion1_2_1To2_0_0, GlobalPreference.Conversion_2_0_0.projectStepCount);
            this.AddConversionData(new DatabaseVersion(2, 0, 0), new DatabaseVersion(2, 0, 1), GlobalPreference.Conversion_2_0_1.PerformProjectConversion2_0_0To2_0_1, GlobalPreference.Conversion_2_0_1.projectStepCount);
            this.AddConversionData(new DatabaseVersion(2, 0, 1), new DatabaseVersion(2, 0, 2), GlobalPreference.Conversion_2_0_2.PerformProjectConversion2_0_1To2_0_2, GlobalPreference.Conversion_2_0_2.projectStepCount);
            this.AddConversionData(new DatabaseVersion(2, 0, 2), new DatabaseVersion(2, 0, 3), GlobalPreference.Conversion_2_0_3.PerformProjectConversion2_0_2To2_0_3, GlobalPreference.Conversion_2_0_3.projectStepCount);
            this.AddConversionData(new DatabaseVersion(2, 0, 3), new DatabaseVersion(2, 0, 4), GlobalPreference.Conversion_2_0_4.PerformProjectConversion2_0_3To2_0_4, GlobalPreference.Conversion_2_0_4.projectStepCount);
        }
        #endregion Protected methods

        public override void RunConversion(DatabaseVersion fromVersion, DatabaseVersion toVersion)
        {
            ConvertDatabase(fromVersion, toVersion);
        }

        public override void WriteVersion(ApplicationVersion applicationVersion)
        {
            //Setting the procedure name as upd_DatabaseVersion and will use this common procedure for setting database version wheather it is project or application databse.
            using (IDBProvider dbProvider = SQLServerDBProvider.NewGlobalReferenceDataProvider("upd_DatabaseVersion"))
            {
                // The provider is created for the upd_DatabaseVersion procedure and is disposed by
                // the using block once the version is written.
                this.WriteDatabaseVersion(dbProvider, applicationVersion);
            }
        }

        internal override void WriteVersion(ApplicationVersion applicationVersion, VersionOperationTypes operationType) => this.WriteVersion(applicationVersion);

        /// <summary>
        /// Perform the project conversion checking for the current project database version. If current software version is greater than current database version, perform conversion otherwise do nothing
        /// </summary>
        public override void Convert()
        {
            // Only a strictly newer software version triggers conversion; equal versions, or a
            // database newer than the software, fall to the log branch. For example, software
            // 2.0.4 over database 2.0.2 converts, while 2.0.4 over 2.0.4 only logs.
            if (CurrentSoftwareVersion.DBVersion > CurrentDatabaseVersion.DBVersion)
            {
                base.Convert();
            }
            else
            {
                // Both versions are logged as strings through structured placeholders.
                Log.LogInformation("Will not convert global preference database. Current Database Version: {CurrentDatabaseVersion} Current Software Version: {CurrentSoftwareVersion}", CurrentDatabaseVersion.DBVersion.ToString(), CurrentSoftwareVersion.DBVersion.ToString());
            }
        }
    }
}
