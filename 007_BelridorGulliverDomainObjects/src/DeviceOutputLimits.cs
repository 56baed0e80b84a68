/*
 * Carries a device output's zone power, fixture limit and driver model as read-only values set
 * only by the constructor.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects;

/// <summary>
/// As a struct, a default instance has zero power and limit and a null driver model.
/// </summary>
public struct DeviceOutputLimits
{
    private double zonePower;
    private double fixtureLimit;
    private ModelInfo driverModel;

    public double ZonePower { get { return zonePower; } }
    public double FixtureLimit { get { return fixtureLimit; } }
    public ModelInfo DriverModel { get { return driverModel; } }

    public DeviceOutputLimits(double zonePower, double fixtureLimit, ModelInfo driverModel)
    {
        this.zonePower = zonePower;
        this.fixtureLimit = fixtureLimit;
        this.driverModel = driverModel;
    }
}
