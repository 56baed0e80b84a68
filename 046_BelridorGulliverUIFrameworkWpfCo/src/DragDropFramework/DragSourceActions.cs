using System;

namespace Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework
{
	/// <summary>
	/// Determines which events are called on the <see cref="IDragSource"/>
	/// </summary>
	[Flags]
	public enum DragSourceActions
	{
		/// <summary>
		/// Occurs periodically during a drag operation. 
		/// </summary>
		QueryContinueDrag = 1,

		/// <summary>
		/// Occurs during a drag operation. Allows the drag-and-drop source to modify the default cursor. 
		/// </summary>
		GiveFeedback      = 2,

		/// <summary>
		/// None
		/// </summary>
		None              = 0,
	}
}
