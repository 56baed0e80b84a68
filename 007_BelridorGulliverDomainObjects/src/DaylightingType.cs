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
        None = 6,
        StandAlone = 7,
        Undefined = 8
    };

    #endregion public enums
}
