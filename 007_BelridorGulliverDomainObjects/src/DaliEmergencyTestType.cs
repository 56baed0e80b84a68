/*
 * Emergency test kinds start at one, so zero matches no member.
 */
namespace Belridor.Gulliver.DomainObjects
{
    #region public enums

    public enum DaliEmergencyTestType
    {
        Function = 1,
        Duration = 2
    } ;

    #endregion public enums
}
