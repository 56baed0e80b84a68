/*
 * Gives callers the IDeviceTemplateFactory without binding them to its implementation.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public interface IDeviceTemplateFactoryResolver
    {
        IDeviceTemplateFactory ResolveDeviceTemplateFactory();
    }
}
