using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.FeatureFlagServiceProvider;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.ProcessorSystemDataWriter;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.PCDesigner.DatabaseAccessServices.Sqlite;
using Belridor.Gulliver.SQLiteDataWriters.DataWriter;
using Microsoft.Data.Sqlite;
using Xunit;

namespace Belridor.Gulliver.SQLiteDataWriters.Tests;

/// <summary>
/// The table writers as the transfer runs them: each system's data file is a copy of the skeleton database, and the
/// writer's rows go into its table there.
/// </summary>
[Collection("Configured")]
public class WriterTests(ConfiguredFolder folder)
{
    /// <summary>
    /// ModelInfoDBDataProvider reads the model-info database on SQL Server, which is not on this machine; this provider
    /// does what it does with the rows of a SQLite table instead.
    /// </summary>
    private sealed class SQLiteModelInfoProvider(SqliteConnection connection) : DBDataProviderBase
    {
        protected override IBelridorDataReader GetBelridorDataReader()
        {
            SqliteCommand command = connection.CreateCommand();
            command.CommandText = "SELECT ModelInfoID, ModelNumber, LeapDeviceTypeID FROM ModelInfo ORDER BY ModelInfoID";
            return new SQLiteBelridorDataReader(command.ExecuteReader(), "ModelInfo");
        }

        protected override DBDataBase GetDBDataObject(IBelridorDataReader dataReader) => new ModelInfoDBData(dataReader);
    }

    /// <summary>The records a data provider of 014 hands the writers, one list a processor system.</summary>
    private sealed class Records(Dictionary<uint, IList<IDataObject>> systemDataObjects) : IDataProvider
    {
        public Dictionary<uint, IList<IDataObject>> SystemDataObjects => systemDataObjects;
        public void Dispose() { }
    }

    [Fact]
    public void EachSystemsRecordsAreWrittenIntoItsOwnFile()
    {
        var provider = new Records(new()
        {
            [5] = [new UniversalLedChannelConfigData { ObjectID = 40, CCT = 2700, CIE1931X = 4599, CIE1931Y = 4106, Brightness = 80, LedSortOrder = 1 },
                   new UniversalLedChannelConfigData { ObjectID = 40, CCT = 6500, LedSortOrder = 2 }],
            [6] = [new UniversalLedChannelConfigData { ObjectID = 41, CCT = 4000, Brightness = 100, LedSortOrder = 1 }],
        });

        using (ProcessorSystemFileManager<SQLiteProcessorSystemDataFile> files = ConfiguredFolder.DataFiles())
        {
            // System 8 has no records: its file is not made.
            UniversalLedChannelConfigSQLiteDataWriter.Instance.Write([5u, 6u, 8u], provider, files);
        }

        const string query = "SELECT EmitterChannelConfigID, CCT, CIE1931X, CIE1931Y, Brightness, LedSortOrder FROM UniversalLedChannelConfig ORDER BY LedSortOrder";
        // Each system gets its own records; a value the record leaves empty stays empty.
        Assert.Equal([[40L, 2700L, 4599L, 4106L, 80L, 1L], [40L, 6500L, DBNull.Value, DBNull.Value, DBNull.Value, 2L]], ConfiguredFolder.Rows(5, query));
        Assert.Equal([[41L, 4000L, DBNull.Value, DBNull.Value, 100L, 1L]], ConfiguredFolder.Rows(6, query));
        Assert.False(File.Exists(ConfiguredFolder.ReaderFileName(8)));
    }

    [Fact]
    public void TheStaticRowIsWrittenIntoEverySystemsCopyOfTheSkeleton()
    {
        var flags = (MockFeatureFlagService)FeatureFlagServiceFactory.GetService();
        flags.Setup("test-env");
        flags.SetFeatureFlagStatus(FeatureFlagType.CcaTransferlessActivation, true);

        using (ProcessorSystemFileManager<SQLiteProcessorSystemDataFile> files = ConfiguredFolder.DataFiles())
        {
            CcaTransferlessActivationSupportedSQLiteDataWriter.Instance.Write([1u, 2u], files);
        }

        foreach (uint system in new[] { 1u, 2u })
        {
            Assert.Equal([1L, 1L], Assert.Single(ConfiguredFolder.Rows(system, "SELECT ObjectID, IsSupported FROM CcaTransferlessActivationSupported")));
            // The rest of the skeleton is there, empty.
            Assert.Empty(ConfiguredFolder.Rows(system, $"SELECT * FROM {SQLiteTables.Zone}"));
        }
    }

    [Fact]
    public void TheModelInfoRowsOfTheProviderAreWrittenIntoEachSystem()
    {
        using var connection = new SqliteConnection("Data Source=:memory:");
        connection.Open();
        using (SqliteCommand create = connection.CreateCommand())
        {
            create.CommandText = "CREATE TABLE ModelInfo (ModelInfoID INTEGER, ModelNumber TEXT, LeapDeviceTypeID INTEGER); " +
                                 "INSERT INTO ModelInfo VALUES (7, 'RRD-6ND', 2), (9, 'HQP7-RF-2', 5);";
            create.ExecuteNonQuery();
        }

        using (var provider = new SQLiteModelInfoProvider(connection))
        using (ProcessorSystemFileManager<SQLiteProcessorSystemDataFile> files = ConfiguredFolder.DataFiles())
        {
            ModelInfoSQLiteDBDataWriter.Instance.Write([3u], provider, files);
        }

        Assert.Equal([[7L, "RRD-6ND", 2L], [9L, "HQP7-RF-2", 5L]],
            ConfiguredFolder.Rows(3, "SELECT ModelInfoID, ModelNumber, LeapDeviceTypeID FROM ModelInfo ORDER BY ModelInfoID"));
    }

    [Fact]
    public void AFileNameWithoutAFolderGetsNoCopyOfTheSkeletonAndItsRowsAreRefused()
    {
        var flags = (MockFeatureFlagService)FeatureFlagServiceFactory.GetService();
        flags.Setup("test-env");

        string bare = "no-folder.sqlite";
        using var files = new ProcessorSystemFileManager<SQLiteProcessorSystemDataFile>(systemId => new SQLiteProcessorSystemDataFile(systemId, bare));

        // The data file is made without its folder: no skeleton is copied, so the writer finds no table to write to.
        Assert.Throws<BelridorTransferException>(() => CcaTransferlessActivationSupportedSQLiteDataWriter.Instance.Write([4u], files));
    }
}
