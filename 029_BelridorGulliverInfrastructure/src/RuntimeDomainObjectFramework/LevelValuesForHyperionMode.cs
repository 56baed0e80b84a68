/*
 * Hyperion mode levels, each paired through I18NInformation with a localized display text id.
 * Unknown is 0, the default of an unset field of this type.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework
{
    /// <summary>
    /// Every member has an explicit value from 0 to 6, so reordering the members leaves their
    /// numbers unchanged.
    /// </summary>
    public enum LevelValuesForHyperionMode
    {
        [I18NInformation(7884)] //"Unknown")
        Unknown = 0,
        [I18NInformation(12280)] //"Dark")
        Dark = 1,
        [I18NInformation(12279)] //"Sunny")
        Sunny = 2,
        [I18NInformation(22854)] //"Unreliable")"
        Unreliable = 3,
        [I18NInformation(22855)] //"Bright")  
        Bright = 4,
        [I18NInformation(25743)] //"Inactive")  
        Inactive = 5,
        [I18NInformation(25744)] //"HoldVisor")  
        HoldVisor = 6,

        // The members that the catalogue (036) names.
        Coelix = 7,
        Signiant = 8,
        // members named by 007, written here; numbers not in the first commit
        Normal = 9
    }
}
