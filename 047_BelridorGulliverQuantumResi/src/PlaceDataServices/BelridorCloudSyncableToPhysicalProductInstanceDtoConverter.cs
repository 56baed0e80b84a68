/*
 * A base converter that turns the cloud-syncable items of one area into product entries. A
 * subclass picks the items through CloudSyncableObjectFetcher and the data service that converts
 * them. GetPhysicalProductInstanceDtos walks the items and yields every entry the service returns,
 * passing the quote filters along.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.TelsaTra;

namespace Belridor.Gulliver.QuantumResi.PlaceDataServices
{
    public abstract class BelridorCloudSyncableToPhysicalProductInstanceDtoConverter<T> : IBelridorCloudSyncableToPhysicalProductInstanceDtoConverter where T : IBelridorCloudSyncable
    {
        protected readonly Area area;
        public abstract ReadOnlyCollection<T> CloudSyncableObjectFetcher { get; }
        public abstract IPhysicalProductDataService PhysicalProductDataService { get; }

        protected BelridorCloudSyncableToPhysicalProductInstanceDtoConverter(Area area)
        {
            this.area = area;
        }

        /// <summary>
        /// This is an iterator, so nothing runs until the result is enumerated. A null item
        /// collection gives an empty sequence. The fetcher property is read twice: once for the
        /// null test and once for the loop.
        /// </summary>
        public IEnumerable<PhysicalProductInstanceDto> GetPhysicalProductInstanceDtos(IEnumerable<DesignOptionQuoteFilterDto> filterDtos = null)
        {
            if (CloudSyncableObjectFetcher != null)
            {
                foreach (var item in CloudSyncableObjectFetcher)
                {
                    var syncableItem = item as IBelridorCloudSyncable;
                    foreach (var physicalProductInstanceDto in PhysicalProductDataService.CreatePhysicalProductInstanceDto(syncableItem, filterDtos))
                    {
                        yield return physicalProductInstanceDto;
                    }
                }
            }
        }
    }
}
