/*
 * Default resolver that creates one behavior together with itself, so every call on the same
 * resolver returns the same object.
 */
namespace Belridor.Gulliver.UIFramework.WpfCore.ActionParsing
{
	public class PreviewMouseDownBehaviorResolver : IPreviewMouseDownBehaviorResolver
	{
		public IPreviewMouseDownBehavior ResolvePreviewMouseDownBehavior()
		{
			return instance;
		}

		private readonly IPreviewMouseDownBehavior instance = new PreviewMouseDownBehavior();
	}
}
