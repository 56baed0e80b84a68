/*
 * Draws a tabletop keypad whose visible parts follow the ButtonKit dependency property. Setting
 * ButtonKit runs ButtonKitChanged, which shows or collapses the body rectangles for each button
 * column, raise/lower pair and all-on/all-off area. It then moves the Kits visual state group to
 * the matching state and calls ChangeButtonKit. ChangeButtonKit hides every per-kit radio button,
 * shows only the ones that kit uses, and always ends by setting SelectedComponent to
 * Column3Button1. Every named element used here comes from the XAML and is assigned only once
 * InitializeComponent has run in the constructor.
 */
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticTabletopProgrammableKeypad.xaml
    /// </summary>
	[TemplateVisualState(Name = "T15R", GroupName = "Kits")]
	[TemplateVisualState(Name = "T15", GroupName = "Kits")]
	[TemplateVisualState(Name = "T10R", GroupName = "Kits")]
	[TemplateVisualState(Name = "T10", GroupName = "Kits")]
	[TemplateVisualState(Name = "T5R", GroupName = "Kits")]
	[TemplateVisualState(Name = "T5", GroupName = "Kits")]
    [TemplateVisualState(Name = "Empty", GroupName = "Kits")]

    public partial class RealisticTabletopProgrammableKeypad : RealisticProgrammableDevice
    {
        /// <summary>
        /// Relative path of the keypad's resource dictionary, the same text the constructor passes
        /// to the base class.
        /// </summary>
        private const string ResourceDictionaryName = "TabletopKeypad/TabletopKeypadResources.xaml";

        /// <summary>
        /// The default is NoKitSelected, and WPF runs ButtonKitChanged only when the value actually
        /// changes. A new keypad therefore keeps the visibilities written in its XAML until a real
        /// kit is assigned. Assigning the kit it already has runs no code.
        /// </summary>
        public static readonly DependencyProperty ButtonKitProperty = DependencyProperty.Register(
            "ButtonKit", 
            typeof(ModelAppearanceType.seeTouchTabletopKeypadKits), 
            typeof(RealisticTabletopProgrammableKeypad), 
            new UIPropertyMetadata(ModelAppearanceType.seeTouchTabletopKeypadKits.NoKitSelected, ButtonKitChanged));
		/// <summary>
		/// CLR wrapper over ButtonKitProperty, so setting it goes through SetValue and triggers
		/// ButtonKitChanged.
		/// </summary>
		public ModelAppearanceType.seeTouchTabletopKeypadKits ButtonKit
        {
            get { return (ModelAppearanceType.seeTouchTabletopKeypadKits)GetValue(ButtonKitProperty); }
            set { SetValue(ButtonKitProperty, value); }
        }

        /// <summary>
        /// Property-changed callback that applies a kit in three steps: rectangle visibility, then
        /// the named Kits visual state, then per-button visibility through ChangeButtonKit.
        /// </summary>
        private static void ButtonKitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is registered only for this owner type, so d is always a keypad and the
            // cast cannot fail for it.
            RealisticTabletopProgrammableKeypad realisticTabletopProgrammableKeypad = (RealisticTabletopProgrammableKeypad)d;
			// e.NewValue holds the boxed enum value that was just set, so unboxing to the kit enum
			// is exact.
			ModelAppearanceType.seeTouchTabletopKeypadKits newButtonKit = (ModelAppearanceType.seeTouchTabletopKeypadKits)e.NewValue;


            // Each case sets only some of the rectangles. Any rectangle a case leaves out keeps
            // the visibility from the XAML or from the previous kit. For example,
            // ThirdButtonColumnColorRectangle is set by no case. A value outside the listed
            // members matches no case, so no rectangle or state changes, but ChangeButtonKit below
            // still runs.
            switch (newButtonKit)
            {
                
				// Collapses the body, color and raise/lower rectangles of all three columns plus
				// both all-on/all-off rectangles, then selects the Empty state.
				case ModelAppearanceType.seeTouchTabletopKeypadKits.NoKitSelected:
					realisticTabletopProgrammableKeypad.FirstButtonColumnRectangle.Visibility = Visibility.Collapsed;
					realisticTabletopProgrammableKeypad.FirstButtonColumnColorRectangle.Visibility = Visibility.Collapsed;
					realisticTabletopProgrammableKeypad.FirstColumnRaiseLowerRectangle.Visibility = Visibility.Collapsed;
					realisticTabletopProgrammableKeypad.SecondButtonColumnRectangle.Visibility = Visibility.Collapsed;
					realisticTabletopProgrammableKeypad.SecondButtonColumnColorRectangle.Visibility = Visibility.Collapsed;
					realisticTabletopProgrammableKeypad.SecondColumnRaiseLowerRectangle.Visibility = Visibility.Collapsed;
					realisticTabletopProgrammableKeypad.SecondColumnRaiseLowerColorRectangle.Visibility = Visibility.Collapsed;
					realisticTabletopProgrammableKeypad.ThirdButtonColumnRectangle.Visibility = Visibility.Collapsed;
					realisticTabletopProgrammableKeypad.ThirdColumnRaiseLowerRectangle.Visibility = Visibility.Collapsed;
					realisticTabletopProgrammableKeypad.ThirdColumnRaiseLowerColorRectangle.Visibility = Visibility.Collapsed;
					realisticTabletopProgrammableKeypad.AllOnButtonRectangle.Visibility = Visibility.Collapsed;
					realisticTabletopProgrammableKeypad.AllOffButtonRectangle.Visibility = Visibility.Collapsed;
                    // The state name must match one of the Kits names in the TemplateVisualState
                    // attributes and the XAML group exactly. The same holds for every GoToState
                    // call in this switch.
                    realisticTabletopProgrammableKeypad.GoToState("Empty");
                    break;
                
				// Shows all three button columns with their raise/lower rectangles and hides the
				// all-on/all-off rectangles. The color rectangles are not set here.
				case ModelAppearanceType.seeTouchTabletopKeypadKits.T15R:
                    realisticTabletopProgrammableKeypad.FirstButtonColumnRectangle.Visibility = Visibility.Visible;
					realisticTabletopProgrammableKeypad.FirstColumnRaiseLowerRectangle.Visibility = Visibility.Visible;
                    realisticTabletopProgrammableKeypad.SecondButtonColumnRectangle.Visibility = Visibility.Visible;
					realisticTabletopProgrammableKeypad.SecondColumnRaiseLowerRectangle.Visibility = Visibility.Visible;
					realisticTabletopProgrammableKeypad.ThirdButtonColumnRectangle.Visibility = Visibility.Visible;
					realisticTabletopProgrammableKeypad.ThirdColumnRaiseLowerRectangle.Visibility = Visibility.Visible;
					realisticTabletopProgrammableKeypad.AllOnButtonRectangle.Visibility = Visibility.Collapsed;
					realisticTabletopProgrammableKeypad.AllOffButtonRectangle.Visibility = Visibility.Collapsed;
                    realisticTabletopProgrammableKeypad.GoToState("T15R");
                    break;
                
                
                
				// T15 only render one column of raise and lower
				case ModelAppearanceType.seeTouchTabletopKeypadKits.T15:
					realisticTabletopProgrammableKeypad.FirstButtonColumnRectangle.Visibility = Visibility.Visible;
					realisticTabletopProgrammableKeypad.FirstColumnRaiseLowerRectangle.Visibility = Visibility.Visible;
					realisticTabletopProgrammableKeypad.SecondButtonColumnRectangle.Visibility = Visibility.Visible;
					realisticTabletopProgrammableKeypad.SecondColumnRaiseLowerRectangle.Visibility = Visibility.Collapsed;
					realisticTabletopProgrammableKeypad.SecondColumnRaiseLowerColorRectangle.Visibility = Visibility.Collapsed;
					realisticTabletopProgrammableKeypad.ThirdButtonColumnRectangle.Visibility = Visibility.Visible;
					realisticTabletopProgrammableKeypad.ThirdColumnRaiseLowerRectangle.Visibility = Visibility.Collapsed;
					realisticTabletopProgrammableKeypad.ThirdColumnRaiseLowerColorRectangle.Visibility = Visibility.Collapsed;
					realisticTabletopProgrammableKeypad.AllOnButtonRectangle.Visibility = Visibility.Visible;
					realisticTabletopProgrammableKeypad.AllOffButtonRectangle.Visibility = Visibility.Visible;
					realisticTabletopProgrammableKeypad.GoToState("T15");
					break;
                
				// Like T15R without the first column. Its button, color and raise/lower rectangles
				// are all collapsed, and columns two and three keep their raise/lower rectangles.
				case ModelAppearanceType.seeTouchTabletopKeypadKits.T10R:
					realisticTabletopProgrammableKeypad.FirstButtonColumnRectangle.Visibility = Visibility.Collapsed;
					realisticTabletopProgrammableKeypad.FirstButtonColumnColorRectangle.Visibility = Visibility.Collapsed;
					realisticTabletopProgrammableKeypad.FirstColumnRaiseLowerRectangle.Visibility = Visibility.Collapsed;
					realisticTabletopProgrammableKeypad.FirstColumnRaiseLowerColorRectangle.Visibility = Visibility.Collapsed;
					realisticTabletopProgrammableKeypad.SecondButtonColumnRectangle.Visibility = Visibility.Visible;
					realisticTabletopProgrammableKeypad.SecondColumnRaiseLowerRectangle.Visibility = Visibility.Visible;
					realisticTabletopProgrammableKeypad.ThirdButtonColumnRectangle.Visibility = Visibility.Visible;
					realisticTabletopProgrammableKeypad.ThirdColumnRaiseLowerRectangle.Visibility = Visibility.Visible;
					realisticTabletopProgrammableKeypad.AllOnButtonRectangle.Visibility = Visibility.Collapsed;
					realisticTabletopProgrammableKeypad.AllOffButtonRectangle.Visibility = Visibility.Collapsed;
					realisticTabletopProgrammableKeypad.GoToState("T10R");
					break;
                
				// Hides the first button column but keeps its raise/lower rectangle. Shows columns
				// two and three without their raise/lower rectangles, plus the all-on/all-off
				// rectangles.
				case ModelAppearanceType.seeTouchTabletopKeypadKits.T10:
					realisticTabletopProgrammableKeypad.FirstButtonColumnRectangle.Visibility = Visibility.Collapsed;
					realisticTabletopProgrammableKeypad.FirstButtonColumnColorRectangle.Visibility = Visibility.Collapsed;
					realisticTabletopProgrammableKeypad.FirstColumnRaiseLowerRectangle.Visibility = Visibility.Visible;
					realisticTabletopProgrammableKeypad.SecondButtonColumnRectangle.Visibility = Visibility.Visible;
					realisticTabletopProgrammableKeypad.SecondColumnRaiseLowerRectangle.Visibility = Visibility.Collapsed;
					realisticTabletopProgrammableKeypad.SecondColumnRaiseLowerColorRectangle.Visibility = Visibility.Collapsed;
					realisticTabletopProgrammableKeypad.ThirdButtonColumnRectangle.Visibility = Visibility.Visible;
					realisticTabletopProgrammableKeypad.ThirdColumnRaiseLowerRectangle.Visibility = Visibility.Collapsed;
					realisticTabletopProgrammableKeypad.ThirdColumnRaiseLowerColorRectangle.Visibility = Visibility.Collapsed;
					realisticTabletopProgrammableKeypad.AllOnButtonRectangle.Visibility = Visibility.Visible;
					realisticTabletopProgrammableKeypad.AllOffButtonRectangle.Visibility = Visibility.Visible;
					realisticTabletopProgrammableKeypad.GoToState("T10");
					break;
                
				// Leaves only the third column and its raise/lower rectangle visible. Every first-
				// and second-column rectangle, color ones included, is collapsed, and
				// all-on/all-off are hidden.
				case ModelAppearanceType.seeTouchTabletopKeypadKits.T5R:
					realisticTabletopProgrammableKeypad.FirstButtonColumnRectangle.Visibility = Visibility.Collapsed;
					realisticTabletopProgrammableKeypad.FirstButtonColumnColorRectangle.Visibility = Visibility.Collapsed;
					realisticTabletopProgrammableKeypad.FirstColumnRaiseLowerRectangle.Visibility = Visibility.Collapsed;
					realisticTabletopProgrammableKeypad.FirstColumnRaiseLowerColorRectangle.Visibility = Visibility.Collapsed;
					realisticTabletopProgrammableKeypad.SecondButtonColumnRectangle.Visibility = Visibility.Collapsed;
					realisticTabletopProgrammableKeypad.SecondButtonColumnColorRectangle.Visibility = Visibility.Collapsed;
					realisticTabletopProgrammableKeypad.SecondColumnRaiseLowerRectangle.Visibility = Visibility.Collapsed;
					realisticTabletopProgrammableKeypad.SecondColumnRaiseLowerColorRectangle.Visibility = Visibility.Collapsed;
					realisticTabletopProgrammableKeypad.ThirdButtonColumnRectangle.Visibility = Visibility.Visible;
					realisticTabletopProgrammableKeypad.ThirdColumnRaiseLowerRectangle.Visibility = Visibility.Visible;
					realisticTabletopProgrammableKeypad.AllOnButtonRectangle.Visibility = Visibility.Collapsed;
					realisticTabletopProgrammableKeypad.AllOffButtonRectangle.Visibility = Visibility.Collapsed;
					realisticTabletopProgrammableKeypad.GoToState("T5R");
					break;
                
				// Shows the first-column raise/lower rectangle, the third button column and the
				// all-on/all-off rectangles. Every other column rectangle listed here is
				// collapsed.
				case ModelAppearanceType.seeTouchTabletopKeypadKits.T5:
					realisticTabletopProgrammableKeypad.FirstButtonColumnRectangle.Visibility = Visibility.Collapsed;
					realisticTabletopProgrammableKeypad.FirstButtonColumnColorRectangle.Visibility = Visibility.Collapsed;
					realisticTabletopProgrammableKeypad.FirstColumnRaiseLowerRectangle.Visibility = Visibility.Visible;
					realisticTabletopProgrammableKeypad.SecondButtonColumnRectangle.Visibility = Visibility.Collapsed;
					realisticTabletopProgrammableKeypad.SecondButtonColumnColorRectangle.Visibility = Visibility.Collapsed;
					realisticTabletopProgrammableKeypad.SecondColumnRaiseLowerRectangle.Visibility = Visibility.Collapsed;
					realisticTabletopProgrammableKeypad.SecondColumnRaiseLowerColorRectangle.Visibility = Visibility.Collapsed;
					realisticTabletopProgrammableKeypad.ThirdButtonColumnRectangle.Visibility = Visibility.Visible;
					realisticTabletopProgrammableKeypad.ThirdColumnRaiseLowerRectangle.Visibility = Visibility.Collapsed;
					realisticTabletopProgrammableKeypad.ThirdColumnRaiseLowerColorRectangle.Visibility = Visibility.Collapsed;
					realisticTabletopProgrammableKeypad.AllOnButtonRectangle.Visibility = Visibility.Visible;
					realisticTabletopProgrammableKeypad.AllOffButtonRectangle.Visibility = Visibility.Visible;
					realisticTabletopProgrammableKeypad.GoToState("T5");
					break;
                
            }
            // Runs after the switch for every value, NoKitSelected and unlisted values included,
            // so the button set always matches the kit just set.
            realisticTabletopProgrammableKeypad.ChangeButtonKit(newButtonKit);
        }

        /// <summary>
        /// Starts from a known state by collapsing every button that any kit can show, then turns
        /// on only the current kit's buttons. Without the reset, going from T15R to T5R would leave
        /// Column1Button1 through Column1Button5 visible.
        /// </summary>
        private void ChangeButtonKit(ModelAppearanceType.seeTouchTabletopKeypadKits newButtonKit)
        {
            Column1Button1.Visibility = Visibility.Collapsed;
            Column1Button2.Visibility = Visibility.Collapsed;
            Column1Button3.Visibility = Visibility.Collapsed;
            Column1Button4.Visibility = Visibility.Collapsed;
            Column1Button5.Visibility = Visibility.Collapsed;
            Column1ButtonRaise.Visibility = Visibility.Collapsed;
            Column1ButtonLower.Visibility = Visibility.Collapsed;

            Column2Button1.Visibility = Visibility.Collapsed;
            Column2Button2.Visibility = Visibility.Collapsed;
            Column2Button3.Visibility = Visibility.Collapsed;
            Column2Button4.Visibility = Visibility.Collapsed;
            Column2Button5.Visibility = Visibility.Collapsed;
            Column2Button6.Visibility = Visibility.Collapsed;
            Column2ButtonRaise.Visibility = Visibility.Collapsed;
            Column2ButtonLower.Visibility = Visibility.Collapsed;

            // Column3Button1 through Column3Button5 are never touched here. Every kit, including
            // NoKitSelected, keeps them at whatever visibility they already had.
            Column3Button6.Visibility = Visibility.Collapsed;
            Column3ButtonRaise.Visibility = Visibility.Collapsed;
            Column3ButtonLower.Visibility = Visibility.Collapsed;
			
            // NoKitSelected and any unlisted value have no case, so every button reset above stays
            // collapsed. Across the cases, kits without the R suffix show Column2Button6 and
            // Column3Button6. Kits with the R suffix show the column-three raise and lower buttons
            // instead.
            switch (newButtonKit)
            {
                
                
                // Shows five buttons plus raise/lower in column one, five buttons plus raise/lower
                // in column two, and raise/lower in column three.
                case ModelAppearanceType.seeTouchTabletopKeypadKits.T15R:
					Column1Button1.Visibility= Visibility.Visible;
					Column1Button2.Visibility= Visibility.Visible;
					Column1Button3.Visibility= Visibility.Visible;
					Column1Button4.Visibility= Visibility.Visible;
					Column1Button5.Visibility= Visibility.Visible;
					Column1ButtonRaise.Visibility= Visibility.Visible;
					Column1ButtonLower.Visibility= Visibility.Visible;
					Column2Button1.Visibility= Visibility.Visible;
					Column2Button2.Visibility= Visibility.Visible;
					Column2Button3.Visibility= Visibility.Visible;
					Column2Button4.Visibility= Visibility.Visible;
					Column2Button5.Visibility= Visibility.Visible;
					Column2ButtonRaise.Visibility= Visibility.Visible;
					Column2ButtonLower.Visibility= Visibility.Visible;
					Column3ButtonRaise.Visibility= Visibility.Visible;
					Column3ButtonLower.Visibility= Visibility.Visible;
                    break;
                
                
				// Same first two columns as T15R but without column-two raise/lower. Adds
				// Column2Button6 and Column3Button6, and column three shows no raise/lower.
				case ModelAppearanceType.seeTouchTabletopKeypadKits.T15:
					Column1Button1.Visibility= Visibility.Visible;
					Column1Button2.Visibility= Visibility.Visible;
					Column1Button3.Visibility= Visibility.Visible;
					Column1Button4.Visibility= Visibility.Visible;
					Column1Button5.Visibility= Visibility.Visible;
					Column1ButtonRaise.Visibility= Visibility.Visible;
					Column1ButtonLower.Visibility= Visibility.Visible;
					Column2Button1.Visibility= Visibility.Visible;
					Column2Button2.Visibility= Visibility.Visible;
					Column2Button3.Visibility= Visibility.Visible;
					Column2Button4.Visibility= Visibility.Visible;
					Column2Button5.Visibility= Visibility.Visible;
					Column2Button6.Visibility= Visibility.Visible;
					Column3Button6.Visibility= Visibility.Visible;
					break;
                
				
				// Column two's five buttons with raise/lower, plus column three's raise/lower.
				// Column one stays fully hidden.
				case ModelAppearanceType.seeTouchTabletopKeypadKits.T10R:
					Column2Button1.Visibility= Visibility.Visible;
					Column2Button2.Visibility= Visibility.Visible;
					Column2Button3.Visibility= Visibility.Visible;
					Column2Button4.Visibility= Visibility.Visible;
					Column2Button5.Visibility= Visibility.Visible;
					Column2ButtonRaise.Visibility= Visibility.Visible;
					Column2ButtonLower.Visibility= Visibility.Visible;
					Column3ButtonRaise.Visibility= Visibility.Visible;
					Column3ButtonLower.Visibility= Visibility.Visible;
					break;
                
				
				// Only the raise/lower pair of column one, column two's six buttons, and
				// Column3Button6.
				case ModelAppearanceType.seeTouchTabletopKeypadKits.T10:
					Column1ButtonRaise.Visibility= Visibility.Visible;
					Column1ButtonLower.Visibility= Visibility.Visible;
					Column2Button1.Visibility= Visibility.Visible;
					Column2Button2.Visibility= Visibility.Visible;
					Column2Button3.Visibility= Visibility.Visible;
					Column2Button4.Visibility= Visibility.Visible;
					Column2Button5.Visibility= Visibility.Visible;
					Column2Button6.Visibility= Visibility.Visible;
					Column3Button6.Visibility= Visibility.Visible;
					break;
                
				
				// Only column three's raise and lower buttons are turned on here.
				case ModelAppearanceType.seeTouchTabletopKeypadKits.T5R:
					Column3ButtonRaise.Visibility= Visibility.Visible;
					Column3ButtonLower.Visibility= Visibility.Visible;
					break;
                
				
				// Column one's raise/lower pair plus Column2Button6 and Column3Button6.
				case ModelAppearanceType.seeTouchTabletopKeypadKits.T5:
					Column1ButtonRaise.Visibility= Visibility.Visible;
					Column1ButtonLower.Visibility= Visibility.Visible;
					Column2Button6.Visibility= Visibility.Visible;
					Column3Button6.Visibility= Visibility.Visible;
					break;
            }
            // Runs after every kit, even NoKitSelected. Column3Button1 is the one button here that
            // none of the reset steps ever collapses.
            SelectedComponent = Column3Button1;
        }

        /// <summary>
        /// Has no change callback, so assigning a brush runs no code in this class. The default
        /// white brush is a single instance that every keypad shares until it is given its own.
        /// </summary>
        public static readonly DependencyProperty ButtonKitColorProperty = DependencyProperty.Register(
            "ButtonKitColor",
            typeof(Brush),
            typeof(RealisticTabletopProgrammableKeypad),
            new UIPropertyMetadata(new SolidColorBrush(Colors.White)));

        /// <summary>
        /// CLR wrapper over ButtonKitColorProperty.
        /// </summary>
        public Brush ButtonKitColor

        {
            get { return (Brush)GetValue(ButtonKitColorProperty); }
            set { SetValue(ButtonKitColorProperty, value); }
        }

        /// <summary>
        /// The base class receives the resource path before InitializeComponent runs.
        /// InitializeComponent assigns the rectangles and radio buttons that ButtonKitChanged and
        /// ChangeButtonKit rely on.
        /// </summary>
        public RealisticTabletopProgrammableKeypad() : base("TabletopKeypad/TabletopKeypadResources.xaml")
        {
            InitializeComponent();
        }
    }
}
