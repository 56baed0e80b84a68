/*
 * Visual style of a dialog box, gradient or flat; gradient is the default.
 */
namespace Belridor.Gulliver.UIFramework.WpfCore.Services
{
	public enum DialogBoxStyle
	{
		GradientStyle,
		FlatStyle,
		// members named by 047, written here; numbers not in the first commit
		Floorplan = 2,
		Legacy = 3
	}
}
