/*
 * Light levels numbered 0 to 4, each with its I18N display text; None = 0 is the default.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi
{
    public enum BallastAddressingLightLevel
    {
        [I18NInformation(Id.IDS_NONE)]
        None = 0,
        [I18NInformation(Id.IDS_HIGH)]
        High = 1,
        [I18NInformation(Id.IDS_LOW)]
        Low = 2,
        [I18NInformation(Id.IDS_OFF)]
        Off = 3,
        [I18NInformation(Id.IDS_FLASH)]
        Flash = 4,
        // members named by 047, written here; numbers not in the first commit
        NA = 5,
    }
}
