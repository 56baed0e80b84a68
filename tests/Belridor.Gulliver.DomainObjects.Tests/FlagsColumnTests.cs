using System.Reflection;
using System.Runtime.CompilerServices;
using Belridor.Gulliver.DatabaseMockingFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo.ThirdPartyHvacDevices;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// The flags enums with no free bit: a manual control type and an HVAC load's operating modes that the jobs
/// set are saved by 007's writers and come back through their readers as themselves.
/// </summary>
[Collection("Configured")]
public class FlagsColumnTests
{
    private const BindingFlags Instance = BindingFlags.NonPublic | BindingFlags.Instance;

    [Fact]
    public void A_colour_temperature_manual_control_saved_by_the_writer_reads_back_as_itself()
    {
        var parent = (DomainObjectBase)RuntimeHelpers.GetUninitializedObject(typeof(ThirdPartyHVACProperties));
        typeof(DomainObjectBase).GetField("objectType", Instance)!.SetValue(parent, ObjectType.AreaTemplate);
        typeof(DomainObjectBase).GetField("id", Instance)!.SetValue(parent, 890u);
        var saved = (ManualControlTemplateSetting)RuntimeHelpers.GetUninitializedObject(typeof(ManualControlTemplateSetting));
        typeof(DomainObjectBase).GetField("objectType", Instance)!.SetValue(saved, ObjectType.ManualControlTemplateSetting);
        saved.SetParent(new(parent));
        typeof(ProjectDomainObjectBase).GetField("whereUsed", Instance)!.SetValue(saved, WhereUsedFactory.DoNotCare);
        typeof(DomainObjectBase).GetField("id", Instance)!.SetValue(saved, 8902u);
        typeof(DomainObjectBase).GetField("name", Instance)!.SetValue(saved, "Colour");
        var buttonGroup = (StandAloneQSTemplateButtonGroupInfo)RuntimeHelpers.GetUninitializedObject(typeof(StandAloneQSTemplateButtonGroupInfo));
        typeof(ManualControlTemplateSetting).GetField("standAloneQSTemplateButtonGroupInfo", Instance)!.SetValue(saved, buttonGroup);
        // 047's manual control combo offers colour temperature when the StandAloneQS feature is on.
        typeof(ManualControlTemplateSetting).GetField("controlType", Instance)!.SetValue(saved, ManualControlType.ColorTemperature);

        var row = new List<IMockDBTableField>();
        saved.WriteProperties(SavedValueColumnTests.RecordingWriter.Into(row));
        using var reader = new MockBelridorDataReader([new MockDBTableRow(row)]);
        reader.Read();

        // InitializeFromDatabase reads the column so; the method itself names AreaTemplate, which reaches WPF here.
        Assert.Equal(ManualControlType.ColorTemperature, (ManualControlType)reader.GetByte("ControlType"));
    }

    [Fact]
    public void An_HVAC_loads_default_modes_saved_by_the_writer_reload_through_the_reader_as_themselves()
    {
        // A fixture under a parent that is neither the project nor a zonable switch leg: no assignment, no zone.
        var switchLeg = (DomainObjectBase)RuntimeHelpers.GetUninitializedObject(typeof(ThirdPartyHVACProperties));
        switchLeg.SetParent(new((DomainObjectBase)RuntimeHelpers.GetUninitializedObject(typeof(ThirdPartyHVACProperties))));
        var fixture = (Fixture)RuntimeHelpers.GetUninitializedObject(typeof(Fixture));
        fixture.SetParent(new(switchLeg));
        var saved = (HeatingVentilationAirConditioningLoadTypeProperties)RuntimeHelpers.GetUninitializedObject(typeof(HeatingVentilationAirConditioningLoadTypeProperties));
        typeof(LoadTypePropertiesBase).GetField("ownerFixture", Instance)!.SetValue(saved, fixture);
        // The first commit's default modes for a non-phantom HVAC load (Fixture.ApplyDefaultFanSpeedsAndOperatingModes).
        const OperatingModes Modes = OperatingModes.Heat | OperatingModes.Cool | OperatingModes.Auto | OperatingModes.Humidify | OperatingModes.Dehumidify;
        saved.AvailableOperatingModes = Modes;

        var row = new List<IMockDBTableField>();
        saved.WriteProperties(SavedValueColumnTests.RecordingWriter.Into(row));
        // The load's select names its columns with an Fhvac prefix.
        using var reader = new MockBelridorDataReader([new MockDBTableRow(row.Select(field => (IMockDBTableField)new MockDBTableField("Fhvac" + field.FieldName, field.FieldValue)).ToList())]);
        reader.Read();
        var reloaded = (HeatingVentilationAirConditioningLoadTypeProperties)RuntimeHelpers.GetUninitializedObject(typeof(HeatingVentilationAirConditioningLoadTypeProperties));
        reloaded.InitializeFromDatabase(reader);

        Assert.Equal(Modes, reloaded.AvailableOperatingModes);
    }
}
