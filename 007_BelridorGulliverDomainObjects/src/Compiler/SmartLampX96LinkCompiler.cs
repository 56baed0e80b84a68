/*
 * Adds link nodes to smart lamps whose assigned fixture has the KitKat product type before
 * compile, and deletes them afterwards, saving the project only after the removal. Both steps go
 * through AddRemoveX96LinksFromX96SmartLamps, whose flag selects adding or deleting.
 */
using System.Linq;
using Belridor.Gulliver.DomainObjects.CacheLoader;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects.Compiler
{
	/// <summary>
	/// Compiler class for <see cref="SmartLamp"/>
	/// </summary>
	public class SmartLampX96LinkCompiler : CompilerProcessorBase
	{
		private static readonly SmartLampX96LinkCompiler instance = new SmartLampX96LinkCompiler();

		private SmartLampX96LinkCompiler()
		{
		}

		public static SmartLampX96LinkCompiler Instance => instance;

		public override void OnBeforeCompile()
		{
			AddRemoveX96LinksFromX96SmartLamps(true);
		}

		public override void OnAfterCompile()
		{
			AddRemoveX96LinksFromX96SmartLamps(false);

			Project.SaveProject(false, true);
		}

		private static void AddRemoveX96LinksFromX96SmartLamps(bool addLinks)
		{
			// Lamps with no assigned fixture are left out, because the null-conditional comparison
			// is then false.
			foreach (var x96SmartLamp in from smartLamp in CacheLoader.CacheLoader.GetAll(ObjectType.SmartLamp).OfType<SmartLamp>()
										 where smartLamp.AssignedFixture?.FixtureProductType == SmartLampFixtureType.KitKat
										 select smartLamp)
			{
				if (addLinks)
				{
					x96SmartLamp.AddX96LinkNode();
				}
				else
				{
					x96SmartLamp.DeleteX96LinkNode();
				}
			}
		}
	}
}
