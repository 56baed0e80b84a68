/*
 * Produces one VenetianSwitchLegControllerData record for each venetian switch leg controller
 * object, with SourceDomainObjectType naming that kind as this provider's source.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
	public class VenetianSwitchLegControllerDataProvider : DataProviderBase
    {
        public VenetianSwitchLegControllerDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
		{
		}

		public override ObjectType SourceDomainObjectType
		{
			get { return ObjectType.VenetianBlindSwitchLegController; }
        }

        /// <summary>
        /// Each controller gives exactly one record; none are dropped.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject> {new VenetianSwitchLegControllerData(domainObject) };
        }
    }

}
