/*
 * Runs Command when its trigger fires, gated by AllowExecuteCommand, by a check that skips some
 * ComboBox selection events, and by the command's own CanExecute. The command receives
 * CommandParameter, or with CombineOriginalCommandParameter a two-element object array of
 * CommandParameter followed by the trigger's argument. After a successful run a routed event is
 * marked handled unless ExecuteRoutedEvents is true.
 */
using System.Windows;
using Microsoft.Xaml.Behaviors;
using System.Windows.Input;
using System.Windows.Controls;

namespace Belridor.Gulliver.UIFramework.WpfCore.Behaviours
{
    public class ExecuteCommandAction : TargetedTriggerAction<UIElement>
    {
        #region Fields
        public static readonly DependencyProperty CommandParameterProperty =
        DependencyProperty.RegisterAttached(nameof(CommandParameter), typeof(object), typeof(ExecuteCommandAction),
            new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.RegisterAttached(nameof(Command), typeof(ICommand), typeof(ExecuteCommandAction),
                new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty AllowExecuteCommandProperty =
            DependencyProperty.RegisterAttached(nameof(AllowExecuteCommand), typeof(bool), typeof(ExecuteCommandAction),
                new FrameworkPropertyMetadata((bool)true));

        public static readonly DependencyProperty CombineOriginalCommandParameterProperty =
            DependencyProperty.RegisterAttached(nameof(CombineOriginalCommandParameter), typeof(bool), typeof(ExecuteCommandAction),
                new FrameworkPropertyMetadata((bool)false));

        #endregion Fields

        #region Properties
        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }
        /// <summary>
        /// Plain CLR property, not a dependency property, so it cannot be bound; it is false by
        /// default, which stops a routed event once the command has run.
        /// </summary>
        public bool ExecuteRoutedEvents { get; set; }


        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        public bool AllowExecuteCommand
        {
            get => (bool)GetValue(AllowExecuteCommandProperty);
            set => SetValue(AllowExecuteCommandProperty, value);
        }

        public bool CombineOriginalCommandParameter
        {
            get => (bool)GetValue(CombineOriginalCommandParameterProperty);
            set => SetValue(CombineOriginalCommandParameterProperty, value);
        }
        #endregion Properties

        #region Methods
        protected override void Invoke(object parameter)
        {
            // Nothing runs when Command is null; this CanExecute is the private filter below, not
            // the command's own.
            if (Command != null && AllowExecuteCommand && CanExecute(parameter))
            {
                var parameterOfCommand = GetCommandParameter(parameter);
                if (Command.CanExecute(parameterOfCommand))
                {
                    Command.Execute(parameterOfCommand);
                    // Handled is set only after Execute, so a command refused by CanExecute leaves
                    // the event free to keep routing.
                    if (ExecuteRoutedEvents == false && parameter is RoutedEventArgs routedEventArgs)
                        routedEventArgs.Handled = true;
                }
            }
        }

        /// <summary>
        /// Returns false only for a SelectionChangedEventArgs raised by a ComboBox whose
        /// ItemsSource is null; every other argument passes.
        /// </summary>
        private bool CanExecute(object parameter)
        {
            bool executeCommand = true;
            if (parameter is SelectionChangedEventArgs selectionChangedEventArgs &&
                selectionChangedEventArgs.OriginalSource is ComboBox)
            {
                //Combobox source selection can come in this class for two events one having combobox as selection changed instance and the other  as propertychanged. 
                //This condition lets selectionChangedEvents to move forward and not the propertychanged events.
                //This is required as multiple function are getting called for a viewmodel allication when selection changed property is bound to the viewmodel.
                executeCommand = ((ComboBox)selectionChangedEventArgs.OriginalSource).ItemsSource != null;
            }

            return executeCommand;
        }

        private object GetCommandParameter(object parameter)
        {
            // With the flag set, a CommandParameter of "A" and a click gives the command new
            // object[] { "A", clickArgs }.
            return CombineOriginalCommandParameter ? new[] { CommandParameter, parameter } : CommandParameter;
        }
        #endregion Methods
    }
}
