/*
 * Hands out the ITransferManagerFactory registered in a Unity container through one shared
 * instance.
 */
using Unity;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// A Lite version of TransferManager Provider
    /// </summary>
    public class TransferManagerFactoryProvider : Singleton<TransferManagerFactoryProvider>
    {
        /// <summary>
        /// Must be set before GetTransferManagerFactory is called; the getter is private, so only
        /// this class reads it.
        /// </summary>
        public IUnityContainer Container { private get; set; }
        /// <summary>
        /// Resolving  ITransferManagerFactory from unity
        /// </summary>
        /// <returns>ITransferManagerFactory</returns>
        public ITransferManagerFactory GetTransferManagerFactory()
        {
            return Container.Resolve<ITransferManagerFactory>();
        }

        private TransferManagerFactoryProvider() { }
    }
}
