/*
 * HVAC system types with explicit values Unknown 0 to Radiant 3, each tagged with a numeric
 * display resource id.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    public enum SystemType
    {
        [I18NInformationAttribute(13307)]
        Unknown = 0,
        [I18NInformationAttribute(13308)]
        GasOrElectric = 1,
        [I18NInformationAttribute(13309)]
        HeatPump = 2,
        [I18NInformationAttribute(13347)]
        Radiant = 3,
        // members named by 007, written here; numbers not in the first commit
        RF = 4
    }
}
