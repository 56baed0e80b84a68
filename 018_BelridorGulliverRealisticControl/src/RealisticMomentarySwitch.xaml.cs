/*
 * Draws a momentary switch whose button brush follows a finish object. Setting
 * MomentryButtonColorInfo runs a change callback that chooses black or white from the finish's
 * Abbreviation and writes it to MomentryButtonColor, the property that holds the brush for the
 * button. Until a finish is set, the brush stays at its white default. Nothing else in the class
 * changes either property.
 */
using System.Windows.Media;
using SystemObjects = System.Object;

using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticMomentarySwitch.xaml
    /// </summary>
    public partial class RealisticMomentarySwitch : RealisticControlBase
    {
        /// <summary>
        /// Dependency Properties            
        /// </summary>
        public static readonly System.Windows.DependencyProperty MomentryButtonColorProperty =
                              System.Windows.DependencyProperty.Register("MomentryButtonColor",
                              typeof(Brush),
                              typeof(RealisticMomentarySwitch),
                              new System.Windows.UIPropertyMetadata(new SolidColorBrush(Colors.White)));

        /// <summary>
        /// Registered with one white brush as its metadata default, so every switch that has never
        /// been given a finish shares that same brush instance.
        /// </summary>
        public Brush MomentryButtonColor
        {
            get { return (Brush)GetValue(MomentryButtonColorProperty); }
            set { SetValue(MomentryButtonColorProperty, value); }
        }

        /// <summary>
        /// The metadata has no default value, so the property starts as null and the callback runs
        /// only when a value is actually set.
        /// </summary>
        public static readonly System.Windows.DependencyProperty MomentryButtonColorInfoProperty =
                                System.Windows.DependencyProperty.Register("MomentryButtonColorInfo",
                                typeof(ColorInfo),
                                typeof(RealisticMomentarySwitch),
                                new System.Windows.UIPropertyMetadata(new System.Windows.PropertyChangedCallback(MomentryButtonColorChanged)));

        public ColorInfo MomentryButtonColorInfo
        {
            get { return (ColorInfo)GetValue(MomentryButtonColorInfoProperty); }
            set { SetValue(MomentryButtonColorInfoProperty, value); }
        }

        /// <summary>
        /// The brush choice rests only on Abbreviation. For example, "BR" or "BL" gives black,
        /// while any other value, including a null Abbreviation, gives white.
        /// </summary>
        private static void MomentryButtonColorChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            RealisticMomentarySwitch realisticMomentarySwitch = ((RealisticMomentarySwitch)d);
            // Clearing the finish to null leaves the current brush unchanged rather than resetting
            // it to white.
            if (e.NewValue != null)
            {
                string abbreviation = ((ColorInfo)e.NewValue).Abbreviation;
                // The comparison is exact and case-sensitive, so "br" falls through to white.
                if (abbreviation == "BR" || abbreviation == "BL")
                {
                    realisticMomentarySwitch.MomentryButtonColor = new SolidColorBrush(Colors.Black);
                }
                else
                {
                    realisticMomentarySwitch.MomentryButtonColor = new SolidColorBrush(Colors.White);
                }
            }
        }

        /// <summary>
        /// InitializeComponent builds the layout, which has a Viewbox holding a single rectangle.
        /// </summary>
        public RealisticMomentarySwitch()
        {
            InitializeComponent();
        }
    }
}
