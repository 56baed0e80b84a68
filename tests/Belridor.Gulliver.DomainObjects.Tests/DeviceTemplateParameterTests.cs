using System.Reflection;
using System.Runtime.CompilerServices;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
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

    /// <summary>
    /// A QS graphical model with no control station info takes the configured shade group count and no translucent
    /// cover (its control station type was read before the null check on it, and threw).
    /// </summary>
    [Fact]
    public void AQsGraphicalModelWithoutControlStationInfoGetsTheConfiguredShadeGroupCount()
    {
        var model = (ModelInfo)RuntimeHelpers.GetUninitializedObject(typeof(ModelInfo));
        void Set(string field, object? value) => typeof(ModelInfo).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance)!.SetValue(model, value);
        Set("templateType", TemplateType.QSGDeviceTemplate);
        Set("controlStationDeviceInfo", new ReferenceLazyLoad<uint, ModelInfoObjectType, ControlStationDeviceInfo>((ControlStationDeviceInfo?)null));
        Set("enclosureDeviceInfo", new ReferenceLazyLoad<uint, ModelInfoObjectType, EnclosureDeviceInfo>((EnclosureDeviceInfo?)null));
        Set("containedModelInfoList", new List<ContainedModelInfo>());

        DeviceTemplateParameters parameters = DeviceTemplateParametersFactory.Instance.GetParameters(model, false);

        Assert.Equal(GulliverConfiguration.Instance.GetShadeGroupCount(), parameters.Parameters[Parameter.ShadeGroupCount].value);
        Assert.Equal(false, parameters.Parameters[Parameter.HasTranslucentCover].value);
    }
}
