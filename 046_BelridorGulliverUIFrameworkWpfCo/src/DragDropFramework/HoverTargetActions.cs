/*
 * Same flag layout for IHoverTarget events: DragEnter 1, DragOver 2, Drop 4 and DragLeave 8.
 * AllowHoverMask is 15 and enables all four, while None disables every hover event.
 */
using System;

namespace Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework
{
	[Flags]
	public enum HoverTargetActions
	{
		/// <summary>
		/// Occurs when an object is dragged within the bounds of a drop target.
		/// </summary>
		DragEnter = 1,

		/// <summary>
		/// Occurs when an object is dragged over the bounds of a drop target.
		/// </summary>
		DragOver = 2,

		/// <summary>
		/// Occurs when an object is dragged and then released over a hover target.
		/// </summary>
		Drop = 4,

		/// <summary>
		/// Occurs when a draggable object is no longer over the clickable bounds of a drop target.
		/// </summary>
		DragLeave = 8,

		/// <summary>
		/// None
		/// </summary>
		None = 0,

		/// <summary>
		/// Allow hover
		/// </summary>
		AllowHoverMask = DragEnter | DragOver | Drop | DragLeave
	}
}
