/*
 * Adds nothing to SmartLampBaseData; a linear smart lamp is transferred with exactly the base
 * smart-lamp properties.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    public class LinearSmartLampData : SmartLampBaseData
    {
        /// <param name="domainObject">The domain object.</param>
        public LinearSmartLampData(IDomainObject domainObject)
            : base(domainObject)
        {
        }
    }
}
