/*
 * Presents an observable list of SensorBase objects and picks a view model subtype for each one by
 * its runtime class. The shorter constructor sets loadCollection to true, and the base receives
 * the list, owner and flag.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Microsoft.Extensions.Logging;
using Belridor.Gulliver.CoreInfrastructure.Logging;

namespace Belridor.Gulliver.ModelViews
{
	[BelridorLogging]
	public class SensorBaseModelViewCollection : DomainObjectModelViewBase.ModelViewCollectionBase<SensorBase, SensorBaseModelView>
    {
        public SensorBaseModelViewCollection(BelridorObservableReadOnlyCollection<SensorBase> sensorCollection, DomainObjectModelViewBase ownerModelView) : this(sensorCollection, ownerModelView, true) { }
        public SensorBaseModelViewCollection(BelridorObservableReadOnlyCollection<SensorBase> sensorCollection, DomainObjectModelViewBase ownerModelView, bool loadCollection)
            : base(sensorCollection, ownerModelView, loadCollection)
        {
        }
        /// <summary>
        /// The type tests run in order, and the first one that matches wins. A more specific class
        /// must therefore be tested above any class it derives from. For example, if a class
        /// derived from Sensor were tested after Sensor, it would get SensorModelView instead of
        /// its own view model.
        /// </summary>
        protected override SensorBaseModelView InstantiateModelView(SensorBase domainObject)
        {
            SensorBaseModelView sensorModelView = null;
            if (domainObject is OccupancySensor)
                sensorModelView = GetModelView<OccupancySensorModelView>(domainObject);
            else if (domainObject is HumiditySensor)
                sensorModelView = GetModelView<HumiditySensorModelView>(domainObject);
            else if (domainObject is Sensor)
                sensorModelView = GetModelView<SensorModelView>(domainObject);
			else if (domainObject is SensorGroup)
				sensorModelView = GetModelView<SensorGroupModelView>(domainObject);
			// Null comes back for null input, because an is test never matches null, and for any
			// SensorBase that is none of the four listed classes.
			return sensorModelView;
        }

		private static ILogger<SensorBaseModelViewCollection> Log => BelridorLogging<SensorBaseModelViewCollection>.Log;
	}
}
