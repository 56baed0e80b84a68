/*
 * Lists project kinds with fixed values 0 to 10, each tied to its own text number, so stored
 * numbers keep their meaning if members are reordered.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
    /// <summary>
    /// Property ProjectType in DeviceContext maps to this enum.
    /// </summary>
    public enum ProjectType
    {
        [I18NInformation(12691)]
        Unknown = 0,
        [I18NInformation(12692)]
        Residential = 1,
        [I18NInformation(12693)]
        CommercialOffice = 2,
        [I18NInformation(12694)]
        Education = 3,
        [I18NInformation(12695)]
        Government = 4,
        [I18NInformation(12696)]
        Healthcare = 5,
        [I18NInformation(12697)]
        HouseOfWorship = 6,
        /// <summary>
        /// Hospitality uses text 26913, outside the 12691 to 12701 run used by the rest.
        /// </summary>
        [I18NInformation(26913)]
        Hospitality = 7,
        [I18NInformation(12699)]
        Other = 8,
        [I18NInformation(12700)]
        Restaurant = 9,
        [I18NInformation(12701)]
        Retail = 10,
        // members named by 007, written here; numbers not in the first commit
        SOFTWITCH = 11,
        BELRIDOR_EQ = 12,
        DIMMING = 13,
        RadioRA2 = 15,
        // named by 047's reports, written here; numbers not in the first commit
        Radio_RA3 = 19
    }
}
