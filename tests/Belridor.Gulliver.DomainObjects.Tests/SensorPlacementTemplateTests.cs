using System.Reflection;
using System.Runtime.CompilerServices;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// Readers that tested a type no object carries now test the type that arrives.
/// </summary>
[Collection("Configured")]
public class SensorPlacementTemplateTests
{
    /// <summary>
    /// A sensor placed on a floor plan is sized from its own device template (the switch tested a sensor type no sensor
    /// carries, so a sensor had no template user and its placement failed).
    /// </summary>
    [Fact]
    public void SensorIsItsOwnDeviceTemplateUserWhenPlaced()
    {
        var sensor = (Sensor)RuntimeHelpers.GetUninitializedObject(typeof(Sensor));
        typeof(DomainObjectBase).GetField("objectType", BindingFlags.NonPublic | BindingFlags.Instance)!.SetValue(sensor, ObjectType.Sensor);
        var getDeviceTemplateUser = typeof(GraphicalDeviceShapeDataProvider).GetMethod("GetDeviceTemplateUser", BindingFlags.NonPublic | BindingFlags.Instance)!;
        Assert.Same(sensor, getDeviceTemplateUser.Invoke(new GraphicalDeviceShapeDataProvider(sensor), null));
    }
}
