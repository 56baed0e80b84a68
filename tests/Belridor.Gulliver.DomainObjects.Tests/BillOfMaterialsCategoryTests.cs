using System.Reflection;
using System.Runtime.CompilerServices;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// Values 007 sets under a name of 036's enums and the bill of materials reads, now under the same
/// first-commit member.
/// </summary>
[Collection("Configured")]
public class BillOfMaterialsCategoryTests
{
    private static ModelInfo ControlStationModel(ControlStationDeviceType deviceType)
    {
        var info = (ControlStationDeviceInfo)RuntimeHelpers.GetUninitializedObject(typeof(ControlStationDeviceInfo));
        typeof(ControlStationDeviceInfo).GetField("controlStationDeviceType", BindingFlags.NonPublic | BindingFlags.Instance)!.SetValue(info, deviceType);
        var model = (ModelInfo)RuntimeHelpers.GetUninitializedObject(typeof(ModelInfo));
        typeof(ModelInfo).GetField("controlStationDeviceInfo", BindingFlags.NonPublic | BindingFlags.Instance)!
            .SetValue(model, new ReferenceLazyLoad<uint, ModelInfoObjectType, ControlStationDeviceInfo>(info));
        return model;
    }

    /// <summary>
    /// The Sonos paddles' fixed BOM category is a control: the bill of materials lists them when Controls is
    /// selected, and not when only panels and warranty are.
    /// </summary>
    [Fact]
    public void SonosPaddlesAreListedUnderTheControlsCategory()
    {
        var configuration = (GulliverConfiguration)GulliverConfiguration.Instance;
        ProductType before = configuration.ProductType;
        try
        {
            configuration.SetProductType(ProductType.Quantum);
            ModelInfo paddles = ControlStationModel(ControlStationDeviceType.QsSonosPaddles);
            Assert.True(ReportUtilities.CanAddDevice(paddles, ReportControlCategoryTypeOptions.Controls, null));
            Assert.False(ReportUtilities.CanAddDevice(paddles, ReportControlCategoryTypeOptions.Panels | ReportControlCategoryTypeOptions.WarrantyAndServices, null));
        }
        finally
        {
            configuration.SetProductType(before);
        }
    }
}
