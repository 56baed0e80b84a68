/*
 * Daylighting modes; NoDaylighting is zero, so a default value means none.
 */
namespace Belridor.Gulliver.DomainObjects
{
    #region public enums

    public enum DaylightingType
    {
        NoDaylighting = 0,
        Dimming,
        Switching,
        // named by 033 (ModelViews), written here; numbers not in the first commit
        DefaultBelridor = 3,
        DualNode = 4,
        InFixtureCeilingLightSensor = 5,
        StandAlone = 7,
        // members named by 047, written here; numbers not in the first commit
        Clerestory = 10,
        ConstantPhase = 11,
        Continuous = 12,
        HUE_TUNING = 14,
        LinearFluorescent = 15
    };

    #endregion public enums
}
