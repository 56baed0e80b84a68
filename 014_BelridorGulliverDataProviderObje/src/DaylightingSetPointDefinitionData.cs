/*
 * Exposes a daylighting set point definition's number for the processor configuration, read
 * directly from the wrapped DaylightingSetPointDefinition each time the property is accessed.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// DaylightingSetPointDefinitionData is the class the wraps the DaylightingSetPointDefinition and allows for dynamic properties to be set on the
    /// DataObjects
    /// </summary>
    public class DaylightingSetPointDefinitionData : DataObjectBase
    {

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="domainObject"></param>
        public DaylightingSetPointDefinitionData(IDomainObject domainObject)
            : base(domainObject)
        {
            daylightingSetPointDefinition = domainObject as DaylightingSetPointDefinition;
        }
        /// <summary>
        /// Set by an as-cast in the constructor. The property reads it unchecked, so it must stay
        /// non-null until Dispose clears it.
        /// </summary>
        private DaylightingSetPointDefinition daylightingSetPointDefinition = null;

        public long SetPointNumber => daylightingSetPointDefinition.DaylightingSetPointNumber;

        /// <summary>
        /// dispose method
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The isDisposed guard lets only the first call clear the reference and pass on to the
            // base class.
            if (!isDisposed)
            {
                if (disposing)
                {
                    daylightingSetPointDefinition = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
