/*
 * Canvas menu item exposing its command, which takes an object parameter.
 */
namespace Belridor.Gulliver.UIFramework.WpfCore
{
	public interface ICanvasMenuItemViewModel
	{
		DelegateCommand<object> Command { get; }
	}
}
