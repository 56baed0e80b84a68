/*
 * Position choice for a gray copy button: Default, or first to fourth.
 */
namespace Belridor.Gulliver.UIFramework.WpfCore.Services
{
	public enum CopyGrayButtonPosition
	{
		Default,
		First,
		Second,
		Third,
		Forth
	}
}
