/*
 * Decides whether an activation marker in a device row is shown, from a WPF multi-binding of three
 * or five values: current activation state, previous state, a closest-selection flag and,
 * optionally, a predicate plus an area model view. Rows that are not the closest selection are
 * always visible once the first three values are set. A closest-selection row is visible only when
 * its state has changed, and the optional predicate can still collapse it.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Activate
{
  class ActivationStateToVisibilityConverter : IMultiValueConverter
  {
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      Visibility returnValue = Visibility.Collapsed;

      // values.Length will be 3 or 5
      if (values.Length >= 3 && values[0] != DependencyProperty.UnsetValue && values[2] != DependencyProperty.UnsetValue)
      {
        int activationState = (int)values[0];
        // An unset previous state counts as 0, so a current state of 2 with no previous value
        // counts as changed.
        int previousActivationState = values[1] == DependencyProperty.UnsetValue ? 0 :(int) values[1];
        bool isClostestSelection = (bool)values[2];

        if (isClostestSelection)
        {
          if (activationState != previousActivationState)
          {
            returnValue = Visibility.Visible;

            // This check is in place to restrict the setting of "ClosestActivatedDevice" on non-casetas devices when we have a casetas device in same tree
            if (values.Length == 5 && values[3] != DependencyProperty.UnsetValue && values[4] != DependencyProperty.UnsetValue)
            {
              Predicate<object> activatedDevicesOnTreeCheck = values[3] as Predicate<object>;
              AreaModelView devicesTreeAreaModelView = values[4] as AreaModelView;

              // If either optional value is of another type, the 'as' casts give null and the
              // Visible result stands.
              if (activatedDevicesOnTreeCheck != null && devicesTreeAreaModelView != null)
              {
                if (!activatedDevicesOnTreeCheck(devicesTreeAreaModelView))
                {
                  returnValue = Visibility.Collapsed;
                }
              }
            }
          }
        }
        else
        {
          returnValue = Visibility.Visible;  // Set "IsActivated" visibility always to visible
        }
      }

      return returnValue;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      throw new NotImplementedException();
    }
  }
}
