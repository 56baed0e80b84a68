/*
 * Multi-value converters for the subsystem assignment tree, each turning bound values into a
 * visibility or a boolean, mostly by delegating to SubsystemAssignableProcessorFilterHelper. The
 * first filters area and device rows. Two report whether an area's processors are all assigned, or
 * whether any are not held by another subsystem. One shows content only when two processor systems
 * differ. None write values back: two throw and two return Binding.DoNothing.
 */
using System;
using System.Windows;
using System.Windows.Data;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class AreaAndProcessorVisibilityConverter : IMultiValueConverter
    {
        public Object Convert(Object[] values, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // While either binding is still unresolved, the row is left visible rather than
            // hidden.
            if (values[0] != DependencyProperty.UnsetValue &&
                values[1] != DependencyProperty.UnsetValue)
            {
                AreaModelView areaModelView = values[0] as AreaModelView;
                // Both casts read values[0]: an area takes the area branch, a device takes the
                // device branch, and any other item falls through to Visible.
                DeviceModelViewBase deviceModelView = values[0] as DeviceModelViewBase;

                if (areaModelView != null)
                {
                    // values[1] is unboxed as bool, so the second binding must yield a bool once
                    // it resolves.
                    return SubsystemAssignableProcessorFilterHelper.IsAnyProcessorInAreaAvailableForSubsystemAssignment(areaModelView, (bool)values[1]) 
                        ? Visibility.Visible 
                        : Visibility.Collapsed;
                }
                else if (deviceModelView != null)
                {
                    return SubsystemAssignableProcessorFilterHelper.IsDevicePassFilter(deviceModelView, (bool)values[1]) 
                        ? Visibility.Visible 
                        : Visibility.Collapsed;
                }
            }
            return Visibility.Visible;
        }

        public Object[] ConvertBack(Object value, Type[] targetTypes, Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    public class AreAllProcessorsAssignedConverter : IMultiValueConverter
    {
        public Object Convert(Object[] values, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // Unset or null inputs yield false without calling the helper, which covers the time
            // while bindings are still resolving.
            if (values[0] == DependencyProperty.UnsetValue || values[0] == null)
            {
                return false;
            }

            // Direct casts mean that, once set, values[0] must be an AreaModelView and values[1] a
            // ProcessorSystemModelView.
            AreaModelView targetArea = (AreaModelView)values[0];

            if (values[1] == DependencyProperty.UnsetValue || values[1] == null)
            {
                return false;
            }

            ProcessorSystemModelView binSubsystemModelView = (ProcessorSystemModelView)values[1];

            return SubsystemAssignableProcessorFilterHelper.AreAllProcessorsAssigned(targetArea, binSubsystemModelView);
        }

        public Object[] ConvertBack(Object value, Type[] targetTypes, Object parameter, System.Globalization.CultureInfo culture)
        {
            // A single DoNothing entry leaves the bound sources unchanged when a value is pushed
            // back.
            return new Object[] { Binding.DoNothing };
        }
    }

    public class AssignedSubsystemVisibilityConverter : IMultiValueConverter
    {
        public Object Convert(Object[] values, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            // Collapsed whenever either processor system value is missing.
            if (values[0] == DependencyProperty.UnsetValue || values[0] == null)
            {
                return Visibility.Collapsed;
            }
            if (values[1] == DependencyProperty.UnsetValue || values[1] == null)
            {
                return Visibility.Collapsed;
            }

            ProcessorSystemModelView selectedBinSubsystemModelView = (ProcessorSystemModelView)values[0];
            ProcessorSystemModelView binSubsytemModelView = (ProcessorSystemModelView)values[1];

            // Visible when the two model views compare as different with !=, for example two
            // distinct system objects; Collapsed when they are the same.
            if (selectedBinSubsystemModelView != binSubsytemModelView)
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Collapsed;
            }
        }


        public Object[] ConvertBack(Object value, Type[] targetTypes, Object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
    /// <summary>
    /// Class implements the IMultiValueConvertor and converts values
    /// to determine if there is any processor with IsAssignable true
    /// and Assigned to processor null
    /// </summary>
    public class IsAnyProcessorNotAssignedToOtherSubsystem : IMultiValueConverter
    {
        public Object Convert(Object[] values, Type targetType, Object parameter, System.Globalization.CultureInfo culture)
        {
            if (values[0] == DependencyProperty.UnsetValue || values[0] == null)
            {
                return false;
            }

            AreaModelView targetArea = (AreaModelView)values[0];

            if (values[1] == DependencyProperty.UnsetValue || values[1] == null)
            {
                return false;
            }

            ProcessorSystemModelView binSubsystemModelView = (ProcessorSystemModelView)values[1];

            // Same null handling and casts as AreAllProcessorsAssignedConverter; only the helper
            // query differs.
            return SubsystemAssignableProcessorFilterHelper.IsAnyProcessorNotAssignedToOtherSubsystem(targetArea, binSubsystemModelView);
        }

        public Object[] ConvertBack(Object value, Type[] targetTypes, Object parameter, System.Globalization.CultureInfo culture)
        {
            return new Object[] { Binding.DoNothing };
        }

    }
}
