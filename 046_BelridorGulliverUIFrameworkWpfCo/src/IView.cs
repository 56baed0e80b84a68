/*
 * Minimal view contract: a settable DataContext for attaching a view model.
 */
namespace Belridor.Gulliver.UIFramework.WpfCore
{
	public interface IView
	{
		object DataContext { get; set; }
	}
}
