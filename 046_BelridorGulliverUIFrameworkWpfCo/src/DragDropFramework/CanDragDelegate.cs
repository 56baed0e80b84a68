/*
 * Predicate deciding whether the given object may start a drag.
 */
namespace Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework
{
	public delegate bool CanDragDelegate(object draggedObject);
}
