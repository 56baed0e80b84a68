/*
 * Turns integration design objects into data records, with one provider per object type: commands,
 * command properties, property selections, command sets, controllers, devices, ports and
 * port-to-area associations. Each provider passes its system ids to DataProviderBase, names its
 * source type, and maps each object it receives to a single record. Only the device provider
 * checks the concrete class of the object before building a record. The rest pass the
 * IDomainObject straight to the record constructor.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Has no IsObjectToBeWritten override, so each IntegrationCommand the base accepts yields one
    /// IntegrationCommandData record.
    /// </summary>
    public class IntegrationCommandDataProvider : DataProviderBase
    {
        public IntegrationCommandDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        { }

        public override ObjectType SourceDomainObjectType => ObjectType.IntegrationCommand;

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new IntegrationCommandData(domainObject)
            };
        }
    }

    /// <summary>
    /// Properties and property selections are separate source types with separate providers, so
    /// they are written as separate record kinds.
    /// </summary>
    public class IntegrationCommandPropertyDataProvider : DataProviderBase
    {
        public IntegrationCommandPropertyDataProvider(IEnumerable<uint> systemIds) : base(systemIds) 
        { }
        public override ObjectType SourceDomainObjectType => ObjectType.IntegrationCommandProperty;

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new IntegrationCommandPropertyData(domainObject)
            };
        }
    }

    public class IntegrationCommandPropertySelectionDataProvider : DataProviderBase
    {
        public IntegrationCommandPropertySelectionDataProvider(IEnumerable<uint> systemIds) : base(systemIds) 
        { }

        public override ObjectType SourceDomainObjectType => ObjectType.IntegrationCommandPropertySelection;

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new IntegrationCommandPropertySelectionData(domainObject)
            };
        }
    }

    public class IntegrationCommandSetDataProvider : DataProviderBase
    {
        public IntegrationCommandSetDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        { }

        public override ObjectType SourceDomainObjectType => ObjectType.IntegrationCommandSet;

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new IntegrationCommandSetData(domainObject)
            };
        }
    }

    public class IntegrationControllerDataProvider : DataProviderBase
    {
        public IntegrationControllerDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        { }

        public override ObjectType SourceDomainObjectType => ObjectType.IntegrationPortController;

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new IntegrationControllerData(domainObject)
            };
        }
    }

    public class IntegrationDeviceDataProvider : DataProviderBase
    {
        public IntegrationDeviceDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        { }

        public override ObjectType SourceDomainObjectType => ObjectType.ThirdPartyDevice;

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            // The pattern match both tests and casts. Only a ThirdPartyDevice is accepted, and
            // IntegrationDeviceData is built from the typed object rather than from the
            // IDomainObject that the other providers pass.
            if (domainObject is DomainObjects.ThirdPartyDevice thirdPartyDevice)
            {
                return new List<IDataObject>
                {
                    new IntegrationDeviceData(thirdPartyDevice)
                };
            }
            else
            {
                // Any other object of the ThirdPartyDevice source type yields an empty list, so
                // it produces no record instead of throwing as a direct cast would.
                return new List<IDataObject>();
            }
        }
    }

    /// <summary>
    /// Port-to-area associations come from their own object type, apart from
    /// IntegrationPortDataProvider below, and each association object yields one record.
    /// </summary>
    public class IntegrationPortAreaAssociationDataProvider : DataProviderBase
    {
        public IntegrationPortAreaAssociationDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        { }

        public override ObjectType SourceDomainObjectType => ObjectType.IntegrationPortAreaAssociation;

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new IntegrationPortAreaAssociationData(domainObject)
            };
        }
    }

    public class IntegrationPortDataProvider : DataProviderBase
    {
        public IntegrationPortDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        { }

        public override ObjectType SourceDomainObjectType => ObjectType.IntegrationPort;

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new IntegrationPortData(domainObject)
            };
        }
    }
}
