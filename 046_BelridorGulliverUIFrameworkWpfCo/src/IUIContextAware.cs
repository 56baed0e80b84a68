/*
 * Exposes the UIContext an object belongs to.
 */
namespace Belridor.Gulliver.UIFramework.WpfCore
{
	public interface IUIContextAware
	{
		UIContext UIContext { get; }
	}
}
