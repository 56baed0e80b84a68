/*
 * Re-queries a command's availability whenever the CommandParameter of the element that holds it
 * changes. Setting the attached IsCommandReevaluatedOnChange flag to true on a framework element
 * that is an ICommandSource creates a PropertyChangeNotifier watching that element's
 * CommandParameter. The notifier is stored on the element itself. Each parameter change then asks
 * the element's command, if it implements IDelegateCommandCanExecute, to raise CanExecuteChanged,
 * so bound controls call CanExecute again with the new parameter.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.UIFramework.WpfCore
{
    /// <summary>
    /// This class represents a behavior for a command and does the heavy lifting to provide updating on changes to command parameters in WPF 
    /// </summary>
    [BelridorLogging]
    public static class CommandParameterBehavior
    {
        /// <summary>
        /// Registered as a regular dependency property owned by DependencyObject; storing the
        /// notifier here keeps a reference to it from the element it watches.
        /// </summary>
        public static readonly DependencyProperty PropertyChangeNotifierProperty = DependencyProperty.Register("PropertyChangeNotifier", typeof(PropertyChangeNotifier), typeof(DependencyObject), new UIPropertyMetadata(null));

        /// <summary>
        /// Static classes cannot be generic type arguments, so this private type gives the logger a
        /// category.
        /// </summary>
        private class LogT
        { }

        static ILogger<LogT> Log => BelridorLogging<LogT>.Log;

        public static PropertyChangeNotifier GetPropertyChangeNotifier(DependencyObject target)
        {
            return (PropertyChangeNotifier)target.GetValue(PropertyChangeNotifierProperty);
        }

        public static void SetPropertyChangeNotifier(DependencyObject target, PropertyChangeNotifier value)
        {
            target.SetValue(PropertyChangeNotifierProperty, value);
        }

        public static readonly DependencyProperty IsCommandReevaluatedOnChangeProperty =
            DependencyProperty.RegisterAttached(
                "IsCommandReevaluatedOnChange",    //name of the attached property
                typeof(Boolean),                  //the datatype of the attached property
                typeof(CommandParameterBehavior),  //the type of the owner
                new UIPropertyMetadata(false, OnIsCommandReevaluatedOnChangeChanged));

        /// <summary>
        /// Read by XAML through the attached-property getter convention.
        /// </summary>
        public static bool GetIsCommandReevaluatedOnChange(DependencyObject target)
        {
            return (bool)target.GetValue(IsCommandReevaluatedOnChangeProperty);
        }

        public static void SetIsCommandReevaluatedOnChange(DependencyObject target, bool value)
        {
            target.SetValue(IsCommandReevaluatedOnChangeProperty, value);
        }

        /// <summary>
        /// This method is executed when the IsCommandReevaluatedOnChange property changes.
        /// </summary>
        /// <param name="depObj">The calling object</param>
        /// <param name="e">The EventArgs</param>
        static void OnIsCommandReevaluatedOnChangeChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            // Elements that do not hold a command are ignored, since there would be nothing to
            // re-query.
            if (!(depObj is ICommandSource))
                return;

            if (!(depObj is FrameworkElement) && !(depObj is FrameworkContentElement))
                return;



            var existing = GetPropertyChangeNotifier(depObj);
            if (existing != null)
            {
                existing.ValueChanged -= OnCommandParameterChanged;
                depObj.ClearValue(PropertyChangeNotifierProperty);
            }

            // Only a change to true creates a notifier; each such change creates a new one and
            // replaces the one stored on the element.
            if ((bool)e.NewValue == true)
            {
                var notifier = new PropertyChangeNotifier(depObj, "CommandParameter");
                // The handler is static, so one handler serves every element.
                notifier.ValueChanged += OnCommandParameterChanged;

                depObj.SetValue(PropertyChangeNotifierProperty, notifier);
            }
        }

        static System.ComponentModel.PropertyDescriptor GetCommandParameterPropertyDescriptor(object source)
        {
            return System.ComponentModel.TypeDescriptor.GetProperties(source.GetType())["CommandParameter"];
        }


        /// <summary>
        /// This method is executed when the commmand parameter on a given UI element changes.
        /// The main flow for this method is:
        ///		(a) get the command on the element
        ///		(b) If the command is an IDelegateCommandCanExecute - then raise its 'RaiseCanExecuteChanged' method
        /// </summary>
        /// <param name="sender">The calling object</param>
        /// <param name="ea">The EventArgs</param>
        static void OnCommandParameterChanged(object sender, EventArgs ea)
        {
            //if the current command is an IDelegateCommandCanExcecute, then raise it's RaiseCanExecuteChanged method. Since we know the key on it, we can just call it.
            var canExecuteCommand = ((sender as PropertyChangeNotifier).PropertySource as ICommandSource).Command as IDelegateCommandCanExecute;
            // The notifier's PropertySource is the element it watches; a command that does not
            // implement IDelegateCommandCanExecute is left alone.
            if (canExecuteCommand != null)
                canExecuteCommand.RaiseCanExecuteChanged();
        }
    }
}
