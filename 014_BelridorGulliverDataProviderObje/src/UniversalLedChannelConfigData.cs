/*
 * Holds one LED channel's settings: its sort position, plus colour temperature, CIE 1931 x and y,
 * brightness and colour temperature mixing strategy, each of which may be null.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class UniversalLedChannelConfigData : IDataObject
    {
		public long ObjectID { get; set; }
		public long? CCT { get; set; }
		public long? CIE1931X { get; set; }
		public long? CIE1931Y { get; set; }
		public long LedSortOrder { get; set; }
		public long? Brightness { get; set; }
		public CctMixingStrategy? CctMixingStrategy { get; set; }

		public void Dispose()
        {
        }
    }
}
