/*
 * Sensor capabilities as bit flags, so one device can report several at once: Occupancy |
 * LightLevel is 3. Each named value is a distinct power of two from 1 up to 16777216, and most
 * carry a display-text identifier.
 */
using System;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo;

[Flags]
public enum SensorTypes
{
    None = 0,
    [I18NInformation(237)] Occupancy = 1,
    [I18NInformation(238)] LightLevel = 2,
    /// <summary>
    /// Infrared and EmergencyLightingInterface each carry two identifiers, one marked
    /// TextFlavor.SubjectHeader and one with the default flavor, so their header text and plain
    /// text can differ.
    /// </summary>
    [I18NInformation(TextFlavor.SubjectHeader, 18465)] [I18NInformation(229)] Infrared = 4,
    [I18NInformation(240)] Partition = 8,
    [I18NInformation(321)] ContactClosureInput = 16,
    [I18NInformation(2947)] Vacancy = 32,
    [I18NInformation(9700)] FullSecurity = 64,
    [I18NInformation(10181)] FlashSecurity = 128,
    [I18NInformation(11025)] RFOccupancy = 256,
    [I18NInformation(11026)] RFVacancy = 512,
    [I18NInformation(11027)] RFDaylight = 1024,
    [I18NInformation(11028)] Pico = 2048,
    [I18NInformation(13287)] RFTemperature = 4096,
    [I18NInformation(TextFlavor.SubjectHeader, 19844)] [I18NInformation(19851)] EmergencyLightingInterface = 8192,
    [I18NInformation(23233)] RFShadowSensor = 16384,
    [I18NInformation(22798)] RFMullionSensor = 32768,
    [I18NInformation(24577)] RFPartialOnOccSensor = 65536,
    [I18NInformation(25900)] Humidity = 131072,
    [I18NInformation(16288)] QSTemperature = 262144,
    [I18NInformation(14112)] OccupancyVacancy = 524288,
    /// <summary>
    /// These last five members, like None, have no I18NInformation attribute and so no display-text
    /// identifier.
    /// </summary>
    OccDaylightSensor = 1048576,
    VacDaylightSensor = 2097152,
    MomentarySwitch = 4194304,
    SlabSensor = 8388608,
    RemoteTemperatureSensor = 16777216
}
