/*
 * Kind of target interaction during a drag: drop, hover or extended hover.
 */
namespace Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework
{
	public enum DragDropHoverType
	{
		Drop,
		Hover,
		ExtendedHover,
		// members named by 047, written here; numbers not in the first commit
		HoveredOverItem = 3
	}
}
