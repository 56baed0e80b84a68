using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Xunit;

namespace Belridor.Gulliver.DomainObjects.Tests;

/// <summary>
/// A load's properties object reports the properties type that Fixture's factory builds it for.
/// </summary>
[Collection("Configured")]
public class LoadTypePropertiesTypeTests
{
    /// <summary>
    /// The motor properties report the type that the load type requires, so SetLoadTypeProperties keeps them instead of rebuilding them.
    /// </summary>
    [Fact]
    public void MotorPropertiesReportTheTypeTheirLoadTypeRequires()
    {
        var motorProperties = new HighVoltage3WireMotorLoadTypeProperties(new BelridorFixture(ObjectType.Fixture));

        Assert.Equal(LoadType.Motor.RequiredLoadTypePropertiesType(), motorProperties.LoadTypePropertiesType);
    }
}
