/*
 * Maps each NaturalShowCurveGuide object to one NaturalShowCurveGuideData record. It passes the
 * system ids to DataProviderBase and applies no filter beyond the base check.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class NaturalShowCurveGuideDataProvider : DataProviderBase
    {
        public NaturalShowCurveGuideDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        { }

        public override ObjectType SourceDomainObjectType => ObjectType.NaturalShowCurveGuide;

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new NaturalShowCurveGuideData(domainObject)
            };
        }
    }
}
