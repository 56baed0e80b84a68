using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
	public class SwitchLegControllerDataProvider : DataProviderBase
	{
        public SwitchLegControllerDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
		{
		}

		public override ObjectType SourceDomainObjectType
		{
			get { return ObjectType.SwitchLegController; }
		}

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject> {new SwitchLegControllerData(domainObject)};
        }
	}

}
