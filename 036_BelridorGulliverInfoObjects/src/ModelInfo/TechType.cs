/*
 * Sensing technology kinds with display text. Xetir and Xctpir share identifier 26938, and
 * NotApplicable uses 25208, the same identifier as SensorMountingType.NotApplicable.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo;

public enum TechType
{
    [I18NInformation(12284)] Unknown = 0,
    [I18NInformation(22767)] DualTechnology = 1,
    [I18NInformation(26939)] PassiveInfrared = 2,
    [I18NInformation(22769)] Ultrasonic = 3,
    [I18NInformation(26938)] Xetir = 4,
    [I18NInformation(26938)] Xctpir = 5,
    [I18NInformation(27016)] XCTDualTechnology = 6,
    [I18NInformation(25208)] NotApplicable = 7
}
