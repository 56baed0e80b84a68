/*
 * Wraps each venetian switch leg in a single VenetianSwitchLegData record; SourceDomainObjectType
 * reports the venetian switch leg kind this provider handles.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
	public class VenetianSwitchLegDataProvider : DataProviderBase
    {
        public VenetianSwitchLegDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
		{
		}

		public override ObjectType SourceDomainObjectType
		{
			get { return ObjectType.VenetianBlindSwitchLeg; }
        }

        /// <summary>
        /// A one-element list for every switch leg handed in.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject> { new VenetianSwitchLegData(domainObject) };
        }
    }

}
