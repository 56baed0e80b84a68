/*
 * Base control for input/output option assignment views. It exposes cut, paste, unassign and
 * update commands plus an item source as dependency properties. A derived view or the code that
 * hosts it can therefore bind them in XAML and pass them through to its inner elements. The base
 * holds no behaviour of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public abstract class InputOutputOptionAssignmentBase : UserControl
    {
        /// <summary>
        /// Registered without metadata, so the default is null and no change callback runs. Derived
        /// views must treat an unbound command as null.
        /// </summary>
        public static readonly DependencyProperty CutCommandProperty =
            DependencyProperty.Register(
                "CutCommand",
                typeof(ICommand),
                typeof(InputOutputOptionAssignmentBase));

        public static readonly DependencyProperty PasteCommandProperty =
            DependencyProperty.Register(
                "PasteCommand",
                typeof(ICommand),
                typeof(InputOutputOptionAssignmentBase));

        public static readonly DependencyProperty UnassignCommandProperty =
            DependencyProperty.Register(
                "UnassignCommand",
                typeof(ICommand),
                typeof(InputOutputOptionAssignmentBase));

        public static readonly DependencyProperty UpdateCommandProperty =
            DependencyProperty.Register(
                "UpdateCommand",
                typeof(ICommand),
                typeof(InputOutputOptionAssignmentBase));

        /// <summary>
        /// Untyped IEnumerable, so any collection can be bound and the item shape is left to the
        /// derived view's templates.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(
                "ItemsSource",
                typeof(System.Collections.IEnumerable),
                typeof(InputOutputOptionAssignmentBase));

        /// <summary>
        /// WPF bindings and styles set the value through the dependency property directly, not
        /// through this wrapper, so logic added to these accessors would be skipped.
        /// </summary>
        public ICommand CutCommand
        {
            get { return (ICommand)GetValue(CutCommandProperty); }
            set { SetValue(CutCommandProperty, value); }
        }

        public ICommand PasteCommand
        {
            get { return (ICommand)GetValue(PasteCommandProperty); }
            set { SetValue(PasteCommandProperty, value); }
        }

        public ICommand UnassignCommand
        {
            get { return (ICommand)GetValue(UnassignCommandProperty); }
            set { SetValue(UnassignCommandProperty, value); }
        }

        public ICommand UpdateCommand
        {
            get { return (ICommand)GetValue(UpdateCommandProperty); }
            set { SetValue(UpdateCommandProperty, value); }
        }

        public System.Collections.IEnumerable ItemsSource
        {
            get { return (System.Collections.IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }
    }
}
