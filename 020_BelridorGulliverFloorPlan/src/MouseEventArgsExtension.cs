/*
 * Reads a click position, preferring the one captured at press time by the derived args types and
 * only otherwise asking WPF for the current position relative to relativeTo.
 */
using System.Windows;
using System.Windows.Input;

namespace Belridor.Gulliver.FloorPlan
{
    public static class MouseEventArgsExtension
    {
        public static Point GetOriginalPosition(this MouseEventArgs e, IInputElement relativeTo)
        {
            if (e is DerivedMouseButtonEventArgs)
            {
                return ((DerivedMouseButtonEventArgs)e).InitialPosition;
            }
            else if (e is DerivedMouseEventArgs)
            {
                return ((DerivedMouseEventArgs)e).InitialPosition;
            }
            else
            {
                return e.GetPosition(relativeTo);
            }
        }
    }
}
