/*
 * Hands out the shared image resource manager through a replaceable resolver. GetManager asks
 * whichever resolver is currently set, and the default one returns a single process-wide instance.
 * The instance only carries the image cache, its lock and the skin ResourceManager; none of these
 * has an initializer, so each stays null until assigned.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Resources;
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
	/// <summary>
	/// Singleton class that allows management of images referenced
	/// by ModelInfo objects
	/// </summary>
	public class ModelInfoResourceManager : IModelInfoResourceManager
	{
		/// <summary>
		/// Gets the IModelInfoResourceManager from the current resolver
		/// </summary>
		public static IModelInfoResourceManager GetManager()
		{
			var resolver = ModelInfoResourceManagerResolver;
			// The resolver is read on every call, so replacing ModelInfoResourceManagerResolver
			// changes what later calls return.
			return resolver.ResolveModelInfoResourceManager();
		}

		/// <summary>
		/// Resolver used to obtain the IModelInfoResourceManager.
		/// </summary>
		public static IModelInfoResourceManagerResolver ModelInfoResourceManagerResolver { get; set; } = new SingletonModelInfoResourceManagerResolver();

		/// <summary>
		/// Cache of device skin names -> skin resources
		/// </summary>
		public Dictionary<string, Image> ImageCache { get; set; }

		/// <summary>
		/// Lock for ImageCache.
		/// </summary>
		public object ImageCacheLock { get; set; }

		/// <summary>
		/// Resource manager for the resource file holding all skins.
		/// </summary>
		public ResourceManager ResourceManager { get; set; }
	}//ModelInfoResourceManager
}
