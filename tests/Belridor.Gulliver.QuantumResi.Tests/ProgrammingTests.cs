using Belridor.Gulliver.CoreInfrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.QuantumResi.Common.GroupProgramming;
using System.Resources;
using System.Text;
using Xunit;

namespace Belridor.Gulliver.QuantumResi.Tests;

/// <summary>The BACnet integration screen's rule for which objects take a base address; group programming's default levels.</summary>
/// <remarks>In the cloud classes' collection: their settings folder moves the working directory, which the app-data folder is relative to.</remarks>
[Collection("Cloud")]
public class ProgrammingTests
{
    [Fact]
    public void OnlyFloorPlansAndProcessorSystemsTakeABACnetBaseAddress()
    {
        // As BACnetViewModel asks it for the kind of object selected in the BACnet id screen.
        Assert.Equal([BACnetIdAssignableObjectType.ProcessorSystem, BACnetIdAssignableObjectType.FloorPlan],
            Enum.GetValues<BACnetIdAssignableObjectType>().Where(type => type.DoesSupportBaseAddress()));
        // Refused: a kind that is no member of the list.
        Assert.False(((BACnetIdAssignableObjectType)99).DoesSupportBaseAddress());
    }

    [Fact]
    public void GroupProgrammingWritesTheShippedDefaultLevelsToTheAppDataFolderAndFindsNoLevelWhereTheyHoldNone()
    {
        // As GroupProgrammerBase asks for a button's default level: the first lookup copies the shipped levels beside the
        // settings, where a user may edit them, and reads them from there.
        string copy = Path.Combine(GulliverCoreConfiguration.Instance.AppDataDirectory, "GroupProgrammingDefaultLevels.json");
        File.Delete(copy);

        // Refused: the shipped levels hold no level for this control type and button.
        Assert.False(GroupProgrammingLevelProvider.TryGetLevel(ControlType.Dimmed, PhysicalButtonType.seeTouch, out int level));
        Assert.Equal(GroupProgrammerBase.InvalidLevel, level);
        Assert.True(File.Exists(copy));
    }

    [Fact]
    public void TheSharedConverterDictionaryHoldsEveryConverterKeyTheViewsLookUpThatNoViewDeclares()
    {
        // As Bootstrapper.GetCommonResources merges it into every theme: the compiled dictionary in the program's
        // resources, whose keys stand as length-prefixed strings. A key it lacks makes the view that looks it up throw
        // when it loads (the DALI emergency test, sensor programming and button selector views, the Oblania activation
        // screen, the XC bulk operation). Latin-1 reads each byte as one character.
        using var resources = new ResourceReader(typeof(BACnetIdAssignableObjectType).Assembly.GetManifestResourceStream("Belridor.Gulliver.QuantumResi.g.resources")!);
        resources.GetResourceData("resources/converterresources.baml", out _, out byte[] dictionary);
        string[] keys =
        [
            "EnumToVisibilityConverter", "ObjectNotNullToCollapsingConverter", "BulkOperationStepFillWidthConverter",
            "NumericNoLeadingZerosToTimeSpanStringConverter", "NumericNoLeadingZerosToTimeSpanStringConverter1", "AreaHeaderVisibilityConverter",
            "BooleanToBoleanConverter", "RealisticControlVisibilityConverter", "ActiveDeviceSummaryImageConverter", "ActiveDeviceSummaryTextConverter",
            "BaseViewConditionalVisibility", "BoolToReadOnlyConverter", "BoolToSensitivityConverter", "BooleanConverter", "ConditionalVisibility",
            "ElementDeviceVisibilityConverter", "ElementModelviewVisibilityConverter", "IntToEnumTextConverter", "LinkNodeDeviceVisibilityConverter",
            "LinkNodeSensorVisibilityConverter", "ObjectToVisibilityConverter", "PSDTConverter", "TimeValueFormaterConverter",
        ];
        string text = Encoding.Latin1.GetString(dictionary);
        Assert.All(keys, key => Assert.Contains((char)key.Length + key, text));
    }
}
