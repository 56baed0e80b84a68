/*
 * Process-wide singleton that hands out the registered IDatabaseDownloaderFactory; Container must
 * be assigned before GetDatabaseDownloadFactory is called, because resolution goes through it.
 */
using Unity;
using Belridor.Gulliver.CoreInfrastructure;

namespace Belridor.Gulliver.ModelViews
{
	public class DatabaseDownloaderFactoryProvider : Singleton<DatabaseDownloaderFactoryProvider>
	{
		public IUnityContainer Container { private get; set; }

		private DatabaseDownloaderFactoryProvider()
		{
		}

		public IDatabaseDownloaderFactory GetDatabaseDownloadFactory()
		{
			return Container.Resolve<IDatabaseDownloaderFactory>();
		}
	}
}
