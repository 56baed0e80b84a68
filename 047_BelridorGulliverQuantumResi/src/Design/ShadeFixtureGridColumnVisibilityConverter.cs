/*
 * Maps a shade template column, named by the binding parameter, to Visible or Collapsed using a
 * bit-flag user preference, and writes visibility changes back into that same preference. Convert
 * and ConvertBack both read the stored flags fresh each time, so toggling one column leaves the
 * other columns' bits untouched. Some columns are always collapsed when the configured product
 * type does not support shade drawing mode, whatever the preference says.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.QuantumResi.Design
{
  public class ShadeFixtureGridColumnVisibilityConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // A missing or unset parameter falls through to Collapsed. The parameter text must be a
      // ShadeTemplateColumns member name, because Enum.Parse throws otherwise.
      if (parameter != null && parameter != DependencyProperty.UnsetValue)
      {
        var preferences = GetPreference();
        var column = (PreferenceEnumerations.ShadeTemplateColumns)Enum.Parse(typeof(PreferenceEnumerations.ShadeTemplateColumns), parameter.ToString());

        // Flag test: with the preference set to ShadeZone|TrackLength and the column TrackLength,
        // the AND keeps TrackLength, so the column shows if it is allowed.
        if (CanShowHideColumn(column) && (preferences & column) == column)
        {
          return Visibility.Visible;
        }
      }

      return Visibility.Collapsed;
    }

    public object ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture)
    {
      if (parameter != null && parameter != DependencyProperty.UnsetValue &&
          value != null && value != DependencyProperty.UnsetValue)
      {
        var column = (PreferenceEnumerations.ShadeTemplateColumns)Enum.Parse(typeof(PreferenceEnumerations.ShadeTemplateColumns), parameter.ToString());
        var visibility = (Visibility)value;
        var preferences = GetPreference();

        if (visibility == Visibility.Visible)
        {
          // Setting or clearing just this column's bit leaves every other column's stored state as
          // it was.
          preferences |= column;
        }
        else
        {
          preferences &= ~column;
        }

        // Saves the updated flags as the user preference and also returns them to the binding,
        // rather than returning the visibility.
        Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.QS_SHADETEMPLATECOLUMN_FIELD, PreferenceTypes.User, (int)preferences);
        return preferences;
      }

      return null;
    }

    private PreferenceEnumerations.ShadeTemplateColumns GetPreference()
    {
      return (PreferenceEnumerations.ShadeTemplateColumns)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.QS_SHADETEMPLATECOLUMN_FIELD, PreferenceTypes.User);
    }

    private bool CanShowHideColumn(PreferenceEnumerations.ShadeTemplateColumns column)
    {
      if (!ProductTypeExtensionMethods.IsShadeDrawingModeSupported(GulliverConfiguration.Instance.ProductType))
      {
        switch (column)
        {
          // We do not show "Shade Zone" and "Track Length" columns in shade templates page for AP1/NJP, since the user can assign zones directly in floor plan. 
          case PreferenceEnumerations.ShadeTemplateColumns.ShadeZone:
          case PreferenceEnumerations.ShadeTemplateColumns.ShadeFixture:
          case PreferenceEnumerations.ShadeTemplateColumns.TrackLength:
            return false;
        }
      }

      return true;
    }
  }
}
