using System.Reflection;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices.Sqlite;
using Microsoft.Data.Sqlite;
using Xunit;
using CatalogueModel = Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// Values one part hands to another under a name: the catalogue lists the pickers ask for, and the paste type the
/// area tree records for the business rules.
/// </summary>
[Collection("Configured")]
public class NamedHandOffTests
{
    /// <summary>
    /// The catalogue's lists as 036's ProductInfo files them: a model is in every list type its stored flags hold
    /// (ProductInfo.InternalState.ModelInfoListForModelInfoListType). The lists themselves come from SQL Server.
    /// </summary>
    public class CatalogueLists : DispatchProxy
    {
        public List<CatalogueModel> Models { get; } = new();

        protected override object? Invoke(MethodInfo? targetMethod, object?[]? args)
        {
            if (targetMethod!.Name == nameof(IProductInfo.GetModelInfoList) && args![0] is ModelInfoListType listType)
                return Models.Where(model => model.ModelinfoListTypes.Contains(listType)).ToList().AsReadOnly();
            throw new NotSupportedException(targetMethod.Name);
        }
    }

    private sealed class Resolver(IProductInfo productInfo) : IProductInfoResolver
    {
        public IProductInfo ResolveProductInfo() => productInfo;
    }

    /// <summary>A model built from its catalogue row, as the catalogue's query hands it over.</summary>
    private static CatalogueModel ModelFromRow(uint id, string modelNumber, ModelInfoListType listTypes)
    {
        using var connection = new SqliteConnection("Data Source=:memory:");
        connection.Open();
        SqliteCommand command = connection.CreateCommand();
        var values = new Dictionary<string, string>
        {
            ["ModelInfoID"] = id.ToString(), ["BelridorModelNumberBase"] = $"'{modelNumber}'", ["DescriptionStringKey"] = "'Model'",
            ["IsModelInactive"] = "0", ["IsModelVirtual"] = "0", ["MaximumPower"] = "0", ["PriceGroupTypeID"] = "1", ["VoltageTypeID"] = "2",
            ["VoltageTypes"] = "4", ["SystemTypes"] = "1", ["RFRange"] = "0", ["TemplateType"] = "0", ["ModelInfoListTypeID"] = ((int)listTypes).ToString(),
        };
        command.CommandText = "SELECT " + string.Join(", ", ModelInfoColumns.Select(column => (values.TryGetValue(column, out string? value) ? value : "NULL") + " AS " + column));
        using var reader = new SQLiteBelridorDataReader(command.ExecuteReader());
        Assert.True(reader.Read());
        CatalogueModel.CreateNew(reader);
        return CatalogueModel.Fetch(id);
    }

    private static readonly string[] ModelInfoColumns =
        "ALDSensorInfoID AccessoryInfoID BallastInfoID BelridorModelNumberBase BelridorModelNumberBaseStringID BelridorModelNumberBaseStringKey CeilingDeviceInfoID CmykColorTableInfoId ControlStationDeviceInfoID DefaultNameStringKey DescriptionStringKey DisplayComponentInfoID EnclosureDeviceInfoID EnclosureInfoID FanCoilUnitControllerId FanConfigurationInfoId HvacScheduleEventCompInfoID IRKeypadInfoID IsModelInactive IsModelVirtual KeypadControllerInfoID LEDControllerInfoID LedFixtureInfoID LoadInterfaceInfoID MaximumPower ModelAppearanceEnumerationName ModelAppearanceEnumerationValue ModelInfoID ModelInfoListTypeID NonSystemCcoInfoId OneWayTransmitterInfoID PackageInfoID PackagingRequirementTypeID PlugTypeInfoID PowerSupplyInfoID PriceGroupTypeID ProcessorInfoID ProductGroupMemberListCount ProductGroupModelInfoID RFControllerInfoID RFMapInfoID RFRange ReceptacleInfoId RemoteSwitchLegControllerInfoID SceneControllerInfoID SensorConnectionInfoID SensorGroupInfoID SpeakerInfoID SystemTypes TemperatureUnitInfoID TemplateType ToolboxNameStringID ToolboxNameStringKey ToolboxPlatformTypeID DescriptionStringID DefaultNameStringID TouchscreenDeviceInfoID VoltageTypeID VoltageTypes WirelessTransmitterInfoID".Split(' ');

    [Fact]
    public void PowerSupplyPickerOffersThePanelsTheCatalogueFilesUnderPowerSupplyPanel()
    {
        IProductInfoResolver before = ProductInfo.ProductInfoResolver;
        var catalogue = DispatchProxy.Create<IProductInfo, CatalogueLists>();
        var lists = (CatalogueLists)(object)catalogue;
        CatalogueModel panel = ModelFromRow(71001, "PP-MECH-PANEL", ModelInfoListType.PowerSupplyPanel);
        lists.Models.Add(panel);
        lists.Models.Add(ModelFromRow(71002, "KP-6B", ModelInfoListType.ControlStationDevices | ModelInfoListType.Equipment));
        try
        {
            ProductInfo.ProductInfoResolver = new Resolver(catalogue);

            // No plug-in supply is in the catalogue, so the picker offers the panels alone, unfiltered.
            Assert.Equal(new[] { panel }, ProductInfoHelper.GetPluginPowerSuppliesPowerAndPanels(TransformerType.NorthAmerica));

            // A catalogue without panels gives an empty picker; the keypad is never a panel.
            lists.Models.Remove(panel);
            Assert.Empty(ProductInfoHelper.GetPluginPowerSuppliesPowerAndPanels(TransformerType.NorthAmerica));
        }
        finally
        {
            ProductInfo.ProductInfoResolver = before;
        }
    }

    [Fact]
    public void AreaPasteWithoutDevicesIsSeenByThePasteRulesAndRefusesThePedestalPaste()
    {
        IClipboardContext clipboard = ClipboardContext.Instance;
        try
        {
            // As 047's area tree records an area copy, and the paste-special popup leaves devices and equipment out.
            clipboard.Options.Add(PasteTypes.Area, true);
            clipboard.Options.Add(PasteSpecialAreaOptionType.DevicesAndEquipments, new PasteSpecialAreaOption(PasteSpecialAreaOptionType.DevicesAndEquipments));
            clipboard.IsPasteInProgress = true;

            // MaxNumberOfProcessorInArea's area branch, and the canvas rules' area test.
            Assert.True(PasteTypes.Area.IsInProgress());
            Assert.True(PasteTypesExtensionMethods.IsCanvasOrClassicAreaPasteInProgress());
            // MaxNumControlStationPerGang refuses a 4-gang pedestal area unless devices come along.
            Assert.False(PasteTypes.Area.IsSpecialAreaOptionSelected(PasteSpecialAreaOptionType.DevicesAndEquipments));
            Assert.False(PasteTypes.Area.IsSpecialAreaOptionInProgress(PasteSpecialAreaOptionType.DevicesAndEquipments));

            // A device-location paste holds the same option, but no area paste is in progress: the option is not asked.
            clipboard.Options.Remove(PasteTypes.Area);
            clipboard.Options.Add(PasteTypes.DeviceLocation, true);
            Assert.False(PasteTypes.Area.IsInProgress());
            Assert.True(PasteTypes.Area.IsSpecialAreaOptionSelected(PasteSpecialAreaOptionType.DevicesAndEquipments));
        }
        finally
        {
            clipboard.Options.Clear();
            clipboard.IsPasteInProgress = false;
        }
    }
}
