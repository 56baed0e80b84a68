/*
 * Picks the auto link connection handler for an object type, bound to the given processor or, when
 * that is null, to the project's last used auto-assigned processor. It returns null when the
 * configured product type does not support auto assignment or when the object type has no handler,
 * so callers must check for null.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Provides object of AutoLink Connection Handler
    /// </summary>
    public static class AutoLinkConnectionHandlerProvider
    {
        /// <summary>
        /// Returns AutoLink Connection Handler based on object type
        /// </summary>
        /// <param name="objectType">Domain Object type to get handler</param>
        /// <param name="processor">When passed null, the last used processor of the project's auto link assignment manager will be used.</param>
        /// <param name="isDeviceMoved">True means device to be added explicitly and False means Device to be added during copy operation</param>
        public static IAutoLinkConnectiontHandler GetAutoAssignmentHandler(ObjectType objectType, Processor processor, bool isDeviceMoved = false)
        {
            // The fallback can itself be null before any processor has been auto assigned.
            var autoLinkProcessor = processor ?? Project.Fetch().AutoLinkAssigmentManager.LastUsedProcessor;
            IAutoLinkConnectiontHandler handler = null;
                if (Belridor.Gulliver.Infrastructure.Configuration.ProductTypeExtensionMethods.IsAutoAssignmentSupported(Belridor.Gulliver.Infrastructure.Configuration.GulliverConfiguration.Instance.ProductType))
                {
                switch (objectType)
                {
                    // Switches, contactors, sensors, keypads, accessories and smart lamps
                    // share the device handler, which connects them to the processor's compatible
                    // owner links.
                    case ObjectType.Switch:
                    case ObjectType.CONTACTOR:
                    case ObjectType.Sensor:
                    case ObjectType.Keypad:
                    case ObjectType.Accessories:
                    case ObjectType.SmartLamp:
                        handler = new DeviceAutoLinkConnectionHandler(autoLinkProcessor, isDeviceMoved);
                        break;
                    // Shade-type objects get the shade handler instead.
                    case ObjectType.ShadeZone:
                    case ObjectType.ProcShade:
                    case ObjectType.CompositeActivityShade:
                        handler = new ShadeAutoLinkConnectionHandler(autoLinkProcessor, isDeviceMoved);
                        break;

                    default:
                        break;
                }
            }

            return handler;
        }
    }
}
