/*
 * Holds one dual colour temperature emitter configuration: its id and its low and high temperature
 * channel ends. Disposing it does nothing.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public  class DualCCTConfigData : IDataObject
    {
		public long ObjectID { get; set; }
		public long CCTChannelLow { get; set; }
		public long CCTChannelHigh { get; set; }

		public void Dispose()
        {
        }
    }
}
