/*
 * Turns each EnclosureDevice domain object into one EnclosureDeviceData record for the systems
 * handed to the base class.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects;

public class EnclosureDeviceDataProvider : DataProviderBase
{
    #region Constructor

    public EnclosureDeviceDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
    {
    }

    #endregion

    #region Data Members

    public override ObjectType SourceDomainObjectType => ObjectType.EnclosureDevice;

    #endregion

    #region Data Providers Data Members

    protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
    {
        // The type pattern hands the typed object to the record; any object that is not an
        // EnclosureDevice yields an empty list, so no record is made for it.
        return domainObject is DomainObjects.EnclosureDevice enclosureDeviceDomainObject

               ? [new EnclosureDeviceData(enclosureDeviceDomainObject)]

               : [];
    }

    #endregion
}
