/*
 * Result of an emergency test: zero means success, one failure.
 */
namespace Belridor.Gulliver.DomainObjects
{
    #region public enums

    public enum DaliEmergencyTestStatus
    {
        Success = 0,
        Failed = 1
    } ;

    #endregion public enums
}
