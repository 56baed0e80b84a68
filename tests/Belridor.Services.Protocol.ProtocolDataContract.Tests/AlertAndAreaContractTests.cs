/*
 * Pins how alert, area, authentication and link-node contract bodies serialize, round-trip and
 * clone. Each test builds bodies through constructors or RequestCommuniqueFactory and writes them
 * with the shared XML or JSON serializer. Where a round trip matters it reads them back, then
 * asserts on the text or on the rebuilt objects. Clone tests change the copy and check that the
 * source is untouched.
 */
using System;
using System.Collections.Generic;
using Belridor.Core.Utils.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract;
using Belridor.Services.Protocol.ProtocolDataContract.AlertResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.AuthenticationInfoResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.Communique;
using Belridor.Services.Protocol.ProtocolDataContract.Communique.Create;
using Belridor.Services.Protocol.ProtocolDataContract.Communique.Update;
using Belridor.Services.Protocol.ProtocolDataContract.LinkNodeResourceRepresentation;
using Xunit;

public class AlertAndAreaContractTests
{
    private static readonly ISerializer Xml = Serializer.GetSerializer(MessageBodyFormat.Xml);
    private static readonly ISerializer Json = Serializer.GetSerializer(MessageBodyFormat.Json);

    [Fact]
    public void AlertCountsWithoutATotalOrWithoutDataSerializeToXml()
    {
        var area = new AreaHyperReference(3, "Hall", "/area/3", null, null, null, null, null);
        // One LowBattery pair and a null total. The XML must still carry the pair, and the absent
        // total must produce no TotalAlertCount element at all.
        var counts = new ActiveAlertCounts(new List<AlertCountPair> { new AlertCountPair(AlertTypes.LowBattery, 2) }, null);
        string countsXml = Xml.Serialize(RequestCommuniqueFactory.UpdateRequest.Build("/area/3/status", new AreaStatus(area) { ActiveAlertCount = counts }));
        Assert.Contains("<AlertType>LowBattery</AlertType>", countsXml);
        Assert.DoesNotContain("TotalAlertCount", countsXml);

        // An ActiveAlertCounts with nothing in it is left out of the output entirely, while the
        // rest of the status, here the area href, is still written.
        string statusXml = Xml.Serialize(RequestCommuniqueFactory.UpdateRequest.Build("/area/3/status", new AreaStatus(area) { ActiveAlertCount = new ActiveAlertCounts() }));
        Assert.DoesNotContain("ActiveAlertCount", statusXml);
        Assert.Contains("/area/3", statusXml);
    }

    [Fact]
    public void AlertReportFilteredOnlyByStatusKeepsItsFilter()
    {
        // The cast picks the constructor overload that takes a nullable report type, so the only
        // filter on these parameters is the Cleared status.
        var parameters = new AlertReportParameters((ReportType?)null) { AlertStatuses = new List<AlertStatus> { AlertStatus.Cleared } };
        var request = RequestCommuniqueFactory.CreateRequest.Build("/alert/report", new OneAlertReportParameter(parameters));

        var fromJson = Json.Deserialize<CreateRequestCommunique<OneAlertReportParameter>>(Json.Serialize(request));
        var fromXml = Xml.Deserialize<CreateRequestCommunique<OneAlertReportParameter>>(Xml.Serialize(request));
        // The status filter must survive both formats, not only one of them.
        foreach (var back in new[] { fromJson, fromXml })
        {
            Assert.NotNull(back.Body.AlertReportParameters);
            Assert.Equal(new[] { AlertStatus.Cleared }, back.Body.AlertReportParameters.AlertStatuses);
        }
    }

    [Fact]
    public void ClonesKeepTheTokenTypeAndOwnTheirLinkNode()
    {
        var info = new AuthenticationInfoDefinition("/authenticationinfo/1", 1, "token", "refresh", "id", new DateTime(2030, 1, 2, 3, 4, 5, DateTimeKind.Utc), "client")
        {
            AuthenticationTokenType = TokenType.Bearer
        };
        // The token type must come back both through Clone and through a JSON round trip.
        Assert.Equal(TokenType.Bearer, ((AuthenticationInfoDefinition)info.Clone()).AuthenticationTokenType);
        Assert.Equal(TokenType.Bearer, Json.Deserialize<AuthenticationInfoDefinition>(Json.Serialize(info)).AuthenticationTokenType);

        var linkNode = new LinkNodeHyperReference(4, "Link 1", "/link/4", null, null);
        var addressing = new AddressingModeParameters(linkNode);
        // Renaming the copy's link node must leave the source's at Link 1, which holds only if
        // Clone copies the node rather than the reference.
        var copy = (AddressingModeParameters)addressing.Clone();
        copy.CommunicationLinkNode.Name = "Link 2";
        Assert.Equal("Link 1", addressing.CommunicationLinkNode.Name);
        Assert.Equal("/link/4", copy.CommunicationLinkNode.Href);
    }

    [Fact]
    public void ExplicitNullsInJsonCountAsUnset()
    {
        var alerts = Json.Deserialize<MultipleAlertDefinitions>("{\"Alerts\":null}");
        Assert.False(alerts.HasData);

        // Green is an explicit null, and converting to a string renders it as 0, giving rgb(255,
        // 0, 20) from Red 255 and Blue 20.
        var color = Json.Deserialize<RGBColor>("{\"Blue\":20,\"Green\":null,\"Red\":255}");
        Assert.Null(color.Green);
        Assert.Equal("rgb(255, 0, 20)", new Color(color).ConvertRGBColorToRGBString());
        // Red at 255 comes in from the JSON above, but setting it to 256 must throw.
        Assert.Throws<ArgumentOutOfRangeException>(() => color.Red = 256);
    }
}
