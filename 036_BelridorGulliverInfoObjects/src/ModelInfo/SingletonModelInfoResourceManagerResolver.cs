/*
 * Always returns the one ModelInfoResourceManager created with this resolver; a new resolver
 * instance creates and returns a different manager.
 */
using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
	/// <summary>
	/// Resolver that always hands out the same ModelInfoResourceManager instance.
	/// </summary>
	public class SingletonModelInfoResourceManagerResolver : IModelInfoResourceManagerResolver
	{
		private readonly ModelInfoResourceManager modelInfoResourceManager = new ModelInfoResourceManager();

		/// <summary>
		/// Returns the single ModelInfoResourceManager instance.
		/// </summary>
		public IModelInfoResourceManager ResolveModelInfoResourceManager()
		{
			return modelInfoResourceManager;
		}
	}
}
