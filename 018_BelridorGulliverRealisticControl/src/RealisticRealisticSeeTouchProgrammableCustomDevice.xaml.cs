/*
 * Code-behind for a keypad drawing control. It passes a resource dictionary path to the base
 * class, then builds its XAML. It adds two dependency properties: ButtonKitColor, which the markup
 * binds to the fill of the seven kit-colour button rectangles, and CanCustomizeButton.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Animation;

namespace Belridor.Gulliver.RealisticControls
{
    [TemplateVisualState(Name = "NoActivationHintsState", GroupName = "ActivationStates")]
    [TemplateVisualState(Name = "ShowActivationHintsState", GroupName = "ActivationStates")]
    public partial class RealisticSeeTouchProgrammableCustomDevice : Belridor.Gulliver.RealisticControls.RealisticProgrammableDevice
    {

        /// <summary>
        /// Relative path handed to the base constructor; it is a constant, so every instance gets
        /// the same dictionary.
        /// </summary>
        private const string ResourceDictionaryName = "SeeTouchKeypad/SeeTouchKeypadResources.xaml";

        /// <summary>
        /// Gets or sets ButtonKitFinish (KitColor)
        ///     to identify button kitfinish (kit color ) for this kit from styles dictionary.
        /// 
        /// </summary>
        public Brush ButtonKitColor
        {
            // The cast holds because the property is registered as Brush. If no value is set, the
            // default white SolidColorBrush is returned.
            get { return (Brush)GetValue(ButtonKitColorProperty); }
            set
            {
                // Using SetValue lets the ElementName=UserControl bindings in the markup repaint
                // the kit-colour rectangles at once.
                SetValue(ButtonKitColorProperty, value);
            }
        }

        /// <summary>
        ///     Gets or sets CanCustomizeButton
        ///     CanCustomizeButton property decides custom styling is required or not
        /// </summary>

        public bool CanCustomizeButton
        {
            // Returns false until a value is set, because of the FrameworkPropertyMetadata
            // default.
            get { return (bool)GetValue(CanCustomizeButtonProperty); }
            set
            {
                SetValue(CanCustomizeButtonProperty, value);
            }
        }

        /// <summary>
        /// ButtonKitColorProperty to identify button kit color property
        /// </summary>
        public static readonly System.Windows.DependencyProperty ButtonKitColorProperty =
            System.Windows.DependencyProperty.Register("ButtonKitColor", typeof(System.Windows.Media.Brush), typeof(Belridor.Gulliver.RealisticControls.RealisticSeeTouchProgrammableCustomDevice), new UIPropertyMetadata(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White)));

        /// <summary>
        /// CanCustomizeButton to identify can customize button property
        /// </summary>
        public static readonly System.Windows.DependencyProperty CanCustomizeButtonProperty =
       System.Windows.DependencyProperty.Register("CanCustomizeButton", typeof(bool), typeof(Belridor.Gulliver.RealisticControls.RealisticSeeTouchProgrammableCustomDevice), new FrameworkPropertyMetadata(false));



        /// <summary>
        /// The base constructor runs first, so it completes before any XAML element exists.
        /// </summary>
        public RealisticSeeTouchProgrammableCustomDevice()
            : base(ResourceDictionaryName)
        {
            // Creates the named elements, including the radio buttons whose Checked events are
            // wired to DeviceButton_Selected.
            InitializeComponent();
        }
    }
}
