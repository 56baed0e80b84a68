/*
 * Declares two attached boolean flags, IsWidthDependsOnVisualChild and IsWidthDependeeElement,
 * both false by default, with the usual Get and Set accessors. No change callbacks are registered,
 * so setting them only marks elements for code that reads them.
 */
using System.Windows;

using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;

namespace Belridor.Gulliver.UIFramework.WpfCore.Behaviours
{
    public class ExtendedFrameworkBehaviours : DependencyObject
    {
        /// <summary>
        /// UIPropertyMetadata here carries no inheritance option, so each flag applies only to the
        /// element it is set on.
        /// </summary>
        public static readonly DependencyProperty IsWidthDependsOnVisualChildProperty =
            DependencyProperty.RegisterAttached("IsWidthDependsOnVisualChild",
            typeof(bool),
            typeof(ExtendedFrameworkBehaviours),
            new UIPropertyMetadata(false));

        public static bool GetIsWidthDependsOnVisualChild(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsWidthDependsOnVisualChildProperty);
        }

        public static void SetIsWidthDependsOnVisualChild(DependencyObject obj, bool value)
        {
            obj.SetValue(IsWidthDependsOnVisualChildProperty, value);
        }

        public static readonly DependencyProperty IsWidthDependeeElementProperty =
            DependencyProperty.RegisterAttached("IsWidthDependeeElement",
            typeof(bool),
            typeof(ExtendedFrameworkBehaviours),
            new UIPropertyMetadata(false));

        public static bool GetIsWidthDependeeElement(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsWidthDependeeElementProperty);
        }

        public static void SetIsWidthDependeeElement(DependencyObject obj, bool value)
        {
            obj.SetValue(IsWidthDependeeElementProperty, value);
        }
    }
}
