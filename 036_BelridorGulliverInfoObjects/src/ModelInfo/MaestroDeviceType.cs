/*
 * Names each Maestro device variant with a fixed integer from 0 to 33, most with a text key for
 * its display name. Unlike MaestroCategoryType it is int-backed, and nothing here ties a device
 * variant to a category.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public enum MaestroDeviceType
    {
        [I18NInformation(7884)]
        Unknown = 0,
        [I18NInformation(10558)]        
        IncMlvDimmer = 1,
        [I18NInformation(10559)]
        IncMlvNeutralDimmer = 2,
        [I18NInformation(12318)]
        ElvNeutralDimmer = 3,
        [I18NInformation(32152)]
        AdaptiveDimmer = 4,
        [I18NInformation(28511)]
        AdaptiveDimmerWithLedDriver = 5,
        [I18NInformation(15275)]
        AdaptiveDimmerWithCfl = 6,
        [I18NInformation(10561)]
        Switch = 7,
        [I18NInformation(21443)]
        NeutralSwitch = 8,
        [I18NInformation(13591)]
        FluorescentNeutralDimmer = 9,
        [I18NInformation(10649)]
        ZeroToTenVoltNeutralDimmer = 10,     
        [I18NInformation(12895)]
        FanSpeedControl = 11,
        [I18NInformation(10563)]
        RemoteDimmer = 12,
        [I18NInformation(10564)]
        RemoteSwitch = 13,
        /// <summary>
        /// Several keys label more than one member: 10558 (1, 24, 25), 10564 (13, 17), 23230 (14,
        /// 18, 21, 28) and 23828 (15, 16, 19, 20, 22, 23). Members sharing a key show the same
        /// text, so they must be compared by value.
        /// </summary>
        [I18NInformation(23230)]
        LedCflIncMlvDimmer = 14,
        [I18NInformation(23828)]
        HiLumeASeriesL3DLEDDriver3Wire = 15,                                                             
        [I18NInformation(23828)]
        ZeroToTenVoltAdaptivaDimmer=16,
        [I18NInformation(10564)]
        IncMlvAdaptiveDimmer = 17,
        [I18NInformation(23230)]
        IncMlvNeutralAdaptiveDimmer = 18,                                                                                     
        [I18NInformation(23828)]
        IncMlvCLDimmer = 19,
        [I18NInformation(23828)]
        LedCflIncMlvNutralDimmer = 20,
        [I18NInformation(23230)]
        AdaptiveDimmerWithLedINCMLVNeutralDimmer = 21,
        [I18NInformation(23828)]
        IncMlv_IncMlvNeutralDimmer = 22,
        [I18NInformation(23828)]
        LedCflIncMlvAdaptiveDimmer = 23,
        [I18NInformation(10558)]
        IncMlvDimmer10D = 24,
        [I18NInformation(10558)]
        AdaptiveDimmer10ND = 25,
        [I18NInformation(25369)]
        FluorescentNeutralDimmerWithLEDLTEDriver = 26,
        [I18NInformation(27734)]
        LEDContantVoltage = 27,
        [I18NInformation(23230)]
        LedCflIncMlv6NDDimmer = 28,
        [I18NInformation(32150)]
        Mlv6NDDimmer = 29,
        [I18NInformation(32151)]
        MlvNeutral6NDDimmer = 30,
        /// <summary>
        /// Members 31 to 33 are the only ones here without an I18NInformation attribute; the next
        /// free value is 34.
        /// </summary>
        AdaptiveDimmerWithLedDriver6NDDimmer = 31,
        ZeroToTenVolt6NDNeutralDimmer = 32,
        AdaptiveDimmer6ND = 33,
        // named by 033, written here; numbers not in the first commit
        IcelingMultiButtonLightKit = 34,
        MaestroMultiButtonWithColorChange = 35,
        MaestroOcc10VDimmerLightKit = 36,
        SunnataLoadControlLightKit = 37
    }


   
}
