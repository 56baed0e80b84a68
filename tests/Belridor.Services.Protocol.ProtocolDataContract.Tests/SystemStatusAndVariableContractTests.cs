/*
 * Checks serialization, construction and cloning of system status, variable, user, time clock
 * event and related contracts. One test serializes an update request carrying a status with empty
 * alert counts and checks the XML leaves them out. Another builds objects from
 * PropertyValueDictionary entries and checks the very list instances are kept. A third reads JSON
 * with explicit null lists and checks HasData, Clone and reserialization. The last clones objects
 * and checks that values survive while nested objects are not shared with the original.
 */
using System;
using System.Collections.Generic;
using Belridor.Core.Utils.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract;
using Belridor.Services.Protocol.ProtocolDataContract.AlertResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.AssignmentResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.Communique;
using Belridor.Services.Protocol.ProtocolDataContract.Communique.Update;
using Belridor.Services.Protocol.ProtocolDataContract.DateTimeRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.SwitchLegResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.SystemResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.TimeClockEventResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.UserResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.VariableResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.VariableStateResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.ZoneCommandFeedbackResourceRepresentation;
using Xunit;

public class SystemStatusAndVariableContractTests
{
    private static readonly ISerializer Xml = Serializer.GetSerializer(MessageBodyFormat.Xml);
    private static readonly ISerializer Json = Serializer.GetSerializer(MessageBodyFormat.Json);

    [Fact]
    public void SystemStatusSendsNoEmptyAlertCounts()
    {
        // ActiveAlertCounts is constructed with nothing in it, the case whose XML output the test
        // checks.
        var status = new SystemStatus(new SystemHyperReference(null, "/system/1", "Main", null), new ActiveAlertCounts(), SystemStatusEnum.Available);
        // The status is wrapped in an update request for /system/1/status, so the check runs over
        // the whole XML envelope.
        var update = RequestCommuniqueFactory.UpdateRequest.Build("/system/1/status", status);

        Assert.DoesNotContain("ActiveAlertCount", Xml.Serialize(update));
    }

    [Fact]
    public void ObjectsBuiltFromAPropertyDictionaryKeepTheListsItHolds()
    {
        var statuses = new List<SystemStatus> { new SystemStatus("/system/1") };
        var states = new List<VariableStateHyperReference> { new VariableStateHyperReference(1, "On", "/variablestate/1", 1) };
        var areas = new List<AreaHyperReference> { new AreaHyperReference { Href = "/area/3" } };

        var multiple = new MultipleSystemStatuses(new PropertyValueDictionary { [PropertyType.MultipleSystemStatuses] = statuses });
        var variable = new VariableDefinition(new PropertyValueDictionary { [PropertyType.VariableStates] = states });
        var user = new UserDefinition(new PropertyValueDictionary { [PropertyType.AssociatedArea] = areas });

        // Assert.Same requires each constructor to keep the given list itself rather than a copy
        // of it.
        Assert.Same(statuses, multiple.SystemsStatus);
        Assert.Same(states, variable.VariableStates);
        Assert.Same(areas, user.AssociatedArea);
        // No systems list was put in the dictionary, yet AssociatedSystems is not null, so the
        // list is present even without an entry for it.
        Assert.NotNull(user.AssociatedSystems);
    }

    [Fact]
    public void ExplicitNullListsReadFromJsonCountAsEmpty()
    {
        // The explicit null for AssociatedSystems checks that deserialization copes with a null
        // list; LoginId is the value that makes HasData true.
        var user = Json.Deserialize<UserDefinition>("{\"AssociatedSystems\":null,\"LoginId\":\"anna\"}");
        var system = Json.Deserialize<SystemDefinition>("{\"Areas\":null,\"Name\":\"Main\"}");
        var states = Json.Deserialize<MultipleVariableStateHyperReferences>("{\"VariableStates\":null}");

        Assert.True(user.HasData);
        Assert.Equal("anna", ((UserDefinition)user.Clone()).LoginId);
        Assert.Equal("Main", ((SystemDefinition)system.Clone()).Name);
        // Areas was null in the input and must not come back as a member in the JSON written from
        // the object.
        Assert.DoesNotContain("Areas", Json.Serialize(system));
        // With its only list given as null, the reference collection reports no data.
        Assert.False(states.HasData);
    }

    [Fact]
    public void ClonesKeepEveryPartAndShareNoneWithTheOriginal()
    {
        // The command type is the only constructor argument. TimeClockEventParameters and its
        // DimmedLevelAssignments list are used below without being created, so the constructor
        // must already supply them.
        var command = new TimeClockEventCommand(TimeClockEventCommandType.CreateTimeClockEvent);
        command.TimeClockEventParameters.TimeclockEvent = new TimeclockEventDefinition { Name = "Sunset", Href = "/timeclockevent/4" };
        command.TimeClockEventParameters.DimmedLevelAssignments.Add(new DimmedLevelAssignmentDefinition("/dimmedlevelassignment/9", null, null, null, null, 75));
        var parameters = ((TimeClockEventCommand)command.Clone()).TimeClockEventParameters;
        Assert.Equal("Sunset", parameters.TimeclockEvent.Name);
        Assert.Equal(75, Assert.Single(parameters.DimmedLevelAssignments).Level);
        // NotSame shows the clone holds a new assignment object rather than sharing the
        // original's.
        Assert.NotSame(command.TimeClockEventParameters.DimmedLevelAssignments[0], parameters.DimmedLevelAssignments[0]);

        // TimeOfDay is built at 18:00; the next line sets the clone's copy to 19:00.
        var status = new TimeclockEventStatus(4, "Sunset", "/timeclockevent/4", null, EnableState.Enabled, new DateTimeForSerialization(new DateTime(2024, 6, 1, 18, 0, 0)));
        ((TimeclockEventStatus)status.Clone()).TimeOfDay.DateTime = new DateTime(2024, 6, 1, 19, 0, 0);
        // The original still reads hour 18, so changing the clone's TimeOfDay did not reach the
        // original.
        Assert.Equal(18, status.TimeOfDay.DateTime.Value.Hour);

        var subsystem = new SubsystemActiveState("Lighting", new VariableStateHyperReference(1, "On", "/variablestate/1", 1));
        ((SubsystemActiveState)subsystem.Clone()).ActiveState.Name = "Off";
        // Renaming the clone's ActiveState to Off leaves the original on On, so the state
        // reference was copied, not shared.
        Assert.Equal("On", subsystem.ActiveState.Name);

        // Id and Href are set through initializers, and the cast clone must keep both of them.
        var feedback = (ZoneCommandFeedbackDefinition)new ZoneCommandFeedbackDefinition(null, null, null) { Id = 3, Href = "/zonecommandfeedback/3" }.Clone();
        var group = (SwitchLegGroupHyperReference)new SwitchLegGroupHyperReference("Group", "/switchleggroup/2", null, null) { Id = 2 }.Clone();
        Assert.Equal(3, feedback.Id);
        Assert.Equal("/zonecommandfeedback/3", feedback.Href);
        Assert.Equal(2, group.Id);
    }
}
