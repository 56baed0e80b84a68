/*
 * Written for the build (the first commit names it and lacks it): what BindableParameterExtension
 * gives to XAML in place of a plain value. Its Parameter follows the binding it was given, and it
 * names the property it stands for (TargetProperty). It is a Freezable, so that a binding set on it
 * finds its data context through the element that holds it.
 */
using System.Windows;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    public class BindableParameter : Freezable
    {
        public static readonly DependencyProperty ParameterProperty = DependencyProperty.Register(
            "Parameter", typeof(object), typeof(BindableParameter), new PropertyMetadata(null));

        public DependencyProperty TargetProperty { get; set; }

        public object Parameter
        {
            get => GetValue(ParameterProperty);
            set => SetValue(ParameterProperty, value);
        }

        protected override Freezable CreateInstanceCore() => new BindableParameter();
    }
}
