/*
 * Maps each MotorSwitchLegController object to one MotorSwitchLegControllerData record. It passes
 * the system ids to DataProviderBase and applies no filter beyond the base check.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class MotorSwitchLegControllerDataProvider : DataProviderBase
    {
        public MotorSwitchLegControllerDataProvider(IEnumerable<uint> systemIds) : base(systemIds) 
        { }

        public override ObjectType SourceDomainObjectType => ObjectType.MotorSwitchLegController;

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new MotorSwitchLegControllerData(domainObject)
            };
        }
    }
}
