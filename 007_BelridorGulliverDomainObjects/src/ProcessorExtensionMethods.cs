/*
 * Extension method that combines a processor's serial-number state with the process-wide
 * configuration singleton.
 */
using Belridor.Gulliver.Infrastructure.Configuration;

namespace Belridor.Gulliver.DomainObjects
{
    public static class ProcessorExtensionMethods
    {
        public static bool ShouldDeactivateBeforeDeletion(this Processor processor)
        {
            // The check short-circuits, so the configuration is read only for verified serial
            // numbers.
            return processor.SerialNumberState == SerialNumberState.Verified &&
                   !GulliverConfiguration.Instance.ProductType.IsStandAloneProduct();
        }
    }
}
