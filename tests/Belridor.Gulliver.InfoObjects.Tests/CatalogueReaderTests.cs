/*
 * Builds catalogue objects from rows of an in-memory SQLite database, read through the program's
 * own data reader, as the catalogue's queries would hand them over. Each test checks that
 * CreateNew reads the row's columns into the object and caches what it builds. It also checks that
 * a row missing a required column throws and leaves nothing cached. Query wraps a command's
 * reader, and ModelInfoRow turns a map of column names to SQL literals into a single-row SELECT.
 * Each test opens its own connection, and its database lasts only while that connection is open.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices.Sqlite;
using Microsoft.Data.Sqlite;
using Xunit;

namespace Belridor.Gulliver.InfoObjects.Tests;

/// <summary>Catalogue objects built from the rows of a reader, as the catalogue's queries hand them over; the rows come from SQLite here.</summary>
[Collection("Configured")]
public class CatalogueReaderTests
{
    /// <summary>
    /// Runs the SQL on an already open connection and wraps the Microsoft.Data.Sqlite reader in
    /// SQLiteBelridorDataReader, the reader type the CreateNew methods take.
    /// </summary>
    private static SQLiteBelridorDataReader Query(SqliteConnection connection, string sql)
    {
        SqliteCommand command = connection.CreateCommand();
        command.CommandText = sql;
        return new SQLiteBelridorDataReader(command.ExecuteReader());
    }

    /// <summary>Every column that ModelInfo reads from a sel_ModelInfo row; the ones a test does not set are null.</summary>
    private static readonly string[] ModelInfoColumns =
        "ALDSensorInfoID AccessoryInfoID BallastInfoID BelridorModelNumberBase BelridorModelNumberBaseStringID BelridorModelNumberBaseStringKey CeilingDeviceInfoID CmykColorTableInfoId ControlStationDeviceInfoID DefaultNameStringKey DescriptionStringKey DisplayComponentInfoID EnclosureDeviceInfoID EnclosureInfoID FanCoilUnitControllerId FanConfigurationInfoId HvacScheduleEventCompInfoID IRKeypadInfoID IsModelInactive IsModelVirtual KeypadControllerInfoID LEDControllerInfoID LedFixtureInfoID LoadInterfaceInfoID MaximumPower ModelAppearanceEnumerationName ModelAppearanceEnumerationValue ModelInfoID ModelInfoListTypeID NonSystemCcoInfoId OneWayTransmitterInfoID PackageInfoID PackagingRequirementTypeID PlugTypeInfoID PowerSupplyInfoID PriceGroupTypeID ProcessorInfoID ProductGroupMemberListCount ProductGroupModelInfoID RFControllerInfoID RFMapInfoID RFRange ReceptacleInfoId RemoteSwitchLegControllerInfoID SceneControllerInfoID SensorConnectionInfoID SensorGroupInfoID SpeakerInfoID SystemTypes TemperatureUnitInfoID TemplateType ToolboxNameStringID ToolboxNameStringKey ToolboxPlatformTypeID DescriptionStringID DefaultNameStringID TouchscreenDeviceInfoID VoltageTypeID VoltageTypes WirelessTransmitterInfoID".Split(' ');

    /// <summary>
    /// SQLite accepts a SELECT with no FROM, so this yields exactly one row. Each column is aliased
    /// to its ModelInfo name, and any column missing from the map is the literal NULL. Map values
    /// are pasted in as SQL literals, so strings must carry their own quotes.
    /// </summary>
    private static string ModelInfoRow(Dictionary<string, string> values) =>
        "SELECT " + string.Join(", ", ModelInfoColumns.Select(column => (values.TryGetValue(column, out string value) ? value : "NULL") + " AS " + column));

    [Fact]
    public void ProductModelBuiltFromItsRowIsFoundById()
    {
        // An in-memory database exists only while this connection stays open, and the using
        // disposes it at the end of the test.
        using var connection = new SqliteConnection("Data Source=:memory:");
        connection.Open();
        // The model number is stored with a trailing space, and the assertion further down expects
        // it back as "RRD-6D". The voltage and system columns hold the integer values of the flag
        // enums.
        var row = new Dictionary<string, string>
        {
            ["ModelInfoID"] = "7301", ["BelridorModelNumberBase"] = "'RRD-6D '", ["DescriptionStringKey"] = "'Dimmer'",
            ["IsModelInactive"] = "0", ["IsModelVirtual"] = "0", ["MaximumPower"] = "600", ["PriceGroupTypeID"] = "1",
            ["VoltageTypeID"] = "2", ["VoltageTypes"] = ((int)(VoltageTypes.OneHundredTwentyVolts | VoltageTypes.TwoHundredSeventySevenVolts)).ToString(),
            ["SystemTypes"] = ((int)SystemTypes.Wireless).ToString(), ["RFRange"] = "30.5", ["TemplateType"] = "0",
        };

        // Read must advance to the row before CreateNew runs, because CreateNew reads the reader's
        // current row.
        using (SQLiteBelridorDataReader reader = Query(connection, ModelInfoRow(row)))
        {
            Assert.True(reader.Read());
            // The returned object is discarded. The test relies on CreateNew placing it in the
            // model cache, where Fetch then finds it.
            ModelInfo.ModelInfo.CreateNew(reader);
        }

        // The lookup finds the model that the row built, without a query of its own.
        ModelInfo.ModelInfo model = ModelInfo.ModelInfo.Fetch(7301);
        Assert.Equal(7301u, model.Id);
        Assert.Equal("RRD-6D", model.BelridorModelNumberBase);
        Assert.Equal(600u, model.MaximumPower);
        Assert.Equal(SystemTypes.Wireless, model.SystemTypes);
        Assert.Equal(30.5f, model.RFRange);
        // Two voltages set in VoltageTypes make the model count as dual-voltage.
        Assert.True(model.IsDualVoltageSupported());

        // A row without its model number is refused, and nothing is cached under its id.
        row["ModelInfoID"] = "7302";
        // The literal NULL goes into the SELECT, so the column exists but holds no value.
        row["BelridorModelNumberBase"] = "NULL";
        using (SQLiteBelridorDataReader reader = Query(connection, ModelInfoRow(row)))
        {
            Assert.True(reader.Read());
            Assert.ThrowsAny<Exception>(() => ModelInfo.ModelInfo.CreateNew(reader));
        }
        // Checks the cache directly under ModelInfo and the new id, so a partly built object left
        // behind by the failed CreateNew would show up here.
        Assert.Null(ModelInfoController.GetController().ModelInfoObjectCache.Get(ModelInfoObjectType.ModelInfo, 7302));
    }

    [Fact]
    public void ManualControlTemplateIsBuiltOnceFromItsRow()
    {
        using var connection = new SqliteConnection("Data Source=:memory:");
        connection.Open();
        SqliteCommand create = connection.CreateCommand();
        // The first row fills every column, with parent id 0. The second leaves HasRaiseLower,
        // NumberOfBtn and the parent column NULL, and that second row is the one expected to be
        // refused.
        create.CommandText = """
            CREATE TABLE Tmpl (StndAlnQSTmplBtnGrpInfoId INTEGER, DescriptionStringKey TEXT, DescriptionStringID INTEGER, ControlType INTEGER,
                               FunctionType INTEGER, HasRaiseLower INTEGER, NumberOfBtn INTEGER, ParentStndAlnQSTmplBtnGrpInfoId INTEGER);
            INSERT INTO Tmpl VALUES (9101, 'FourButtonRaiseLower', NULL, 3, 1, 1, 4, 0);
            INSERT INTO Tmpl VALUES (9102, 'TwoButton', NULL, 1, 2, NULL, NULL, NULL);
            """;
        create.ExecuteNonQuery();

        using SQLiteBelridorDataReader reader = Query(connection, "SELECT * FROM Tmpl ORDER BY StndAlnQSTmplBtnGrpInfoId");
        // The reader now stands on id 9101 because of the ORDER BY, so the row order is fixed.
        Assert.True(reader.Read());
        StandAloneQSTemplateButtonGroupInfo template = StandAloneQSTemplateButtonGroupInfo.CreateNew(reader);
        Assert.Equal(9101u, template.Id);
        // The row's integer ControlType and FunctionType columns come back as these enum values,
        // with ControlType read as a flag combination.
        Assert.Equal(ManualControlType.WallControl | ManualControlType.Remote, template.ControlType);
        Assert.Equal(AreaControlFunctionType.ManualLightFunction, template.FunctionType);
        Assert.Equal(4, template.NumberOfButtons);
        Assert.True(template.HasRaiseLower);
        // A parent id of 0 resolves to no parent rather than to a lookup.
        Assert.Null(template.ParentStandAloneQSTemplateButtonGroupInfo);
        // Calling CreateNew again on the same row returns the cached instance instead of building
        // a second object.
        Assert.Same(template, StandAloneQSTemplateButtonGroupInfo.CreateNew(reader));

        // A row without its parent column is refused and not cached.
        Assert.True(reader.Read());
        // The reader has moved to 9102, whose parent column is NULL.
        Assert.ThrowsAny<Exception>(() => StandAloneQSTemplateButtonGroupInfo.CreateNew(reader));
        // The template lives in the reference-info cache, not the model cache, so the absence
        // check looks there.
        Assert.Null(ReferenceInfoObjectCache.GetCache().Cache.Get(ReferenceInfoObjectType.StandAloneQSTemplateButtonGroupInfo, 9102));
    }
}
