/*
 * Code-behind for a slider output assignment control that follows the same pattern as the device
 * output assignment control. The host supplies cut, paste, unassign and where-programmed commands
 * plus an ItemsSource, all as dependency properties, and the markup loaded in the constructor
 * consumes them. The class keeps no state beyond these properties and handles no events in code,
 * so changing its behaviour means changing the bound commands or the markup.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Interaction logic for GrafikTSliderOutputAssignment.xaml
    /// </summary>
    public partial class GrafikTSliderOutputAssignment : UserControl
    {
        #region Commands

        /// <summary>
        /// All four command properties default to null because no metadata is given, so a control
        /// used without bindings for them has no command to invoke.
        /// </summary>
        public static readonly DependencyProperty CutCommandProperty =
            DependencyProperty.Register("CutCommand", typeof(ICommand), typeof(GrafikTSliderOutputAssignment));
        public static readonly DependencyProperty PasteCommandProperty =
            DependencyProperty.Register("PasteCommand", typeof(ICommand), typeof(GrafikTSliderOutputAssignment));
        public static readonly DependencyProperty UnassignCommandProperty =
            DependencyProperty.Register("UnassignCommand", typeof(ICommand), typeof(GrafikTSliderOutputAssignment));
        public static readonly DependencyProperty OpenWhereProgrammedWindowCommandProperty =
            DependencyProperty.Register("OpenWhereProgrammedWindowCommand", typeof(ICommand), typeof(GrafikTSliderOutputAssignment));
        public ICommand CutCommand
        {
            get
            {
                return (ICommand)GetValue(CutCommandProperty);
            }
            set
            {
                SetValue(CutCommandProperty, value);
            }
        }
        public ICommand PasteCommand
        {
            get
            {
                return (ICommand)GetValue(PasteCommandProperty);
            }
            set
            {
                SetValue(PasteCommandProperty, value);
            }
        }
        public ICommand UnassignCommand
        {
            get
            {
                return (ICommand)GetValue(UnassignCommandProperty);
            }
            set
            {
                SetValue(UnassignCommandProperty, value);
            }
        }
        public ICommand OpenWhereProgrammedWindowCommand
        {
            get
            {
                return (ICommand)GetValue(OpenWhereProgrammedWindowCommandProperty);
            }
            set
            {
                SetValue(OpenWhereProgrammedWindowCommandProperty, value);
            }
        }
        #endregion

        /// <summary>
        /// Accepts any IEnumerable and is null until set; the class never enumerates or copies it
        /// in code.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(GrafikTSliderOutputAssignment));
        public IEnumerable ItemsSource
        {
            get
            {
                return (IEnumerable)GetValue(ItemsSourceProperty);
            }
            set
            {
                SetValue(ItemsSourceProperty, value);
            }
        }
        /// <summary>
        /// InitializeComponent must run before any named element of the markup is used.
        /// </summary>
        public GrafikTSliderOutputAssignment()
        {
            InitializeComponent();
        }
    }
}
