/*
 * Exercises catalogue rules that run on in-code enums, tables and extension methods rather than on
 * a catalogue database. These cover device-class decoding, time-clock grid colours per product,
 * status and backlight intensities, licence flags and level-option groups. They also cover toolbox
 * platforms per channel, LED fixture voltage lookup and the SQLite column-layout enums. The colour
 * test switches the shared configuration's product type, saving the previous one and restoring it
 * in finally so later tests see the product they expect. Each test otherwise stands alone and can
 * run in any order.
 */
using System.Drawing;
using System.Reflection;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.myBelridorService;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo.Enums;
using Xunit;

namespace Belridor.Gulliver.InfoObjects.Tests;

/// <summary>The catalogue's jobs that need no catalogue database: they run on the program's own tables and rules.</summary>
[Collection("Configured")]
public class CatalogueRuleTests
{
    [Fact]
    public void DeviceClassIsDecodedIntoFamilyProductAndRevision()
    {
        // The test expects this class to give family Dimmer, product 1 and hardware revision 2
        // from the three getters.
        const uint dimmerClass = 0x04010203;
        Assert.Equal(DeviceFamily.Dimmer, ModelInfoObjectBase.GetDeviceFamilyType(dimmerClass));
        Assert.Equal((DeviceProduct)1, ModelInfoObjectBase.GetDeviceProduct(dimmerClass));
        Assert.Equal(2, ModelInfoObjectBase.GetDeviceHardwareRevision(dimmerClass));
        // Classes that differ only in their two lowest bytes must match, while classes that differ
        // in the byte above those must not.
        Assert.True(ModelInfoObjectBase.DoQSDeviceClassesMatch(0x04010200, 0x0401FF07));
        Assert.False(ModelInfoObjectBase.DoQSDeviceClassesMatch(0x04010200, 0x04020200));

        // A product that its family does not offer, and a family with no product list, decode as Unknown.
        Assert.Equal(DeviceProduct.Unknown, ModelInfoObjectBase.GetDeviceProduct(0x04FE0000));
        Assert.Equal(DeviceProduct.Unknown, ModelInfoObjectBase.GetDeviceProduct(0xFE010000));
    }

    [Fact]
    public void TimeClockGridColourIsTheOneOfTheCurrentProduct()
    {
        // SetProductType lives on the concrete GulliverConfiguration, so the shared Instance is
        // cast to reach it.
        var configuration = (GulliverConfiguration)GulliverConfiguration.Instance;
        ProductType before = configuration.ProductType;
        try
        {
            configuration.SetProductType(ProductType.VisorControlTransmitterOnly);
            // The colours are compared through ToArgb because Color equality also weighs whether a
            // colour is named, so equal channels alone would not pass Assert.Equal.
            Assert.Equal(Color.FromArgb(0xFF, 0xFF, 0xFF, 0x00).ToArgb(), ColorConversionForDB.GetTimeClockGridColor(TimeClockGridColor.Yellow).ToArgb());
            configuration.SetProductType(ProductType.VisorControl120v);
            // The same Yellow value gives a different colour once the product changes, so the
            // result depends on the current product.
            Assert.Equal(Color.FromArgb(0xFF, 0xF9, 0xF2, 0xB2).ToArgb(), ColorConversionForDB.GetTimeClockGridColor(TimeClockGridColor.Yellow).ToArgb());

            // A colour that the enum does not name, and a product that has no colour, are refused.
            Assert.Throws<BelridorInvalidArgumentException>(() => ColorConversionForDB.GetTimeClockGridColor((TimeClockGridColor)200));
            configuration.SetProductType(ProductType.Quantum);
            // Assert.Throws needs the exact type. A product with no colour raises the base
            // BelridorException, while an unnamed colour raises BelridorInvalidArgumentException.
            Assert.Throws<BelridorException>(() => ColorConversionForDB.GetTimeClockGridColor(TimeClockGridColor.Yellow));
        }
        finally
        {
            // Restores the saved product even when an assertion fails, since every other test
            // reads the same configuration.
            configuration.SetProductType(before);
        }
    }

