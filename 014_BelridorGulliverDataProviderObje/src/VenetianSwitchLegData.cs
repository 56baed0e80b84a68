/*
 * Venetian switch leg adapter that adds nothing to ShadeSwitchLegData.
 */
namespace Belridor.Gulliver.DataProviderObjects
{
    using Infrastructure.DomainObjectFramework;

    public class VenetianSwitchLegData : ShadeSwitchLegData
    {
        public VenetianSwitchLegData(IDomainObject domainObject) : base(domainObject)
        {
        }
    }
}
