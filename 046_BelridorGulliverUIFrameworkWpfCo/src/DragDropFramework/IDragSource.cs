/*
 * Contract for an element that starts drags. It fills the DataObject, limits the allowed effects,
 * chooses its feedback events through DragSourceActions, and gets DoDragDropDone when the drag
 * ends.
 */
using System.Windows;
using System.Windows.Input;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework
{
	public interface IDragSource
	{
		bool AddAdorner { get; }

		DragDropEffects AllowedEffects { get; }

		DragSourceActions DragSourceActions { get; }

		BaseAdorner DragAdorner { get; set; }

		Cursor DragCursor { get; set; }

		object SourceObject { get; set; }

		/// <summary>
		/// The DataObject is passed by ref, so an implementer may replace it as well as fill it.
		/// </summary>
		void SetData(ref DataObject data);

		DragDropCommunicationType DragSourceKey { get; set; }

		void DragSource_GiveFeedback(object sender, GiveFeedbackEventArgs e);

		void DragSource_QueryContinueDrag(object sender, QueryContinueDragEventArgs e);

		void DoDragDropDone();
	}
}
