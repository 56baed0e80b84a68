/*
 * Contract for an element reacting to a drag hovering over it. HoverTargetActions selects which
 * handlers apply, and AdornerPadding and ExtendedHoverTriggerTime are settings read by the drag
 * framework.
 */
using System;
using System.Windows;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework
{
	public interface IHoverTarget
	{
		DragDropCommunicationType HoverTargetKey { get; set; }

		HoverTargetActions HoverTargetActions { get; }

		int AncestorLevel { get; set; }

		Type TargetType { get; set; }

		Thickness AdornerPadding { get; set; }

		/// <summary>
		/// Time setting tied to the ExtendedHover kind of hover.
		/// </summary>
		TimeSpan ExtendedHoverTriggerTime { get; set; }

		void HoverTarget_DragEnter(object sender, DragEventArgs e);

		void HoverTarget_DragOver(object sender, DragEventArgs e);

		void HoverTarget_Drop(object sender, DragEventArgs e);

		void HoverTarget_DragLeave(object sender, DragEventArgs e);
	}
}
