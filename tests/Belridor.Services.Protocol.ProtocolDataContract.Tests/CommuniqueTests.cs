/*
 * Covers the communique envelope. It builds requests with RequestCommuniqueFactory and round-trips
 * them through XML and JSON, and turns response text into the typed response that its
 * CommuniqueType names. It also reads single header fields straight from serialized text and names
 * bodies in ResponseCommuniqueFactory. The remaining tests cover the property bag's allowed keys
 * and deep clone, and enum mapping to and from integration strings. The shared
 * ZoneStatusResponseJson is edited by string replacement to build the malformed and request-kind
 * inputs.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Runtime.Serialization;
using Belridor.Core.Utils;
using Belridor.Core.Utils.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract;
using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.Communique;
using Belridor.Services.Protocol.ProtocolDataContract.Communique.Create;
using Belridor.Services.Protocol.ProtocolDataContract.Communique.Read;
using Belridor.Services.Protocol.ProtocolDataContract.Communique.Update;
using Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.SharedSceneResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation;
using Xunit;

public class CommuniqueTests
{
    private static readonly ISerializer Xml = Serializer.GetSerializer(MessageBodyFormat.Xml);
    private static readonly ISerializer Json = Serializer.GetSerializer(MessageBodyFormat.Json);

    /// <summary>
    /// A ReadResponse for zone 5 with status 200 OK and Level 30; three tests use it as is or edit
    /// it with Replace.
    /// </summary>
    private const string ZoneStatusResponseJson =
        "{\"CommuniqueType\":\"ReadResponse\",\"Header\":{\"StatusCode\":\"200 OK\",\"Url\":\"/zone/5/status\"}," +
        "\"Body\":{\"ZoneStatus\":{\"Level\":\"30\",\"Zone\":{\"href\":\"/zone/5\"}}}}";

    [Fact]
    public void RequestsForZonesAndAreasRoundTripThroughXmlAndJson()
    {
        var zoneStatus = new ZoneStatus(new ZoneHyperReference(5, "Lobby", "/zone/5", null, null, null, null, null)) { Level = "75" };
        var update = RequestCommuniqueFactory.UpdateRequest.Build("/zone/5/status", zoneStatus);
        var command = new AreaCommand(AreaCommandType.GotoLevel, new[] { new AreaCommandParameter(AreaCommandParameterType.Level, "40") });
        var create = RequestCommuniqueFactory.CreateRequest.Build("/area/3/commandprocessor", command);

        string updateXml = Xml.Serialize(update);
        // The XML root is named after the closed generic, Of plus the body type, and carries the
        // communique type as an attribute.
        Assert.StartsWith("<UpdateRequestCommuniqueOfOneZoneStatus CommuniqueType=\"UpdateRequest\">", updateXml);
        var fromXml = Xml.Deserialize<UpdateRequestCommunique<OneZoneStatus>>(updateXml);
        var fromJson = Json.Deserialize<UpdateRequestCommunique<OneZoneStatus>>(Json.Serialize(update));
        foreach (var back in new[] { fromXml, fromJson })
        {
            Assert.Equal(TypeOfCommunique.UpdateRequest, back.CommuniqueType);
            Assert.Equal("/zone/5/status", back.Header.Url);
            Assert.Equal("75", back.Body.ZoneStatus.Level);
            Assert.Equal("Lobby", back.Body.ZoneStatus.Zone.Name);
        }

        string createJson = Json.Serialize(create);
        // Command types are written by enum name, not by number.
        Assert.Contains("\"CommandType\":\"GotoLevel\"", createJson);
        var commands = new[]
        {
            Xml.Deserialize<CreateRequestCommunique<OneAreaCommand>>(Xml.Serialize(create)).Body.AreaCommand,
            Json.Deserialize<CreateRequestCommunique<OneAreaCommand>>(createJson).Body.AreaCommand,
        };
        foreach (var back in commands)
        {
            Assert.Equal(AreaCommandType.GotoLevel, back.CommandType);
            // GetParameter finds the parameter by its type, so the level 40 must come back from
            // both formats.
            Assert.Equal("40", back.GetParameter(AreaCommandParameterType.Level).ParameterValue);
        }
    }

    [Fact]
    public void ResponseIsParsedIntoTheResponseTypeForItsKind()
    {
        // The caller names only the body type; the communique kind comes from the text's
        // CommuniqueType, here ReadResponse.
        var response = CommuniqueUtilities.CreateResponseCommunique<OneZoneStatus>(ZoneStatusResponseJson);

        var read = Assert.IsType<ReadResponseCommunique<OneZoneStatus>>(response);
        // The header string 200 OK becomes HttpStatusCode.OK.
        Assert.Equal(HttpStatusCode.OK, read.Header.StatusCode);
        Assert.Equal("30", read.Body.ZoneStatus.Level);
        Assert.Equal("/zone/5", read.Body.ZoneStatus.Zone.Href);
    }

    [Fact]
    public void MalformedOrRequestKindResponseIsRejected()
    {
        // Dropping the value after Level leaves text that is not valid JSON.
        string broken = ZoneStatusResponseJson.Replace("\"Level\":\"30\"", "\"Level\":");
        // Only the CommuniqueType value contains ReadResponse, so this turns the same text into a
        // ReadRequest.
        string request = ZoneStatusResponseJson.Replace("ReadResponse", "ReadRequest");

        Assert.Throws<SerializationException>(() => CommuniqueUtilities.CreateResponseCommunique<OneZoneStatus>(broken));
        // A request kind is not accepted as a response; the test pins ArgumentNullException as the
        // result.
        Assert.Throws<ArgumentNullException>(() => CommuniqueUtilities.CreateResponseCommunique<OneZoneStatus>(request));
    }

    [Fact]
    public void FieldsAreReadFromSerializedXmlWithoutParsingIt()
    {
        const string xml = "<ReadResponseCommuniqueOfOneZoneStatus CommuniqueType=\"ReadResponse\"><Header><ETag>a-1</ETag>" +
            "<StatusCode>404 NotFound</StatusCode><Url>/zone/9</Url></Header></ReadResponseCommuniqueOfOneZoneStatus>";

        Assert.Equal(MessageBodyFormat.Xml, CommuniqueUtilities.GetFormatOfMessageBodyDataFromSerializedData(xml));
        Assert.Equal(MessageBodyFormat.Json, CommuniqueUtilities.GetFormatOfMessageBodyDataFromSerializedData(ZoneStatusResponseJson));
        Assert.Equal(TypeOfCommunique.ReadResponse, CommuniqueUtilities.GetTypeOfCommuniqueFromSerializedData(xml));
        // The XML status text 404 NotFound maps to HttpStatusCode.NotFound.
        Assert.Equal(HttpStatusCode.NotFound, CommuniqueUtilities.GetStatusCodeFromSerializedData(xml));
        Assert.Equal("a-1", CommuniqueUtilities.GetETagFromSerializedData(xml));
        Assert.Equal("/zone/9", CommuniqueUtilities.GetUrlFromSerializedData(xml));
        // The replacement includes the closing quote so that only the attribute value changes, not
        // the root name that starts with ReadResponse. An unrecognised kind then yields Unknown
        // rather than an exception.
        Assert.Equal(TypeOfCommunique.Unknown, CommuniqueUtilities.GetTypeOfCommuniqueFromSerializedData(xml.Replace("ReadResponse\"", "Bogus\"")));
    }

    [Fact]
    public void ResponseFactoryNamesTheBodyByItsMessageBodyTypeAttribute()
    {
        var header = new CommuniqueHeader("/sharedscene");
        var response = ResponseCommuniqueFactory.CreateResponseCommunique(
            TypeOfCommunique.ReadResponse, header, new MultipleSharedSceneDefinitions(), typeof(MultipleSharedSceneDefinitions), out Type type);

        Assert.Equal(typeof(ReadResponseCommunique<MultipleSharedSceneDefinitions>), type);
        // The body name differs from the class name MultipleSharedSceneDefinitions, and the header
        // passed in still has no name afterwards.
        Assert.Equal("MultipleSceneDefinitions", response.Header.MessageBodyTypeName);
        Assert.Null(header.MessageBodyTypeName);
        // A request kind has no response type, so the lookup yields null.
        Assert.Null(ResponseCommuniqueFactory.GetResponseCommuniqueType(TypeOfCommunique.ReadRequest, typeof(OneZoneStatus)));
    }

    [Fact]
    public void PropertyBagKeepsOnlyAllowedKeysAndClonesDeeply()
    {
        var area = new AreaHyperReference(3, "Hall", "/area/3", null, null, null, null, null);
        var parameters = new SpaceUtilizationReportParameters { TimeClassificationType = TimeClassificationType.WorkingHours, Area = area, ReportType = ReportType.EnergyConsumed };
        Assert.False(new SpaceUtilizationReportParameters().HasData);
        Assert.True(parameters.HasData);

        // Level is not one of the keys this bag allows, so the update is dropped and reading it
        // back gives null.
        parameters.UpdateValue(PropertyType.Level, 10);
        Assert.Null(parameters.GetValue(PropertyType.Level));

        var clone = (SpaceUtilizationReportParameters)parameters.Clone();
        Assert.Equal(TimeClassificationType.WorkingHours, clone.TimeClassificationType);
        Assert.Equal(ReportType.EnergyConsumed, clone.ReportType);
        Assert.Equal("Hall", clone.Area.Name);
        // The clone carries every set value and its own area object, not the source's.
        Assert.NotSame(area, clone.Area);
    }

    [Fact]
    public void IntegrationStringsMapEnumsBothWays()
    {
        // Integration strings put the numeric code before the enum name, as in 404 NotFound.
        Assert.Equal("404 NotFound", HttpStatusCode.NotFound.ToIntegrationString());
        Assert.Equal(HttpStatusCode.NotFound, "404 NotFound".ParseHttpStatusCodeIntegrationString());
        // A bare name such as OK parses too. The string 1 2 3 gives null, and 999 Nope throws.
        Assert.Equal(HttpStatusCode.OK, "OK".ParseHttpStatusCodeIntegrationString());
        Assert.Null("1 2 3".ParseHttpStatusCodeIntegrationString());
        Assert.Throws<ArgumentException>(() => "999 Nope".ParseHttpStatusCodeIntegrationString());
        Assert.Equal(TimeClassificationType.Both, "Both".ParseIntegrationString<TimeClassificationType>());
        // An unknown name maps to Unknown instead of throwing.
        Assert.Equal(TimeClassificationType.Unknown, "Later".ParseIntegrationString<TimeClassificationType>());
    }
}
