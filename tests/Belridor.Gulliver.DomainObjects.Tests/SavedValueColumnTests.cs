using System.Reflection;
using System.Runtime.CompilerServices;
using Belridor.Gulliver.DatabaseMockingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// The values the jobs set into 007's byte and 16-bit columns (the writers' `(byte)`, `Convert.ToByte` and
/// `(ushort)`, read back with `GetByte`/`GetUInt16`) are members those columns hold, so they reload as themselves.
/// </summary>
[Collection("Configured")]
public class SavedValueColumnTests
{
    // (value a job sets, the column's largest number): the fixture and switch leg's LoadType, the HVAC properties'
    // ZoneConfigurationType, the manual control setting's ControlType, the project's ProductType (bytes), the HVAC
    // load's AvailableOperatingModes (16 bits).
    private static readonly (Enum Value, ulong Max)[] SetByJobs =
    [
        (LoadType.EcosystemEmbeddedFixture, byte.MaxValue), (LoadType.FluorescentAbsolute, byte.MaxValue),
        (LoadType.QuickDALIDimming, byte.MaxValue), (LoadType.AdjustableRelay, byte.MaxValue),
        (LoadType.BelridorZeroToTenVolt, byte.MaxValue), (LoadType.Genericdalitype8, byte.MaxValue),
        (LoadType.SmartLightLumarisZone, byte.MaxValue), (LoadType.QuorumRegILRS, byte.MaxValue),
        (LoadType.NonRegILRS, byte.MaxValue), (ProductType.ALL, byte.MaxValue),
        (ZoneConfigurationTypes.Zone1, byte.MaxValue), (ZoneConfigurationTypes.Zone2, byte.MaxValue),
        (ZoneConfigurationTypes.SingleZone, byte.MaxValue), (ManualControlType.WholeRoom, byte.MaxValue),
        (ManualControlType.Column, byte.MaxValue), (OperatingModes.EcoOff, ushort.MaxValue),
    ];

    [Fact]
    public void Each_value_a_job_saves_fits_its_column_and_no_other_member_shares_it()
    {
        foreach (var (value, max) in SetByJobs)
        {
            ulong number = Convert.ToUInt64(value);
            Assert.True(number <= max, $"{value.GetType().Name}.{value} = {number}");
            var sharing = Enum.GetNames(value.GetType()).Where(name => Convert.ToUInt64(Enum.Parse(value.GetType(), name)) == number);
            Assert.Equal([value.ToString()], sharing);
            bool isFlags = value.GetType().IsDefined(typeof(FlagsAttribute), false);
            // A flags member a job sets is one bit that no other member holds.
            Assert.True(!isFlags || (number & (number - 1)) == 0, $"{value} is one bit");
        }
    }

    [Fact]
    public void A_project_with_no_RF_band_saves_as_the_value_with_no_bit()
    {
        // Project.WriteProperties.cs's writer narrows with Convert.ToByte, which threw for the first commit's default; the wizard's city
        // list, which walks Enum.GetValues, meets the value with no bit once.
        byte saved = Convert.ToByte(RFFrequencyType.None);
        Assert.Equal(RFFrequencyType.None, (RFFrequencyType)saved);
        Assert.Single(Enum.GetValues<RFFrequencyType>(), value => value == RFFrequencyType.None);
        Assert.Empty(RFFrequencyType.None.GetAllContainedRFFrequencyTypes());
        Assert.False(ProductInfoHelper.ISRFFrequencySupportedInProject(RFFrequencyType.FourHundredThirtyFourMHz, RFFrequencyType.None));
        Assert.True(ProductInfoHelper.ISRFFrequencySupportedInProject(RFFrequencyType.None, RFFrequencyType.None));

        // The HVAC screens test an operating mode's absence against the value with no bit, and 007's mode parameter list
        // (HVACZone.GetOperatingModeParameters, walking Enum.GetValues) meets it once.
        Assert.Single(Enum.GetValues<OperatingModes>(), mode => mode == OperatingModes.Unknown);
    }

