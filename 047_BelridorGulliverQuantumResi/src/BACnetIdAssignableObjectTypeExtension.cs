/*
 * Extension method that reports whether a BACnetIdAssignableObjectType accepts a base address:
 * FloorPlan and ProcessorSystem give true and every other value gives false.
 */
namespace Belridor.Gulliver.QuantumResi
{
    public static class BACnetIdAssignableObjectTypeExtension
    {
        /// <summary>
        /// Determine if id assignable type supports base address
        /// </summary>
        public static bool DoesSupportBaseAddress(this BACnetIdAssignableObjectType assignableObjectType)
        {
            bool supportsBaseAddress = false;
            switch (assignableObjectType)
            {
                case BACnetIdAssignableObjectType.FloorPlan:
                    supportsBaseAddress = true;
                    break;
                case BACnetIdAssignableObjectType.ProcessorSystem:
                    supportsBaseAddress = true;
                    break;

                // Any value not listed above keeps the initial false, so enum members without
                // their own case report no base-address support.
                default:
                    break;

            }
            return supportsBaseAddress;
        }
    }
}
