/*
 * Predicate deciding whether the dragged object may be dropped.
 */
namespace Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework
{
	public delegate bool CanDropDelegate(object draggedObject);
}