    [Fact]
    public void An_HVAC_zone_configuration_saved_by_the_writer_reloads_through_the_reader_as_itself()
    {
        const BindingFlags Instance = BindingFlags.NonPublic | BindingFlags.Instance;
        var saved = (ThirdPartyHVACProperties)RuntimeHelpers.GetUninitializedObject(typeof(ThirdPartyHVACProperties));
        // The parent is seen only through its id and type.
        var parent = (DomainObjectBase)RuntimeHelpers.GetUninitializedObject(typeof(ThirdPartyHVACProperties));
        typeof(DomainObjectBase).GetField("objectType", Instance)!.SetValue(parent, ObjectType.Area);
        typeof(DomainObjectBase).GetField("objectType", Instance)!.SetValue(saved, ObjectType.ThirdPartyHVACProperties);
        saved.SetParent(new(parent));
        typeof(ProjectDomainObjectBase).GetField("whereUsed", Instance)!.SetValue(saved, WhereUsedFactory.DoNotCare);
        typeof(DomainObjectBase).GetField("id", Instance)!.SetValue(saved, 89u);
        typeof(DomainObjectBase).GetField("name", Instance)!.SetValue(saved, "Palladiom");
        typeof(ThirdPartyHVACProperties).GetField("modelNumber", Instance)!.SetValue(saved, "QS-HVAC");
        // 033's Palladiom Modbus accessor sets the split zone's second half.
        typeof(ThirdPartyHVACProperties).GetField("zoneConfigurationType", Instance)!.SetValue(saved, ZoneConfigurationTypes.Zone2);

        var row = new List<IMockDBTableField>();
        saved.WriteProperties(RecordingWriter.Into(row));
        // The select procedure names the row's id after the table.
        row.Add(new MockDBTableField("ThirdPartyHVACPropertiesId", 89u));
        using var reader = new MockBelridorDataReader([new MockDBTableRow(row)]);
        reader.Read();
        var reloaded = (ThirdPartyHVACProperties)RuntimeHelpers.GetUninitializedObject(typeof(ThirdPartyHVACProperties));
        typeof(ThirdPartyHVACProperties).GetMethod("InitializeFromDatabase", Instance)!.Invoke(reloaded, [reader]);

        Assert.Equal(ZoneConfigurationTypes.Zone2, reloaded.ZoneConfigurationType);
    }

    [Fact]
    public void A_saved_HVAC_zone_control_leaves_the_slider_low_end_column_null()
    {
        // The HVAC zone control's own columns, then SliderZoneControlUI.WriteNullProperties for the slider's.
        var saved = (HeatingVentilationAirConditioningZoneControlUI)RuntimeHelpers.GetUninitializedObject(typeof(HeatingVentilationAirConditioningZoneControlUI));
        var row = new List<IMockDBTableField>();
        typeof(HeatingVentilationAirConditioningZoneControlUI).GetMethod("WriteZoneControlUISpecificProperties", BindingFlags.NonPublic | BindingFlags.Instance)!
            .Invoke(saved, [RecordingWriter.Into(row)]);

        Assert.Null(Assert.Single(row, field => field.FieldName == "SLIDERLOWENDTYPE").FieldValue);
    }

    [Fact]
    public void A_load_boost_with_decimals_saved_by_the_writer_reloads_as_itself()
    {
        const BindingFlags Instance = BindingFlags.NonPublic | BindingFlags.Instance;
        var saved = (LoadTypeValues)Activator.CreateInstance(typeof(LoadTypeValues), true)!;
        var project = (DomainObjectBase)RuntimeHelpers.GetUninitializedObject(typeof(Project));
        typeof(DomainObjectBase).GetField("objectType", Instance)!.SetValue(project, ObjectType.Project);
        saved.SetParent(new(project));
        typeof(ProjectDomainObjectBase).GetField("whereUsed", Instance)!.SetValue(saved, WhereUsedFactory.DoNotCare);
        typeof(DomainObjectBase).GetField("id", Instance)!.SetValue(saved, 91u);
        typeof(DomainObjectBase).GetField("name", Instance)!.SetValue(saved, "Incandescent");
        // The load boost screen's percentage, kept to two decimals.
        typeof(LoadTypeValues).GetField("boostPercentage", Instance)!.SetValue(saved, 12.75);

        var row = new List<IMockDBTableField>();
        saved.WriteProperties(RecordingWriter.Into(row));
        row.Add(new MockDBTableField("LoadTypeValuesId", 91u));
        using var reader = new MockBelridorDataReader([new MockDBTableRow(row)]);
        reader.Read();
        var reloaded = (LoadTypeValues)Activator.CreateInstance(typeof(LoadTypeValues), true)!;
        typeof(LoadTypeValues).GetMethod("InitializeFromDatabase", Instance)!.Invoke(reloaded, [reader]);

        Assert.Equal(12.75, reloaded.BoostPercentage);
    }

    /// <summary>The writer's calls as the row a database would hold.</summary>
    public class RecordingWriter : DispatchProxy
    {
        private List<IMockDBTableField> row = null!;

        public static IWriter Into(List<IMockDBTableField> row)
        {
            IWriter writer = Create<IWriter, RecordingWriter>();
            ((RecordingWriter)(object)writer).row = row;
            return writer;
        }

        protected override object? Invoke(MethodInfo? method, object?[]? args)
        {
            row.Add(new MockDBTableField((string)args![0]!, args[1]));
            return null;
        }
    }
}
