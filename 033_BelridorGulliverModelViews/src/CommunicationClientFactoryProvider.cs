/*
 * Hands out the ICommunicationClientFactory registered in the Unity container assigned to
 * Container, resolving it again on every call.
 */
using Unity;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// Provider class of ICommunicationClientFactory.
    /// </summary>
    public class CommunicationClientFactoryProvider : Singleton<CommunicationClientFactoryProvider>
    {
        private CommunicationClientFactoryProvider() { }
        /// <summary>
        /// Write-only from outside; resolution uses whichever container was assigned last.
        /// </summary>
        public IUnityContainer Container { private get; set; }
        public ICommunicationClientFactory GetCommunicationClientFactory() => Container.Resolve<ICommunicationClientFactory>();
    }
}
