/*
 * Checks round trips and helper members of scene, shade group, sensor, space type and sequence
 * step contracts. One test sends a shared scene creation request through XML and reads it back,
 * checking that null preset and set-point values stay null while set ones survive. Another runs
 * freshly built bodies and a preset through JSON and reads HasData. The remaining tests build
 * objects from a PropertyValueDictionary or by Clone and check what they keep. The XML and JSON
 * serializers are created once and shared by all tests in the class.
 */
using System.Collections.Generic;
using Belridor.Core.Utils.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract;
using Belridor.Services.Protocol.ProtocolDataContract.AssignableResourceResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.Communique;
using Belridor.Services.Protocol.ProtocolDataContract.Communique.Create;
using Belridor.Services.Protocol.ProtocolDataContract.SensorResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.SequenceStepResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupPresetResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.SharedSceneResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.SpaceTypeResourceRepresentation;
using Xunit;

public class SceneAndShadeGroupContractTests
{
    private static readonly ISerializer Xml = Serializer.GetSerializer(MessageBodyFormat.Xml);
    private static readonly ISerializer Json = Serializer.GetSerializer(MessageBodyFormat.Json);

    [Fact]
    public void SharedSceneAssignmentsWithoutShadePresetOrSetPointGoThroughXml()
    {
        var zone = new AssignableResourceHyperReference(7, "Lobby", "/zone/7", null);
        var scene = new SharedSceneDefinition("Evening", "/sharedscene/2", 1, null);
        // The first assignment sets only Level (40); the second sets only ShadeGroupPreset (3) and
        // TargetSetPoint (21). Each read-back field can therefore be told apart from the other
        // assignment's values.
        scene.SharedScenePresetAssignments.Add(new SharedScenePresetAssignment(zone, null, null, 40, null, null, null, null, null, null, null, null));
        scene.SharedScenePresetAssignments.Add(new SharedScenePresetAssignment(zone, null, null, null, 3, null, null, 21, null, null, null, null));
        // The body is wrapped in a create request communique for /sharedscene. Deserialization
        // must therefore name CreateRequestCommunique<OneSharedSceneDefinition> to get the body
        // back.
        var create = RequestCommuniqueFactory.CreateRequest.Build("/sharedscene", new OneSharedSceneDefinition(scene));

        // Reading the assignments out of the deserialized envelope's Body shows they survived both
        // the XML format and the envelope around them.
        var back = Xml.Deserialize<CreateRequestCommunique<OneSharedSceneDefinition>>(Xml.Serialize(create)).Body.SharedScene.SharedScenePresetAssignments;

        Assert.Equal(40, back[0].Level);
        Assert.Null(back[0].ShadeGroupPreset);
        Assert.Null(back[0].TargetSetPoint);
        Assert.Equal(3, back[1].ShadeGroupPreset);
        Assert.Equal(21, back[1].TargetSetPoint);
    }

    [Fact]
    public void BodiesAndPresetsMissingMembersAfterJsonReportTheirData()
    {
        // Each body is constructed with nothing added, so after the JSON round trip HasData is
        // expected to be false.
        Assert.False(Json.Deserialize<MultipleShadeGroupStatuses>(Json.Serialize(new MultipleShadeGroupStatuses())).HasData);
        Assert.False(Json.Deserialize<MultipleShadeGroupDefinitions>(Json.Serialize(new MultipleShadeGroupDefinitions())).HasData);
        Assert.False(Json.Deserialize<MultipleSensorStatuses>(Json.Serialize(new MultipleSensorStatuses())).HasData);

        // Setting only TemplateShadeGroupPosition is enough for the preset to count as holding
        // data after JSON.
        var preset = Json.Deserialize<ShadeGroupPresetDefinition>(Json.Serialize(new ShadeGroupPresetDefinition { TemplateShadeGroupPosition = "Half" }));
        Assert.True(preset.HasData);
    }

    [Fact]
    public void ValuesConstructorsKeepTheListsAndObjectsTheyAreGiven()
    {
        var sensors = new List<SensorDefinition> { new SensorDefinition(4, "Window", "/sensor/4", null, null, null) };
        var spaceType = new SpaceTypeDefinition("Office", "/spacetype/1", null, null, null, null, null);

        // The dictionary maps a PropertyType key to the value the constructor reads; one sensor in
        // gives one entry in Sensors.
        Assert.Single(new MultipleSensorDefinitions(new PropertyValueDictionary { [PropertyType.SensorDefinitions] = sensors }).Sensors);
        // sensors[0] is a SensorDefinition placed in a List<SensorHyperReference>, so that list
        // accepts definitions, and the shade group keeps the single entry.
        Assert.Single(new ShadeGroupDefinition(new PropertyValueDictionary { [PropertyType.Sensor] = new List<SensorHyperReference> { sensors[0] } }).Sensor);
        Assert.Same(spaceType, new OneSpaceTypeDefinition(new PropertyValueDictionary { [PropertyType.SpaceTypeDefinition] = spaceType }).SpaceType);
    }

    [Fact]
    public void CopiesAndDataChecksKeepEveryStoredValue()
    {
        var steps = new MultipleSequenceStepDefinitions();
        // Id and StepNumber are set through the initializer rather than the constructor, so the
        // clone check below covers members set after construction.
        steps.SequenceSteps.Add(new SequenceStepDefinition("Fade up", "/sequencestep/9", null, 1) { Id = 9, StepNumber = 2 });

        // The clone is cast back to the collection type before its first step is read.
        var copy = ((MultipleSequenceStepDefinitions)steps.Clone()).SequenceSteps[0];

        Assert.Equal(9, copy.Id);
        Assert.Equal(2, copy.StepNumber);
        // ShadeGroupSpecified is true with only HyperionShadowHysteresis set, showing one non-null
        // member is enough.
        Assert.True(new OneShadeGroupDefinition(new ShadeGroupDefinition { HyperionShadowHysteresis = 5 }).ShadeGroupSpecified);
    }
}
