/*
 * Draws a slim keypad whose face art, button colour areas, clickable buttons and engraving boxes
 * are rearranged each time the ButtonKit dependency property changes. The change callback picks a
 * drawing brush, sizes the device, then shows, hides and positions the colour rectangles and
 * engraving text boxes for the five-, ten-, fifteen-button or IR kit. For the first device in a
 * gang it also points the parent list box at that device's first engraving slot. Only in the
 * EngravableOnMouseOver engraving mode does it then call ChangeButtonKit, which places the
 * selectable radio buttons over the colour areas and picks a starting button. The engraving boxes
 * share a style whose handlers send focus to slot selection and each text edit to a length check
 * against the bound EngravingData.
 */
#region Using Directive

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.ModelViews;

#endregion

namespace Belridor.Gulliver.RealisticControls
{
    [TemplateVisualState(Name = "NoActivationHintsState", GroupName = "ActivationStates")]
    [TemplateVisualState(Name = "ShowActivationHintsState", GroupName = "ActivationStates")]
    public partial class RealisticHWISlimButtonKeypadProgrammableDevice : RealisticProgrammableDevice
    {
        /// <summary>
        /// Relative path handed to the base constructor. The DrawingBrush keys that the change
        /// callback looks up with FindResource have to be reachable from this control, because
        /// FindResource throws when a key is not found.
        /// </summary>
        private const string ResourceDictionaryName = "HWISlimButtonKeypad/HWISlimButtonKeypadResources.xaml";

        /// <summary>
        /// Height of the Device rectangle from the XAML, restored for every kit before the IR kit
        /// sets its own.
        /// </summary>
        private double deviceDefaultHeight;

        /// <summary>
        /// Selects the keypad kit. WPF runs the change callback only when the effective value
        /// actually changes, so assigning the current kit again does no layout work. The default is
        /// the enum value 0, and because no callback fires for a default, the XAML layout stays in
        /// place until a different kit is assigned.
        /// </summary>
        public ModelAppearanceType.ArchitraveKeypads ButtonKit
        {
            get { return (ModelAppearanceType.ArchitraveKeypads)GetValue(ButtonKitProperty); }
            set { SetValue(ButtonKitProperty, value); }
        }

        /// <summary>
        /// AffectsRender asks WPF to re-render on change, in addition to the element-by-element
        /// rearrangement done in ButtonKitChanged.
        /// </summary>
        public static readonly DependencyProperty ButtonKitProperty =
            DependencyProperty.Register("ButtonKit", typeof(ModelAppearanceType.ArchitraveKeypads), typeof(RealisticHWISlimButtonKeypadProgrammableDevice),
            new FrameworkPropertyMetadata((ModelAppearanceType.ArchitraveKeypads)0, FrameworkPropertyMetadataOptions.AffectsRender, new PropertyChangedCallback(ButtonKitChanged)));

        /// <summary>
        /// Static change callback. The cast of d always succeeds because the property is registered
        /// only on this control type, and the named element fields it touches are filled by
        /// InitializeComponent.
        /// </summary>
        private static void ButtonKitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var rhslimbkp = (RealisticHWISlimButtonKeypadProgrammableDevice)d;
            // Only the new kit is read. The layout is rebuilt from it without looking at which kit
            // came before.
            ModelAppearanceType.ArchitraveKeypads newButtonKit = (ModelAppearanceType.ArchitraveKeypads)e.NewValue;

            // Walks up the visual tree and gives null when no RealisticControlStationListBox is an
            // ancestor. In that case the engraving-slot preselection in each case is skipped.
            RealisticControlStationListBox parentListBox = (RealisticControlStationListBox)UIHelper.FindVisualParent<RealisticControlStationListBox>(rhslimbkp);
            // The as cast gives null when DataContext is unset or of another type, which also
            // skips the preselection.
            ControlStationDeviceModelView context = rhslimbkp.DataContext as ControlStationDeviceModelView;

            // Baseline size for the 5B and 10B kits, which set no width of their own. Without
            // this reset they would keep 97 or 200 from an earlier IR or 15B kit, and every
            // regular kit would keep the IR kit's height of 210.
            rhslimbkp.Device.Width = 150;
            rhslimbkp.Device.Height = rhslimbkp.deviceDefaultHeight;

