using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.DomainObjects.RuntimeDomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// A report total's missing-data message when only one of cost or lead time is partial, and the
/// up-to-date check of a device for which no firmware is available, each run through 007's own code.
/// </summary>
[Collection("Configured")]
public class ReportTotalMessageAndFirmwareTests
{
    [Fact]
    public void Only_one_partial_side_gives_that_sides_missing_data_message_when_cost_is_shown()
    {
        var completeCost = new TotalCost(null!, null!, null!);
        var partialCost = new TotalCost(null!, null!, null!);
        partialCost.Add(-1.0);

        var partialLeadTime = new TotalCostLeadTimeDataHelper(completeCost, new LeadTimeData([-1]), true);
        var partialPrice = new TotalCostLeadTimeDataHelper(partialCost, new LeadTimeData([5]), true);

        Assert.Equal((I18NStringKey)22827, partialLeadTime.PriceMissingStringKey);
        Assert.Equal((I18NStringKey)12391, partialPrice.PriceMissingStringKey);
    }

    [Fact]
    public void A_device_with_no_available_firmware_is_not_reported_up_to_date()
    {
        var status = new FirmwareRevStatus("1.2.03", (DeviceInfo)null!);

        Assert.False(status.IsFirmwareUptodate);
    }
}
