/*
 * Checks three contract behaviours. A DALI emergency test report read with only areas is written
 * back in the same shape. Clone on HVAC status properties and switch-leg groups copies nested
 * objects. Region graphical data holding only perimeter shapes still serializes.
 */
using System.Collections.Generic;
using Belridor.Core.Utils.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract;
using Belridor.Services.Protocol.ProtocolDataContract.Communique;
using Belridor.Services.Protocol.ProtocolDataContract.Communique.Read;
using Belridor.Services.Protocol.ProtocolDataContract.GraphicalRegionResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.HvacResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.SwitchLegResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.TemperatureResourceRepresentation;
using Xunit;

public class GraphicalRegionAndReportContractTests
{
    private static readonly ISerializer Xml = Serializer.GetSerializer(MessageBodyFormat.Xml);
    private static readonly ISerializer Json = Serializer.GetSerializer(MessageBodyFormat.Json);

    [Fact]
    public void DaliReportReadWithoutSwitchLegsIsWrittenAgain()
    {
        // The report body holds areas only, with no switch legs.
        const string response =
            "{\"CommuniqueType\":\"ReadResponse\",\"Header\":{\"StatusCode\":\"200 OK\",\"Url\":\"/report/dali\"}," +
            "\"Body\":{\"DaliEmergencyTestReport\":{\"Areas\":[{\"href\":\"/area/3\"}]}}}";

        var read = Assert.IsType<ReadResponseCommunique<OneDaliEmergencyTestReportResult>>(
            CommuniqueUtilities.CreateResponseCommunique<OneDaliEmergencyTestReportResult>(response));

        // Writing the body again yields just the areas, and the JSON serializer escapes each slash
        // as \/.
        Assert.Equal("{\"DaliEmergencyTestReport\":{\"Areas\":[{\"href\":\"\\/area\\/3\"}]}}", Json.Serialize(read.Body));
        Assert.Contains("/area/3", Xml.Serialize(read.Body));
        // No SwitchLeg element may appear in the XML either.
        Assert.DoesNotContain("SwitchLeg", Xml.Serialize(read.Body));
    }

    [Fact]
    public void ClonesCopyEveryPartInsteadOfSharingOrDroppingIt()
    {
        var drift = new Temperature(TemperatureScale.Celsius, 1.5);
        // The drift is the only non-null argument and is read back as PositiveDrift.
        var status = new HvacStatusProperties(null, null, null, null, null, null, null, drift, null, null, null);
        var statusClone = (HvacStatusProperties)status.Clone();
        // Changing the clone's drift must leave the source at 1.5, so the Temperature is copied,
        // not shared.
        statusClone.PositiveDrift.Value = 3;
        Assert.Equal(1.5, status.PositiveDrift.Value);

        var group = new GraphicalSwitchLegGroupDefinition("Group", "/graphicalswitchleggroup/1", null, null, null, null, null, null);
        group.SwitchLegs.Add(new SwitchLegHyperReference("Leg", "/switchleg/7", null, null, 7));
        var groupClone = (GraphicalSwitchLegGroupDefinition)group.Clone();
        var leg = Assert.Single(groupClone.SwitchLegs);
        Assert.Equal("/switchleg/7", leg.Href);
        // The cloned group holds its own copy of each switch leg, with the same href.
        Assert.NotSame(group.SwitchLegs[0], leg);
    }

    [Fact]
    public void RegionDataWithOnlyPerimeterShapesIsSent()
    {
        var shape = new GraphicalShape(4, "/graphicalshape/4", null, 2, 0, 0, 10, 10, "Rectangle", null, null, null);
        // Only PerimeterShapes is set, and the body must still be written with that list in both
        // formats.
        var data = new GraphicalRegionGraphicalData { PerimeterShapes = new List<GraphicalShape> { shape } };

        string json = Json.Serialize(new OneGraphicalRegionGraphicalData(data));

        Assert.Contains("\"PerimeterShapes\"", json);
        Assert.Contains("/graphicalshape/4", Xml.Serialize(new OneGraphicalRegionGraphicalData(data)));
    }
}
