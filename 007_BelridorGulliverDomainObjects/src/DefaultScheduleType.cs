/*
 * Default schedule period: Unknown zero, Weekly one, Monthly two.
 */
namespace Belridor.Gulliver.DomainObjects
{
    #region public enums

    public enum DefaultScheduleType
    {
        Unknown = 0,
        Weekly,
        Monthly
    } ;

    #endregion public enums
}
