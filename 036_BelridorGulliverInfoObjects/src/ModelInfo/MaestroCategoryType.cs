/*
 * Groups Maestro devices into broad control categories, stored in one byte, so every value,
 * present or added, must stay within 0 to 255; Unknown = 0 is also the default.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public enum MaestroCategoryType : byte
    {
           
        [I18NInformation(7884)]
        Unknown = 0,
        [I18NInformation(12514)]
        Dimmer = 1,
        [I18NInformation(24745)]
        DimmerWithInterface = 2,
        [I18NInformation(12642)]
        Switch = 3,
        [I18NInformation(20993)]
        FanControl = 4,
        [I18NInformation(24746)]
        RemoteDeviceControl =5,
    }
}
