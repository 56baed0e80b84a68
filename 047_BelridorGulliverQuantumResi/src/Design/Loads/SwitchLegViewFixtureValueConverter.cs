/*
 * Chooses what a fixture cell displays from a FixtureModelView in values[0]: a localized
 * no-fixture label for built-in fixtures, the fixture group for grouped user-defined fixtures, or
 * the fixture itself. Any other value returns null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Design.Loads
{
    public class SwitchLegViewFixtureValueConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Only the first value is read; extra bound values are ignored.
            if (values.Length < 1 || values[0] == DependencyProperty.UnsetValue)
            {
                return DependencyProperty.UnsetValue;
            }

            object fixtureValue = null;
            FixtureModelView fixtureModelView = values[0] as FixtureModelView;

            if (fixtureModelView != null)
            {
                // Non-user-defined fixtures count as no fixture, so they show the label even when
                // they belong to a group.
                if (!fixtureModelView.IsUserDefined)
                {
                    fixtureValue = VisualIdManager.GetManager().GetString(I18NStringKey.Fixture_NoFixtureLabel);
                }
                else if (fixtureModelView.AssociatedFixtureGroup != null)
                {
                    fixtureValue = fixtureModelView.AssociatedFixtureGroup;
                }
                else
                {
                    fixtureValue = fixtureModelView;
                }
            }

            return fixtureValue;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
