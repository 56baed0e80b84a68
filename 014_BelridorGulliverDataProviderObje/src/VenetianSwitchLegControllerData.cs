/*
 * Venetian controller adapter that adds nothing to ShadeSwitchLegControllerData.
 */
namespace Belridor.Gulliver.DataProviderObjects
{
    using Infrastructure.DomainObjectFramework;

    public class VenetianSwitchLegControllerData : ShadeSwitchLegControllerData
    {
        public VenetianSwitchLegControllerData(IDomainObject domainObject) : base(domainObject)
        {
        }
    }
}