            // Baseline canvas visibility for the regular kits. The IR case below overrides it, so
            // the regular kits do not keep the canvases an earlier IR kit showed or hid.
            rhslimbkp.InsertCanvas.Visibility = Visibility.Hidden;
            rhslimbkp.FaceplateColorRectangle.Visibility = Visibility.Visible;
            rhslimbkp.Slim5IRButtonDetails.Visibility = Visibility.Hidden;
            rhslimbkp.Slim5IREditableFaceplateEngravingControls.Visibility = Visibility.Hidden;
            rhslimbkp.SlimButtons.Visibility = Visibility.Visible;
            rhslimbkp.ButtonColorCanvas.Visibility = Visibility.Visible;
            rhslimbkp.EditableFaceplateEngravingControls.Visibility = Visibility.Visible;

            // Every button case sets the face brush first, then the colour rectangles, then the
            // engraving box positions, and finally does the gang preselection. The IR case
            // replaces the regular canvases instead.
            switch (newButtonKit)
            {
                // Narrow IR face, 97 by 210. Shows the insert canvas and the IR button and
                // engraving canvases, and hides the faceplate colour, the regular buttons, their
                // colour canvas and the regular engraving boxes. This case preselects no engraving
                // slot.
                case ModelAppearanceType.ArchitraveKeypads.HWISlim5BWithIR:
                    rhslimbkp.Device.Width = 97;
                    rhslimbkp.Device.Height = 210;

                    rhslimbkp.InsertCanvas.Visibility = Visibility.Visible;
                    rhslimbkp.FaceplateColorRectangle.Visibility = Visibility.Hidden;
                    rhslimbkp.Slim5IRButtonDetails.Visibility = Visibility.Visible;
                    rhslimbkp.Slim5IREditableFaceplateEngravingControls.Visibility = Visibility.Visible;
                    rhslimbkp.SlimButtons.Visibility = Visibility.Hidden;
                    rhslimbkp.ButtonColorCanvas.Visibility = Visibility.Hidden;
                    rhslimbkp.EditableFaceplateEngravingControls.Visibility = Visibility.Hidden;

                    // If the resource exists but is not a DrawingBrush, the as cast leaves Fill
                    // null rather than throwing.
                    rhslimbkp.Device.Fill = rhslimbkp.FindResource("HWISlim5B-WithIR-DrawingBrush") as DrawingBrush;
                    break;

                // One right-hand column on the 150-wide face. Colour rectangles 1 to 10 are
                // hidden, and 11 to 15 move to x = 92 with width 32, so the column spans 92 to
                // 124.
                case ModelAppearanceType.ArchitraveKeypads.HWISlim5B:

                    rhslimbkp.Device.Fill = rhslimbkp.FindResource("HWISlimButtonKeypad5BDrawingBrush") as DrawingBrush;

                    rhslimbkp.Button1ColorRectangle.Visibility = Visibility.Hidden;
                    rhslimbkp.Button2ColorRectangle.Visibility = Visibility.Hidden;
                    rhslimbkp.Button3ColorRectangle.Visibility = Visibility.Hidden;
                    rhslimbkp.Button4ColorRectangle.Visibility = Visibility.Hidden;
                    rhslimbkp.Button5ColorRectangle.Visibility = Visibility.Hidden;
                    rhslimbkp.Button6ColorRectangle.Visibility = Visibility.Hidden;
                    rhslimbkp.Button7ColorRectangle.Visibility = Visibility.Hidden;
                    rhslimbkp.Button8ColorRectangle.Visibility = Visibility.Hidden;
                    rhslimbkp.Button9ColorRectangle.Visibility = Visibility.Hidden;
                    rhslimbkp.Button10ColorRectangle.Visibility = Visibility.Hidden;

                    // Rows step down by about 18 units, from y = 37 to y = 108. The master pair
                    // sits below them at y = 126.
                    rhslimbkp.Button11ColorRectangle.Margin = new Thickness(92, 37, 0, 0);
                    rhslimbkp.Button12ColorRectangle.Margin = new Thickness(92, 55, 0, 0);
                    rhslimbkp.Button13ColorRectangle.Margin = new Thickness(92, 73, 0, 0);
                    rhslimbkp.Button14ColorRectangle.Margin = new Thickness(92, 90, 0, 0);
                    rhslimbkp.Button15ColorRectangle.Margin = new Thickness(92, 108, 0, 0);

                    rhslimbkp.Button11ColorRectangle.Width = 32;
                    rhslimbkp.Button12ColorRectangle.Width = 32;
                    rhslimbkp.Button13ColorRectangle.Width = 32;
                    rhslimbkp.Button14ColorRectangle.Width = 32;
                    rhslimbkp.Button15ColorRectangle.Width = 32;

                    // The masters sit under the two columns used by the ten-button kit, at x = 32
                    // and x = 94, even though only the right column holds buttons here.
                    rhslimbkp.MasterButton1ColorRectangle.Margin = new Thickness(32, 126, 0, 0);
                    rhslimbkp.MasterButton1ColorRectangle.Width = 30;

                    rhslimbkp.MasterButton2ColorRectangle.Margin = new Thickness(94, 126, 0, 0);
                    rhslimbkp.MasterButton2ColorRectangle.Width = 30;

                    // Each engraving box sits about 5 left of and 7 below its colour rectangle.
                    // Rectangle 11 at (92, 37) puts engraving 11 at (87, 44.25). Boxes 16 and 17
                    // sit at y = 150, below the two master rectangles at y = 126.
                    rhslimbkp.Button11FaceplateEngraving.Margin = new Thickness(87, 44.25, 0, 0);
                    rhslimbkp.Button12FaceplateEngraving.Margin = new Thickness(87, 62, 0, 0);
                    rhslimbkp.Button13FaceplateEngraving.Margin = new Thickness(87, 79.75, 0, 0);
                    rhslimbkp.Button14FaceplateEngraving.Margin = new Thickness(87, 97.75, 0, 0);
                    rhslimbkp.Button15FaceplateEngraving.Margin = new Thickness(87, 115.25, 0, 0);
                    rhslimbkp.Button16FaceplateEngraving.Margin = new Thickness(27, 150, 0, 0);
                    rhslimbkp.Button17FaceplateEngraving.Margin = new Thickness(87, 150, 0, 0);

                    // Only the device at GangPosition 0 steers the parent list box. Device index 0
                    // becomes the engraving target, and the textbox tag takes the slot number of
                    // entry 0 of FaceplateEngravingsData.
                    if (context != null && context.GangPosition == 0 && parentListBox != null)
                    {
                        parentListBox.IndexOfDeviceSelectedForFaceplateEngraving = 0;
                        parentListBox.EngravingTextboxTag =
                            context.FaceplateEngravingsData[0].EngravingSlotNumber;
                    }

                    break;

                // Two columns on the 150-wide face. Colour rectangles 6 to 10 go to x = 32 and 11
                // to 15 to x = 92, all 32 wide, while 1 to 5 are hidden.
                case ModelAppearanceType.ArchitraveKeypads.HWISlim10B:

                    rhslimbkp.Device.Fill = rhslimbkp.FindResource("HWISlimButtonKeypad10BDrawingBrush") as DrawingBrush;

                    // Set visible explicitly because the 5B kit hides rectangles 6 to 10, and this
                    // case can follow it.
                    rhslimbkp.Button6ColorRectangle.Visibility = Visibility.Visible;
                    rhslimbkp.Button7ColorRectangle.Visibility = Visibility.Visible;
                    rhslimbkp.Button8ColorRectangle.Visibility = Visibility.Visible;
                    rhslimbkp.Button9ColorRectangle.Visibility = Visibility.Visible;
                    rhslimbkp.Button10ColorRectangle.Visibility = Visibility.Visible;

                    rhslimbkp.Button1ColorRectangle.Visibility = Visibility.Hidden;
                    rhslimbkp.Button2ColorRectangle.Visibility = Visibility.Hidden;
                    rhslimbkp.Button3ColorRectangle.Visibility = Visibility.Hidden;
                    rhslimbkp.Button4ColorRectangle.Visibility = Visibility.Hidden;
                    rhslimbkp.Button5ColorRectangle.Visibility = Visibility.Hidden;

                    // The left column at x = 32 reuses the same row heights as the right column, y
                    // = 37 to 108.
                    rhslimbkp.Button6ColorRectangle.Margin = new Thickness(32, 37, 0, 0);
                    rhslimbkp.Button7ColorRectangle.Margin = new Thickness(32, 55, 0, 0);
                    rhslimbkp.Button8ColorRectangle.Margin = new Thickness(32, 73, 0, 0);
                    rhslimbkp.Button9ColorRectangle.Margin = new Thickness(32, 90, 0, 0);
                    rhslimbkp.Button10ColorRectangle.Margin = new Thickness(32, 108, 0, 0);

                    rhslimbkp.Button11ColorRectangle.Margin = new Thickness(92, 37, 0, 0);
                    rhslimbkp.Button12ColorRectangle.Margin = new Thickness(92, 55, 0, 0);
                    rhslimbkp.Button13ColorRectangle.Margin = new Thickness(92, 73, 0, 0);
                    rhslimbkp.Button14ColorRectangle.Margin = new Thickness(92, 90, 0, 0);
                    rhslimbkp.Button15ColorRectangle.Margin = new Thickness(92, 108, 0, 0);

                    rhslimbkp.Button11ColorRectangle.Width = 32;
                    rhslimbkp.Button12ColorRectangle.Width = 32;
                    rhslimbkp.Button13ColorRectangle.Width = 32;
                    rhslimbkp.Button14ColorRectangle.Width = 32;
                    rhslimbkp.Button15ColorRectangle.Width = 32;

                    rhslimbkp.Button6ColorRectangle.Width = 32;
                    rhslimbkp.Button7ColorRectangle.Width = 32;
                    rhslimbkp.Button8ColorRectangle.Width = 32;
                    rhslimbkp.Button9ColorRectangle.Width = 32;
                    rhslimbkp.Button10ColorRectangle.Width = 32;

                    rhslimbkp.MasterButton1ColorRectangle.Margin = new Thickness(32, 126, 0, 0);
                    rhslimbkp.MasterButton1ColorRectangle.Width = 30;

                    rhslimbkp.MasterButton2ColorRectangle.Margin = new Thickness(94, 126, 0, 0);
                    rhslimbkp.MasterButton2ColorRectangle.Width = 30;

                    // The left engraving column at x = 27 sits 5 left of its colour column at x =
                    // 32, the same offset as the right column (92 to 87).
                    rhslimbkp.Button6FaceplateEngraving.Margin = new Thickness(27, 44.25, 0, 0);
                    rhslimbkp.Button7FaceplateEngraving.Margin = new Thickness(27, 62, 0, 0);
                    rhslimbkp.Button8FaceplateEngraving.Margin = new Thickness(27, 79.75, 0, 0);
                    rhslimbkp.Button9FaceplateEngraving.Margin = new Thickness(27, 97.75, 0, 0);
                    rhslimbkp.Button10FaceplateEngraving.Margin = new Thickness(27, 115.25, 0, 0);
                    rhslimbkp.Button11FaceplateEngraving.Margin = new Thickness(87, 44.25, 0, 0);
                    rhslimbkp.Button12FaceplateEngraving.Margin = new Thickness(87, 62, 0, 0);
                    rhslimbkp.Button13FaceplateEngraving.Margin = new Thickness(87, 79.75, 0, 0);
                    rhslimbkp.Button14FaceplateEngraving.Margin = new Thickness(87, 97.75, 0, 0);
                    rhslimbkp.Button15FaceplateEngraving.Margin = new Thickness(87, 115.25, 0, 0);
                    rhslimbkp.Button16FaceplateEngraving.Margin = new Thickness(27, 150, 0, 0);
                    rhslimbkp.Button17FaceplateEngraving.Margin = new Thickness(87, 150, 0, 0);

                    // Same GangPosition 0 preselection as the 5B case.
                    if (context != null && context.GangPosition == 0 && parentListBox != null)
                    {
                        parentListBox.IndexOfDeviceSelectedForFaceplateEngraving = 0;
                        parentListBox.EngravingTextboxTag =
                            context.FaceplateEngravingsData[0].EngravingSlotNumber;
                    }

                    break;

                // The 15B layout is also the fallback for any enum value not matched above. It
                // therefore turns all fifteen colour rectangles back on, since the narrower kits
                // hide some of them.
                case ModelAppearanceType.ArchitraveKeypads.HWISlim15B:
                default:
                    // Widest face. Three colour columns at x = 29, 91 and 148, each 30 wide, so
                    // the right column ends at 178, inside the width of 200.
                    rhslimbkp.Device.Width = 200;

                    rhslimbkp.Device.Fill = rhslimbkp.FindResource("HWISlimButtonKeypad15BDrawingBrush") as DrawingBrush;

                    rhslimbkp.Button1ColorRectangle.Visibility = Visibility.Visible;
                    rhslimbkp.Button2ColorRectangle.Visibility = Visibility.Visible;
                    rhslimbkp.Button3ColorRectangle.Visibility = Visibility.Visible;
                    rhslimbkp.Button4ColorRectangle.Visibility = Visibility.Visible;
                    rhslimbkp.Button5ColorRectangle.Visibility = Visibility.Visible;
                    rhslimbkp.Button6ColorRectangle.Visibility = Visibility.Visible;
                    rhslimbkp.Button7ColorRectangle.Visibility = Visibility.Visible;
                    rhslimbkp.Button8ColorRectangle.Visibility = Visibility.Visible;
                    rhslimbkp.Button9ColorRectangle.Visibility = Visibility.Visible;
                    rhslimbkp.Button10ColorRectangle.Visibility = Visibility.Visible;
                    rhslimbkp.Button11ColorRectangle.Visibility = Visibility.Visible;
                    rhslimbkp.Button12ColorRectangle.Visibility = Visibility.Visible;
                    rhslimbkp.Button13ColorRectangle.Visibility = Visibility.Visible;
                    rhslimbkp.Button14ColorRectangle.Visibility = Visibility.Visible;
                    rhslimbkp.Button15ColorRectangle.Visibility = Visibility.Visible;

                    // Row heights match the other kits: y = 37, 55, 73, 90 and 108.
                    rhslimbkp.Button1ColorRectangle.Margin = new Thickness(29, 37, 0, 0);
                    rhslimbkp.Button2ColorRectangle.Margin = new Thickness(29, 55, 0, 0);
                    rhslimbkp.Button3ColorRectangle.Margin = new Thickness(29, 73, 0, 0);
                    rhslimbkp.Button4ColorRectangle.Margin = new Thickness(29, 90, 0, 0);
                    rhslimbkp.Button5ColorRectangle.Margin = new Thickness(29, 108, 0, 0);

                    rhslimbkp.Button6ColorRectangle.Margin = new Thickness(91, 37, 0, 0);
                    rhslimbkp.Button7ColorRectangle.Margin = new Thickness(91, 55, 0, 0);
                    rhslimbkp.Button8ColorRectangle.Margin = new Thickness(91, 73, 0, 0);
                    rhslimbkp.Button9ColorRectangle.Margin = new Thickness(91, 90, 0, 0);
                    rhslimbkp.Button10ColorRectangle.Margin = new Thickness(91, 108, 0, 0);

                    rhslimbkp.Button11ColorRectangle.Margin = new Thickness(148, 37, 0, 0);
                    rhslimbkp.Button12ColorRectangle.Margin = new Thickness(148, 55, 0, 0);
                    rhslimbkp.Button13ColorRectangle.Margin = new Thickness(148, 73, 0, 0);
                    rhslimbkp.Button14ColorRectangle.Margin = new Thickness(148, 90, 0, 0);
                    rhslimbkp.Button15ColorRectangle.Margin = new Thickness(148, 108, 0, 0);

                    rhslimbkp.Button1ColorRectangle.Width = 30;
                    rhslimbkp.Button2ColorRectangle.Width = 30;
                    rhslimbkp.Button3ColorRectangle.Width = 30;
                    rhslimbkp.Button4ColorRectangle.Width = 30;
                    rhslimbkp.Button5ColorRectangle.Width = 30;
                    rhslimbkp.Button6ColorRectangle.Width = 30;
                    rhslimbkp.Button7ColorRectangle.Width = 30;
                    rhslimbkp.Button8ColorRectangle.Width = 30;
                    rhslimbkp.Button9ColorRectangle.Width = 30;
                    rhslimbkp.Button10ColorRectangle.Width = 30;
                    rhslimbkp.Button11ColorRectangle.Width = 30;
                    rhslimbkp.Button12ColorRectangle.Width = 30;
                    rhslimbkp.Button13ColorRectangle.Width = 30;
                    rhslimbkp.Button14ColorRectangle.Width = 30;
                    rhslimbkp.Button15ColorRectangle.Width = 30;

                    // The master rectangles sit under the outer columns, at x = 28 and x = 148, so
                    // the middle column has no master below it.
                    rhslimbkp.MasterButton1ColorRectangle.Margin = new Thickness(28, 126, 0, 0);
                    rhslimbkp.MasterButton1ColorRectangle.Width = 30;

                    rhslimbkp.MasterButton2ColorRectangle.Margin = new Thickness(148, 126, 0, 0);
                    rhslimbkp.MasterButton2ColorRectangle.Width = 30;

                    // Engraving columns at x = 24, 85 and 143 sit 5 or 6 left of the colour
                    // columns at 29, 91 and 148. The row offsets match the other kits, 37 to 44.25
                    // and so on.
                    rhslimbkp.Button1FaceplateEngraving.Margin = new Thickness(24, 44.25, 0, 0);
                    rhslimbkp.Button2FaceplateEngraving.Margin = new Thickness(24, 62, 0, 0);
                    rhslimbkp.Button3FaceplateEngraving.Margin = new Thickness(24, 79.75, 0, 0);
                    rhslimbkp.Button4FaceplateEngraving.Margin = new Thickness(24, 97.75, 0, 0);
                    rhslimbkp.Button5FaceplateEngraving.Margin = new Thickness(24, 115.25, 0, 0);

                    rhslimbkp.Button6FaceplateEngraving.Margin = new Thickness(85, 44.25, 0, 0);
                    rhslimbkp.Button7FaceplateEngraving.Margin = new Thickness(85, 62, 0, 0);
                    rhslimbkp.Button8FaceplateEngraving.Margin = new Thickness(85, 79.75, 0, 0);
                    rhslimbkp.Button9FaceplateEngraving.Margin = new Thickness(85, 97.75, 0, 0);
                    rhslimbkp.Button10FaceplateEngraving.Margin = new Thickness(85, 115.25, 0, 0);

                    rhslimbkp.Button11FaceplateEngraving.Margin = new Thickness(143, 44.25, 0, 0);
                    rhslimbkp.Button12FaceplateEngraving.Margin = new Thickness(143, 62, 0, 0);
                    rhslimbkp.Button13FaceplateEngraving.Margin = new Thickness(143, 79.75, 0, 0);
                    rhslimbkp.Button14FaceplateEngraving.Margin = new Thickness(143, 97.75, 0, 0);
                    rhslimbkp.Button15FaceplateEngraving.Margin = new Thickness(143, 115.25, 0, 0);

                    // Engraving boxes 16 and 17 follow the master rectangles out to the outer
                    // columns, at x = 24 and x = 143.
                    rhslimbkp.Button16FaceplateEngraving.Margin = new Thickness(24, 150, 0, 0);
                    rhslimbkp.Button17FaceplateEngraving.Margin = new Thickness(143, 150, 0, 0);

                    // Same GangPosition 0 preselection as the narrower kits.
                    if (context != null && context.GangPosition == 0 && parentListBox != null)
                    {
                        parentListBox.IndexOfDeviceSelectedForFaceplateEngraving = 0;
                        parentListBox.EngravingTextboxTag =
                            context.FaceplateEngravingsData[0].EngravingSlotNumber;
                    }

                    break;
            }

