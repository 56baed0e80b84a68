/*
 * Drives a keypad preview whose whole look follows one dependency property, ButtonKit, of the
 * aliased Type enum. A change to it runs one static callback that does four things in order: it
 * hides every engraving holder, picks the faceplate DrawingBrush and lays out the visible
 * RadioButtons, reveals the holders that kit uses, and fills them with icon resources looked up by
 * key. Each step switches over the same kit values, so a new kit value must be added to every
 * switch, or it silently falls through them. The only other behavior is a shared MouseDown handler
 * that checks the clicked RadioButton and hands selection to the markup's Checked handler.
 */
using System;
using System.Windows;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.WpfResources;
using Type = Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType.PalladiomKits;
using System.Windows.Controls;
using System.Windows.Media;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticPalladiumProgrammableDevice.xaml
    /// </summary>
    public partial class RealisticPalladiumProgrammableDevice : RealisticProgrammableDevice
    {
        /// <summary>
        /// Relative dictionary path handed to the base constructor. The faceplate brushes and
        /// engraving icons fetched below with FindResource must be reachable from this control's
        /// resource lookup, because a missing key makes FindResource throw.
        /// </summary>
        private const string ResourceDictionaryName = "Palladium/PalladiumKeypadResources.xaml";

        /// <summary>
        /// The base constructor runs before InitializeComponent, so the named markup elements do
        /// not exist yet while it handles the dictionary path.
        /// </summary>
        public RealisticPalladiumProgrammableDevice() : base(ResourceDictionaryName)
        {
            // Creates the named elements (Device, Button1 to Button4, ButtonRaise, ButtonLower and
            // the engraving ContentControls) that every static helper below reaches through csd.
            // Until this has run, those fields are null.
            InitializeComponent();
        }

        #region [Dependency property ButtonKit]

        /// <summary>
        /// Defaults to Type.None. WPF calls ButtonKitChanged only when the effective value changes,
        /// so a new control keeps its markup layout until a kit other than None is assigned, and
        /// assigning the same kit twice rebuilds nothing.
        /// </summary>
        public static readonly DependencyProperty ButtonKitProperty = DependencyProperty.Register(
            "ButtonKit",
            typeof(Type),
            typeof(RealisticPalladiumProgrammableDevice),
            new FrameworkPropertyMetadata(Type.None,FrameworkPropertyMetadataOptions.AffectsRender, ButtonKitChanged));

        /// <summary>
        /// XAML and bindings set the dependency property without going through this setter, so
        /// layout work belongs in the change callback, not here.
        /// </summary>
        public Type ButtonKit
        {
            get { return (Type)GetValue(ButtonKitProperty); }
            set { SetValue(ButtonKitProperty, value); }
        }

        #endregion

        #region [Dependency Property IsCustomEngravingSupported

        /// <summary>
        /// Boolean flag, false by default, registered without a change callback, so assigning it
        /// runs no code in this class.
        /// </summary>
        public static readonly DependencyProperty IsCustomEngravingSupportedProperty = DependencyProperty.Register(
            "IsCustomEngravingSupported",
            typeof(bool),
            typeof(RealisticPalladiumProgrammableDevice),
            new UIPropertyMetadata(false));

        public bool IsCustomEngravingSupported
        {
            get { return (bool)GetValue(IsCustomEngravingSupportedProperty); }
            set { SetValue(IsCustomEngravingSupportedProperty, value); }
        }
		#endregion
        
        #region [Events / Methods]

		#region [ButtonKitChanged]

		/// <summary>
		/// Changes the button HLDDeviceButton buttons to match new button kit.
		/// </summary>
		private static void ButtonKitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var device = (RealisticPalladiumProgrammableDevice)d;
			// Type.None, and any value missing from the switches, falls through all of them. The
			// Device fill is left as it was, every button ends up collapsed, no engraving holder
			// becomes visible and SelectedComponent is not reset.
			var newButtonKit = (Type)e.NewValue;

			// Must come first because SetupEngravingLocations only ever sets Visible. Without this
			// reset, switching from Palladiom2BOnOff to Palladiom4BScenes would leave
			// BottomButtonTopLeftEngravingLocation showing alongside the four holders the new kit
			// uses.
			CollapseAllEngravingLocations(device);

			// Assign a face plate and change the visible buttons based on the type of buttonkit
			SetupDrawingBrushes(newButtonKit, device);

			// Displays the engraving locations so the locations are set before adding engravings
			SetupEngravingLocations(newButtonKit, device);

            // Adding and style engraving controls and labels
            SetupEngravings(newButtonKit, device);
		}

		#endregion

		#region [CollapseAllEngravingLocations]

		/// <summary>
		/// Collapses all engraving locations.
		/// </summary>
		private static void CollapseAllEngravingLocations(RealisticPalladiumProgrammableDevice csd)
		{
			// The per-button holders are shown again only for the plain kits Palladiom2B,
			// Palladiom3B, Palladiom4B and Palladiom3BRL.
			csd.Button1Engraving.Visibility = Visibility.Collapsed;
			csd.Button2Engraving.Visibility = Visibility.Collapsed;
			csd.Button3Engraving.Visibility = Visibility.Collapsed;
			csd.Button4Engraving.Visibility = Visibility.Collapsed;

			// Location holders used by the labelled kits. The two-button kits bring back Top and
			// Bottom, the four-button kits bring back Top, Raise, Lower and Last, and the 3BRL
			// kits bring back Top, Raise and Lower.
			csd.TopButtonTopLeftEngravingLocation.Visibility = Visibility.Collapsed;
			csd.BottomButtonTopLeftEngravingLocation.Visibility = Visibility.Collapsed;
			csd.RaiseButtonCenterEngravingLocation.Visibility = Visibility.Collapsed;
			csd.LowerButtonCenterEngravingLocation.Visibility = Visibility.Collapsed;
			csd.LastButtonTopLeftEngravingLocation.Visibility = Visibility.Collapsed;

			// The _3B holders serve only Palladiom3BOnPresetOff and its MyRoom counterpart, whose
			// second and third buttons start at Canvas.Top 64 and 127.5 rather than the
			// four-button 47.5 and 95.5.
			csd.CenterButtonTopLeftEngravingLocation_3B.Visibility = Visibility.Collapsed;
			csd.BottomButtonTopLeftEngravingLocation_3B.Visibility = Visibility.Collapsed;
		}

		#endregion

		#region [SetupDrawingBrushes]

		/// <summary>
		/// The resource is cast with as, so a key that resolves to a non-DrawingBrush leaves Device
		/// with a null fill, while a missing key throws before Fill is touched. Each button-count
		/// family shares one brush whatever its labels, except 3BRL: plain Palladiom3BRL gets the
		/// Palladiom3BRL brush and its labelled variants get StandardPalladiom3BRL.
		/// </summary>
		private static void SetupDrawingBrushes(Type newButtonKit, RealisticPalladiumProgrammableDevice csd)
		{
			switch (newButtonKit)
			{
				case Type.Palladiom2B:
				case Type.Palladiom2BOnOff:
				case Type.Palladiom2BWelcome:
				case Type.Palladiom2BPrivacyService:
				case Type.Palladiom2BOpenClose:
				case Type.Palladiom2BOnOffMyRoom:
				case Type.Palladiom2BWelcomeMyRoom:
				case Type.Palladiom2BPrivacyServiceMyRoom:
				case Type.Palladiom2BOpenCloseMyRoom:
					csd.Device.Fill = (csd.FindResource("Palladiom2B") as DrawingBrush);
					break;
				case Type.Palladiom3B:
				case Type.Palladiom3BOnPresetOff:
				case Type.Palladiom3BOnPresetOffMyRoom:
					csd.Device.Fill = (csd.FindResource("Palladiom3B") as DrawingBrush);
					break;
				case Type.Palladiom3BRL:
					csd.Device.Fill = (csd.FindResource("Palladiom3BRL") as DrawingBrush);
					break;
				case Type.Palladiom3BRLOnPresetOff:
				case Type.Palladiom3BRLShade:
				case Type.Palladiom3BRLOnPresetOffMyRoom:
				case Type.Palladiom3BRLShadeMyRoom:
					csd.Device.Fill = (csd.FindResource("StandardPalladiom3BRL") as DrawingBrush);
					break;
				case Type.Palladiom4B:
				case Type.Palladiom4BOnRaiseLowerOff:
				case Type.Palladiom4BScenes:
				case Type.Palladiom4BTwoZones:
				case Type.Palladiom4BShade:
				case Type.Palladiom4BShadeText:
				case Type.Palladiom4BSheer:
				case Type.Palladiom4BBlackout:
				case Type.Palladiom4BGeneralReadingNightlight:
				case Type.Palladiom4BOnRaiseLowerOffMyRoom:
				case Type.Palladiom4BScenesMyRoom:
				case Type.Palladiom4BTwoZonesMyRoom:
				case Type.Palladiom4BShadeMyRoom:
				case Type.Palladiom4BShadeTextMyRoom:
				case Type.Palladiom4BSheerMyRoom:
				case Type.Palladiom4BBlackoutMyRoom:
				case Type.Palladiom4BGeneralReadingNightlightMyRoom:
					csd.Device.Fill = (csd.FindResource("Palladiom4B") as DrawingBrush);
					break;
			}

			// Runs for every kit, including values the switch skipped, so the buttons are always
			// re-laid out. ChangeButtonKit is an instance method, hence the call through csd from
			// this static helper.
			csd.ChangeButtonKit(newButtonKit);
		}

		#endregion

		#region [ChangeButtonKit]

        /// <summary>
        /// Each case fills about the same column height. Two buttons of 95 stack to 190, the
        /// three-button layout ends at 127.5 + 62.5 = 190, and the four-button layout ends at 142.5
        /// + 47 = 189.5.
        /// </summary>
        private void ChangeButtonKit(Type newButtonKit)
        {
            // Everything starts hidden so no button from the previous kit stays visible. Heights
            // and Canvas.Top are not reset, but every case rewrites them for all buttons it shows.
            // The exception is Button1's Canvas.Top, which this method never sets, so Button1
            // keeps its markup position.
            Button1.Visibility = Visibility.Collapsed;
            Button2.Visibility = Visibility.Collapsed;
            Button3.Visibility = Visibility.Collapsed;
            Button4.Visibility = Visibility.Collapsed;
            // ButtonRaise and ButtonLower appear only for the 3BRL family, and their size and
            // position come solely from the markup.
            ButtonRaise.Visibility = Visibility.Collapsed;
            ButtonLower.Visibility = Visibility.Collapsed;

            // Every listed case ends by making Button1 the SelectedComponent, so a kit change
            // moves the selection to the top button. Unlisted values leave it as it was.
            switch (newButtonKit)
            {
                case Type.Palladiom2B:
                case Type.Palladiom2BOnOff:
                case Type.Palladiom2BWelcome:
                case Type.Palladiom2BPrivacyService:
                case Type.Palladiom2BOpenClose:
                case Type.Palladiom2BOnOffMyRoom:
                case Type.Palladiom2BWelcomeMyRoom:
                case Type.Palladiom2BPrivacyServiceMyRoom:
                case Type.Palladiom2BOpenCloseMyRoom:
                    Button1.Visibility = Visibility.Visible;
                    Button4.Visibility = Visibility.Visible;

                    // Button1 is 95 high, and Button4, moved to Canvas.Top 95, covers 95 to 190
                    // just below it. Button2 and Button3 stay collapsed.
                    Button1.Height = 95d;
                    Button4.Height = 95d;

                    Canvas.SetTop(Button4, 95);

                    SelectedComponent = Button1;
                    break;
                case Type.Palladiom3B:
                case Type.Palladiom3BOnPresetOff:
                case Type.Palladiom3BOnPresetOffMyRoom:
                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    Button4.Visibility = Visibility.Visible;

                    // Button1 is 62.5 high, Button2 starts at 64 (a 1.5 gap) and Button4 at 127.5
                    // (64 + 62.5 + 1). Button4 therefore acts as the third button while Button3
                    // stays hidden.
                    Button1.Height = 62.5;

                    Canvas.SetTop(Button2, 64);
                    Button2.Height = 62.5;

                    Canvas.SetTop(Button4, 127.5);
                    Button4.Height = 62.5;

                    SelectedComponent = Button1;
                    break;
                case Type.Palladiom3BRL:
                case Type.Palladiom3BRLOnPresetOff:
                case Type.Palladiom3BRLShade:
                case Type.Palladiom3BRLOnPresetOffMyRoom:
                case Type.Palladiom3BRLShadeMyRoom:
                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Visible;
                    ButtonRaise.Visibility = Visibility.Visible;
                    ButtonLower.Visibility = Visibility.Visible;

                    // Three 47-high buttons at a 48 pitch: Button2 starts at 48 and Button3 at 96,
                    // so Button3 ends at 143 and the rest of the plate is left to ButtonRaise and
                    // ButtonLower. Button4 stays collapsed in this family.
                    Button1.Height = 47d;
                    Button2.Height = 47d;

                    Canvas.SetTop(Button2, 48d);
                    Button3.Height = 47d;

                    Canvas.SetTop(Button3, 96d);

                    SelectedComponent = Button1;
                    break;
                case Type.Palladiom4B:
                case Type.Palladiom4BOnRaiseLowerOff:
                case Type.Palladiom4BScenes:
                case Type.Palladiom4BTwoZones:
                case Type.Palladiom4BShade:
                case Type.Palladiom4BShadeText:
                case Type.Palladiom4BSheer:
                case Type.Palladiom4BBlackout:
                case Type.Palladiom4BGeneralReadingNightlight:
                case Type.Palladiom4BOnRaiseLowerOffMyRoom:
                case Type.Palladiom4BScenesMyRoom:
                case Type.Palladiom4BTwoZonesMyRoom:
                case Type.Palladiom4BShadeMyRoom:
                case Type.Palladiom4BShadeTextMyRoom:
                case Type.Palladiom4BSheerMyRoom:
                case Type.Palladiom4BBlackoutMyRoom:
                case Type.Palladiom4BGeneralReadingNightlightMyRoom:
                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Visible;
                    Button4.Visibility = Visibility.Visible;

                    // Button2 to Button4 start at 47.5, 95.5 and 142.5. With Button1 at 0, that
                    // leaves gaps of 0.5, 1 and 0 between the 47-high buttons.
                    Button1.Height = 47d;
                    Button2.Height = 47d;

                    Canvas.SetTop(Button2, 47.5);
                    Button3.Height = 47d;
                    Button4.Height = 47d;

                    Canvas.SetTop(Button3, 95.5);
                    Canvas.SetTop(Button4, 142.5);

                    SelectedComponent = Button1;
                    break;
            }
        }

		#endregion

		#region [SetupEngravingLocations]

		/// <summary>
		/// Relies on CollapseAllEngravingLocations having run first. The plain kits reveal
		/// Button1Engraving to Button4Engraving, whose content this class never sets. The labelled
		/// kits reveal location holders that SetupEngravings then fills, with the Raise and Lower
		/// holders carrying the middle labels.
		/// </summary>
		private static void SetupEngravingLocations(Type newButtonKit, RealisticPalladiumProgrammableDevice csd)
		{
			switch (newButtonKit)
			{
				case Type.Palladiom2B:
				case Type.Palladiom3B:
				case Type.Palladiom4B:
				case Type.Palladiom3BRL:
					csd.Button1Engraving.Visibility = Visibility.Visible;
					csd.Button2Engraving.Visibility = Visibility.Visible;
					csd.Button3Engraving.Visibility = Visibility.Visible;
					csd.Button4Engraving.Visibility = Visibility.Visible;
					break;

				case Type.Palladiom2BOnOff:
				case Type.Palladiom2BWelcome:
				case Type.Palladiom2BPrivacyService:
				case Type.Palladiom2BOpenClose:
				case Type.Palladiom2BOnOffMyRoom:
				case Type.Palladiom2BWelcomeMyRoom:
				case Type.Palladiom2BPrivacyServiceMyRoom:
				case Type.Palladiom2BOpenCloseMyRoom:
					csd.TopButtonTopLeftEngravingLocation.Visibility = Visibility.Visible;
					csd.BottomButtonTopLeftEngravingLocation.Visibility = Visibility.Visible;
					break;

				// For four-button labelled kits, the second and third labels go in the Raise and
				// Lower holders and the fourth in LastButtonTopLeftEngravingLocation.
				case Type.Palladiom4BOnRaiseLowerOff:
				case Type.Palladiom4BScenes:
				case Type.Palladiom4BTwoZones:
				case Type.Palladiom4BShade:
				case Type.Palladiom4BShadeText:
				case Type.Palladiom4BSheer:
				case Type.Palladiom4BBlackout:
				case Type.Palladiom4BGeneralReadingNightlight:
				case Type.Palladiom4BOnRaiseLowerOffMyRoom:
				case Type.Palladiom4BScenesMyRoom:
				case Type.Palladiom4BTwoZonesMyRoom:
				case Type.Palladiom4BShadeMyRoom:
				case Type.Palladiom4BShadeTextMyRoom:
				case Type.Palladiom4BSheerMyRoom:
				case Type.Palladiom4BBlackoutMyRoom:
				case Type.Palladiom4BGeneralReadingNightlightMyRoom:
					csd.TopButtonTopLeftEngravingLocation.Visibility = Visibility.Visible;
					csd.RaiseButtonCenterEngravingLocation.Visibility = Visibility.Visible;
					csd.LowerButtonCenterEngravingLocation.Visibility = Visibility.Visible;
					csd.LastButtonTopLeftEngravingLocation.Visibility = Visibility.Visible;
					break;

				case Type.Palladiom3BOnPresetOff:
				case Type.Palladiom3BOnPresetOffMyRoom:
					csd.TopButtonTopLeftEngravingLocation.Visibility = Visibility.Visible;
					csd.CenterButtonTopLeftEngravingLocation_3B.Visibility = Visibility.Visible;
					csd.BottomButtonTopLeftEngravingLocation_3B.Visibility = Visibility.Visible;
					break;

				// Only three labels here, because ChangeButtonKit hides Button4 for this family,
				// so Last stays collapsed.
				case Type.Palladiom3BRLOnPresetOff:
				case Type.Palladiom3BRLShade:
				case Type.Palladiom3BRLOnPresetOffMyRoom:
				case Type.Palladiom3BRLShadeMyRoom:
					csd.TopButtonTopLeftEngravingLocation.Visibility = Visibility.Visible;
					csd.RaiseButtonCenterEngravingLocation.Visibility = Visibility.Visible;
					csd.LowerButtonCenterEngravingLocation.Visibility = Visibility.Visible;
					break;
			}
		}

		#endregion

		#region [SetupEngravings]

		/// <summary>
		/// Overwrites holder content with the resource fetched for each key, and never clears it.
		/// Kits without a case, such as the plain ones, leave earlier content in place, but their
		/// location holders are collapsed. A missing key throws partway through, after earlier
		/// holders of that kit were already updated. MyRoom kits mostly swap in MyRoom-prefixed
		/// text and lamp keys and keep the shared arrow and square icons.
		/// </summary>
		private static void SetupEngravings(Type newButtonKit, RealisticPalladiumProgrammableDevice csd)
		{
			if (csd != null)
			{
				switch (newButtonKit)
				{
					case Type.Palladiom2BOnOff:
						csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("OnButtonLampIcon");
						csd.BottomButtonTopLeftEngravingLocation.Content = csd.FindResource("OffButtonLampIcon");
						break;
					case Type.Palladiom2BOnOffMyRoom:
						csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomOnButtonLampIcon");
						csd.BottomButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomOffButtonLampIcon");
						break;
					case Type.Palladiom4BOnRaiseLowerOff:
						csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("OnButtonLampIcon");
						csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("RaiseButtonIcon");
						csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("LowerButtonIcon");
						csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("OffButtonLampIcon");
						break;
					case Type.Palladiom4BOnRaiseLowerOffMyRoom:
						csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomOnButtonLampIcon");
						csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("RaiseButtonIcon");
						csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("LowerButtonIcon");
						csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomOffButtonLampIcon");
						break;
					case Type.Palladiom4BScenes:
						csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("OneNumberLampIcon");
						csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("TwoNumberTextLampIcon");
						csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("ThreeNumberTextLampIcon");
						csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("OffButtonLampIcon");
						break;
					case Type.Palladiom4BScenesMyRoom:
						csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomOneNumberLampIcon");
						csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("MyRoomTwoNumberTextLampIcon");
						csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("MyRoomThreeNumberTextLampIcon");
						csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomOffButtonLampIcon");
						break;
					// Buttons one and three carry a zone's on label, and buttons two and four both
					// use the same off-text key.
					case Type.Palladiom4BTwoZones:
						csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("OneNumberOnLampIcon");
						csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("LampIcon_OffText");
						csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("TwoNumberOnLampIcon");
						csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("LampIcon_OffText");
						break;
					case Type.Palladiom4BTwoZonesMyRoom:
						csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomOneNumberOnLampIcon");
						csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("MyRoomLampIcon_OffText");
						csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("MyRoomTwoNumberOnLampIcon");
						csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomLampIcon_OffText");
						break;
					// Square icons on the outer buttons and the raise and lower icons in between.
					// The MyRoom variant uses exactly the same keys.
					case Type.Palladiom4BShade:
					case Type.Palladiom4BShadeMyRoom:
						csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("SquareButtonIcon");
						csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("RaiseButtonIcon");
						csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("LowerButtonIcon");
						csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("FilledSquareButtonIcon");
						break;
					case Type.Palladiom4BShadeText:
						csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("ShadeTextIcon");
						csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("RaiseButtonIcon");
						csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("LowerButtonIcon");
						csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("FilledSquareButtonIcon");
						break;
					case Type.Palladiom4BShadeTextMyRoom:
						csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomShadeTextIcon");
						csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("RaiseButtonIcon");
						csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("LowerButtonIcon");
						csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("FilledSquareButtonIcon");
						break;
					case Type.Palladiom4BSheer:
						csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("SheerTextIcon");
						csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("RaiseButtonIcon");
						csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("LowerButtonIcon");
						csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("FilledSquareButtonIcon");
						break;
					case Type.Palladiom4BSheerMyRoom:
						csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomSheerTextIcon");
						csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("RaiseButtonIcon");
						csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("LowerButtonIcon");
						csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("FilledSquareButtonIcon");
						break;
					case Type.Palladiom4BBlackout:
						csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("BlackoutTextIcon");
						csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("RaiseButtonIcon");
						csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("LowerButtonIcon");
						csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("FilledSquareButtonIcon");
						break;
					case Type.Palladiom4BBlackoutMyRoom:
						csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomBlackoutTextIcon");
						csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("RaiseButtonIcon");
						csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("LowerButtonIcon");
						csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("FilledSquareButtonIcon");
                        break;
                    case Type.Palladiom4BGeneralReadingNightlight:
                        csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("GeneralTextLampIcon");
						csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("ReadingTextLampIcon");
						csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("NightlightTextLampIcon");
						csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("MasterOffTextLampIcon");
						break;
					case Type.Palladiom4BGeneralReadingNightlightMyRoom:
                        csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomGeneralTextLampIcon");
						csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("MyRoomReadingTextLampIcon");
						csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("MyRoomNightlightTextLampIcon");
						csd.LastButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomMasterOffTextLampIcon");
						break;

					// Both open/close kits use the same two square icons and differ only in the
					// faceplate handling shared with their family.
					case Type.Palladiom2BOpenClose:
					case Type.Palladiom2BOpenCloseMyRoom:
						csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("SquareButtonIcon");
						csd.BottomButtonTopLeftEngravingLocation.Content = csd.FindResource("FilledSquareButtonIcon");
						break;
					case Type.Palladiom2BWelcome:
						csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("WelcomeTextLampIcon");
						csd.BottomButtonTopLeftEngravingLocation.Content = csd.FindResource("MasterOffTextLampIcon");
						break;
					case Type.Palladiom2BWelcomeMyRoom:
						csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomWelcomeTextLampIcon");
						csd.BottomButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomMasterOffTextLampIcon");
						break;
					case Type.Palladiom2BPrivacyService:
						csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("PrivacyTextLampIcon");
						csd.BottomButtonTopLeftEngravingLocation.Content = csd.FindResource("ServiceTextLampIcon");
						break;
					case Type.Palladiom2BPrivacyServiceMyRoom:
						csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomPrivacyTextLampIcon");
						csd.BottomButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomServiceTextLampIcon");
						break;
					// The 3B preset kits write to the _3B holders for their second and third
					// labels, matching what SetupEngravingLocations revealed for them.
					case Type.Palladiom3BOnPresetOff:
						csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("OnButtonLampIcon");
						csd.CenterButtonTopLeftEngravingLocation_3B.Content = csd.FindResource("PresetTextLampIcon");
						csd.BottomButtonTopLeftEngravingLocation_3B.Content = csd.FindResource("OffButtonLampIcon");
						break;
					case Type.Palladiom3BOnPresetOffMyRoom:
						csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomOnButtonLampIcon");
						csd.CenterButtonTopLeftEngravingLocation_3B.Content = csd.FindResource("MyRoomPresetTextLampIcon");
						csd.BottomButtonTopLeftEngravingLocation_3B.Content = csd.FindResource("MyRoomOffButtonLampIcon");
						break;
					// This kit uses the key PresetButtonLampIcon, whereas the 3B kit uses
					// PresetTextLampIcon. Its second and third labels go in the Raise and Lower
					// holders.
					case Type.Palladiom3BRLOnPresetOff:
						csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("OnButtonLampIcon");
						csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("PresetButtonLampIcon");
						csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("OffButtonLampIcon");
						break;
					case Type.Palladiom3BRLOnPresetOffMyRoom:
						csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("MyRoomOnButtonLampIcon");
						csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("MyRoomPresetButtonLampIcon");
						csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("MyRoomOffButtonLampIcon");
						break;
					case Type.Palladiom3BRLShade:
					case Type.Palladiom3BRLShadeMyRoom:
						csd.TopButtonTopLeftEngravingLocation.Content = csd.FindResource("SquareButtonIcon");
						csd.RaiseButtonCenterEngravingLocation.Content = csd.FindResource("ShadeIcon");
						csd.LowerButtonCenterEngravingLocation.Content = csd.FindResource("FilledSquareButtonIcon");
						break;
				}
			}
		}

		#endregion

		/// <summary>
		/// Both button styles attach this handler through an EventSetter, so sender is one of the
		/// six RadioButtons. Setting IsChecked raises Checked, which the markup wires to
		/// DeviceButton_Selected. Because the six share one Canvas parent and no GroupName, WPF
		/// unchecks the previously checked button.
		/// </summary>
		private void DeviceButton_MouseDown(object sender, RoutedEventArgs e)
		{
			var csdButton = (RadioButton) sender;
			// If the button is already checked, the value does not change, so no new Checked event
			// is raised.
			csdButton.IsChecked = true;
		}

		#endregion
	}
}
