/*
 * Holds one link's baud-rate type as a plain settable object, tied to a parent and a comm-master
 * device and component.
 */
using Belridor.Gulliver.DomainObjects;

namespace Belridor.Gulliver.DataProviderObjects.DataObject
{
    public class BaudRateLinkConfigurationData : IDataObject
    {
        private readonly long objectId;

        public BaudRateLinkConfigurationData()
        {
            // The id is fetched once at construction, so ObjectID stays fixed for the object's
            // life.
            objectId = IdFetcherWrapper.NextId();
        }

        public long ObjectID
        {
            get { return objectId; }   
        }

        public uint ParentID { get; set; }

        public long ParentType { get; set; }

        public int DeviceComponentNumber { get; set; }

        public int CommMasterComponentNumber { get; set; }

        public uint CommMasterDeviceID { get; set; }

        public int BaudRateTypeID { get; set; }


        /// <summary>
        /// Holds no resources, so this is empty.
        /// </summary>
        public void Dispose()
        {

        }
    }
}
