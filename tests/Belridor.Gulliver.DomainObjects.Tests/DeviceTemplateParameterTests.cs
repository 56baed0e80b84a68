using Belridor.Gulliver.InfoObjects.ModelInfo;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// A device template's parameters are built for the template type the catalogue gives its model.
/// </summary>
[Collection("Configured")]
public class DeviceTemplateParameterTests
{
    /// <summary>
    /// The Pico, keypad and hardware template types get their own parameters besides the common ones.
    /// </summary>
    [Fact]
    public void CatalogueTemplateTypesGetTheirTemplatesParameters()
    {
        Assert.True(new DeviceTemplateParameters(TemplateType.PicoDeviceTemplate, false).Parameters.ContainsKey(Parameter.UsePicoPedestal));
        Assert.True(new DeviceTemplateParameters(TemplateType.KeypadDeviceTemplate, false).Parameters.ContainsKey(Parameter.RequiresBackBox));
        Assert.True(new DeviceTemplateParameters(TemplateType.HardwareDeviceTemplate, false).Parameters.ContainsKey(Parameter.HardwareModelSolution));
    }
}
