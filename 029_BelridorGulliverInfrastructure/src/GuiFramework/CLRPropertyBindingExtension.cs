/*
 * Lets a WPF binding drive a plain CLR property, which cannot be a binding target itself. A
 * CLRPropertyBindingSource receives the bound value. This extension listens for the source's
 * Changed event and writes each new value into a remembered target, through
 * DependencyObject.SetValue for a dependency property or through reflection for a CLR property.
 * The target is recorded by ProvideValue when the extension is used in XAML, or by SetTarget when
 * BindToCLRProperty sets it up in code.
 */
using System.Windows;
using System.Windows.Data;
using System;
using System.Reflection;
using System.Windows.Markup;
using System.Windows.Input;

namespace Belridor.Gulliver.Infrastructure.GuiFramework
{
    public class CLRPropertyBindingExtension : MarkupExtension
    {
        /// <summary>
        /// These hold where Changed writes. targetProperty is a DependencyProperty or a
        /// PropertyInfo; while it is neither, source changes are ignored.
        /// </summary>
        private object targetObject;
        private object targetProperty;

        public CLRPropertyBindingExtension()
        {
        }
        public CLRPropertyBindingExtension(CLRPropertyBindingSource clrPropertyBindingSource)
        {
            CLRPropertyBindingSource = clrPropertyBindingSource;
        }

        private CLRPropertyBindingSource clrPropertyBindingSource;
        public CLRPropertyBindingSource CLRPropertyBindingSource
        {
            get
            {
                return clrPropertyBindingSource;
            }
            set
            {
                // Moving the subscription from the old source to the new one keeps a single
                // handler attached. Assigning the same source again does nothing, so the handler
                // is never subscribed twice.
                if (clrPropertyBindingSource != value)
                {
                    if (clrPropertyBindingSource != null)
                    {
                        clrPropertyBindingSource.Changed -= CLRPropertyBindingSource_Changed;
                    }
                    clrPropertyBindingSource = value;
                    if (clrPropertyBindingSource != null)
                    {
                        clrPropertyBindingSource.Changed += CLRPropertyBindingSource_Changed;
                    }
                }
            }
        }

        void CLRPropertyBindingSource_Changed(object sender, EventArgs e)
        {
            CLRPropertyBindingSource source = (CLRPropertyBindingSource)sender;
            DependencyProperty dependencyProperty = targetProperty as DependencyProperty;
            if (dependencyProperty != null)
            {
                // set dependency property
                DependencyObject dependencyObject = (DependencyObject)targetObject;
                object value = Convert(source.BindingTarget, dependencyProperty.PropertyType);
                dependencyObject.SetValue(dependencyProperty, value);
            }
            else
            {
                // set regular property
                PropertyInfo propertyInfo = targetProperty as PropertyInfo;
                if (propertyInfo != null)
                {
                    var value = Convert(source.BindingTarget, propertyInfo.PropertyType);
                    // A null value for a property that can hold an ICommand, including one typed
                    // object, becomes a DummyCommand. The target then gets a command that reports
                    // it cannot run, rather than null.
                    if (value == null && propertyInfo.PropertyType.IsAssignableFrom(typeof(ICommand)))
                    {
                        value = new DummyCommand();
                    }
                    propertyInfo.SetValue(targetObject, value, new object[] { });
                }
            }
        }

        /// <summary>
        /// Placeholder command whose CanExecute always returns false and whose Execute does
        /// nothing, so a control bound to it shows as disabled.
        /// </summary>
        private class DummyCommand : ICommand
        {
            public bool CanExecute(object parameter)
            {
                return false;
            }

            public void Execute(object parameter)
            {}

            public event EventHandler CanExecuteChanged;

            public void OnCanExecuteChanged(object sender, EventArgs e)
            {
                CanExecuteChanged(sender, e);
            }
        }

        /// <summary>
        /// ChangeType converts between IConvertible types, so an int 5 bound to a double property
        /// becomes 5.0. When no conversion exists, the value is returned unchanged and the
        /// assignment decides whether it fits. Only InvalidCastException falls back, so a
        /// FormatException, such as text "abc" for an int, propagates.
        /// </summary>
        private object Convert(object obj, Type toType)
        {
            try
            {
                return System.Convert.ChangeType(obj, toType);
            }
            catch (InvalidCastException)
            {
                return obj;
            }
        }

        public void SetTarget(object targetObject, object targetProperty)
        {
            this.targetObject = targetObject;
            this.targetProperty = targetProperty;
        }

        /// <summary>
        /// Requires CLRPropertyBindingSource to be set before WPF calls this method.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            IProvideValueTarget provideValueTarget =
                    (IProvideValueTarget)serviceProvider.GetService(typeof(IProvideValueTarget));
            targetObject = provideValueTarget.TargetObject;
            targetProperty = provideValueTarget.TargetProperty;

            // While the source holds no value yet, a placeholder is returned so the target does
            // not start as null: a DummyCommand for command properties and a new instance for
            // other CLR properties.
            if (this.CLRPropertyBindingSource.BindingTarget == null)
            {
                if (targetProperty != null)
                {
                    PropertyInfo targetPropertyInfo = targetProperty as PropertyInfo;
                    if (targetPropertyInfo != null)
                    {
                        try
                        {
                            if (targetPropertyInfo.PropertyType.IsAssignableFrom(typeof(ICommand)))
                            {
                                return new DummyCommand();
                            }
                            else
                            {
                                // A type without a public parameterless constructor throws
                                // MissingMethodException. That exception is swallowed so the later
                                // fallbacks apply.
                                return Activator.CreateInstance(targetPropertyInfo.PropertyType);
                            }
                        }
                        catch (MissingMethodException)
                        { }
                    }

                    DependencyProperty targetDependencyProperty = targetProperty as DependencyProperty;
                    if (targetDependencyProperty != null)
                    {
                        // A dependency property keeps its current value.
                        return ((DependencyObject)targetObject).GetValue(targetDependencyProperty);
                    }
                }
            }
            return CLRPropertyBindingSource.BindingTarget;
        }

        /// <summary>
        /// Code form of the markup extension. It binds sourcePropertyName on bindingSource one-way
        /// into the source's BindingTarget, then points a new extension at the first public
        /// property of targetObject whose name matches exactly and case-sensitively. The extension
        /// is not stored; the source's Changed subscription keeps it alive. If no property matches,
        /// no target is set and updates are ignored.
        /// </summary>
        public static void BindToCLRProperty(CLRPropertyBindingSource clrPropertyBindingSource,
            string sourcePropertyName,
            object bindingSource,
            string targetPropertyName,
            object targetObject)
        {
            Binding simpleBinding = new Binding(sourcePropertyName);
            simpleBinding.Source = bindingSource;
            simpleBinding.Mode = BindingMode.OneWay;
            simpleBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            BindingOperations.SetBinding(clrPropertyBindingSource,
                    CLRPropertyBindingSource.BindingTargetProperty,
                    simpleBinding);

            CLRPropertyBindingExtension targetBinding = new CLRPropertyBindingExtension(clrPropertyBindingSource);
            
            PropertyInfo[] properties = targetObject.GetType().GetProperties();
            foreach (PropertyInfo propertyInfo in properties)
            {
                if (propertyInfo.Name == targetPropertyName)
                {
                    targetBinding.SetTarget(targetObject, propertyInfo);
                    break;
                }
            }
        }
    }
}
