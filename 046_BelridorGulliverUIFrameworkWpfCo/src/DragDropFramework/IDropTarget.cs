/*
 * Contract for an element that accepts drops. DropTargetActions selects which of the four handlers
 * apply, and the key, ancestor level, target type and drop-line alignment are settings read by the
 * drag framework.
 */
using System;
using System.Windows;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework
{
	public interface IDropTarget
	{
		DragDropCommunicationType DropTargetKey { get; set; }

		DropTargetActions DropTargetActions { get; }

		int AncestorLevel { get; set; }

		Type TargetType { get; set; }

		bool? DropLineVerticallyAligned { get; set; }

		void DropTarget_DragEnter(object sender, DragEventArgs e);

		void DropTarget_DragOver(object sender, DragEventArgs e);

		void DropTarget_Drop(object sender, DragEventArgs e);

		void DropTarget_DragLeave(object sender, DragEventArgs e);
	}
}