            // Only the mouse-over engravable mode gets the radio-button layout. In any other mode
            // this callback leaves Button1 to Button15, the masters and SelectedComponent
            // untouched.
            if (rhslimbkp.FaceplateEngravingMode == FaceplateEngravingModeType.EngravableOnMouseOver)
            {
                rhslimbkp.ChangeButtonKit(newButtonKit);
            }
        }

        /// <summary>
        /// Places the clickable radio buttons for a kit so they overlay the colour rectangles set
        /// up by ButtonKitChanged, then moves the selection to the top-left visible button. Buttons
        /// are wider than their colour areas and start further left, with right edges lining up in
        /// most columns. In the 5B kit, Button11 spans 85 to 124 and its colour rectangle spans 92
        /// to 124.
        /// </summary>
        private void ChangeButtonKit(ModelAppearanceType.ArchitraveKeypads newButtonKit)
        {
            switch (newButtonKit)
            {
                // Only toggles canvas visibility. It moves no buttons and leaves SelectedComponent
                // as it was.
                case ModelAppearanceType.ArchitraveKeypads.HWISlim5BWithIR:
                    InsertCanvas.Visibility = Visibility.Visible;
                    FaceplateColorRectangle.Visibility = Visibility.Hidden;
                    Slim5IRButtonDetails.Visibility = Visibility.Visible;
                    Slim5IREditableFaceplateEngravingControls.Visibility = Visibility.Visible;
                    SlimButtons.Visibility = Visibility.Hidden;
                    ButtonColorCanvas.Visibility = Visibility.Hidden;
                    EditableFaceplateEngravingControls.Visibility = Visibility.Hidden;
                    break;

                // Hides Button1 to Button10 and shows Button11 to Button15 in one column at x =
                // 85, width 39. The masters go to x = 25 and x = 88 with width 38.
                case ModelAppearanceType.ArchitraveKeypads.HWISlim5B:
                    Button1.Visibility = Visibility.Hidden;
                    Button2.Visibility = Visibility.Hidden;
                    Button3.Visibility = Visibility.Hidden;
                    Button4.Visibility = Visibility.Hidden;
                    Button5.Visibility = Visibility.Hidden;

                    Button11.Visibility = Visibility.Visible;
                    Button12.Visibility = Visibility.Visible;
                    Button13.Visibility = Visibility.Visible;
                    Button14.Visibility = Visibility.Visible;
                    Button15.Visibility = Visibility.Visible;

                    Button6.Visibility = Visibility.Hidden;
                    Button7.Visibility = Visibility.Hidden;
                    Button8.Visibility = Visibility.Hidden;
                    Button9.Visibility = Visibility.Hidden;
                    Button10.Visibility = Visibility.Hidden;

                    // These use the same row heights as the colour rectangles, y = 37 to 108, so
                    // each button stays vertically aligned with its colour area.
                    Button11.Margin = new Thickness(85, 37, 0, 0);
                    Button12.Margin = new Thickness(85, 55, 0, 0);
                    Button13.Margin = new Thickness(85, 73, 0, 0);
                    Button14.Margin = new Thickness(85, 90, 0, 0);
                    Button15.Margin = new Thickness(85, 108, 0, 0);

                    MasterButton1.Margin = new Thickness(25, 126, 0, 0);
                    MasterButton2.Margin = new Thickness(88, 126, 0, 0);

                    Button11.Width = 39;
                    Button12.Width = 39;
                    Button13.Width = 39;
                    Button14.Width = 39;
                    Button15.Width = 39;
                    MasterButton1.Width = 38;
                    MasterButton2.Width = 38;

                    // Button11 is the top of the only visible column, so the selection starts on a
                    // button the user can see.
                    SelectedComponent = Button11;

                    break;

                // Shows Button6 to Button15 in two columns at x = 25 and x = 85, width 39. The
                // left column ends at 25 + 39 = 64, matching the colour column at 32 + 32 = 64.
                case ModelAppearanceType.ArchitraveKeypads.HWISlim10B:
                    Button1.Visibility = Visibility.Hidden;
                    Button2.Visibility = Visibility.Hidden;
                    Button3.Visibility = Visibility.Hidden;
                    Button4.Visibility = Visibility.Hidden;
                    Button5.Visibility = Visibility.Hidden;

                    Button6.Visibility = Visibility.Visible;
                    Button7.Visibility = Visibility.Visible;
                    Button8.Visibility = Visibility.Visible;
                    Button9.Visibility = Visibility.Visible;
                    Button10.Visibility = Visibility.Visible;
                    Button11.Visibility = Visibility.Visible;
                    Button12.Visibility = Visibility.Visible;
                    Button13.Visibility = Visibility.Visible;
                    Button14.Visibility = Visibility.Visible;
                    Button15.Visibility = Visibility.Visible;

                    // Both columns are repositioned because the 15B kit moves Button6 to Button10
                    // to x = 82, and this case can follow it.
                    Button6.Margin = new Thickness(25, 37, 0, 0);
                    Button7.Margin = new Thickness(25, 55, 0, 0);
                    Button8.Margin = new Thickness(25, 73, 0, 0);
                    Button9.Margin = new Thickness(25, 90, 0, 0);
                    Button10.Margin = new Thickness(25, 108, 0, 0);
                    Button11.Margin = new Thickness(85, 37, 0, 0);
                    Button12.Margin = new Thickness(85, 55, 0, 0);
                    Button13.Margin = new Thickness(85, 73, 0, 0);
                    Button14.Margin = new Thickness(85, 90, 0, 0);
                    Button15.Margin = new Thickness(85, 108, 0, 0);

                    MasterButton1.Margin = new Thickness(25, 126, 0, 0);
                    MasterButton2.Margin = new Thickness(88, 126, 0, 0);

                    Button11.Width = 39;
                    Button12.Width = 39;
                    Button13.Width = 39;
                    Button14.Width = 39;
                    Button15.Width = 39;

                    Button6.Width = 39;
                    Button7.Width = 39;
                    Button8.Width = 39;
                    Button9.Width = 39;
                    Button10.Width = 39;

                    MasterButton1.Width = 38;
                    MasterButton2.Width = 38;

                    // Button6 is the top-left visible button in the ten-button kit.
                    SelectedComponent = Button6;

                    break;

                // Fallback for unmatched values as well as 15B. Restores all fifteen buttons in
                // three columns at x = 22, 82 and 141, width 37. The outer columns end at 59 and
                // 178, the same right edges as colour columns 29 + 30 and 148 + 30.
                case ModelAppearanceType.ArchitraveKeypads.HWISlim15B:
                default:
                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Visible;
                    Button4.Visibility = Visibility.Visible;
                    Button5.Visibility = Visibility.Visible;
                    Button6.Visibility = Visibility.Visible;
                    Button7.Visibility = Visibility.Visible;
                    Button8.Visibility = Visibility.Visible;
                    Button9.Visibility = Visibility.Visible;
                    Button10.Visibility = Visibility.Visible;
                    Button11.Visibility = Visibility.Visible;
                    Button12.Visibility = Visibility.Visible;
                    Button13.Visibility = Visibility.Visible;
                    Button14.Visibility = Visibility.Visible;
                    Button15.Visibility = Visibility.Visible;

                    Button1.Margin = new Thickness(22, 37, 0, 0);
                    Button2.Margin = new Thickness(22, 55, 0, 0);
                    Button3.Margin = new Thickness(22, 73, 0, 0);
                    Button4.Margin = new Thickness(22, 90, 0, 0);
                    Button5.Margin = new Thickness(22, 108, 0, 0);

                    Button6.Margin = new Thickness(82, 37, 0, 0);
                    Button7.Margin = new Thickness(82, 55, 0, 0);
                    Button8.Margin = new Thickness(82, 73, 0, 0);
                    Button9.Margin = new Thickness(82, 90, 0, 0);
                    Button10.Margin = new Thickness(82, 108, 0, 0);

                    Button11.Margin = new Thickness(141, 37, 0, 0);
                    Button12.Margin = new Thickness(141, 55, 0, 0);
                    Button13.Margin = new Thickness(141, 73, 0, 0);
                    Button14.Margin = new Thickness(141, 90, 0, 0);
                    Button15.Margin = new Thickness(141, 108, 0, 0);

                    MasterButton1.Margin = new Thickness(23, 126, 0, 0);
                    MasterButton2.Margin = new Thickness(143, 126, 0, 0);

                    Button1.Width = 37;
                    Button2.Width = 37;
                    Button3.Width = 37;
                    Button4.Width = 37;
                    Button5.Width = 37;
                    Button6.Width = 37;
                    Button7.Width = 37;
                    Button8.Width = 37;
                    Button9.Width = 37;
                    Button10.Width = 37;
                    Button11.Width = 37;
                    Button12.Width = 37;
                    Button13.Width = 37;
                    Button14.Width = 37;
                    Button15.Width = 37;

                    // Masters at 23 + 35 = 58 and 143 + 35 = 178 end where the master colour
                    // rectangles do, at 28 + 30 and 148 + 30.
                    MasterButton1.Width = 35;
                    MasterButton2.Width = 35;

                    // Button1 is the top-left button once all three columns are shown.
                    SelectedComponent = Button1;

                    break;
            }
        }

