/*
 * Fan speed levels run from High = 1 to Off = 5, so a larger value means a lower speed. The
 * default zero matches no member.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.TerminalWindow
{
    public enum ZoneFanSpeedLevel
    {
        [I18NInformation(31861)]        
        High = 1,
        [I18NInformation(33468)]
        MediumHigh = 2,
        [I18NInformation(31893)]        
        Medium = 3,
        [I18NInformation(18751)]        
        Low = 4,
        [I18NInformation(944)]
        Off = 5       
    }
}
