/*
 * Hands out one DeviceTemplateFactory per resolver instance, created with the resolver.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public class SingletonDeviceTemplateFactoryResolver : IDeviceTemplateFactoryResolver
    {
        private readonly IDeviceTemplateFactory deviceTemplateFactory = new DeviceTemplateFactory();
        /// <summary>
        /// Every call returns that same instance.
        /// </summary>
        public IDeviceTemplateFactory ResolveDeviceTemplateFactory()
        {
            return deviceTemplateFactory;
        }
    }
}