        /// <summary>
        /// Brush for the button kit. No change callback is registered, so setting it triggers no
        /// layout work in this control.
        /// </summary>
        public Brush ButtonKitColor
        {
            get { return (Brush)GetValue(ButtonKitColorProperty); }
            set { SetValue(ButtonKitColorProperty, value); }
        }

        /// <summary>
        /// The metadata supplies a white SolidColorBrush, which is the value returned until one is
        /// set.
        /// </summary>
        public static readonly DependencyProperty ButtonKitColorProperty =
            DependencyProperty.Register("ButtonKitColor", typeof(Brush),
            typeof(RealisticHWISlimButtonKeypadProgrammableDevice),
            new UIPropertyMetadata(new SolidColorBrush(System.Windows.Media.Colors.White)));

        /// <summary>
        /// Passes the resource dictionary path to the base before InitializeComponent builds the
        /// named elements. The ButtonKit change callback dereferences those element fields, so it
        /// relies on InitializeComponent having completed.
        /// </summary>
        public RealisticHWISlimButtonKeypadProgrammableDevice()
            : base(ResourceDictionaryName)
        {
            this.InitializeComponent();
            this.deviceDefaultHeight = this.Device.Height;
        }

        /// <summary>
        /// Runs on GotFocus for every engraving box through the shared style's EventSetter. The as
        /// cast hands null to the helper if the sender is not a TextBox.
        /// </summary>
        private void FaceplateEngravingTextbox_Selected(object sender, RoutedEventArgs e)
        {
            EngravingHelper.SelectFaceplateEngravingSlot(sender as TextBox, e);
        }

        /// <summary>
        /// Runs on every text edit in an engraving box through the same style, so each keystroke is
        /// checked against the bound engraving data.
        /// </summary>
        private void EngravingTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBoxElement = sender as TextBox;
            // GetBindingExpression gives a BindingExpression only when Text is set by a plain
            // Binding. Otherwise it gives null, and validation is skipped.
            var textBoxBindingExpr = textBoxElement.GetBindingExpression(TextBox.TextProperty);

            if (textBoxBindingExpr != null)
            {
                // DataItem is the binding's source object. The as cast passes null to the helper
                // when that source is not an EngravingData.
                EngravingData engravingData = textBoxBindingExpr.DataItem as EngravingData;
                EngravingHelper.ValidateEngravingTextLength(textBoxElement, engravingData);
            }
        }
    }
}
