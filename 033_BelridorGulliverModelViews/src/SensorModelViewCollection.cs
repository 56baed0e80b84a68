/*
 * Presents an observable list of sensors as SensorModelView items. Each entry is resolved through
 * SensorModelView's cache lookup, not the generic GetModelView the subtype-choosing collections
 * use. The two-argument constructor sets loadCollection to true.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.ModelViews
{
	[BelridorLogging]
	public class SensorModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<Sensor, SensorModelView>
    {
        /// <summary>
        /// Chains to the three-argument constructor with loadCollection true.
        /// </summary>
        public SensorModelViewCollection(BelridorObservableReadOnlyCollection<Sensor> sensorCollection, DomainObjectModelViewBase ownerModelView) : this(sensorCollection, ownerModelView, true) { }
        public SensorModelViewCollection(BelridorObservableReadOnlyCollection<Sensor> sensorCollection, DomainObjectModelViewBase ownerModelView, bool loadCollection)
            : base(sensorCollection, ownerModelView, loadCollection)
        {
        }
        protected override SensorModelView InstantiateModelView(Sensor domainObject)
        {
            // No null check or subtype test is made here. Every sensor, null included, is passed
            // to GetSensorModelViewFromCache.
            return SensorModelView.GetSensorModelViewFromCache(domainObject);
        }
		private static ILogger<SensorModelViewCollection> Log => BelridorLogging<SensorModelViewCollection>.Log;
	}
}
