/*
 * Draws a third-party accessory by swapping the DrawingBrush on one rectangle of its template
 * whenever ModelAppearance or Insert changes. Both dependency properties route to the same static
 * callback, which reads only the new value, so whichever of the two was set last decides the
 * drawing. Brushes are looked up by key with FindResource. The base constructor receives the
 * resource dictionary path before InitializeComponent builds the named elements that the callback
 * writes to.
 */
using static Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType;
using System.Windows;

namespace Belridor.Gulliver.RealisticControls
{
    public partial class RealisticThirdPartyAccessories : RealisticControlBase
    {
        /// <summary>
        /// Defaults to None, and the callback does not run for a default value. None also matches
        /// no case when set later, so the rectangle keeps its current fill.
        /// </summary>
        public static readonly DependencyProperty ModelAppearanceProperty =
            DependencyProperty.Register("ModelAppearance", typeof(ThirdPartyAccessories), typeof(RealisticThirdPartyAccessories),
            new UIPropertyMetadata(ThirdPartyAccessories.None, ModelAppearanceChanged));

        /// <summary>
        /// Shares ModelAppearanceChanged, so an Insert value also replaces the fill of
        /// RealisticThirdPartyAccessoryRectangle. None of the code here writes to
        /// InsertColorRectangle in the template.
        /// </summary>
        public static readonly DependencyProperty InsertProperty =
            DependencyProperty.Register("Insert", typeof(ThirdPartyAccessories), typeof(RealisticThirdPartyAccessories),
            new UIPropertyMetadata(ThirdPartyAccessories.None, ModelAppearanceChanged));

        public ThirdPartyAccessories ModelAppearance
        {
            get { return (ThirdPartyAccessories)GetValue(ModelAppearanceProperty); }
            set { SetValue(ModelAppearanceProperty, value); }
        }

        public ThirdPartyAccessories Insert
        {
            get { return (ThirdPartyAccessories)GetValue(InsertProperty); }
            set { SetValue(InsertProperty, value); }
        }

        private const string ResourceDictionaryName = "Third Party Accessories/RealisticThirdPartyAccessoriesResources.xaml";

        /// <summary>
        /// Maps the new enum value to a brush key made of the value name plus "-DrawingBrush".
        /// FindResource throws when a key cannot be found, and the direct cast throws if the
        /// resource is not a DrawingBrush, so every key listed here must resolve from this control.
        /// </summary>
        private static void ModelAppearanceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RealisticThirdPartyAccessories realisticThirdPartyAccessory = (RealisticThirdPartyAccessories)d;

            switch ((ThirdPartyAccessories)e.NewValue)
            {
                case ThirdPartyAccessories.SchukoReceptacle:
                    realisticThirdPartyAccessory.RealisticThirdPartyAccessoryRectangle.Fill = (System.Windows.Media.DrawingBrush)realisticThirdPartyAccessory.FindResource("SchukoReceptacle-DrawingBrush");
                    break;
                case ThirdPartyAccessories.UKReceptacle:
                    realisticThirdPartyAccessory.RealisticThirdPartyAccessoryRectangle.Fill = (System.Windows.Media.DrawingBrush)realisticThirdPartyAccessory.FindResource("UKReceptacle-DrawingBrush");
                    break;
                case ThirdPartyAccessories.FrenchReceptacle:
                    realisticThirdPartyAccessory.RealisticThirdPartyAccessoryRectangle.Fill = (System.Windows.Media.DrawingBrush)realisticThirdPartyAccessory.FindResource("FrenchReceptacle-DrawingBrush");
                    break;
                case ThirdPartyAccessories.ChineseReceptacle:
                    realisticThirdPartyAccessory.RealisticThirdPartyAccessoryRectangle.Fill = (System.Windows.Media.DrawingBrush)realisticThirdPartyAccessory.FindResource("ChineseReceptacle-DrawingBrush");
                    break;
                case ThirdPartyAccessories.SingleUSBReceptacle:
                    realisticThirdPartyAccessory.RealisticThirdPartyAccessoryRectangle.Fill = (System.Windows.Media.DrawingBrush)realisticThirdPartyAccessory.FindResource("SingleUSBReceptacle-DrawingBrush");
                    break;
                case ThirdPartyAccessories.DualUSBReceptacle:
                    realisticThirdPartyAccessory.RealisticThirdPartyAccessoryRectangle.Fill = (System.Windows.Media.DrawingBrush)realisticThirdPartyAccessory.FindResource("DualUSBReceptacle-DrawingBrush");
                    break;
                case ThirdPartyAccessories.DataSocket:
                    realisticThirdPartyAccessory.RealisticThirdPartyAccessoryRectangle.Fill = (System.Windows.Media.DrawingBrush)realisticThirdPartyAccessory.FindResource("DataSocket-DrawingBrush");
                    break;
                case ThirdPartyAccessories.CoastalSourceViaNode:
                    realisticThirdPartyAccessory.RealisticThirdPartyAccessoryRectangle.Fill = (System.Windows.Media.DrawingBrush)realisticThirdPartyAccessory.FindResource("CoastalSourceViaNode-DrawingBrush");
                    // Only this case gives LayoutRoot an explicit size, 60.9988 wide by 212.1014
                    // tall, about 3.5 times taller than wide. The other cases leave LayoutRoot's
                    // size as it is.
                    realisticThirdPartyAccessory.LayoutRoot.Width = 60.9988;
                    realisticThirdPartyAccessory.LayoutRoot.Height = 212.1014;
                    break;

                // The enum name uses an underscore while the resource key uses a hyphen, since a
                // hyphen cannot appear in a C# identifier.
                case ThirdPartyAccessories.TJVierti:
                    realisticThirdPartyAccessory.RealisticThirdPartyAccessoryRectangle.Fill = (System.Windows.Media.DrawingBrush)realisticThirdPartyAccessory.FindResource("TJ-Vierti-DrawingBrush");
                    break;
                // None and any other unlisted value leave the current fill in place.
                default:
                    break;
            }
        }

        /// <summary>
        /// The base constructor runs first with the dictionary path. InitializeComponent then
        /// creates the LayoutRoot and RealisticThirdPartyAccessoryRectangle fields that the
        /// callback relies on.
        /// </summary>
        public RealisticThirdPartyAccessories() : base(ResourceDictionaryName)
        {
            this.InitializeComponent();
        }
    }
}
