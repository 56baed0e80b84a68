/*
 * Exposes one conversion stage as a command string with its sequence number and argument, read on
 * demand from the wrapped ConversionStage. The command text passes through GetDefaultValue, while
 * the two numbers are exported as stored.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DataProviderObjects
{
    /// <summary>
    /// ConversionStageData is the class the wraps the ConversionStage and allows
    /// for dynamic properties to be set on the DataObjects
    /// </summary>
    public class ConversionStageData : DataObjectBase
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="domainObject"></param>
        public ConversionStageData(IDomainObject domainObject) : base(domainObject)
        {
            conversionStage = domainObject as ConversionStage;
        }

        /// <summary>
        /// Set by an as-cast in the constructor and cleared by Dispose; the properties read it
        /// without null checks.
        /// </summary>
        private ConversionStage conversionStage = null;

        public string Command => GetDefaultValue(conversionStage.Command);

        public long SequenceNumber => conversionStage.SequenceNumber;

        public long Argument => conversionStage.Argument;

        /// <summary>
        /// dispose method
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    conversionStage = null;
                }
                base.Dispose(disposing);
            }
        }
   }
}
