/*
 * Turns each Button domain object into one ButtonData record. No write filter is overridden, so
 * the base class alone decides which buttons are written.
 */
using System.Collections.Generic;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class ButtonDataProvider : DataProviderBase
    {
        public ButtonDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        {
        }

        public override ObjectType SourceDomainObjectType
        {
            get
            {
                return ObjectType.Button;
            }
        }

        /// <summary>
        /// Builds a new one-element list per call and passes the domain object on uncast.
        /// </summary>
        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            IList<IDataObject> listDataObjects = new List<IDataObject>()
            {
                new ButtonData(domainObject)
            };

            return listDataObjects;
        }
    }
}
