/*
 * Adds a compile step whose only visible effect is its localized progress description for loading
 * data, because both compile hooks do nothing. The single instance is created on the first access
 * to Instance and reused after that.
 */
using Belridor.Gulliver.DomainObjects.CacheLoader;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects.Compiler
{
	public class LoadObjectsInCacheCompiler : CompilerProcessorBase
	{
		private static LoadObjectsInCacheCompiler instance;

		public static LoadObjectsInCacheCompiler Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new LoadObjectsInCacheCompiler();
				}
				return instance;
			}
		}

		public override string Description => BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LoadingData);

		private LoadObjectsInCacheCompiler()
		{
		}

		public override void OnBeforeCompile()
		{
		}

		public override void OnAfterCompile()
		{
		}
	}
}
