/*
 * Code-behind for an HVAC zone view that, unlike the simpler HVAC zone view, takes cut, paste and
 * unassign commands from the host. It also takes the where-programmed command and an ItemsSource,
 * all as dependency properties. The class only stores these values; the markup loaded by
 * InitializeComponent can bind to them, and no logic or event handling runs in code. With no
 * registered defaults, each property reads null until the host provides it.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Interaction logic for PalladiomHVACOutputZoneView.xaml
    /// </summary>
    public partial class PalladiomHVACOutputZoneView : UserControl
    {
        #region Commands
        /// <summary>
        /// Each command is only stored; what triggers it, and when, is up to whatever binds to
        /// these properties.
        /// </summary>
        public static readonly DependencyProperty CutCommandProperty =
            DependencyProperty.Register("CutCommand", typeof(ICommand), typeof(PalladiomHVACOutputZoneView));
        public static readonly DependencyProperty PasteCommandProperty =
            DependencyProperty.Register("PasteCommand", typeof(ICommand), typeof(PalladiomHVACOutputZoneView));
        public static readonly DependencyProperty UnassignCommandProperty =
            DependencyProperty.Register("UnassignCommand", typeof(ICommand), typeof(PalladiomHVACOutputZoneView));
        public static readonly DependencyProperty OpenWhereProgrammedWindowCommandProperty =
            DependencyProperty.Register("OpenWhereProgrammedWindowCommand", typeof(ICommand), typeof(PalladiomHVACOutputZoneView));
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
        /// A non-generic IEnumerable, so any collection type fits; the class never reads it in
        /// code.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(PalladiomHVACOutputZoneView));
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
        /// The markup's named elements exist only after InitializeComponent returns.
        /// </summary>
        public PalladiomHVACOutputZoneView()
        {
            InitializeComponent();
        }
    }   
}