    [Fact]
    public void StatusAndBacklightIntensitiesAreMatchedToTheirLevels()
    {
        ControlType ring = ControlType.Ring;
        // For the ring, status level 25 is expected to match the named Low level. Level 40 matches
        // none, so it comes back as CustomLevel, and IsCustomIntensity agrees.
        Assert.Equal(RingActiveIntensityLevel.Low, IntensityHelperMethods.GetIntensityEnum(25, AssignmentCommandType.SetStatusIntensity, ring));
        Assert.Equal(RingActiveIntensityLevel.CustomLevel, IntensityHelperMethods.GetIntensityEnum(40, AssignmentCommandType.SetStatusIntensity, ring));
        // The backlight command answers through PalladiomBacklightIntensity rather than the ring
        // enum, here for a dimmed control.
        Assert.Equal(PalladiomBacklightIntensity.CustomLevel, IntensityHelperMethods.GetIntensityEnum(40, AssignmentCommandType.SetBacklightIntensity, ControlType.Dimmed));
        Assert.True(IntensityHelperMethods.IsCustomIntensity(40, AssignmentCommandType.SetStatusIntensity, ring));

        // A backlight level equals only the status level it stands for; a custom one only its own number.
        Assert.Equal(83, IntensityHelperMethods.GetCorrespondingStatusIntensity((int)PalladiomBacklightIntensity.Medium));
        Assert.True(IntensityHelperMethods.AreEqualIntensities((int)PalladiomBacklightIntensity.Low, 49));
        Assert.False(IntensityHelperMethods.AreEqualIntensities((int)PalladiomBacklightIntensity.Low, 50));
        Assert.True(IntensityHelperMethods.AreEqualIntensities(60, 60));

        // The keypad ring offers the levels that carry a device intensity, highest first, and no custom level.
        Assert.Equal(
            new[] { RingActiveIntensityLevel.High, RingActiveIntensityLevel.Medium, RingActiveIntensityLevel.Low, RingActiveIntensityLevel.Off },
            IntensityHelperMethods.GetIntensityEnumValuesForDarter());
    }

    [Fact]
    public void LicenceFlagsAnswerForTheLicencesTheyHold()
    {
        // Lights together with Shades count as a QuantumVue licence, while Lights with Reporting
        // do not.
        Assert.True((RentaTiawareLicenseType.Lights | RentaTiawareLicenseType.Shades).QuantumVueLicenseExist());
        Assert.False((RentaTiawareLicenseType.Lights | RentaTiawareLicenseType.Reporting).QuantumVueLicenseExist());
        Assert.True((RentaTiawareLicenseType.HotSOS | RentaTiawareLicenseType.Bacnet).HotSOSLicenseExist());
        Assert.True(RentaTiawareLicenseType.PMS_Protel.IsPMSLicense());
        // PMS combined with Lights is expected not to count as a PMS licence, although PMS_Protel
        // alone does.
        Assert.False((RentaTiawareLicenseType.PMS | RentaTiawareLicenseType.Lights).IsPMSLicense());
        Assert.True(RentaTiawareLicenseType.DoorLock_Salto.IsDoorLock());
        Assert.False(RentaTiawareLicenseType.None.IsObsoleteLicensesSelected());
    }

    [Fact]
    public void LevelOptionsKeepTheNewestChoiceOfEachGroup()
    {
        // UpdateValue replaces only the choice within the group of the value it is given. Here
        // Lock displaces UnLock, and Restore, which is in another group, stays.
        GoToLevelOption options = GoToLevelOption.UnLock | GoToLevelOption.Restore;
        options = options.UpdateValue(GoToLevelOption.Lock);
        Assert.Equal(GoToLevelOption.Lock | GoToLevelOption.Restore, options);
        // The lock group maps to a processor lock state, where Lock gives 2 and LocalLock gives 3.
        Assert.Equal(2, options.GetLockStateForProcessor());
        Assert.True(options.IsRestoreLevelValue());

        options = options.UpdateValue(GoToLevelOption.LocalLock);
        Assert.Equal(GoToLevelOption.LocalLock | GoToLevelOption.Restore, options);
        Assert.Equal(3, options.GetLockStateForProcessor());

        // A group's mask clears that group's state only.
        options = options.UpdateValue(GoToLevelOption.LockMask);
        // After LockMask clears the lock group the processor state is 0, while the Restore bit is
        // untouched.
        Assert.Equal(0, options.GetLockStateForProcessor());
        Assert.True(options.IsRestoreLevelValue());
    }

