/*
 * Gives cursor feedback for a drag that only allows Move. While the current effect is Move, a
 * DragCursor set in the base class replaces the mouse cursor, and the system cursors are used when
 * none is set. Link shows the system cursors, and any other effect leaves the event unhandled.
 */
using System.Windows;
using System.Windows.Input;

namespace Belridor.Gulliver.UIFramework.WpfCore.DragDropFramework
{
    /// <summary>
    /// Default Drag Source
    /// </summary>
    public class DefaultDragSource : DragSourceBase, IDragSource
    {
        /// <summary>
        /// Gets Allowed Effects
        /// </summary>
        public override DragDropEffects AllowedEffects => DragDropEffects.Move;

        /// <summary>
        /// Gets Drag Source Actions
        /// </summary>
        public override DragSourceActions DragSourceActions => DragSourceActions.GiveFeedback;

        /// <summary>
        /// Method to Provide Drag Source Give Feedback
        /// </summary>
        public override void DragSource_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            // Effects such as None or Copy fall through both branches, so the event stays
            // unhandled and WPF's default feedback applies.
            if (e.Effects == DragDropEffects.Move)
            {
                if (DragCursor != null)
                {
                    // Mouse.OverrideCursor applies to the whole application and stays in force
                    // after this handler returns, until it is set back to null.
                    Mouse.OverrideCursor = DragCursor;
                    e.UseDefaultCursors = false;
                }
                else
                {
                    e.UseDefaultCursors = true;
                }

                e.Handled = true;
            }
            else if (e.Effects == DragDropEffects.Link)
            {
                e.UseDefaultCursors = true;
                e.Handled = true;
            }
        }
    }
}
