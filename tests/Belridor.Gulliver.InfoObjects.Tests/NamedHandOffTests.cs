using System.Reflection;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.PCDesigner.DatabaseAccessServices.Sqlite;
using Microsoft.Data.Sqlite;
using Xunit;

namespace Belridor.Gulliver.InfoObjects.Tests;

/// <summary>
/// The list types under which the catalogue files a model, the ones 007's, 033's and 047's pickers ask for
/// (ProductInfo keeps a model in every list type its row's flags hold; the lists themselves come from SQL Server).
/// </summary>
[Collection("Configured")]
public class NamedHandOffTests
{
    private static ModelInfo.ModelInfo ModelFiledUnder(uint id, int storedListTypes)
    {
        // The row layout of sel_ModelInfo, as CatalogueReaderTests builds it.
        var row = (string)typeof(CatalogueReaderTests).GetMethod("ModelInfoRow", BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, new object[]
        {
            new Dictionary<string, string>
            {
                ["ModelInfoID"] = id.ToString(), ["BelridorModelNumberBase"] = "'QS-PANEL'", ["DescriptionStringKey"] = "'Panel'", ["IsModelInactive"] = "0",
                ["IsModelVirtual"] = "0", ["MaximumPower"] = "0", ["PriceGroupTypeID"] = "1", ["VoltageTypeID"] = "2", ["VoltageTypes"] = "4",
                ["SystemTypes"] = "1", ["RFRange"] = "0", ["TemplateType"] = "0", ["ModelInfoListTypeID"] = storedListTypes.ToString(),
            },
        })!;
        using var connection = new SqliteConnection("Data Source=:memory:");
        connection.Open();
        SqliteCommand command = connection.CreateCommand();
        command.CommandText = row;
        using var reader = new SQLiteBelridorDataReader(command.ExecuteReader());
        Assert.True(reader.Read());
        ModelInfo.ModelInfo.CreateNew(reader);
        return ModelInfo.ModelInfo.Fetch(id);
    }

    [Fact]
    public void ModelIsFiledUnderEachFirstCommitListItsRowHolds()
    {
        // A plug-in supply that is also a panel (8 | 16) is in both pickers' lists, and in no other.
        Assert.Equal(new[] { ModelInfoListType.PlugInPowerSupply, ModelInfoListType.PowerSupplyPanel }, ModelFiledUnder(71101, 24).ModelinfoListTypes);
        // A keypad (1) is a control station device only: the power supply and panel pickers never see it.
        Assert.Equal(new[] { ModelInfoListType.ControlStationDevices }, ModelFiledUnder(71102, 1).ModelinfoListTypes);
    }
}
