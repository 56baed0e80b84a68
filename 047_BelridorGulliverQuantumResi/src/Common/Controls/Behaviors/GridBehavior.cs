/*
 * Attached bool for a Grid that, while true, marks every MouseUp reaching the grid as handled, so
 * ordinary MouseUp handlers on the grid's ancestors no longer see it; handlers registered for
 * handled events still do. Setting it false removes the handler, and targets other than a Grid are
 * ignored.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Common.Controls.Behaviors
{
    public class GridBehavior
    {
        #region SupressMouseUpEvent

        public static readonly DependencyProperty SupressMouseUpEventProperty =
                DependencyProperty.RegisterAttached(
                            "SupressMouseUpEvent",
                            typeof(bool),
                            typeof(GridBehavior),
                            new UIPropertyMetadata(false, OnSupressMouseUpEventChanged)
                );

        private static void OnSupressMouseUpEventChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {

            Grid grid = depObj as Grid;

            // The callback fires only when the value actually changes, so setting true repeatedly
            // never adds the handler twice.
            if (grid is not null && e.NewValue is bool)
            {
                if ((bool)e.NewValue)
                {
                    grid.MouseUp += OnMouseUp;
                }
                else
                {
                    grid.MouseUp -= OnMouseUp;
                }
            }

        }

        private static void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is Grid)
            {
                // The bubbling event has already passed the grid's children, so their own MouseUp
                // handlers are unaffected.
                e.Handled = true;
            }
        }

        public static bool GetSupressMouseUpEvent(Grid grid)
        {
            return (bool)grid.GetValue(SupressMouseUpEventProperty);
        }

        public static void SetSupressMouseUpEvent(Grid grid, bool value)
        {
            grid.SetValue(SupressMouseUpEventProperty, value);
        }

        #endregion // SupressMouseUpEvent

    }
}
