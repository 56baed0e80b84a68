/*
 * Checks that zone definitions carrying a single flag still serialize it, and that zone type
 * groups built from a PropertyValueDictionary keep the lists they are given. TuningAllowed is
 * checked in the XML of an update request and IsZoneAssignedToLinkNode through a JSON round trip.
 */
using System.Collections.Generic;
using Belridor.Core.Utils.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract;
using Belridor.Services.Protocol.ProtocolDataContract.Communique;
using Belridor.Services.Protocol.ProtocolDataContract.Communique.Update;
using Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation;
using Xunit;

public class ZoneContractTests
{
    private static readonly ISerializer Xml = Serializer.GetSerializer(MessageBodyFormat.Xml);
    private static readonly ISerializer Json = Serializer.GetSerializer(MessageBodyFormat.Json);

    [Fact]
    public void AZoneCarryingOnlyItsTuningOrLinkNodeFlagIsSent()
    {
        // TuningAllowed is set to false on purpose: the XML must still write the attribute even
        // though its value is false.
        var tuning = RequestCommuniqueFactory.UpdateRequest.Build("/zone/5", new OneZoneDefinition(new ZoneDefinition { TuningAllowed = false }));
        var linkNode = new OneZoneDefinition(new ZoneDefinition { IsZoneAssignedToLinkNode = true });

        Assert.Contains("TuningAllowed=\"false\"", Xml.Serialize(tuning));
        // Only IsZoneAssignedToLinkNode is set, and it must come back true after JSON.
        Assert.True(Json.Deserialize<OneZoneDefinition>(Json.Serialize(linkNode)).Zone.IsZoneAssignedToLinkNode);
    }

    [Fact]
    public void ZoneTypeGroupsBuiltFromAPropertyDictionaryKeepTheirGroupsAndZones()
    {
        var zones = new List<ZoneHyperReference> { new ZoneHyperReference { Href = "/zone/5" } };
        var group = new ZoneTypeGroupDefinition(new PropertyValueDictionary { [PropertyType.Zones] = zones });
        var groups = new List<ZoneTypeGroupDefinition> { group };

        // The group must return the same zone list instance it was built with.
        Assert.Same(zones, group.Zones);
        // The same group list passed under ZoneTypeGroupDefinitions must be the one ZoneTypeGroups
        // returns.
        Assert.Same(groups, new MultipleZoneTypeGroupDefinition(new PropertyValueDictionary { [PropertyType.ZoneTypeGroupDefinitions] = groups }).ZoneTypeGroups);
    }
}
