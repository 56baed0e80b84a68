/*
 * Turns each CyanMagentaYellowKeyColorTableRow domain object into one ColorTableRowData record. No write filter is
 * overridden, so the base class alone decides which rows are written.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class ColorTableRowDataProvider : DataProviderBase
    {
        public ColorTableRowDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.CyanMagentaYellowKeyColorTableRow;
            }
        }

        /// <summary>
        /// Builds a new one-element list per call and passes the domain object on uncast.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            IList<IDataObject> listDataObjects = new List<IDataObject>()
            {
                new ColorTableRowData(domainObject)
            };

            return listDataObjects;
        }
    }
}
