/*
 * Bit flags choosing which drag events an IDropTarget takes part in. Values combine with bitwise
 * OR, so DragEnter plus Drop is 5. None is zero, and AllowDropMask sets all four bits, giving 15.
 */
using System;

namespace Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework
{
	[Flags]
	public enum DropTargetActions
	{
		/// <summary>
		/// Occurs when an object is dragged within the bounds of a drop target.
		/// </summary>
		DragEnter   = 1,

		/// <summary>
		/// Occurs when an object is dragged over the bounds of a drop target.
		/// </summary>
		DragOver    = 2,

		/// <summary>
		/// Occurs when an object is dragged and then released over a drop target.
		/// </summary>
		Drop        = 4,

		/// <summary>
		/// Occurs when a draggable object is no longer over the clickable bounds of a drop target.
		/// </summary>
		DragLeave   = 8,

		/// <summary>
		/// None
		/// </summary>
		None        = 0,

		/// <summary>
		/// Allow drop
		/// </summary>
		AllowDropMask = DragEnter | DragOver | Drop | DragLeave
	}
}
