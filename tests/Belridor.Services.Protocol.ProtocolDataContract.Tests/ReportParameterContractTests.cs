/*
 * Checks two behaviours of report contracts. Building a SensorHistoricalValues or ReportParameters
 * from another instance's Values must keep that instance's lists and their items. A parameter
 * object with a single non-null optional member must still write that member into JSON. Each test
 * builds its objects directly and asserts on the copy or on the serialized text.
 */
using System;
using System.Collections.Generic;
using Belridor.Core.Utils.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract;
using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.DateTimeRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.ReportTemplateResourceRepresentation;
using Xunit;
using ReportParameters = Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation.ReportParameters;

public class ReportParameterContractTests
{
    /// <summary>
    /// Obtained once from the serializer factory for the JSON format and shared by both tests.
    /// </summary>
    private static readonly ISerializer Json = Serializer.GetSerializer(MessageBodyFormat.Json);

    [Fact]
    public void ObjectBuiltFromAnotherObjectsValuesKeepsItsLists()
    {
        var readings = new SensorHistoricalValues(7, "Window", "/sensor/7", null, null);
        readings.SensorValues.Add(new HistoricalValue(new DateTime(2024, 3, 1, 8, 0, 0), 120));
        readings.SensorValues.Add(new HistoricalValue(new DateTime(2024, 3, 1, 9, 0, 0), 340));
        var period = new DateTimePeriodForSerialization(new DateTime(2024, 3, 1), new DateTime(2024, 3, 2));
        var request = new ReportParameters(ReportType.EnergyConsumed, new List<DateTimePeriodForSerialization> { period })
        {
            EnergyConsumptionSources = new List<EnergyConsumptionSource> { EnergyConsumptionSource.Lights },
        };

        // Each copy is built from the source's Values, not from its typed properties, so the
        // asserts below show that Values carries the lists across.
        var readingsCopy = new SensorHistoricalValues(readings.Values);
        var requestCopy = new ReportParameters(request.Values);

        Assert.Equal(new double?[] { 120, 340 }, readingsCopy.SensorValues.ConvertAll(v => v.Value));
        // Assert.Same shows the period instance itself is carried over, not an equal copy of it.
        Assert.Same(period, Assert.Single(requestCopy.DateTimePeriods));
        Assert.Equal(EnergyConsumptionSource.Lights, Assert.Single(requestCopy.EnergyConsumptionSources));
    }

    [Fact]
    public void ParametersHoldingOnlyOneOptionalValueAreStillSent()
    {
        var onlyStart = new ShadeGroupReportParameters(null, null, new DateTime(2024, 3, 1, 6, 30, 0), null);
        var result = new OneShadeGroupDarkPositionHistoricalValuesResult(onlyStart);
        var command = new AreaCommand(AreaCommandType.UpdateScene) { SceneParameters = new SceneParameters(null, null, null, null, true) };

        // StartDateTime is the only non-null argument of onlyStart, so finding its name in the
        // JSON shows a body holding one optional value is still written.
        Assert.Contains("\"StartDateTime\"", Json.Serialize(result));
        Assert.Contains("\"IsDimmed\":true", Json.Serialize(command));
    }
}