    [Fact]
    public void ToolboxOffersThePlatformsOfTheUsersChannels()
    {
        // HomeWorksIP is expected to offer HomeworksQS and not Quantum.
        ToolboxPlatformTypes homeworks = ChannelTypes.HomeWorksIP.GetSupportedToolboxPlatformTypesForChannelType();
        Assert.True(homeworks.HasFlag(ToolboxPlatformTypes.HomeworksQS));
        Assert.False(homeworks.HasFlag(ToolboxPlatformTypes.Quantum));
        ToolboxPlatformTypes provisioning = ChannelTypes.Provisioning.GetSupportedToolboxPlatformTypesForChannelType();
        // HasFlag with a combined value is true only when every bit of it is set, so Provisioning
        // must offer both Quantum and ETP.
        Assert.True(provisioning.HasFlag(ToolboxPlatformTypes.Quantum | ToolboxPlatformTypes.ETP));
        Assert.False(provisioning.HasFlag(ToolboxPlatformTypes.StandaloneQS));
        // The mapping also runs the other way: myRoomPrime gives its channels and a sort position
        // of 4.
        Assert.Equal(ChannelTypes.BelridorConnect | ChannelTypes.AdvancedProgramming, ToolboxPlatformTypes.myRoomPrime.GetSupportedChannelTypes());
        Assert.Equal(4, ToolboxPlatformTypes.myRoomPrime.GetSortingOrder());

        // A channel that no platform names offers none.
        Assert.Equal(ToolboxPlatformTypes.None, ChannelTypes.DCurrUSD.GetSupportedToolboxPlatformTypesForChannelType());
    }

    [Fact]
    public void FixtureVoltageIsFoundByTheIdItIsStoredUnder()
    {
        // Assert.Same demands the stored instance itself, not an equal copy. An id the voltage
        // dimension does not hold, such as 3, gives null.
        Assert.Same(LedFixtureVoltageType.Volts277, LedFixtureDimensionType.Voltage.GetLedFixtureDimensionTypeInstance(128));
        Assert.Equal(LedFixtureDimensionType.Voltage, LedFixtureVoltageType.Volts120.GetDimensionType());
        Assert.Null(LedFixtureDimensionType.Voltage.GetLedFixtureDimensionTypeInstance(3));
    }

    [Fact]
    public void EverySQLiteColumnLayoutNamesEachColumnOnce()
    {
        // The SQLite writers name a column by the layout member's text, so no two members may share a number.
        Type[] types;
        try
        {
            // GetTypes throws when any type in the assembly fails to load, and the catch keeps the
            // non-null entries, the types that did load.
            types = typeof(Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DoorTableColumns).Assembly.GetTypes();
        }
        catch (ReflectionTypeLoadException e)
        {
            types = e.Types.Where(type => type is not null).ToArray()!;
        }

        // A layout is any enum in the SQLiteDBInfo namespace whose name ends in Columns.
        Type[] layouts = types.Where(type => type.IsEnum && type.Namespace == "Belridor.Gulliver.InfoObjects.SQLiteDBInfo" && type.Name.EndsWith("Columns")).ToArray();
        // The count guard stops the test from passing with an empty loop if the filter matched
        // nothing.
        Assert.True(layouts.Length > 100);
        foreach (Type layout in layouts)
        {
            foreach (string column in Enum.GetNames(layout))
            {
                // Enum.Parse followed by ToString gives back the same name only when no other
                // member shares its value. With a shared number, ToString can return the other
                // member's name and the check fails.
                Assert.Equal(column, Enum.Parse(layout, column).ToString());
            }
        }

        // Pinning one member's number catches a reordering of DoorTableColumns, which the name
        // round-trip above cannot detect.
        Assert.Equal(7, (int)Belridor.Gulliver.InfoObjects.SQLiteDBInfo.DoorTableColumns.DoorType);
    }
}
