/*
 * Venetian zone adapter that adds nothing to ShadeZoneData.
 */
namespace Belridor.Gulliver.DataProviderObjects
{
    using Infrastructure.DomainObjectFramework;

    public class VenetianZoneData : ShadeZoneData
    {
        public VenetianZoneData(IDomainObject domainObject) : base(domainObject)
        {
        }
    }
}
