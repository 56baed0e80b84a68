/*
 * Draws a fixed, non-interactive likeness of a tabletop keypad whose visible buttons follow the
 * chosen button kit. Setting ButtonKit from code, a binding or a style runs ButtonKitChanged. That
 * callback shows or collapses the named rectangles declared in the XAML, then moves the Kits
 * visual state group to the state named after the kit. ButtonKitColor only stores a brush, and no
 * code in this class reads it. Each kit change writes only the rectangles its case names, so any
 * rectangle a case leaves out keeps the visibility the previous kit gave it.
 */
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.RealisticControls
{
    [TemplateVisualState(Name = "T15R", GroupName = "Kits")]
    [TemplateVisualState(Name = "T15", GroupName = "Kits")]
    [TemplateVisualState(Name = "T10R", GroupName = "Kits")]
    [TemplateVisualState(Name = "T10", GroupName = "Kits")]
    [TemplateVisualState(Name = "T5R", GroupName = "Kits")]
    [TemplateVisualState(Name = "T5", GroupName = "Kits")]
    [TemplateVisualState(Name = "Empty", GroupName = "Kits")]
    public partial class ViewOnlyRealisticTabletopKeypadDevice : RealisticControlBase
    {
        /// <summary>
        /// Relative resource path passed to the base constructor; moving or renaming that resource
        /// file means changing this string.
        /// </summary>
        private const string ResourceDictionaryName = "TabletopKeypad/TabletopKeypadResources.xaml";

        /// <summary>
        /// Defaults to Empty, and WPF does not run the change callback for a default value. A new
        /// keypad therefore keeps the visibilities written in its XAML until ButtonKit is set to
        /// some other kit; after that, setting Empty again does run ButtonKitChanged.
        /// </summary>
        public static readonly DependencyProperty ButtonKitProperty =
            DependencyProperty.Register(
                "ButtonKit",
                typeof(ModelAppearanceType.seeTouchTabletopKeypadKits),
                typeof(ViewOnlyRealisticTabletopKeypadDevice),
                new UIPropertyMetadata(ModelAppearanceType.seeTouchTabletopKeypadKits.Empty, ButtonKitChanged));

        /// <summary>
        /// The default brush comes from metadata, so it is one instance shared by every keypad that
        /// does not set its own. There is no change callback, so nothing in this class reacts to a
        /// new value.
        /// </summary>
        public static readonly DependencyProperty ButtonKitColorProperty =
            DependencyProperty.Register(
                "ButtonKitColor",
                typeof(Brush),
                typeof(ViewOnlyRealisticTabletopKeypadDevice),
                new UIPropertyMetadata(new SolidColorBrush(Colors.White)));

        /// <summary>
        /// Bindings and styles write the dependency property directly and skip this wrapper, so any
        /// reaction to a kit change has to live in ButtonKitChanged, not here.
        /// </summary>
        public ModelAppearanceType.seeTouchTabletopKeypadKits ButtonKit
        {
            get
            {
                return (ModelAppearanceType.seeTouchTabletopKeypadKits)GetValue(ButtonKitProperty);
            }

            set
            {
                SetValue(ButtonKitProperty, value);
            }
        }

        /// <summary>
        /// C# runs the base constructor with the resource path before InitializeComponent creates
        /// the XAML elements that ButtonKitChanged later changes.
        /// </summary>
        public ViewOnlyRealisticTabletopKeypadDevice()
            : base(ResourceDictionaryName)
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only e.NewValue is read and the old kit is ignored, so each case sets visibility only
        /// for the elements it lists.
        /// </summary>
        private static void ButtonKitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The cast holds because the property is registered with this class as its owner type.
            ViewOnlyRealisticTabletopKeypadDevice realisticKeypadDevice = (ViewOnlyRealisticTabletopKeypadDevice)d;

            // There is no default branch: a value that matches none of the cases leaves every
            // rectangle and the visual state as they were.
            switch ((ModelAppearanceType.seeTouchTabletopKeypadKits)e.NewValue)
            {
                // Empty collapses all three button columns, all three raise/lower rectangles and
                // All On/All Off. It also collapses the first and second column color rectangles
                // and the second and third raise/lower color rectangles, then enters the Empty
                // state.
                case ModelAppearanceType.seeTouchTabletopKeypadKits.Empty:
                    realisticKeypadDevice.FirstButtonColumnRectangle.Visibility = Visibility.Collapsed;
                    realisticKeypadDevice.FirstButtonColumnColorRectangle.Visibility = Visibility.Collapsed;
                    realisticKeypadDevice.FirstColumnRaiseLowerRectangle.Visibility = Visibility.Collapsed;
                    realisticKeypadDevice.SecondButtonColumnRectangle.Visibility = Visibility.Collapsed;
                    realisticKeypadDevice.SecondButtonColumnColorRectangle.Visibility = Visibility.Collapsed;
                    realisticKeypadDevice.SecondColumnRaiseLowerRectangle.Visibility = Visibility.Collapsed;
                    realisticKeypadDevice.SecondColumnRaiseLowerColorRectangle.Visibility = Visibility.Collapsed;
                    realisticKeypadDevice.ThirdButtonColumnRectangle.Visibility = Visibility.Collapsed;
                    realisticKeypadDevice.ThirdColumnRaiseLowerRectangle.Visibility = Visibility.Collapsed;
                    realisticKeypadDevice.ThirdColumnRaiseLowerColorRectangle.Visibility = Visibility.Collapsed;
                    realisticKeypadDevice.AllOnButtonRectangle.Visibility = Visibility.Collapsed;
                    realisticKeypadDevice.AllOffButtonRectangle.Visibility = Visibility.Collapsed;
                    realisticKeypadDevice.GoToState("Empty");
                    break;
                // The R kits put a raise/lower rectangle beside every visible button column and
                // collapse All On/All Off. T15R is the widest, with all three columns and all
                // three raise/lower rectangles. The string passed to GoToState matches a state in
                // the Kits group declared by the class attributes and the XAML.
                case ModelAppearanceType.seeTouchTabletopKeypadKits.T15R:
                    realisticKeypadDevice.FirstButtonColumnRectangle.Visibility = Visibility.Visible;
                    realisticKeypadDevice.FirstColumnRaiseLowerRectangle.Visibility = Visibility.Visible;
                    realisticKeypadDevice.SecondButtonColumnRectangle.Visibility = Visibility.Visible;
                    realisticKeypadDevice.SecondColumnRaiseLowerRectangle.Visibility = Visibility.Visible;
                    realisticKeypadDevice.ThirdButtonColumnRectangle.Visibility = Visibility.Visible;
                    realisticKeypadDevice.ThirdColumnRaiseLowerRectangle.Visibility = Visibility.Visible;
                    realisticKeypadDevice.AllOnButtonRectangle.Visibility = Visibility.Collapsed;
                    realisticKeypadDevice.AllOffButtonRectangle.Visibility = Visibility.Collapsed;
                    realisticKeypadDevice.GoToState("T15R");
                    break;
                // The plain kits trade raise/lower rectangles for All On/All Off. T15 shows all
                // three button columns and keeps only the first column's raise/lower rectangle. It
                // collapses the second and third raise/lower rectangles together with their color
                // rectangles.
                case ModelAppearanceType.seeTouchTabletopKeypadKits.T15:
                    realisticKeypadDevice.FirstButtonColumnRectangle.Visibility = Visibility.Visible;
                    realisticKeypadDevice.FirstColumnRaiseLowerRectangle.Visibility = Visibility.Visible;
                    realisticKeypadDevice.SecondButtonColumnRectangle.Visibility = Visibility.Visible;
                    realisticKeypadDevice.SecondColumnRaiseLowerRectangle.Visibility = Visibility.Collapsed;
                    realisticKeypadDevice.SecondColumnRaiseLowerColorRectangle.Visibility = Visibility.Collapsed;
                    realisticKeypadDevice.ThirdButtonColumnRectangle.Visibility = Visibility.Visible;
                    realisticKeypadDevice.ThirdColumnRaiseLowerRectangle.Visibility = Visibility.Collapsed;
                    realisticKeypadDevice.ThirdColumnRaiseLowerColorRectangle.Visibility = Visibility.Collapsed;
                    realisticKeypadDevice.AllOnButtonRectangle.Visibility = Visibility.Visible;
                    realisticKeypadDevice.AllOffButtonRectangle.Visibility = Visibility.Visible;
                    realisticKeypadDevice.GoToState("T15");
                    break;
                // T10R drops the first column entirely, collapsing its button, color and
                // raise/lower rectangles, and keeps the second and third columns, each with a
                // raise/lower rectangle.
                case ModelAppearanceType.seeTouchTabletopKeypadKits.T10R:
                    realisticKeypadDevice.FirstButtonColumnRectangle.Visibility = Visibility.Collapsed;
                    realisticKeypadDevice.FirstButtonColumnColorRectangle.Visibility = Visibility.Collapsed;
                    realisticKeypadDevice.FirstColumnRaiseLowerRectangle.Visibility = Visibility.Collapsed;
                    realisticKeypadDevice.FirstColumnRaiseLowerColorRectangle.Visibility = Visibility.Collapsed;
                    realisticKeypadDevice.SecondButtonColumnRectangle.Visibility = Visibility.Visible;
                    realisticKeypadDevice.SecondColumnRaiseLowerRectangle.Visibility = Visibility.Visible;
                    realisticKeypadDevice.ThirdButtonColumnRectangle.Visibility = Visibility.Visible;
                    realisticKeypadDevice.ThirdColumnRaiseLowerRectangle.Visibility = Visibility.Visible;
                    realisticKeypadDevice.AllOnButtonRectangle.Visibility = Visibility.Collapsed;
                    realisticKeypadDevice.AllOffButtonRectangle.Visibility = Visibility.Collapsed;
                    realisticKeypadDevice.GoToState("T10R");
                    break;
                // T10 shows the second and third button columns plus All On/All Off. The first
                // column's raise/lower rectangle is set Visible even though that column's button
                // rectangle is collapsed.
                case ModelAppearanceType.seeTouchTabletopKeypadKits.T10:
                    realisticKeypadDevice.FirstButtonColumnRectangle.Visibility = Visibility.Collapsed;
                    realisticKeypadDevice.FirstButtonColumnColorRectangle.Visibility = Visibility.Collapsed;
                    realisticKeypadDevice.FirstColumnRaiseLowerRectangle.Visibility = Visibility.Visible;
                    realisticKeypadDevice.SecondButtonColumnRectangle.Visibility = Visibility.Visible;
                    realisticKeypadDevice.SecondColumnRaiseLowerRectangle.Visibility = Visibility.Collapsed;
                    realisticKeypadDevice.SecondColumnRaiseLowerColorRectangle.Visibility = Visibility.Collapsed;
                    realisticKeypadDevice.ThirdButtonColumnRectangle.Visibility = Visibility.Visible;
                    realisticKeypadDevice.ThirdColumnRaiseLowerRectangle.Visibility = Visibility.Collapsed;
                    realisticKeypadDevice.ThirdColumnRaiseLowerColorRectangle.Visibility = Visibility.Collapsed;
                    realisticKeypadDevice.AllOnButtonRectangle.Visibility = Visibility.Visible;
                    realisticKeypadDevice.AllOffButtonRectangle.Visibility = Visibility.Visible;
                    realisticKeypadDevice.GoToState("T10");
                    break;
                // T5R keeps only the third button column and its raise/lower rectangle, and
                // collapses the first and second columns with all their color rectangles.
                case ModelAppearanceType.seeTouchTabletopKeypadKits.T5R:
                    realisticKeypadDevice.FirstButtonColumnRectangle.Visibility = Visibility.Collapsed;
                    realisticKeypadDevice.FirstButtonColumnColorRectangle.Visibility = Visibility.Collapsed;
                    realisticKeypadDevice.FirstColumnRaiseLowerRectangle.Visibility = Visibility.Collapsed;
                    realisticKeypadDevice.FirstColumnRaiseLowerColorRectangle.Visibility = Visibility.Collapsed;
                    realisticKeypadDevice.SecondButtonColumnRectangle.Visibility = Visibility.Collapsed;
                    realisticKeypadDevice.SecondButtonColumnColorRectangle.Visibility = Visibility.Collapsed;
                    realisticKeypadDevice.SecondColumnRaiseLowerRectangle.Visibility = Visibility.Collapsed;
                    realisticKeypadDevice.SecondColumnRaiseLowerColorRectangle.Visibility = Visibility.Collapsed;
                    realisticKeypadDevice.ThirdButtonColumnRectangle.Visibility = Visibility.Visible;
                    realisticKeypadDevice.ThirdColumnRaiseLowerRectangle.Visibility = Visibility.Visible;
                    realisticKeypadDevice.AllOnButtonRectangle.Visibility = Visibility.Collapsed;
                    realisticKeypadDevice.AllOffButtonRectangle.Visibility = Visibility.Collapsed;
                    realisticKeypadDevice.GoToState("T5R");
                    break;
                // T5 shows the third button column, the first column's raise/lower rectangle and
                // All On/All Off. T15, T10 and T5 all set that first raise/lower rectangle
                // Visible.
                case ModelAppearanceType.seeTouchTabletopKeypadKits.T5:
                    realisticKeypadDevice.FirstButtonColumnRectangle.Visibility = Visibility.Collapsed;
                    realisticKeypadDevice.FirstButtonColumnColorRectangle.Visibility = Visibility.Collapsed;
                    realisticKeypadDevice.FirstColumnRaiseLowerRectangle.Visibility = Visibility.Visible;
                    realisticKeypadDevice.SecondButtonColumnRectangle.Visibility = Visibility.Collapsed;
                    realisticKeypadDevice.SecondButtonColumnColorRectangle.Visibility = Visibility.Collapsed;
                    realisticKeypadDevice.SecondColumnRaiseLowerRectangle.Visibility = Visibility.Collapsed;
                    realisticKeypadDevice.SecondColumnRaiseLowerColorRectangle.Visibility = Visibility.Collapsed;
                    realisticKeypadDevice.ThirdButtonColumnRectangle.Visibility = Visibility.Visible;
                    realisticKeypadDevice.ThirdColumnRaiseLowerRectangle.Visibility = Visibility.Collapsed;
                    realisticKeypadDevice.ThirdColumnRaiseLowerColorRectangle.Visibility = Visibility.Collapsed;
                    realisticKeypadDevice.AllOnButtonRectangle.Visibility = Visibility.Visible;
                    realisticKeypadDevice.AllOffButtonRectangle.Visibility = Visibility.Visible;
                    realisticKeypadDevice.GoToState("T5");
                    break;
            }
        }

        /// <summary>
        /// Plain pass-through to ButtonKitColorProperty; assigning here and binding in XAML reach
        /// the same stored value.
        /// </summary>
        public Brush ButtonKitColor
        {
            get
            {
                return (Brush)GetValue(ButtonKitColorProperty);
            }

            set
            {
                SetValue(ButtonKitColorProperty, value);
            }
        }
    }
}
