/*
 * Byte-sized processor sensor codes; only 3, 5, 6 and 9 have names.
 */
namespace Belridor.Gulliver.InfoObjects.ModelInfo;

public enum SensorTypesForProcessor : byte
{
    QSTempratureForProcessor = 3,
    QSHumidityForProcessor = 5,
    QSOccVacForProcessor = 6,
    DoorSensorForProcessor = 9
}
