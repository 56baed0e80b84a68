/*
 * Turns any bindable property of a source object into a change event. A one-way binding copies the
 * source property into the notifier's own Value dependency property, and the change callback on
 * Value raises ValueChanged. Callers subscribe to ValueChanged, read Value, and call Dispose to
 * remove the binding when they no longer need updates.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    /// <summary>
    /// This class listens to a specified property on a specified object, and exposes this property value itself as dependency 
    /// property. This allows you to make a binding to any property, and handle events whenever the property changes. 
    /// PropertyChangeNotifer is a DependencyObject, which means it can be used as a DataContext in xaml.
    /// </summary>
    public sealed class PropertyChangeNotifier : DependencyObject, IDisposable
    {
        /// <summary>
        /// PropertySource reads the source through this weak reference and reports null once the
        /// source has been collected.
        /// </summary>
        WeakReference _propertySource;

        /// <summary>
        /// The path string is parsed with no path parameters, so it must be a plain property path
        /// such as Width.
        /// </summary>
        public PropertyChangeNotifier(DependencyObject propertySource, string path)
            : this(propertySource, new PropertyPath(path, Array.Empty<object>()))
        {
        }

        public PropertyChangeNotifier(DependencyObject propertySource, DependencyProperty property)
            : this(propertySource, new PropertyPath(property))
        {
        }

        public PropertyChangeNotifier(DependencyObject propertySource, PropertyPath property)
        {
            if (propertySource == null)
            {
                throw new ArgumentNullException("propertySourc");
            }
            if (property == null)
            {
                throw new ArgumentNullException("property");
            }

            _propertySource = new WeakReference(propertySource);

            // OneWay means changes flow from the source into Value only; the binding itself also
            // holds the source through Binding.Source.
            var binding = new Binding();
            binding.Path = property;
            binding.Mode = BindingMode.OneWay;
            binding.Source = propertySource;

            BindingOperations.SetBinding(this, ValueProperty, binding);
        }

        public DependencyObject? PropertySource
        {
            get
            {
                try
                {
                    return _propertySource.IsAlive ? _propertySource.Target as DependencyObject : null;
                }
                catch
                {
                    return null;
                }
            }
        }

        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(nameof(Value), typeof(object), typeof(PropertyChangeNotifier),
                new FrameworkPropertyMetadata(null, OnPropertyChanged));

        /// <summary>
        /// ValueChanged carries EventArgs.Empty rather than the old or new value; handlers read
        /// Value, which already holds the new value.
        /// </summary>
        static void OnPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PropertyChangeNotifier notifier = (PropertyChangeNotifier)d;
            if (notifier.ValueChanged != null)
            {
                notifier.ValueChanged(notifier, EventArgs.Empty);
            }
        }

        [Description("Returns/sets the value of the property")]
        [Category("Behavior")]
        [Bindable(true)]
        public object? Value
        {
            get
            {
                return GetValue(ValueProperty);
            }
            // Assigning Value locally replaces the one-way binding, and after that source changes
            // no longer reach the notifier.
            set
            {
                SetValue(ValueProperty, value);
            }
        }

        public event EventHandler? ValueChanged;

        /// <summary>
        /// Clearing the binding stops further ValueChanged events and drops the binding's hold on
        /// the source.
        /// </summary>
        public void Dispose()
        {
            BindingOperations.ClearBinding(this, ValueProperty);
        }
    }
}
