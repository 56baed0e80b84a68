/*
 * Heating and cooling call stages an HVAC zone can report, numbered explicitly 0 to 10 for the
 * stages, plus two sentinel values at 254 and 255.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.HVAC
{
    public enum HVACCallStatusEnum
    {
        [I18NInformation(ResourceIndex.HVACCallStatusEnumHeatLast)]
        HeatLast = 0,
        [I18NInformation(ResourceIndex.HVACCallStatusEnumHeatOne)]
        HeatOne = 1,
        [I18NInformation(ResourceIndex.HVACCallStatusEnumHeatOne)]
        HeatOnePlusTwo = 2,
        [I18NInformation(ResourceIndex.HVACCallStatusEnumHeatOne)]
        HeatOnePlusTwoPlusThree = 3,
        [I18NInformation(ResourceIndex.HVACCallStatusEnumHeatOne)]
        HeatThree = 4,
        [I18NInformation(ResourceIndex.HVACCallStatusEnumCoolLast)]
        CoolLast = 5,
        [I18NInformation(ResourceIndex.HVACCallStatusEnumCoolOne)]
        CoolOne = 6,
        [I18NInformation(ResourceIndex.HVACCallStatusEnumCoolOne)]
        CoolOnePlusTwo = 7,
        /// <summary>
        /// Off reuses the generic mode-option Off text that the eco and fan enums also use.
        /// </summary>
        [I18NInformation(ResourceIndex.ModeOptionOff)]
        Off = 8,
        [I18NInformation(ResourceIndex.HVACCallStatusEnumHeatOne)]
        EmergencyHeat = 9,
        [I18NInformation(ResourceIndex.HVACCallStatusEnumDry)]
        Dry = 10,
        /// <summary>
        /// Unaffected (255) is declared before Unknown (254); since both are set explicitly, the
        /// values count, not the declaration order.
        /// </summary>
        [I18NInformation(ResourceIndex.HVACCallStatusEnumUnaffected)]
        Unaffected = 255,
        [I18NInformation(ResourceIndex.HVACCallStatusEnumUnknown)]
        Unknown = 254,
        // members named by 007, written here; numbers not in the first commit
        None = 256
    }
}
