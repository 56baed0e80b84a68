/*
 * An enclosure color template that adds nothing to ColorDeviceTemplate: database loads reach it
 * through the EnclosureColor template type, and new templates with a parent are made through
 * Create.
 */
namespace Belridor.Gulliver.DomainObjects
{
    internal class EnclosureColorDeviceTemplate : ColorDeviceTemplate
    {
        internal EnclosureColorDeviceTemplate(DeviceTemplateParameters templateParameters)
            : base(templateParameters)
        {
        }

        private EnclosureColorDeviceTemplate(ITemplateParameters deviceParameters, ProjectDomainObjectBase belridorParent)
            : base(deviceParameters, belridorParent)
        {
        }

        internal static EnclosureColorDeviceTemplate Create(ITemplateParameters deviceParameters, ProjectDomainObjectBase belridorParent)
        {
            return new EnclosureColorDeviceTemplate(deviceParameters, belridorParent);
        }
    }
}
