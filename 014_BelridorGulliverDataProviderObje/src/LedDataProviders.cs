/*
 * Produces records for the LED object family: classic fixtures, controllers, individual LEDs and
 * fixtures, each read from its own FCLed-prefixed object type. Every provider is a plain
 * one-to-one mapping. System ids go to DataProviderBase, each object received becomes one record,
 * and there is no filter beyond the base check.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Classic fixtures and ordinary fixtures are separate source types, FCLedClassicFixture and
    /// FCLedFixture, and each produces its own record class.
    /// </summary>
    public class LedClassicFixtureDataProvider : DataProviderBase
    {
        public LedClassicFixtureDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        { }

        public override ObjectType SourceDomainObjectType => ObjectType.LedClassicFixture;

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new LedClassicFixtureData(domainObject)
            };
        }
    }

    public class LedControllerDataProvider : DataProviderBase
    {
        public LedControllerDataProvider(IEnumerable<uint> systemIds) : base(systemIds) 
        { }

        public override ObjectType SourceDomainObjectType => ObjectType.LedController;

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new LedControllerData(domainObject)
            };
        }
    }

    /// <summary>
    /// Handles single FCLed objects, which are a separate source type from the controller and
    /// fixture types in this file.
    /// </summary>
    public class LedDataProvider : DataProviderBase
    {
        public LedDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        { }

        public override ObjectType SourceDomainObjectType => ObjectType.Led;

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new LedData(domainObject)
            };
        }
    }

    public class LedFixtureDataProvider : DataProviderBase
    {
        public LedFixtureDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        { }

        public override ObjectType SourceDomainObjectType => ObjectType.LedFixture;

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new LedFixtureData(domainObject)
            };
        }
    }
}
