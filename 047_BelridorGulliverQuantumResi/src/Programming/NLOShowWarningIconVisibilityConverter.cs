/*
 * Shows a warning icon on a shade group row in one case: its assigned show reports no tilt support
 * and the group's processor control type is one of three roller types. Every other case, including
 * a group with no show or a first value that isn't a shade group, leaves the icon collapsed.
 */
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Programming;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Unity;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class NLOShowWarningIconVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var warningIconVisibility = Visibility.Collapsed;
            // Exactly two values must be non-null and set, yet only the first is read here.
            if (!Array.Exists(values, value => (value == null || value == DependencyProperty.UnsetValue)) && values.Length == 2)
            {
                ShadeGroupModelView shadeGroup = values[0] as ShadeGroupModelView;
                if(shadeGroup != null)
                {
                    // The null-conditional read gives null when no show is assigned, and the
                    // HasValue test then treats that as no warning.
                    var nloSupportsTilt = shadeGroup.NaturalLightOptimizerShowMV?.NLOShowSupportsTilt;
                    if(nloSupportsTilt.HasValue && !nloSupportsTilt.Value)
                    {
                        // The switch tests the type returned for the processor from shade type and
                        // control type, not the group's ControlType property directly.
                        var controlType = ShadeTypeExtensionMethods.GetControlTypeForProcessor(shadeGroup.ShadeType, shadeGroup.ControlType);
                        switch (controlType)
                        {
                            // Any other control type matches no case and stays Collapsed.
                            case ControlType.RadiumRollerLeftUp:
                            case ControlType.RadiumRollerTopDown:
                            case ControlType.RadiumRollerRightUp:
                                {
                                    warningIconVisibility = Visibility.Visible;
                                    break;
                                }
                        }
                    }
                }                
            }                       
            return warningIconVisibility;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
