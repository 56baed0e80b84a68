/*
 * Supplies the behavior object returned by PreviewMouseDownBehavior.Instance.
 */
namespace Belridor.Gulliver.UIFramework.WpfCore.ActionParsing
{
	public interface IPreviewMouseDownBehaviorResolver
	{
		IPreviewMouseDownBehavior ResolvePreviewMouseDownBehavior();
	}
}
