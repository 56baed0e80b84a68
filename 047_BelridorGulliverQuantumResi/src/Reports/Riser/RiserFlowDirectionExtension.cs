/*
 * Attaches a riser-specific flow direction to any element, defaulting to left-to-right and
 * inherited by descendants. A direction set on a row child by RiserWrapPanelView is therefore seen
 * by the views nested inside it, and WPF's own FlowDirection is left untouched.
 */
using System.Windows;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    public static class RiserFlowDirectionExtension
    {
        public static readonly DependencyProperty RiserFlowDirectionProperty =
                DependencyProperty.RegisterAttached("RiserFlowDirection",
                typeof(FlowDirection), typeof(UIElement),
                new FrameworkPropertyMetadata(FlowDirection.LeftToRight, FrameworkPropertyMetadataOptions.Inherits));

        public static FlowDirection GetRiserFlowDirection(this DependencyObject obj)
        {
            return (FlowDirection)obj.GetValue(RiserFlowDirectionProperty);
        }

        public static void SetRiserFlowDirection(this DependencyObject obj, FlowDirection value)
        {
            obj.SetValue(RiserFlowDirectionProperty, value);
        }
    }
}
