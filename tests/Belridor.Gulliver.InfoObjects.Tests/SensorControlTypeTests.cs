using System.Runtime.CompilerServices;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Xunit;

namespace Belridor.Gulliver.InfoObjects.Tests;

/// <summary>
/// A sensor device, typed as the Sensor class carries it, gets the sensor models' control type.
/// </summary>
public class SensorControlTypeTests
{
    [Fact]
    public void ASensorDeviceGetsTheSensorModelsControlType()
    {
        var model = (ModelInfo.ModelInfo)RuntimeHelpers.GetUninitializedObject(typeof(ModelInfo.ModelInfo));
        Assert.Equal(ControlType.SensorModels, model.GetControlTypeForDevice(ObjectType.Sensor));
    }
}
