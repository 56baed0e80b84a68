/*
 * Lets XAML supply a Binding where a plain value is expected, such as a command parameter.
 * ProvideValue builds a fresh BindableParameter for each use, binds its ParameterProperty to the
 * supplied Binding and copies the chosen TargetProperty onto it. The parameter therefore follows
 * the binding source rather than holding a value captured once.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    /// <summary>
    /// Custom markup extension so binding objects can be passed as parameters in XAML.
    /// </summary>
    [MarkupExtensionReturnType(typeof(BindableParameter))]
    public class BindableParameterExtension : MarkupExtension
    {
        #region INSTANCE_PROPERTIES

        /// <summary>
        /// The dependency property that will be set to the value of the binding object
        /// (In terms of how this markup is used in a CommandParameter object, this property
        /// would be "Parameter")
        /// </summary>
        public DependencyProperty TargetProperty { get; set; }

        /// <summary>
        /// The binding object that will be used as a parameter.
        /// (In terms of how this markup will be used in a CommandParameter object, this property
        /// would be the object being passed in as the parameter)
        /// </summary>
        public Binding Binding { get; set; }
        #endregion

        /// <summary>
        /// Constructor that sets the dependency property to be used in the construction of the Markup
        /// object that is being returned from ProvideValue.
        /// </summary>
        /// <param name="property"></param>
        public BindableParameterExtension(DependencyProperty property)
        {
            // Positional form, used when the markup gives the target property as its first
            // argument; the parameterless constructor relies on the named TargetProperty setter
            // instead.
            this.TargetProperty = property;
        }

        /// <summary>
        /// Parameterless constructor that is called when using this Markup as an implicit object in XAML.
        /// </summary>
        public BindableParameterExtension()
        {
        }

        /// <summary>
        /// Binding must be set before this runs, because BindingOperations.SetBinding rejects a
        /// null binding. The service provider is not consulted, and every call returns a new
        /// object, so each XAML use gets its own parameter.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Create the BindableParameter object that will be set in XAML.
            var bindableParameter = new BindableParameter();

            // Bind the Binding property of the bindable parameter to the object that was 
            // passed into the markup.
            BindingOperations.SetBinding(
                bindableParameter, 
                BindableParameter.ParameterProperty, 
                this.Binding);

            // Set the target property of the bindable parameter to be whatever property
            // was set by the caller on this MarkupExtension.
            bindableParameter.TargetProperty = this.TargetProperty;

            return bindableParameter;
        }
    }
}
