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
    };

    #endregion public enums
}
