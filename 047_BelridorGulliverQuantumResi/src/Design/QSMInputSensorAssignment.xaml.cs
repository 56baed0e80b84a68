/*
 * Exposes a sensor-assignment grid as a reusable control, with its items and its cut, paste,
 * unassign and update commands supplied through bindings by the hosting XAML. Each value lives
 * only in its dependency property, so the control keeps no state of its own, and the commands run
 * wherever the binding source defines them.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Design;

/// <summary>
/// Interaction logic for QSMInputSensorAssignment.xaml
/// </summary>
public partial class QSMInputSensorAssignment : UserControl
{
    /// <summary>
    /// Registered without metadata, so each of these properties defaults to null until a binding or
    /// setter supplies a value.
    /// </summary>
    public static readonly DependencyProperty CutCommandProperty =
        DependencyProperty.Register("CutCommand", typeof(ICommand), typeof(QSMInputSensorAssignment));

    public static readonly DependencyProperty PasteCommandProperty =
        DependencyProperty.Register("PasteCommand", typeof(ICommand), typeof(QSMInputSensorAssignment));

    public static readonly DependencyProperty UnassignCommandProperty =
        DependencyProperty.Register("UnassignCommand", typeof(ICommand), typeof(QSMInputSensorAssignment));

    public static readonly DependencyProperty UpdateCommandProperty =
        DependencyProperty.Register("UpdateCommand", typeof(ICommand), typeof(QSMInputSensorAssignment));

    /// <summary>
    /// Typed as the non-generic IEnumerable, so any collection can be bound without a cast.
    /// </summary>
    public static readonly DependencyProperty ItemsSourceProperty =
        DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(QSMInputSensorAssignment));

    public QSMInputSensorAssignment()
    {
        InitializeComponent();
    }

    /// <summary>
    /// These CLR wrappers only forward to GetValue and SetValue, and WPF bindings bypass them, so
    /// logic added here would not run for bound values.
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

    public IEnumerable ItemsSource
    {
        get { return (IEnumerable)GetValue(ItemsSourceProperty); }
        set { SetValue(ItemsSourceProperty, value); }
    }
}
