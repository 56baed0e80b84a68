/*
 * Visual style of a dialog box, gradient or flat; gradient is the default.
 */
namespace Belridor.Gulliver.UIFramework.WpfCore.Services
{
	public enum DialogBoxStyle
	{
		GradientStyle,
		FlatStyle
	}
}
