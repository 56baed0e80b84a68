/*
 * Selection, expansion and cut state, each held as a contextual value.
 */
namespace Belridor.Gulliver.UIFramework.WpfCore
{
	public interface IContextAware
	{
		ContextualValue<bool> IsSelected { get; set; }
		ContextualValue<bool> IsExpanded { get; set; }
		ContextualValue<bool> IsCut { get; set; }
	}
}
