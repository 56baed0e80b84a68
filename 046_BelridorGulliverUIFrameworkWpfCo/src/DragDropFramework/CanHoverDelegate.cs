/*
 * Predicate deciding whether the dragged object counts as hovering.
 */
namespace Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework
{
	public delegate bool CanHoverDelegate(object draggedObject);
}
