/*
 * Ways emergency levels are set: one level for all areas, per area, or per switch leg; Unknown is
 * zero.
 */
namespace Belridor.Gulliver.DomainObjects
{
    #region public enums

    public enum EmergencySetLevelType
    {
        Unknown = 0,
        AllAreasSetToSameLevel,
        EachAreaIsSetToUniqueLevel,
        EachSwitchLegIsSetToUniqueLevel,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        Manual = 4
    }

    #endregion public enums
}
