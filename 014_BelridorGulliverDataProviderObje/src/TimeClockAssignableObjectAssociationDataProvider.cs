using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
	public class TimeClockAssignableObjectAssociationDataProvider : DataProviderBase
	{
        public TimeClockAssignableObjectAssociationDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
		{
		}

		public override ObjectType SourceDomainObjectType
		{
			get { return ObjectType.TimeclockAssignableObjectAssociation; }
		}

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject> { new TimeClockAssignableObjectAssociationData(domainObject) };
        }
    }
}
