/*
 * Stores one third party entry of a lookup table. It keeps the id the caller gives, the entry
 * serialized to JSON through its own converter, and the entry's third party string as plain text.
 */
using Belridor.Gulliver.DomainObjects.ThirdPartyDoorLockIntegration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Newtonsoft.Json;
using System;
using System.Diagnostics;

namespace Belridor.Gulliver.DataProviderObjects
{
    [DebuggerDisplay("StringConversionEventDataLookUpTableThirdPartyData( {EventData} )")]
    public class StringConversionEventDataLookUpTableThirdPartyData : IDataObject
    {
        /// <summary>
        /// Unlike the other lookup records, this one does not draw its id from the id fetcher; the
        /// caller supplies it.
        /// </summary>
        public StringConversionEventDataLookUpTableThirdPartyData(long objectId, StringConversionEventThirdPartyData thirdPartyEventData)
        {
            ObjectID = objectId;
            // Serialization happens once, here. Later changes to thirdPartyEventData do not reach
            // EventData.
            EventData = JsonConvert.SerializeObject(thirdPartyEventData, new StringConversionEventThirdPartyDataConverter());
            ThirdPartyString = thirdPartyEventData.ThirdPartyString;
        }

        public long ObjectID { get; private set; }

        public string EventData { get; private set; }
        public string ThirdPartyString { get; private set; }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool a) { }

    }
}
