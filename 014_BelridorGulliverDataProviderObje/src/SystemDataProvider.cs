using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
	public class SystemDataProvider : DataProviderBase
    {        
        public SystemDataProvider(IEnumerable<uint> systemIds): base(systemIds)
		{
		}

        public override ObjectType SourceDomainObjectType
		{
			get { return ObjectType.ProcessorSystem; }
		}

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject> {new SystemData(domainObject)};
        }
    }

}
