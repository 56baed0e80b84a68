/*
 * Contract for an IHandler that receives the drawing canvas's mouse, keyboard, capture and focus
 * events and acts on shapes. Every input handler gets the canvas the event came from.
 */
using System.Windows;
using System.Windows.Input;

namespace Belridor.Gulliver.FloorPlan.Drawing
{
    /// <summary>
    ///     The event handlers are analogous to the <see cref="IInputElement" >
    ///         corresponding events.  The parameter list of these event
    ///         handlers is a subset of the parameter information sent for the
    ///         event.
    ///     </see>
    /// </summary>
    internal interface IShapeHandler : IHandler
    {
        void HandleMouseClick(DrawingCanvas canvas, MouseButtonEventArgs e);

        /// <summary>
        /// Takes no arguments and returns bool, unlike the other handlers, which return void.
        /// </summary>
        bool HandleMouseWheel();

        void HandleMouseMove(DrawingCanvas canvas, MouseEventArgs e);

        void HandleMouseUp(DrawingCanvas canvas, MouseButtonEventArgs e);

        void HandleKeyDown(DrawingCanvas canvas, KeyEventArgs e);

        void HandleKeyUp(DrawingCanvas canvas, KeyEventArgs e);

        void HandleLostMouseCapture(DrawingCanvas canvas);

        void HandleMouseEnter(DrawingCanvas canvas, MouseEventArgs e);

        void HandleMouseLeave(DrawingCanvas canvas, MouseEventArgs e);

        void HandleKeyboardFocusWithinChanged(
            DrawingCanvas canvas,
            DependencyPropertyChangedEventArgs e);

        /// <summary>
        /// Has no canvas or event argument, unlike the input handlers above.
        /// </summary>
        void ExitAllCallOutPopup();
    }
}
