/*
 * Turns the chosen kit into three coordinated visual updates: the faceplate artwork drawn on
 * Device, which engraving overlays are shown, and which engraving location markers are shown along
 * with the table of standard engraving texts by button offset. All three run from the ButtonKit
 * change callback. Each one first resets the elements it owns and then applies the kit's layout,
 * so a new kit never inherits visibility left by the previous one. GetStandardEngraving is static,
 * so the text table can be read without a control instance. The kit color is a separate brush
 * property with a white default and no callback.
 */
using static Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType;
using Belridor.Gulliver.UIFramework;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Belridor.Gulliver.RealisticControls
{
    [TemplateVisualState(Name = "NoActivationHintsState", GroupName = "ActivationStates")]
    [TemplateVisualState(Name = "ShowActivationHintsState", GroupName = "ActivationStates")]
    public partial class RealisticOblaniaKeypadDevice : RealisticControlBase
    {
        /// <summary>
        /// Static button kit property that holds the kit type to display.
        /// </summary>
        public static readonly DependencyProperty ButtonKitProperty =
            DependencyProperty.Register("ButtonKit", typeof(OblaniaKeypadKits),
            typeof(RealisticOblaniaKeypadDevice),
            new FrameworkPropertyMetadata(OblaniaKeypadKits.Undefined, FrameworkPropertyMetadataOptions.AffectsRender, (d, e) => ButtonKitChanged(d, e)));

        /// <summary>
        /// Stays null until ButtonKit first changes to a value other than Undefined, because the
        /// callback runs only when the effective value actually changes.
        /// </summary>
        private IDictionary<uint, string> keypadButtonStandardEngravings;

        private const string ResourceDictionaryName = "OblaniaKeypad/OblaniaKeypadResources.xaml";

        /// <summary>
        /// Kit displayed by the RealisticOblaniaKeypadDevice.
        /// </summary>
        public OblaniaKeypadKits ButtonKit
        {
            get { return (OblaniaKeypadKits)GetValue(ButtonKitProperty); }
            // Assigning the kit it already holds does nothing. Going from any kit back to
            // Undefined runs the callback: Device falls back to the B04 artwork, every overlay and
            // marker is hidden, and an empty dictionary is published.
            set { SetValue(ButtonKitProperty, value); }
        }

        /// <summary>
        /// Called when the ButtonKit property changes on the RealisticOblaniaKeypadDevice.
        /// </summary>
        /// <param name="d">The dependency object.</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs" /> instance containing the event data.</param>
        private static void ButtonKitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The cast cannot fail, because the property is registered with this type as its
            // owner.
            RealisticOblaniaKeypadDevice instance = (RealisticOblaniaKeypadDevice)d;
            OblaniaKeypadKits newButtonKit = (OblaniaKeypadKits)e.NewValue;
            // Each of these three calls touches its own set of named elements.
            // UpdateStandardEngraving runs last, so the engraving dictionary is published after
            // both the artwork and the overlays already match the new kit.
            instance.UpdateDrawingBrush(newButtonKit);
            instance.ChangeButtonKit(newButtonKit);
            instance.UpdateStandardEngraving(newButtonKit);
        }

        /// <summary>
        /// The mapping of device button offset to standard engravings
        /// </summary>
        public IDictionary<uint, string> KeypadButtonStandardEngravings
        {
            get { return keypadButtonStandardEngravings; }
            set
            {
                // This is a reference comparison. GetStandardEngraving builds a new dictionary on
                // every call, so every kit change raises the notification. That includes going
                // from B13 to B14, whose entries are identical.
                if (keypadButtonStandardEngravings != value)
                {
                    keypadButtonStandardEngravings = value;
                    OnPropertyChanged("KeypadButtonStandardEngravings");
                }
            }
        }

        /// <summary>
        /// Several kits share artwork. B08 reuses the B01 brush, B09 to B12 reuse B04, and B13 to
        /// B15 reuse B07. Undefined and any other value fall back to B04. FindResource throws if a
        /// key cannot be found. The "as" cast gives null, leaving Device without a fill, if the
        /// resource is not a DrawingBrush.
        /// </summary>
        private void UpdateDrawingBrush(OblaniaKeypadKits newButtonKit)
        {
            switch (newButtonKit)
            {
                case OblaniaKeypadKits.OblaniaB00:
                    Device.Fill = FindResource("OblaniaB00DrawingBrush") as DrawingBrush;
                    return;
                case OblaniaKeypadKits.OblaniaB01:
                case OblaniaKeypadKits.OblaniaB08:
                    Device.Fill = FindResource("OblaniaB01DrawingBrush") as DrawingBrush;
                    return;
                case OblaniaKeypadKits.OblaniaB03:
                    Device.Fill = FindResource("OblaniaB03DrawingBrush") as DrawingBrush;
                    return;
                case OblaniaKeypadKits.OblaniaB04:
                case OblaniaKeypadKits.OblaniaB09:
                case OblaniaKeypadKits.OblaniaB10:
                case OblaniaKeypadKits.OblaniaB11:
                case OblaniaKeypadKits.OblaniaB12:
                    Device.Fill = FindResource("OblaniaB04DrawingBrush") as DrawingBrush;
                    return;
                case OblaniaKeypadKits.OblaniaB05:
                    Device.Fill = FindResource("OblaniaB05DrawingBrush") as DrawingBrush;
                    return;
                case OblaniaKeypadKits.OblaniaB06:
                    Device.Fill = FindResource("OblaniaB06DrawingBrush") as DrawingBrush;
                    return;
                case OblaniaKeypadKits.OblaniaB07:
                case OblaniaKeypadKits.OblaniaB13:
                case OblaniaKeypadKits.OblaniaB14:
                case OblaniaKeypadKits.OblaniaB15:
                    Device.Fill = FindResource("OblaniaB07DrawingBrush") as DrawingBrush;
                    return;
                default:
                    Device.Fill = FindResource("OblaniaB04DrawingBrush") as DrawingBrush;
                    return;
            }
        }

        /// <summary>
        /// Overlays appear only for kits B01 and B03 to B07. B00, B08 to B15 and Undefined leave
        /// every overlay hidden; those preset kits are handled by the location markers in
        /// UpdateStandardEngraving. Hidden keeps each element's layout space, unlike Collapsed.
        /// </summary>
        private void ChangeButtonKit(OblaniaKeypadKits newButtonKit)
        {
            // Every overlay is reset first. Without this, a change from B01 to B07 would leave the
            // five single overlays showing under the three double-tall ones.
            Button1Engraving.Visibility = Visibility.Hidden;
            Button2Engraving.Visibility = Visibility.Hidden;
            Button3Engraving.Visibility = Visibility.Hidden;
            Button4Engraving.Visibility = Visibility.Hidden;
            Button5Engraving.Visibility = Visibility.Hidden;
            Button1DoubleTallEngraving.Visibility = Visibility.Hidden;
            Button3DoubleTallEngraving.Visibility = Visibility.Hidden;
            Button5DoubleTallEngraving.Visibility = Visibility.Hidden;

            switch (newButtonKit)
            {
                case OblaniaKeypadKits.OblaniaB01:
                    Button1Engraving.Visibility = Visibility.Visible;
                    Button2Engraving.Visibility = Visibility.Visible;
                    Button3Engraving.Visibility = Visibility.Visible;
                    Button4Engraving.Visibility = Visibility.Visible;
                    Button5Engraving.Visibility = Visibility.Visible;
                    return;
                // B03 shows the double-tall overlay at button 1 plus singles at 4 and 5. No
                // separate overlay is shown at 2 or 3.
                case OblaniaKeypadKits.OblaniaB03:
                    Button1DoubleTallEngraving.Visibility = Visibility.Visible;
                    Button4Engraving.Visibility = Visibility.Visible;
                    Button5Engraving.Visibility = Visibility.Visible;
                    return;
                case OblaniaKeypadKits.OblaniaB04:
                    Button1DoubleTallEngraving.Visibility = Visibility.Visible;
                    Button3Engraving.Visibility = Visibility.Visible;
                    Button4Engraving.Visibility = Visibility.Visible;
                    Button5Engraving.Visibility = Visibility.Visible;
                    return;
                case OblaniaKeypadKits.OblaniaB05:
                    Button1Engraving.Visibility = Visibility.Visible;
                    Button3Engraving.Visibility = Visibility.Visible;
                    Button4Engraving.Visibility = Visibility.Visible;
                    Button5Engraving.Visibility = Visibility.Visible;
                    return;
                case OblaniaKeypadKits.OblaniaB06:
                    Button1Engraving.Visibility = Visibility.Visible;
                    Button2Engraving.Visibility = Visibility.Visible;
                    Button4Engraving.Visibility = Visibility.Visible;
                    Button5Engraving.Visibility = Visibility.Visible;
                    return;
                case OblaniaKeypadKits.OblaniaB07:
                    Button1DoubleTallEngraving.Visibility = Visibility.Visible;
                    Button3DoubleTallEngraving.Visibility = Visibility.Visible;
                    Button5DoubleTallEngraving.Visibility = Visibility.Visible;
                    return;
            }
        }

        /// <summary>
        /// Shows location markers for the preset kits B08 to B15, using the same reset-then-show
        /// pattern as ChangeButtonKit. The layouts match the artwork each kit borrows: B08 shows
        /// the same five positions as B01, B09 to B12 match B04, and B13 to B15 match B07.
        /// </summary>
        private void UpdateStandardEngraving(OblaniaKeypadKits newButtonKit)
        {
            Button1EngravingLocation.Visibility = Visibility.Hidden;
            Button2EngravingLocation.Visibility = Visibility.Hidden;
            Button3EngravingLocation.Visibility = Visibility.Hidden;
            Button4EngravingLocation.Visibility = Visibility.Hidden;
            Button5EngravingLocation.Visibility = Visibility.Hidden;
            Button1DoubleTallEngravingLocation.Visibility = Visibility.Hidden;
            Button3DoubleTallEngravingLocation.Visibility = Visibility.Hidden;
            Button5DoubleTallEngravingLocation.Visibility = Visibility.Hidden;

            switch (newButtonKit)
            {
                case OblaniaKeypadKits.OblaniaB08:
                    Button1EngravingLocation.Visibility = Visibility.Visible;
                    Button2EngravingLocation.Visibility = Visibility.Visible;
                    Button3EngravingLocation.Visibility = Visibility.Visible;
                    Button4EngravingLocation.Visibility = Visibility.Visible;
                    Button5EngravingLocation.Visibility = Visibility.Visible;
                    break;
                case OblaniaKeypadKits.OblaniaB09:
                case OblaniaKeypadKits.OblaniaB10:
                case OblaniaKeypadKits.OblaniaB11:
                case OblaniaKeypadKits.OblaniaB12:
                    Button1DoubleTallEngravingLocation.Visibility = Visibility.Visible;
                    Button3EngravingLocation.Visibility = Visibility.Visible;
                    Button4EngravingLocation.Visibility = Visibility.Visible;
                    Button5EngravingLocation.Visibility = Visibility.Visible;
                    break;
                case OblaniaKeypadKits.OblaniaB13:
                case OblaniaKeypadKits.OblaniaB14:
                case OblaniaKeypadKits.OblaniaB15:
                    Button1DoubleTallEngravingLocation.Visibility = Visibility.Visible;
                    Button3DoubleTallEngravingLocation.Visibility = Visibility.Visible;
                    Button5DoubleTallEngravingLocation.Visibility = Visibility.Visible;
                    break;
            }

            // This runs for every kit, so kits without standard texts publish an empty dictionary
            // rather than keeping the previous kit's entries.
            KeypadButtonStandardEngravings = GetStandardEngraving(newButtonKit);
        }

        /// <summary>
        /// Keys are button offsets from 1 to 5. Only offsets that have a marker in
        /// UpdateStandardEngraving get a key. For example, B09 yields keys 1, 3, 4 and 5, because
        /// button 1 uses the double-tall location and there is no entry for 2. B13 to B15 yield
        /// only 1, 3 and 5. Every call returns a new dictionary, which is empty for any kit outside
        /// B08 to B15.
        /// </summary>
        internal static IDictionary<uint, string> GetStandardEngraving(OblaniaKeypadKits newButtonKit)
        {
            // Each case adds distinct keys, so Add never meets a duplicate here.
            IDictionary<uint, string> retVal = new Dictionary<uint, string>();

            switch (newButtonKit)
            {
                case OblaniaKeypadKits.OblaniaB08:
                    retVal.Add(1, "All Up");
                    retVal.Add(2, "Quarter Down");
                    retVal.Add(3, "Middle");
                    retVal.Add(4, "Quarter Up");
                    retVal.Add(5, "All Down");
                    break;
                case OblaniaKeypadKits.OblaniaB09:
                    retVal.Add(1, "Natural");
                    retVal.Add(3, "Energize");
                    retVal.Add(4, "Collaborate");
                    retVal.Add(5, "Task");
                    break;
                case OblaniaKeypadKits.OblaniaB10:
                    retVal.Add(1, "Natural");
                    retVal.Add(3, "Energize");
                    retVal.Add(4, "Presentation");
                    retVal.Add(5, "Media");
                    break;
                case OblaniaKeypadKits.OblaniaB11:
                    retVal.Add(1, "Natural");
                    retVal.Add(3, "Energize");
                    retVal.Add(4, "Event");
                    retVal.Add(5, "Party");
                    break;
                case OblaniaKeypadKits.OblaniaB12:
                    retVal.Add(1, "Natural");
                    retVal.Add(3, "Energize");
                    retVal.Add(4, "Sunset");
                    retVal.Add(5, "Candlelight");
                    break;
                case OblaniaKeypadKits.OblaniaB13:
                case OblaniaKeypadKits.OblaniaB14:
                    retVal.Add(1, "Natural");
                    retVal.Add(3, "Energize");
                    retVal.Add(5, "Event");
                    break;
                // B15 keeps the three-position B13 layout but uses its own texts.
                case OblaniaKeypadKits.OblaniaB15:
                    retVal.Add(1, "Up");
                    retVal.Add(3, "Preset");
                    retVal.Add(5, "Down");
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Static button kit color property that holds the button kit color
        /// </summary>
        public static readonly DependencyProperty ButtonKitColorProperty =
            DependencyProperty.Register("ButtonKitColor", typeof(Brush),
            typeof(RealisticOblaniaKeypadDevice),
            new UIPropertyMetadata(new SolidColorBrush(Colors.White)));

        /// <summary>
        /// Color of the button kit.
        /// </summary>
        public Brush ButtonKitColor
        {
            // The default white brush is a single instance held in the property metadata. It is
            // shared by every control that does not set its own color. No callback is registered,
            // so nothing in this class reacts when the color changes.
            get { return (Brush)GetValue(ButtonKitColorProperty); }
            set { SetValue(ButtonKitColorProperty, value); }
        }

        public RealisticOblaniaKeypadDevice()
            : base(ResourceDictionaryName)
        {
            // This must run before any kit change, because the update methods dereference the
            // named elements it connects, such as Device and the engraving content controls.
            InitializeComponent();
        }
    }
}
