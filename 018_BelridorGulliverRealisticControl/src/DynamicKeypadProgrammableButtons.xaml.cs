/*
 * Shows a design-tool keypad face that matches the touch button kit recorded in the keypad's
 * engravings. When the base class asks for an engraving refresh, UpdateEngravings reads the kit
 * from the fourth engraving, or uses Empty when there is none. UpdateTouchButtonEngraving then
 * publishes the engravings for that kit's buttons through DKPTouchButtonEngravings.
 * ChangeButtonKit hides every touch button, shows the ones the kit has and selects the first of
 * them. The two kit switches share one pairing of engraving keys to buttons, so a kit added or
 * changed in one must be changed the same way in the other.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.InfoObjects.ModelInfo;


namespace Belridor.Gulliver.RealisticControls
{
    [TemplateVisualState(Name = "NoActivationHintsState", GroupName = "ActivationStates")]
    [TemplateVisualState(Name = "ShowActivationHintsState", GroupName = "ActivationStates")]
    public partial class DynamicKeypadProgrammableButtons : RealisticProgrammableDevice
    {
        /// <summary>
        /// Relative path of the resource dictionary, handed to the base constructor before this
        /// control's own XAML is loaded.
        /// </summary>
        private const string ResourceDictionaryName = "DynamicKeypad/DynamicKeypadResources.xaml";

        /// <summary>
        /// The base constructor runs with the dictionary name before InitializeComponent.
        /// </summary>
        public DynamicKeypadProgrammableButtons() : base(ResourceDictionaryName)
        {
            // Assigns the named RadioButtons that ChangeButtonKit shows, hides and selects; they
            // stay null until this call returns.
            this.InitializeComponent();
        }

        /// <summary>
        /// Gets or sets a value indicating the brush with which to color the keypad's button kit.
        /// </summary>
        public Brush ButtonKitColor
        {
            // The metadata default is one white SolidColorBrush instance, shared by every keypad
            // that never sets its own colour.
            get { return (Brush)this.GetValue(ButtonKitColorProperty); }
            // Setting a different brush raises the usual dependency-property change, so anything
            // bound to ButtonKitColor repaints.
            set { this.SetValue(ButtonKitColorProperty, value); }
        }

        /// <summary>
        /// A dependency property indicating the brush with which to color the keypad's button kit.
        /// </summary>
        public static readonly DependencyProperty ButtonKitColorProperty =
            DependencyProperty.Register("ButtonKitColor", typeof(Brush), typeof(DynamicKeypadProgrammableButtons),
                new UIPropertyMetadata(new SolidColorBrush(Colors.White)));

        /// <summary>
        /// This is a dependency property to hold the touch button engravings for the device.
        /// It is set whenever the engravings are updated, so the UI will automatically update when
        /// engraving changes are made.
        /// </summary>
        public IDictionary<uint, EngravingData> DKPTouchButtonEngravings
        {
            // Null until the first engraving refresh; after that it holds only the engravings of
            // the buttons in the current kit.
            get { return (IDictionary<uint, EngravingData>)this.GetValue(DKPTouchButtonEngravingsProperty); }
            // UpdateTouchButtonEngraving always assigns a newly built dictionary, so each refresh
            // is a new reference and bindings are notified. Changing the stored dictionary in
            // place would not be.
            set { this.SetValue(DKPTouchButtonEngravingsProperty, value); }
        }
        /// <summary>
        /// Registered with a null default, so bindings to the face see null until UpdateEngravings
        /// has run once.
        /// </summary>
        public static readonly DependencyProperty DKPTouchButtonEngravingsProperty =
          DependencyProperty.Register("DKPTouchButtonEngravings", typeof(IDictionary<uint, EngravingData>), typeof(DynamicKeypadProgrammableButtons),
          new UIPropertyMetadata(null));

        #region Engraving update and button kit update code

        /// <summary>
        /// Number of leading engravings that belong to the fixed buttons. The fourth engraving in
        /// enumeration order (index 3) carries the touch kit, so a kit is read only when there are
        /// more than 3 engravings.
        /// </summary>
        private const int HardButtonEngravingCount = 3;
        /// <summary>
        /// Engraving Update - This method updates the engraving and button kit for
        /// the component and is called from the base component for engraving updates.
        /// </summary>
        protected override void UpdateEngravings()
        {
            // The base refresh runs first; everything after it reads KeypadButtonEngravings as it
            // stands once the base call has returned.
            base.UpdateEngravings();

            // find the touch button kit engraving and update the dependency property to force a redraw of the device
            var newButtonKit = ModelAppearanceType.DynamicKeypadButtonKits.Empty;
            // code assumes the first 3 engravings are the hard buttons 
            // and any remaining engravings are the touch buttons in expected order
            if (KeypadButtonEngravings != null && KeypadButtonEngravings.Count > HardButtonEngravingCount)
            {
                // capture the touch button kit
                var engravingData = new List<EngravingData>(KeypadButtonEngravings.Values);
                // Copies the values in the map's enumeration order and takes the one at index 3.
                // With, say, 9 engravings, the first three are the fixed buttons and the fourth
                // supplies the kit.
                var modelAppearance = engravingData[HardButtonEngravingCount].ModelAppearance;
                // A fourth engraving with no appearance leaves the kit at Empty, as do a null map
                // and a map with 3 or fewer entries.
                if (modelAppearance != null)
                {
                    // The appearance is cast straight to the kit enum. A value that no case below
                    // names leaves every touch button hidden and publishes an empty dictionary.
                    newButtonKit = (ModelAppearanceType.DynamicKeypadButtonKits)modelAppearance;
                }
            }

            // Engravings are published before the buttons change. With Empty, no case matches, so
            // KeypadButtonEngravings is never indexed, even when it is null, and an empty
            // dictionary is still published.
            UpdateTouchButtonEngraving(newButtonKit);

            // change the UI to match the new button kit
            ChangeButtonKit(newButtonKit);
        }

        /// <summary>
        /// Brings the visible touch buttons and the selected button into line with the kit. Every
        /// button is hidden first, so each case only needs to list the buttons it shows. For Empty,
        /// or a kit with no case, nothing is shown and SelectedComponent keeps its previous value.
        /// </summary>
        private void ChangeButtonKit(ModelAppearanceType.DynamicKeypadButtonKits newButtonKit)
        {
            // Hidden, unlike Collapsed, keeps each button's layout space, so the buttons that stay
            // visible do not shift when the kit changes.
            Button1.Visibility = Visibility.Hidden;
            Button2.Visibility = Visibility.Hidden;
            Button3.Visibility = Visibility.Hidden;
            Button3Raise.Visibility = Visibility.Hidden;
            Button3Lower.Visibility = Visibility.Hidden;
            Button4.Visibility = Visibility.Hidden;
            Button5.Visibility = Visibility.Hidden;
            Button6.Visibility = Visibility.Hidden;
            Button6IR.Visibility = Visibility.Hidden;
            Button7.Visibility = Visibility.Hidden;
            Button7Raise.Visibility = Visibility.Hidden;
            Button7Lower.Visibility = Visibility.Hidden;

            // There is no default branch. Any kit not listed here leaves the face with no touch
            // buttons shown.
            switch (newButtonKit)
            {
                // Each case shows the same buttons whose engravings the matching case in
                // UpdateTouchButtonEngraving publishes. Here Button4 pairs with engraving key 7.
                case ModelAppearanceType.DynamicKeypadButtonKits.One:
                    Button4.Visibility = Visibility.Visible;
                    // Each case selects the lowest-numbered visible button, so the selection is
                    // never left on a button that was just hidden.
                    this.SelectedComponent = Button4;
                    break;
                // Button7Raise and Button7Lower pair with keys 13 and 14, which the Two case
                // publishes together with key 7.
                case ModelAppearanceType.DynamicKeypadButtonKits.Two:
                    Button4.Visibility = Visibility.Visible;
                    Button7Raise.Visibility = Visibility.Visible;
                    Button7Lower.Visibility = Visibility.Visible;
                    this.SelectedComponent = Button4;
                    break;
                // Button3 and Button5 pair with keys 6 and 8. Button4 is not shown, so Button3
                // becomes the selection.
                case ModelAppearanceType.DynamicKeypadButtonKits.Three:
                    Button3.Visibility = Visibility.Visible;
                    Button5.Visibility = Visibility.Visible;
                    this.SelectedComponent = Button3;
                    break;
                // Shows keys 5, 7, 13 and 14 as Button2, Button4 and the Button7 raise/lower pair.
                // Button2 is the first of them, so it is selected.
                case ModelAppearanceType.DynamicKeypadButtonKits.Four:
                    Button2.Visibility = Visibility.Visible;
                    Button4.Visibility = Visibility.Visible;
                    Button7Raise.Visibility = Visibility.Visible;
                    Button7Lower.Visibility = Visibility.Visible;
                    this.SelectedComponent = Button2;
                    break;
                // Shows three buttons, Button2, Button4 and Button6, which pair with engraving
                // keys 5, 7 and 9.
                case ModelAppearanceType.DynamicKeypadButtonKits.Five:
                    Button2.Visibility = Visibility.Visible;
                    Button4.Visibility = Visibility.Visible;
                    Button6.Visibility = Visibility.Visible;
                    this.SelectedComponent = Button2;
                    break;
                // From Six on, Button1 (key 4) is present, so it is the selection for every
                // remaining case.
                case ModelAppearanceType.DynamicKeypadButtonKits.Six:
                    Button1.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Visible;
                    Button5.Visibility = Visibility.Visible;
                    Button7Raise.Visibility = Visibility.Visible;
                    Button7Lower.Visibility = Visibility.Visible;
                    this.SelectedComponent = Button1;
                    break;
                // Button7 alone (key 10) stands in place of the Button7 raise/lower pair used by
                // Six.
                case ModelAppearanceType.DynamicKeypadButtonKits.Seven:
                    Button1.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Visible;
                    Button5.Visibility = Visibility.Visible;
                    Button7.Visibility = Visibility.Visible;
                    this.SelectedComponent = Button1;
                    break;
                // Button1 to Button4 (keys 4 to 7) plus the Button7 raise/lower pair (keys 13 and
                // 14).
                case ModelAppearanceType.DynamicKeypadButtonKits.Eight:
                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Visible;
                    Button4.Visibility = Visibility.Visible;
                    Button7Raise.Visibility = Visibility.Visible;
                    Button7Lower.Visibility = Visibility.Visible;
                    this.SelectedComponent = Button1;
                    break;
                // Button2 to Button6 (keys 5 to 9). Button1 is absent here, so Button2 is
                // selected.
                case ModelAppearanceType.DynamicKeypadButtonKits.Nine:
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Visible;
                    Button4.Visibility = Visibility.Visible;
                    Button5.Visibility = Visibility.Visible;
                    Button6.Visibility = Visibility.Visible;
                    this.SelectedComponent = Button2;
                    break;
                // Button1 to Button5 (keys 4 to 8) plus the raise/lower pair, seven buttons in
                // all.
                case ModelAppearanceType.DynamicKeypadButtonKits.Ten:
                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Visible;
                    Button4.Visibility = Visibility.Visible;
                    Button5.Visibility = Visibility.Visible;
                    Button7Raise.Visibility = Visibility.Visible;
                    Button7Lower.Visibility = Visibility.Visible;
                    this.SelectedComponent = Button1;
                    break;
                // Button1 to Button6 (keys 4 to 9), with no bottom button.
                case ModelAppearanceType.DynamicKeypadButtonKits.Eleven:
                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Visible;
                    Button4.Visibility = Visibility.Visible;
                    Button5.Visibility = Visibility.Visible;
                    Button6.Visibility = Visibility.Visible;
                    this.SelectedComponent = Button1;
                    break;
                // Eight buttons, the largest set along with Hui_M: Button1 to Button6 plus the
                // Button7 raise/lower pair.
                case ModelAppearanceType.DynamicKeypadButtonKits.Twelve:
                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Visible;
                    Button4.Visibility = Visibility.Visible;
                    Button5.Visibility = Visibility.Visible;
                    Button6.Visibility = Visibility.Visible;
                    Button7Raise.Visibility = Visibility.Visible;
                    Button7Lower.Visibility = Visibility.Visible;
                    this.SelectedComponent = Button1;
                    break;
                // Button1 to Button7 (keys 4 to 10), each as a single button.
                case ModelAppearanceType.DynamicKeypadButtonKits.Thirteen:
                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Visible;
                    Button4.Visibility = Visibility.Visible;
                    Button5.Visibility = Visibility.Visible;
                    Button6.Visibility = Visibility.Visible;
                    Button7.Visibility = Visibility.Visible;
                    this.SelectedComponent = Button1;
                    break;
                // Skips Button5 (key 8); the published keys are 4, 5, 6, 7, 9, 13 and 14.
                case ModelAppearanceType.DynamicKeypadButtonKits.Fourteen:
                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Visible;
                    Button4.Visibility = Visibility.Visible;
                    Button6.Visibility = Visibility.Visible;
                    Button7Raise.Visibility = Visibility.Visible;
                    Button7Lower.Visibility = Visibility.Visible;
                    this.SelectedComponent = Button1;
                    break;
                    // Skips Button4 (key 7) and ends with the single Button7 (key 10).
                    case ModelAppearanceType.DynamicKeypadButtonKits.Five_M:
                        Button1.Visibility = Visibility.Visible;
                        Button2.Visibility = Visibility.Visible;
                        Button3.Visibility = Visibility.Visible;
                        Button5.Visibility = Visibility.Visible;
                        Button6.Visibility = Visibility.Visible;
                        Button7.Visibility = Visibility.Visible;
                        this.SelectedComponent = Button1;
                        break;
                    // Like Five_M, but with the Button7 raise/lower pair (keys 13 and 14) in place
                    // of Button7.
                    case ModelAppearanceType.DynamicKeypadButtonKits.BRL_M:
                        Button1.Visibility = Visibility.Visible;
                        Button2.Visibility = Visibility.Visible;
                        Button3.Visibility = Visibility.Visible;
                        Button5.Visibility = Visibility.Visible;
                        Button6.Visibility = Visibility.Visible;
                        Button7Raise.Visibility = Visibility.Visible;
                        Button7Lower.Visibility = Visibility.Visible;
                        this.SelectedComponent = Button1;
                        break;
                    // The only case that shows the Button3 raise/lower pair, which pairs with keys
                    // 11 and 12. It replaces the single Button3 (key 6).
                    case ModelAppearanceType.DynamicKeypadButtonKits.Hui_M:
                        Button1.Visibility = Visibility.Visible;
                        Button2.Visibility = Visibility.Visible;
                        Button3Raise.Visibility = Visibility.Visible;
                        Button3Lower.Visibility = Visibility.Visible;
                        Button5.Visibility = Visibility.Visible;
                        Button6.Visibility = Visibility.Visible;
                        Button7Raise.Visibility = Visibility.Visible;
                        Button7Lower.Visibility = Visibility.Visible;
                        this.SelectedComponent = Button1;
                        break;
                    // Button1, Button2, Button3 and Button6 plus the raise/lower pair, matching
                    // keys 4, 5, 6, 9, 13 and 14.
                    case ModelAppearanceType.DynamicKeypadButtonKits.Four_M:
                        Button1.Visibility = Visibility.Visible;
                        Button2.Visibility = Visibility.Visible;
                        Button3.Visibility = Visibility.Visible;
                        Button6.Visibility = Visibility.Visible;
                        Button7Raise.Visibility = Visibility.Visible;
                        Button7Lower.Visibility = Visibility.Visible;
                        this.SelectedComponent = Button1;
                        break;
            }
        }

        /// <summary>
        /// Builds a new map holding only the engravings of the buttons this kit shows, under their
        /// original keys, and publishes it. Every listed key is read with the indexer, so
        /// KeypadButtonEngravings must hold each key the kit uses. Empty, or a kit with no case,
        /// reads nothing and publishes an empty map.
        /// </summary>
        private void UpdateTouchButtonEngraving(ModelAppearanceType.DynamicKeypadButtonKits newButtonKit)
        {
            // A fresh dictionary on every call, so the assignment at the end always stores a new
            // reference.
            Dictionary<uint, EngravingData> updatedEngravings = new Dictionary<uint, EngravingData>();

            // Keys run from 4 to 14 and each pairs with one touch button: 4 to 10 with Button1 to
            // Button7, 11 and 12 with the Button3 raise/lower pair, and 13 and 14 with the Button7
            // raise/lower pair.
            switch (newButtonKit)
            {
                case ModelAppearanceType.DynamicKeypadButtonKits.One:
                    // Key 7 pairs with Button4, the only button ChangeButtonKit shows for kit One.
                    updatedEngravings.Add(7, KeypadButtonEngravings[7]);
                    break;
                case ModelAppearanceType.DynamicKeypadButtonKits.Two:
                    // Key 7 for Button4, then keys 13 and 14 for the Button7 raise and lower
                    // halves.
                    updatedEngravings.Add(7, KeypadButtonEngravings[7]);
                    updatedEngravings.Add(13, KeypadButtonEngravings[13]);
                    updatedEngravings.Add(14, KeypadButtonEngravings[14]);
                    break;
                case ModelAppearanceType.DynamicKeypadButtonKits.Three:
                    // Keys 6 and 8 match Button3 and Button5.
                    updatedEngravings.Add(6, KeypadButtonEngravings[6]);
                    updatedEngravings.Add(8, KeypadButtonEngravings[8]);
                    break;
                case ModelAppearanceType.DynamicKeypadButtonKits.Four:
                    // Key 5 is Button2, the button ChangeButtonKit selects for this kit.
                    updatedEngravings.Add(5, KeypadButtonEngravings[5]);
                    updatedEngravings.Add(7, KeypadButtonEngravings[7]);
                    updatedEngravings.Add(13, KeypadButtonEngravings[13]);
                    updatedEngravings.Add(14, KeypadButtonEngravings[14]);
                    break;
                case ModelAppearanceType.DynamicKeypadButtonKits.Five:
                    // Keys 5, 7 and 9 for Button2, Button4 and Button6.
                    updatedEngravings.Add(5, KeypadButtonEngravings[5]);
                    updatedEngravings.Add(7, KeypadButtonEngravings[7]);
                    updatedEngravings.Add(9, KeypadButtonEngravings[9]);
                    break;
                case ModelAppearanceType.DynamicKeypadButtonKits.Six:
                    // Key 4 (Button1) appears in every case from Six on.
                    updatedEngravings.Add(4, KeypadButtonEngravings[4]);
                    updatedEngravings.Add(6, KeypadButtonEngravings[6]);
                    updatedEngravings.Add(8, KeypadButtonEngravings[8]);
                    updatedEngravings.Add(13, KeypadButtonEngravings[13]);
                    updatedEngravings.Add(14, KeypadButtonEngravings[14]);
                    break;
                case ModelAppearanceType.DynamicKeypadButtonKits.Seven:
                    // Key 10 is the single Button7.
                    updatedEngravings.Add(4, KeypadButtonEngravings[4]);
                    updatedEngravings.Add(6, KeypadButtonEngravings[6]);
                    updatedEngravings.Add(8, KeypadButtonEngravings[8]);
                    updatedEngravings.Add(10, KeypadButtonEngravings[10]);
                    break;
                case ModelAppearanceType.DynamicKeypadButtonKits.Eight:
                    // Four consecutive keys for Button1 to Button4, then the raise/lower pair.
                    updatedEngravings.Add(4, KeypadButtonEngravings[4]);
                    updatedEngravings.Add(5, KeypadButtonEngravings[5]);
                    updatedEngravings.Add(6, KeypadButtonEngravings[6]);
                    updatedEngravings.Add(7, KeypadButtonEngravings[7]);
                    updatedEngravings.Add(13, KeypadButtonEngravings[13]);
                    updatedEngravings.Add(14, KeypadButtonEngravings[14]);
                    break;
                case ModelAppearanceType.DynamicKeypadButtonKits.Nine:
                    // Keys 5 to 9, with no key 4, since Button1 is absent from this kit.
                    updatedEngravings.Add(5, KeypadButtonEngravings[5]);
                    updatedEngravings.Add(6, KeypadButtonEngravings[6]);
                    updatedEngravings.Add(7, KeypadButtonEngravings[7]);
                    updatedEngravings.Add(8, KeypadButtonEngravings[8]);
                    updatedEngravings.Add(9, KeypadButtonEngravings[9]);
                    break;
                case ModelAppearanceType.DynamicKeypadButtonKits.Ten:
                    // Keys 4 to 8 plus 13 and 14, seven entries in all.
                    updatedEngravings.Add(4, KeypadButtonEngravings[4]);
                    updatedEngravings.Add(5, KeypadButtonEngravings[5]);
                    updatedEngravings.Add(6, KeypadButtonEngravings[6]);
                    updatedEngravings.Add(7, KeypadButtonEngravings[7]);
                    updatedEngravings.Add(8, KeypadButtonEngravings[8]);
                    updatedEngravings.Add(13, KeypadButtonEngravings[13]);
                    updatedEngravings.Add(14, KeypadButtonEngravings[14]);
                    break;
                case ModelAppearanceType.DynamicKeypadButtonKits.Eleven:
                    // Keys 4 to 9 for Button1 to Button6.
                    updatedEngravings.Add(4, KeypadButtonEngravings[4]);
                    updatedEngravings.Add(5, KeypadButtonEngravings[5]);
                    updatedEngravings.Add(6, KeypadButtonEngravings[6]);
                    updatedEngravings.Add(7, KeypadButtonEngravings[7]);
                    updatedEngravings.Add(8, KeypadButtonEngravings[8]);
                    updatedEngravings.Add(9, KeypadButtonEngravings[9]);
                    break;
                case ModelAppearanceType.DynamicKeypadButtonKits.Twelve:
                    // Eight entries, keys 4 to 9 plus 13 and 14.
                    updatedEngravings.Add(4, KeypadButtonEngravings[4]);
                    updatedEngravings.Add(5, KeypadButtonEngravings[5]);
                    updatedEngravings.Add(6, KeypadButtonEngravings[6]);
                    updatedEngravings.Add(7, KeypadButtonEngravings[7]);
                    updatedEngravings.Add(8, KeypadButtonEngravings[8]);
                    updatedEngravings.Add(9, KeypadButtonEngravings[9]);
                    updatedEngravings.Add(13, KeypadButtonEngravings[13]);
                    updatedEngravings.Add(14, KeypadButtonEngravings[14]);
                    break;
                case ModelAppearanceType.DynamicKeypadButtonKits.Thirteen:
                    // Keys 4 to 10, one for each single button Button1 to Button7.
                    updatedEngravings.Add(4, KeypadButtonEngravings[4]);
                    updatedEngravings.Add(5, KeypadButtonEngravings[5]);
                    updatedEngravings.Add(6, KeypadButtonEngravings[6]);
                    updatedEngravings.Add(7, KeypadButtonEngravings[7]);
                    updatedEngravings.Add(8, KeypadButtonEngravings[8]);
                    updatedEngravings.Add(9, KeypadButtonEngravings[9]);
                    updatedEngravings.Add(10, KeypadButtonEngravings[10]);
                    break;
                case ModelAppearanceType.DynamicKeypadButtonKits.Fourteen:
                    // Key 8 is left out, matching the hidden Button5.
                    updatedEngravings.Add(4, KeypadButtonEngravings[4]);
                    updatedEngravings.Add(5, KeypadButtonEngravings[5]);
                    updatedEngravings.Add(6, KeypadButtonEngravings[6]);
                    updatedEngravings.Add(7, KeypadButtonEngravings[7]);
                    updatedEngravings.Add(9, KeypadButtonEngravings[9]);
                    updatedEngravings.Add(13, KeypadButtonEngravings[13]);
                    updatedEngravings.Add(14, KeypadButtonEngravings[14]);
                    break;
                    case ModelAppearanceType.DynamicKeypadButtonKits.Five_M:
                        // Key 7 is left out, matching the hidden Button4; key 10 is Button7.
                        updatedEngravings.Add(4, KeypadButtonEngravings[4]);
                        updatedEngravings.Add(5, KeypadButtonEngravings[5]);
                        updatedEngravings.Add(6, KeypadButtonEngravings[6]);
                        updatedEngravings.Add(8, KeypadButtonEngravings[8]);
                        updatedEngravings.Add(9, KeypadButtonEngravings[9]);
                        updatedEngravings.Add(10, KeypadButtonEngravings[10]);
                        break;
                    case ModelAppearanceType.DynamicKeypadButtonKits.BRL_M:
                        // The same as Five_M except that key 10 gives way to keys 13 and 14.
                        updatedEngravings.Add(4, KeypadButtonEngravings[4]);
                        updatedEngravings.Add(5, KeypadButtonEngravings[5]);
                        updatedEngravings.Add(6, KeypadButtonEngravings[6]);
                        updatedEngravings.Add(8, KeypadButtonEngravings[8]);
                        updatedEngravings.Add(9, KeypadButtonEngravings[9]);
                        updatedEngravings.Add(13, KeypadButtonEngravings[13]);
                        updatedEngravings.Add(14, KeypadButtonEngravings[14]);
                        break;
                    case ModelAppearanceType.DynamicKeypadButtonKits.Hui_M:
                        // Every key may appear only once in a case, because Add throws on a
                        // duplicate key.
                        updatedEngravings.Add(4, KeypadButtonEngravings[4]);
                        updatedEngravings.Add(5, KeypadButtonEngravings[5]);
                        // Keys 11 and 12 are the Button3 raise/lower pair, added before key 8. The
                        // insertion order differs from the key order, but readers look entries up
                        // by key.
                        updatedEngravings.Add(11, KeypadButtonEngravings[11]);
                        updatedEngravings.Add(12, KeypadButtonEngravings[12]);
                        updatedEngravings.Add(8, KeypadButtonEngravings[8]);
                        updatedEngravings.Add(9, KeypadButtonEngravings[9]);
                        updatedEngravings.Add(13, KeypadButtonEngravings[13]);
                        updatedEngravings.Add(14, KeypadButtonEngravings[14]);
                        break;
                    case ModelAppearanceType.DynamicKeypadButtonKits.Four_M:
                        // Keys 4, 5, 6 and 9 plus 13 and 14, one for each button ChangeButtonKit
                        // shows for Four_M.
                        updatedEngravings.Add(4, KeypadButtonEngravings[4]);
                        updatedEngravings.Add(5, KeypadButtonEngravings[5]);
                        updatedEngravings.Add(6, KeypadButtonEngravings[6]);
                        updatedEngravings.Add(9, KeypadButtonEngravings[9]);
                        updatedEngravings.Add(13, KeypadButtonEngravings[13]);
                        updatedEngravings.Add(14, KeypadButtonEngravings[14]);
                        break;
            }

            // Publishing a new instance makes the face's bindings redraw the touch button
            // engravings for the new kit.
            this.DKPTouchButtonEngravings = updatedEngravings;
        }
        #endregion
    }
}
