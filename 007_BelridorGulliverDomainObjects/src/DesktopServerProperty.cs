/*
 * Numbers the properties of a desktop server from zero, Type through ModelNumber, in a fixed
 * order.
 */
namespace Belridor.Gulliver.DomainObjects
{
    #region public enums

    public enum DesktopServerProperty
    {
        Type = 0,
        ByOthers = 1,
        HighReliabilityServer = 2,
        IncludeAccessories = 3,
        VirtualServer = 4,
        ModelNumber = 5,
    }

    #endregion public enums
}
