/*
 * Serves zone button group templates: SourceDomainObjectType names that kind, and GetDataObjects
 * wraps each template it is given in one ZoneButtonGroupTemplateData record.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class ZoneButtonGroupTemplateDataProvider : DataProviderBase
    {
        public ZoneButtonGroupTemplateDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get { return ObjectType.ZoneButtonGroupTemplate; }
        }

        /// <summary>
        /// Each template yields exactly one record, with nothing skipped.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject> { new ZoneButtonGroupTemplateData(domainObject) };
        }
    }

}
