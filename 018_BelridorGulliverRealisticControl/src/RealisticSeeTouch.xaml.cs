/*
 * Draws a wall keypad by switching named XAML layers between Visible and Hidden instead of
 * building visuals in code. When the ButtonKit dependency property changes, the control hides
 * every button area and shows the areas that kit uses. If the base class also reports
 * IsInteractionEnabled and DrawFirstButtonAsClicked, it checks the topmost area it showed. When a
 * PropertyChanged notification arrives for Finish, ResetFinish hides every faceplate-finish layer,
 * and then the left, center and right layers of the chosen finish are shown. Both paths use
 * elements that InitializeComponent creates, so the constructor must run it before either path can
 * work.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticSeeTouch.xaml
    /// </summary>
    [TemplateVisualState(Name = "NoActivationHintsState", GroupName = "ActivationStates")]
    [TemplateVisualState(Name = "ShowActivationHintsState", GroupName = "ActivationStates")]
    public partial class RealisticSeeTouch : RealisticProgrammableDevice
    {
        /// <summary>
        /// Relative path to the keypad's resource dictionary, passed to the base constructor.
        /// Because it is a constant, every instance hands over the same path.
        /// </summary>
        const string ResourceDictionaryName = @"SeeTouchKeypad/SeeTouchKeypadResources.xaml";

        #region Dependency Properties
        /// <summary>
        /// Registered with AffectsRender and with ButtonKitChanged as its callback. WPF runs the
        /// callback only when the effective value changes, so a keypad left at the default kit
        /// never runs it and keeps the button visibility declared in XAML.
        /// </summary>
        public static readonly DependencyProperty ButtonKitProperty =
            DependencyProperty.Register("ButtonKit", typeof(ModelAppearanceType.seeTouchWallButtonKits),
                typeof(RealisticSeeTouch),
                new FrameworkPropertyMetadata(default(ModelAppearanceType.seeTouchWallButtonKits),
                    FrameworkPropertyMetadataOptions.AffectsRender, ButtonKitChanged));

        /// <summary>
        /// CLR wrapper over ButtonKitProperty. Bindings and styles set the dependency property
        /// directly and skip this wrapper, so any reaction to a kit change belongs in
        /// ButtonKitChanged, not here.
        /// </summary>
        public ModelAppearanceType.seeTouchWallButtonKits ButtonKit
        {
            get
            {
                return (ModelAppearanceType.seeTouchWallButtonKits)GetValue(ButtonKitProperty);
            }
            set
            {
                SetValue(ButtonKitProperty, value);
            }
        }

        /// <summary>
        /// Static callback shared by all instances: d is the keypad whose kit changed and
        /// e.NewValue is the new kit. It reads IsInteractionEnabled and DrawFirstButtonAsClicked
        /// only at the moment of the kit change, so changing those flags later checks nothing here.
        /// </summary>
        private static void ButtonKitChanged (DependencyObject d, DependencyPropertyChangedEventArgs e)
        {

			// The property is registered with RealisticSeeTouch as owner, so d is always this
			// class or a subclass.
			RealisticSeeTouch keypad = ( RealisticSeeTouch ) d;

            // Hide all button areas
            keypad.Button1.Visibility = Visibility.Hidden;
            // Hidden, unlike Collapsed, keeps each area's layout slot. Hiding all twelve areas
            // before the switch means no area shown for the previous kit survives into the new
            // one.
            keypad.Button2.Visibility = Visibility.Hidden;
            keypad.Button3.Visibility = Visibility.Hidden;
            keypad.Button3Raise.Visibility = Visibility.Hidden;
            keypad.Button3Lower.Visibility = Visibility.Hidden;
            keypad.Button4.Visibility = Visibility.Hidden;
            keypad.Button5.Visibility = Visibility.Hidden;
            keypad.Button6.Visibility = Visibility.Hidden;
            // Button6IR is the one area declared in XAML without a Checked handler, and no case
            // below checks it; it is only ever shown.
            keypad.Button6IR.Visibility = Visibility.Hidden;
            keypad.Button7.Visibility = Visibility.Hidden;
            keypad.Button7Raise.Visibility = Visibility.Hidden;
            keypad.Button7Lower.Visibility = Visibility.Hidden;

			// Display and configure button areas
			switch ( ( ModelAppearanceType.seeTouchWallButtonKits ) e.NewValue )
            {
				// Each case shows the areas for one kit and checks the first shown area from the
				// top. For example, kitRaiseLowerOnly shows only Button4, so Button4 is the one
				// checked.
				case ModelAppearanceType.seeTouchWallButtonKits.kitRaiseLowerOnly:
					keypad.Button4.Visibility = Visibility.Visible;
					// The buttons are RadioButtons in the same Grid with no GroupName, so WPF
					// treats them as one group. Setting IsChecked here unchecks any other button
					// and raises Checked, which runs DeviceButton_Selected as wired in XAML. If
					// either flag is false, nothing is checked and earlier check states are left
					// as they were.
					if ( keypad.IsInteractionEnabled && keypad.DrawFirstButtonAsClicked )
                    {
						keypad.Button4.IsChecked = true;
                    }
                    break;

				// Trace: kitStdRaiseLower shows Button3 and Button4. Button3 is the higher of the
				// two, so it is checked.
				case ModelAppearanceType.seeTouchWallButtonKits.kitStdRaiseLower:
					keypad.Button3.Visibility = Visibility.Visible;
                    keypad.Button4.Visibility = Visibility.Visible;
					if ( keypad.IsInteractionEnabled && keypad.DrawFirstButtonAsClicked )
                    {
						keypad.Button3.IsChecked = true;
                    }
					break;

				// Same areas as kitStdRaiseLower, plus the Button7Raise and Button7Lower pair.
				case ModelAppearanceType.seeTouchWallButtonKits.kitStdRaiseOff:
					keypad.Button3.Visibility = Visibility.Visible;
					keypad.Button4.Visibility = Visibility.Visible;
					keypad.Button7Raise.Visibility = Visibility.Visible;
					keypad.Button7Lower.Visibility = Visibility.Visible;
					if ( keypad.IsInteractionEnabled && keypad.DrawFirstButtonAsClicked )
                    {
						keypad.Button3.IsChecked = true;
                    }
					break;

				// Same areas as kitStdRaiseOff, plus Button6IR.
				case ModelAppearanceType.seeTouchWallButtonKits.kitD5BRLIRD7I:
					keypad.Button3.Visibility = Visibility.Visible;
					keypad.Button4.Visibility = Visibility.Visible;
                    keypad.Button6IR.Visibility = Visibility.Visible;
                    keypad.Button7Raise.Visibility = Visibility.Visible;
					keypad.Button7Lower.Visibility = Visibility.Visible;
					if ( keypad.IsInteractionEnabled && keypad.DrawFirstButtonAsClicked )
					{
						keypad.Button3.IsChecked = true;
					}
					break;

				// Button1 stays hidden, so Button2 is the first area and the one checked.
				case ModelAppearanceType.seeTouchWallButtonKits.kitRaiseLowerStop:
					keypad.Button2.Visibility = Visibility.Visible;
                    keypad.Button3.Visibility = Visibility.Visible;
                    keypad.Button4.Visibility = Visibility.Visible;
					if ( keypad.IsInteractionEnabled && keypad.DrawFirstButtonAsClicked )
                    {
						keypad.Button2.IsChecked = true;
                    }
					break;

				// Shows the unbroken run Button1 through Button5, and checks Button1.
				case ModelAppearanceType.seeTouchWallButtonKits.kitRaiseStopLower:
					keypad.Button1.Visibility = Visibility.Visible;
					keypad.Button2.Visibility = Visibility.Visible;
					keypad.Button3.Visibility = Visibility.Visible;
					keypad.Button4.Visibility = Visibility.Visible;
					keypad.Button5.Visibility = Visibility.Visible;
					if ( keypad.IsInteractionEnabled && keypad.DrawFirstButtonAsClicked )
					{
						keypad.Button1.IsChecked = true;
					}
					break;

				// The Button1 to Button5 run of kitRaiseStopLower, plus the Button7Raise and
				// Button7Lower pair.
				case ModelAppearanceType.seeTouchWallButtonKits.kitD5BRLD7:
					keypad.Button1.Visibility = Visibility.Visible;
					keypad.Button2.Visibility = Visibility.Visible;
					keypad.Button3.Visibility = Visibility.Visible;
					keypad.Button4.Visibility = Visibility.Visible;
					keypad.Button5.Visibility = Visibility.Visible;
					keypad.Button7Raise.Visibility = Visibility.Visible;
					keypad.Button7Lower.Visibility = Visibility.Visible;
					if ( keypad.IsInteractionEnabled && keypad.DrawFirstButtonAsClicked )
					{
						keypad.Button1.IsChecked = true;
					}
					break;

				// Shows all seven single areas, Button1 through Button7, and none of the split or
				// IR areas.
				case ModelAppearanceType.seeTouchWallButtonKits.kit7D:
					keypad.Button1.Visibility = Visibility.Visible;
					keypad.Button2.Visibility = Visibility.Visible;
					keypad.Button3.Visibility = Visibility.Visible;
					keypad.Button4.Visibility = Visibility.Visible;
					keypad.Button5.Visibility = Visibility.Visible;
					keypad.Button6.Visibility = Visibility.Visible;
					keypad.Button7.Visibility = Visibility.Visible;
					if ( keypad.IsInteractionEnabled && keypad.DrawFirstButtonAsClicked )
					{
						keypad.Button1.IsChecked = true;
					}
					break;

				// Like kit7D, but the single Button7 is replaced by the Button7Raise and
				// Button7Lower pair.
				case ModelAppearanceType.seeTouchWallButtonKits.kit7DNoD7:
					keypad.Button1.Visibility = Visibility.Visible;
					keypad.Button2.Visibility = Visibility.Visible;
					keypad.Button3.Visibility = Visibility.Visible;
					keypad.Button4.Visibility = Visibility.Visible;
					keypad.Button5.Visibility = Visibility.Visible;
					keypad.Button6.Visibility = Visibility.Visible;
					keypad.Button7Raise.Visibility = Visibility.Visible;
					keypad.Button7Lower.Visibility = Visibility.Visible;
					if ( keypad.IsInteractionEnabled && keypad.DrawFirstButtonAsClicked )
					{
						keypad.Button1.IsChecked = true;
					}
					break;

				// Starts at Button2, so Button2 is checked. It also adds Button6IR, which kitD5BRL
				// below does not show.
				case ModelAppearanceType.seeTouchWallButtonKits.kitD5BRLIR:
					keypad.Button2.Visibility = Visibility.Visible;
					keypad.Button3.Visibility = Visibility.Visible;
					keypad.Button4.Visibility = Visibility.Visible;
					keypad.Button6IR.Visibility = Visibility.Visible;
					keypad.Button7Raise.Visibility = Visibility.Visible;
					keypad.Button7Lower.Visibility = Visibility.Visible;
					if ( keypad.IsInteractionEnabled && keypad.DrawFirstButtonAsClicked )
					{
						keypad.Button2.IsChecked = true;
					}
					break;

				// Same areas as kitD5BRLIR without Button6IR.
				case ModelAppearanceType.seeTouchWallButtonKits.kitD5BRL:
					keypad.Button2.Visibility = Visibility.Visible;
					keypad.Button3.Visibility = Visibility.Visible;
					keypad.Button4.Visibility = Visibility.Visible;
					keypad.Button7Raise.Visibility = Visibility.Visible;
					keypad.Button7Lower.Visibility = Visibility.Visible;
					if ( keypad.IsInteractionEnabled && keypad.DrawFirstButtonAsClicked )
					{
						keypad.Button2.IsChecked = true;
					}
					break;

				// The only kit that shows the Button3Raise and Button3Lower pair instead of
				// Button3. Button4 stays hidden here.
				case ModelAppearanceType.seeTouchWallButtonKits.kitD6BRL:				
					keypad.Button1.Visibility = Visibility.Visible;
					keypad.Button2.Visibility = Visibility.Visible;
					keypad.Button3Raise.Visibility = Visibility.Visible;
					keypad.Button3Lower.Visibility = Visibility.Visible;
					keypad.Button5.Visibility = Visibility.Visible;
					keypad.Button6.Visibility = Visibility.Visible;
					keypad.Button7Raise.Visibility = Visibility.Visible;
					keypad.Button7Lower.Visibility = Visibility.Visible;
					if ( keypad.IsInteractionEnabled && keypad.DrawFirstButtonAsClicked )
					{
						keypad.Button1.IsChecked = true;
					}
					break;
				// Button4 stays hidden, and the single Button7 is shown instead of a raise and
				// lower pair.
				case ModelAppearanceType.seeTouchWallButtonKits.kitD6BRLD7:
					keypad.Button1.Visibility = Visibility.Visible;
					keypad.Button2.Visibility = Visibility.Visible;
					keypad.Button3.Visibility = Visibility.Visible;
					keypad.Button5.Visibility = Visibility.Visible;
					keypad.Button6.Visibility = Visibility.Visible;
					keypad.Button7.Visibility = Visibility.Visible;
					if ( keypad.IsInteractionEnabled && keypad.DrawFirstButtonAsClicked )
					{
						keypad.Button1.IsChecked = true;
					}
					break;
				// Unlike the other D6 kits, this one shows Button4 and Button6IR, and leaves
				// Button6 hidden.
				case ModelAppearanceType.seeTouchWallButtonKits.kitD6BRLIR:
					keypad.Button1.Visibility = Visibility.Visible;
					keypad.Button2.Visibility = Visibility.Visible;
					keypad.Button3.Visibility = Visibility.Visible;
					keypad.Button4.Visibility = Visibility.Visible;
					keypad.Button5.Visibility = Visibility.Visible;
					keypad.Button6IR.Visibility = Visibility.Visible;
					keypad.Button7Raise.Visibility = Visibility.Visible;
					keypad.Button7Lower.Visibility = Visibility.Visible;
					if ( keypad.IsInteractionEnabled && keypad.DrawFirstButtonAsClicked )
					{
						keypad.Button1.IsChecked = true;
					}
					break;
				// Same areas as kitD6BRLD7, but with the Button7Raise and Button7Lower pair in
				// place of Button7.
				case ModelAppearanceType.seeTouchWallButtonKits.kitD6BRLD7I:
					keypad.Button1.Visibility = Visibility.Visible;
					keypad.Button2.Visibility = Visibility.Visible;
					keypad.Button3.Visibility = Visibility.Visible;
					keypad.Button5.Visibility = Visibility.Visible;
					keypad.Button6.Visibility = Visibility.Visible;
					keypad.Button7Raise.Visibility = Visibility.Visible;
					keypad.Button7Lower.Visibility = Visibility.Visible;
					if ( keypad.IsInteractionEnabled && keypad.DrawFirstButtonAsClicked )
					{
						keypad.Button1.IsChecked = true;
					}
					break;

				// A kit value with no case leaves every area hidden and checks nothing.
				default:
					break;
			}
        }

        /// <summary>
        /// The white brush in the metadata is a single default instance, shared by every keypad
        /// that does not set its own brush. There is no change callback, and this class never reads
        /// the value itself.
        /// </summary>
        public static readonly DependencyProperty ButtonKitColorProperty =
            DependencyProperty.Register("ButtonKitColor", typeof(Brush), typeof(RealisticSeeTouch), new UIPropertyMetadata(new SolidColorBrush(Colors.White)));

        public Brush ButtonKitColor
        {
            get { return (Brush)GetValue(ButtonKitColorProperty); }
            set { SetValue(ButtonKitColorProperty, value); }
        }

        /// <summary>
        /// Defaults to null and has no change callback. WPF compares the old and new values by
        /// reference, so adding or editing entries in the same dictionary raises no property
        /// change; only assigning a different dictionary does. Readers must allow for null.
        /// </summary>
        public static readonly DependencyProperty KeypadButtonEngravingsProperty =
            DependencyProperty.Register("KeypadButtonEngravings", typeof(Dictionary<int, string>),
                typeof(RealisticSeeTouch), new UIPropertyMetadata(null));
        

        public Dictionary<int, string> KeypadButtonEngravings
        {
            get { return (Dictionary<int, string>)GetValue(KeypadButtonEngravingsProperty); }
            set { SetValue(KeypadButtonEngravingsProperty, value); }
        }


		#endregion

		/// <summary>
		/// Passes ResourceDictionaryName to the base constructor, which runs before
		/// InitializeComponent.
		/// </summary>
		public RealisticSeeTouch ()
			: base ( ResourceDictionaryName )
        {
			// Creates the named buttons and finish layers. Both ButtonKitChanged and ResetFinish
			// dereference these fields, so they must exist before any kit or finish change is
			// handled.
			InitializeComponent();

			// Finish changes arrive through this PropertyChanged event rather than a
			// dependency-property callback. Subscribing after InitializeComponent guarantees the
			// layers exist when the handler runs.
			this.PropertyChanged += new PropertyChangedEventHandler(RealisticSeeTouch_PropertyChanged);

		}


		/// <summary>
		/// Reacts only to notifications whose PropertyName equals "Finish" exactly, by ordinal,
		/// case-sensitive comparison. A notification that uses any other spelling is ignored.
		/// </summary>
		void RealisticSeeTouch_PropertyChanged ( object sender, PropertyChangedEventArgs e )
		{
			if ( e.PropertyName == "Finish" )
			{
				// Resetting first ensures only one finish is visible. Without it, switching from
				// Gloss to Matte would leave the gloss layers showing over the matte ones.
				ResetFinish();

				// A Finish value with no case leaves every finish layer hidden after the reset.
				switch ( Finish )
				{
					case ColorFinish.Matte:
						Matte_Finish_Center.Visibility = Visibility.Visible;
						Matte_Finish_Left.Visibility = Visibility.Visible;
						Matte_Finish_Right.Visibility = Visibility.Visible;
						break;
					case ColorFinish.Gloss:
						Gloss_Finish_Center.Visibility = Visibility.Visible;
						Gloss_Finish_Left.Visibility = Visibility.Visible;
						Gloss_Finish_Right.Visibility = Visibility.Visible; 
						break;
					case ColorFinish.Stone:
						Stone_Finish_Center.Visibility = Visibility.Visible;
						Stone_Finish_Left.Visibility = Visibility.Visible;
						Stone_Finish_Right.Visibility = Visibility.Visible;
						break;
					case ColorFinish.BrightMetal:
						Bright_Metal_Finish_Center.Visibility = Visibility.Visible;
						Bright_Metal_Finish_Left.Visibility = Visibility.Visible;
						Bright_Metal_Right.Visibility = Visibility.Visible;
						break;
					// Satin metal stacks four parts. Parts 1 to 3 cover the left cap, center and
					// right cap, while part 4 covers only the center and right cap, because the
					// left cap in XAML declares no Part4 layer.
					case ColorFinish.SatinMetal:
						Satin_Metal_Finish_Part1_Center.Visibility = Visibility.Visible;
						Satin_Metal_Finish_Part1_Left.Visibility = Visibility.Visible;
						Satin_Metal_Finish_Part1_Right.Visibility = Visibility.Visible;
						Satin_Metal_Finish_Part2_Center.Visibility = Visibility.Visible;
						Satin_Metal_Finish_Part2_Left.Visibility = Visibility.Visible;
						Satin_Metal_Finish_Part2_Right.Visibility = Visibility.Visible;
						Satin_Metal_Finish_Part3_Center.Visibility = Visibility.Visible;
						Satin_Metal_Finish_Part3_Left.Visibility = Visibility.Visible;
						Satin_Metal_Finish_Part3_Right.Visibility = Visibility.Visible;
						Satin_Metal_Finish_Part4_Center.Visibility = Visibility.Visible;
						Satin_Metal_Finish_Part4_Right.Visibility = Visibility.Visible;
						break;
					case ColorFinish.AntiqueMetal:
						Antique_Metal_Finish_Center.Visibility = Visibility.Visible;
						Antique_Metal_Finish_Left.Visibility = Visibility.Visible;
						Antique_Metal_Finish_Right.Visibility = Visibility.Visible;
						break;
					case ColorFinish.AnodizedAluminum:
						Anodized_Aluminum_Finish_Center.Visibility = Visibility.Visible;
						Anodized_Aluminum_Finish_Left.Visibility = Visibility.Visible;
						Anodized_Aluminum_Right.Visibility = Visibility.Visible;
						break;
					// None shows the same three anodized-aluminum layers as AnodizedAluminum, so
					// the two values look identical.
					case ColorFinish.None:
						Anodized_Aluminum_Finish_Center.Visibility = Visibility.Visible;
						Anodized_Aluminum_Finish_Left.Visibility = Visibility.Visible;
						Anodized_Aluminum_Right.Visibility = Visibility.Visible;
						break;
				}
			}
		}

		/// <summary>
		/// Hides all 29 finish layers: three each for the six single-layer finishes plus the eleven
		/// satin parts. Any finish layer added to the XAML must also be hidden here, or it stays
		/// visible after the finish changes.
		/// </summary>
		private void ResetFinish()
		{
			Gloss_Finish_Center.Visibility = Visibility.Hidden;
			Gloss_Finish_Left.Visibility = Visibility.Hidden;
			Gloss_Finish_Right.Visibility = Visibility.Hidden;
			Matte_Finish_Center.Visibility = Visibility.Hidden;
			Matte_Finish_Left.Visibility = Visibility.Hidden;
			Matte_Finish_Right.Visibility = Visibility.Hidden;
			Stone_Finish_Center.Visibility = Visibility.Hidden;
			Stone_Finish_Left.Visibility = Visibility.Hidden;
			Stone_Finish_Right.Visibility = Visibility.Hidden;
			Bright_Metal_Finish_Center.Visibility = Visibility.Hidden;
			Bright_Metal_Finish_Left.Visibility = Visibility.Hidden;
			Bright_Metal_Right.Visibility = Visibility.Hidden;
			Antique_Metal_Finish_Center.Visibility = Visibility.Hidden;
			Antique_Metal_Finish_Left.Visibility = Visibility.Hidden;
			Antique_Metal_Finish_Right.Visibility = Visibility.Hidden;
			Anodized_Aluminum_Finish_Center.Visibility = Visibility.Hidden;
			Anodized_Aluminum_Finish_Left.Visibility = Visibility.Hidden;
			Anodized_Aluminum_Right.Visibility = Visibility.Hidden;
			Satin_Metal_Finish_Part1_Center.Visibility = Visibility.Hidden;
			Satin_Metal_Finish_Part1_Left.Visibility = Visibility.Hidden;
			Satin_Metal_Finish_Part1_Right.Visibility = Visibility.Hidden;
			Satin_Metal_Finish_Part2_Center.Visibility = Visibility.Hidden;
			Satin_Metal_Finish_Part2_Left.Visibility = Visibility.Hidden;
			Satin_Metal_Finish_Part2_Right.Visibility = Visibility.Hidden;
			Satin_Metal_Finish_Part3_Center.Visibility = Visibility.Hidden;
			Satin_Metal_Finish_Part3_Left.Visibility = Visibility.Hidden;
			Satin_Metal_Finish_Part3_Right.Visibility = Visibility.Hidden;
			Satin_Metal_Finish_Part4_Center.Visibility = Visibility.Hidden;
			Satin_Metal_Finish_Part4_Right.Visibility = Visibility.Hidden;
		}
		 
    }
}
