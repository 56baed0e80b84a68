/*
 * Produces records for touch screen user interface elements. Keypad and label elements are read
 * from separate object types and written as separate record classes. Both providers pass the
 * system ids to DataProviderBase and map each object to a single record without further filtering.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class KeypadTouchScreenUserInterfaceDataProvider : DataProviderBase
    {
        public KeypadTouchScreenUserInterfaceDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        { }

        public override ObjectType SourceDomainObjectType => ObjectType.KeypadTouchScreenUserInterface;

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new KeypadTouchScreenUserInterfaceData(domainObject)
            };
        }
    }

    /// <summary>
    /// Labels follow the same one-to-one mapping as keypads, but their records come from
    /// LabelTouchScreenUserInterface objects.
    /// </summary>
    public class LabelTouchScreenUserInterfaceDataProvider : DataProviderBase
    {
        public LabelTouchScreenUserInterfaceDataProvider(IEnumerable<uint> systemIds) : base(systemIds)
        { }

        public override ObjectType SourceDomainObjectType => ObjectType.LabelTouchScreenUserInterface;

        protected override IList<IDataObject> GetDataObjects(IDomainObject domainObject)
        {
            return new List<IDataObject>
            {
                new LabelTouchScreenUserInterfaceData(domainObject)
            };
        }
    }
}
