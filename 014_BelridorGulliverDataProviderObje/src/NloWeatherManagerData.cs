/*
 * Exposes the weather-manager settings of a NaturalLightOptimizer as a data-stream record. Each
 * property reads through the typed domain object to its NLOWeatherManager on every access, so the
 * values are those of the object when it is read, not when the record was created. Every getter
 * dereferences NLOWeatherManager, so it must be non-null; NloWeatherManagerDataProvider filters
 * out optimizers that lack one.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// Data object for the weather manager of a NaturalLightOptimizer written to the data stream
    /// </summary>
    public class NloWeatherManagerData : TypedDataObjectBase<NaturalLightOptimizer>
    {
        /// <summary>
        /// Initializes an instance of the <see cref="NloWeatherManagerData"/> class.
        /// </summary>
        public NloWeatherManagerData(IDomainObject domainObject)
            : base(domainObject)
        {
        }

        /// <summary>
        /// Gets the id of the natural light optimizer that owns the weather manager
        /// </summary>
        public long NaturalLightOptimizerID
        {
            // Read from the manager's own stored owner id rather than from the optimizer's id.
            get { return TypedDomainObject.NLOWeatherManager.NaturalLightOptimizerId; }
        }

        /// <summary>
        /// Gets the minimum cloud coverage that counts as cloudy
        /// </summary>
        public uint MinCloudCoverageForCloudy
        {
            get { return TypedDomainObject.NLOWeatherManager.MinCloudCoverageForCloudy; }
        }

        /// <summary>
        /// Gets the number of future hours used to activate cloudy mode
        /// </summary>
        public uint FutureHoursToActivateCloudy
        {
            get { return TypedDomainObject.NLOWeatherManager.FutureHoursToActivateCloudy; }
        }
    }
}
