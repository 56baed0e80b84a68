/*
 * Sensor terminal styles with fixed values 0 to 4. InternationalseeTouchScrewTerminal reuses key
 * 4162 from seeTouchScrewTerminal, and Unknown has no key.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    public enum PhysicalSensorConnectionType
    {
        Unknown = 0,

        
        [I18NInformation(4162)]
        seeTouchScrewTerminal = 1,

        [I18NInformation(4163)]
        ioScrewTerminal = 2, 

        [I18NInformation(7023)]
        vcrxScrewTerminal = 3,


		[I18NInformation(4162)]
		InternationalseeTouchScrewTerminal = 4,
		// named by 021's control-station display; numbers not in the first commit
		ScrewTerm2Pin = 5,
		ScrewTerm3Pin = 6,
		VCRX_ASA = 7
    }
}
