/*
 * Places the numbered slot buttons over a panel drawing and turns clicks and context-menu picks on
 * those buttons into routed events. Setting PNLType runs PNLTypeChanged, which picks the artwork
 * brush, sizes the Device rectangle, and moves, resizes, shows or hides the PlaceHolder buttons.
 * The FamilyGroupType, HasWireLandingBoard and HasDinRailPowerSupply callbacks then adjust that
 * layout. The first two branch on the PNLType current at that moment, so PNLType has to be set
 * before them. Every callback writes straight to the same named XAML elements, so the last write
 * wins, and slot events identify a slot by its button's Tag, "1" to "15".
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews.Utilities;
using static Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticProgrammablePanel.xaml
    /// </summary>
    public partial class RealisticProgrammablePanel : RealisticProgrammableDevice
    {
        #region Routed Events

        /// <summary>
        /// The _device delete event
        /// </summary>
        public static readonly RoutedEvent DeviceDeleteEvent = EventManager.RegisterRoutedEvent("DeviceDelete", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RealisticProgrammablePanel));

        /// <summary>
        /// The _device where programme event
        /// </summary>
        public static readonly RoutedEvent DeviceWhereProgrammeEvent = EventManager.RegisterRoutedEvent("DeviceWhereProgramme", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RealisticProgrammablePanel));

        /// <summary>
        /// The _device cut event
        /// </summary>
        public static readonly RoutedEvent DeviceCutEvent = EventManager.RegisterRoutedEvent("DeviceCut", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RealisticProgrammablePanel));

        /// <summary>
        /// The _device paste event
        /// </summary>
        public static readonly RoutedEvent DevicePasteEvent = EventManager.RegisterRoutedEvent("DevicePaste", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RealisticProgrammablePanel));

        /// <summary>
        /// The _device right button down event
        /// </summary>
        public static readonly RoutedEvent DeviceRightButtonDownEvent = EventManager.RegisterRoutedEvent("DeviceRightButtonDown", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(RealisticProgrammablePanel));

        /// <summary>
        /// Occurs when [device delete].
        /// </summary>
        public event RoutedEventHandler DeviceDelete
        {
            // The add and remove accessors forward to AddHandler and RemoveHandler, so this CLR
            // event is only a wrapper over the routed event. Because the event is registered with
            // the Bubble strategy, a handler attached to this panel or to any ancestor element
            // receives it. PublishDeviceEvent raises it when the Delete menu item is clicked, and
            // the args' Source holds the Tag string of the slot button the context menu was opened
            // on.
            add { AddHandler(DeviceDeleteEvent, value); }
            remove { RemoveHandler(DeviceDeleteEvent, value); }
        }

        /// <summary>
        /// Occurs when [device where programme].
        /// </summary>
        public event RoutedEventHandler DeviceWhereProgramme
        {
            // This wraps the bubbling DeviceWhereProgrammeEvent in the same way as DeviceDelete.
            // It is raised from the "Where Programmed" context menu item through
            // PublishDeviceEvent. Like the other menu events it is only raised when the slot
            // button's Tag is a non-null string, and that string becomes the args' Source.
            add { AddHandler(DeviceWhereProgrammeEvent, value); }
            remove { RemoveHandler(DeviceWhereProgrammeEvent, value); }
        }

        /// <summary>
        /// Occurs when [device cut].
        /// </summary>
        public event RoutedEventHandler DeviceCut
        {
            // This wraps the bubbling DeviceCutEvent. The "Cut" context menu item raises it
            // through DeviceButton_DeviceCut and PublishDeviceEvent, with the slot's Tag string as
            // Source, so listeners can tell which of the fifteen slots was cut from.
            add { AddHandler(DeviceCutEvent, value); }
            remove { RemoveHandler(DeviceCutEvent, value); }
        }

        /// <summary>
        /// Occurs when [device paste].
        /// </summary>
        public event RoutedEventHandler DevicePaste
        {
            // This wraps the bubbling DevicePasteEvent. The "Paste" menu item raises it the same
            // way as Cut, and the Source is the Tag string of the slot button that the menu was
            // opened on, not the menu item.
            add { AddHandler(DevicePasteEvent, value); }
            remove { RemoveHandler(DevicePasteEvent, value); }
        }


        /// <summary>
        /// Occurs when [device right button down].
        /// </summary>
        public event RoutedEventHandler DeviceRightButtonDown
        {
            // This wraps DeviceRightButtonDownEvent. Unlike the four menu events, it is raised by
            // PublishRightButtonDownEvent with the Button object itself as Source rather than its
            // Tag string. Listeners must therefore cast Source to Button and read Tag themselves
            // if they need the slot number.
            add { AddHandler(DeviceRightButtonDownEvent, value); }
            remove { RemoveHandler(DeviceRightButtonDownEvent, value); }
        }

        #endregion Routed Events

        /// <summary>
        /// The resource dictionary name
        /// </summary>
        private const string ResourceDictionaryName = @"ModularPanels/ModularPanelsResources.xaml";

        /// <summary>
        /// Initializes a new instance of the <see cref="RealisticProgrammablePanel"/> class.
        /// </summary>
        public RealisticProgrammablePanel() : base(ResourceDictionaryName)
        {
            // InitializeComponent builds the XAML tree and assigns the named fields Device,
            // DeviceViewBox, PlaceHolderCanvas, RailMounting, MICSPlaceHolder and the PlaceHolder,
            // TextPlaceHolder and ComboBoxPlaceHolder elements. Every property-changed callback in
            // this class writes to those fields through the panel instance. The callbacks
            // therefore rely on this call having completed before any of the layout properties is
            // set.
            InitializeComponent();
        }

        /// <summary>
        /// The enclosure device positions property
        /// </summary>
        public static readonly DependencyProperty EnclosureDevicePositionsProperty =
            DependencyProperty.Register("EnclosureDevicePositions",
                                        typeof (List<SlotEnclosureDeviceMap>),
                                        typeof (RealisticProgrammablePanel),
                                        new UIPropertyMetadata(null));

        /// <summary>
        /// Gets or sets the enclosure device positions.
        /// </summary>
        /// <value>
        /// The enclosure device positions.
        /// </value>
        public List<SlotEnclosureDeviceMap> EnclosureDevicePositions
        {
            // No change callback is registered, so setting this list never re-lays out the slots.
            // The metadata default is null rather than a new list. A reference-type default in WPF
            // property metadata is a single object shared by every instance, so a null default
            // means each panel only holds a list it was explicitly given.
            get { return (List<SlotEnclosureDeviceMap>) GetValue(EnclosureDevicePositionsProperty); }
            // SetValue stores the list reference as given. Adding items to or removing items from
            // that same list later does not count as a property change and raises no notification.
            // Assigning a different list instance does register as a change.
            set { SetValue(EnclosureDevicePositionsProperty, value); }
        }

        /// <summary>
        /// The hide empty slots property
        /// </summary>
        public static readonly DependencyProperty HideEmptySlotsProperty =
            DependencyProperty.Register("HideEmptySlots",
                                        typeof (bool),
                                        typeof (RealisticProgrammablePanel),
                                        new UIPropertyMetadata(false));

        /// <summary>
        /// The pnl type property
        /// </summary>
        public static readonly DependencyProperty PNLTypeProperty =
            DependencyProperty.Register("PNLType",
                                        typeof (PNLKits),
                                        typeof(RealisticProgrammablePanel),
                                        new UIPropertyMetadata(PNLKits.None, PNLTypeChanged));

        /// <summary>
        /// The has wire landing board property
        /// </summary>
        public static readonly DependencyProperty HasWireLandingBoardProperty =
            DependencyProperty.Register("HasWireLandingBoard",
                                        typeof(bool),
                                        typeof(RealisticProgrammablePanel),
                                        new UIPropertyMetadata(false, WireLandingBoardSlotValueChanged));

        /// <summary>
        /// The has din rail power supply property
        /// </summary>
        public static readonly DependencyProperty HasDinRailPowerSupplyProperty =
            DependencyProperty.Register("HasDinRailPowerSupply",
                                        typeof(bool),
                                        typeof(RealisticProgrammablePanel),
                                        new UIPropertyMetadata(false, DinRailPowerSupplyRailMounting));

        /// <summary>
        /// Gets or sets a value indicating whether [hide empty slots].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [hide empty slots]; otherwise, <c>false</c>.
        /// </value>
        public bool HideEmptySlots
        {
            // HideEmptySlots is a plain bindable flag with a default of false. Its metadata has no
            // change callback, so setting it does not by itself show, hide or move any of the slot
            // buttons in this class.
            get { return (bool) GetValue(HideEmptySlotsProperty); }
            set { SetValue(HideEmptySlotsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the type of the PNL.
        /// </summary>
        /// <value>
        /// The type of the PNL.
        /// </value>
        public PNLKits PNLType
        {
            // The default is PNLKits.None. WPF calls PNLTypeChanged only when the effective value
            // actually changes. A panel that is never given a kit, or is explicitly given None,
            // therefore keeps the bare XAML layout. In that layout Device has no Fill, slots 1 to
            // 8 are visible at canvas position 0,0 because no Left or Top is set, and slots 9 to
            // 15 are hidden.
            get { return (PNLKits) GetValue(PNLTypeProperty); }
            // Assigning the kit that is already set does not run PNLTypeChanged again. A layout
            // that a later callback has changed, such as the wire landing board edits, is only
            // rebuilt by first switching to a different kit and then back.
            set { SetValue(PNLTypeProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has wire landing board.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has wire landing board; otherwise, <c>false</c>.
        /// </value>
        public bool HasWireLandingBoard
        {
            // The default is false and the callback runs only on a change. The first assignment of
            // true therefore runs the "add board" branch, while assigning false to a fresh panel
            // does nothing at all. The callback reads PNLType when it runs, so the kit must
            // already be set for the right slots to be adjusted.
            get { return (bool) GetValue(HasWireLandingBoardProperty); }
            // If PNLType changes after this flag is true, PNLTypeChanged writes its own slot sizes
            // and tops again. For HQDR_4US those are heights of 30 and tops 415 and 435. The flag
            // keeps its value, and the board edits are not reapplied, because this callback only
            // fires when the flag itself changes.
            set { SetValue(HasWireLandingBoardProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has din rail power supply.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has din rail power supply; otherwise, <c>false</c>.
        /// </value>
        public bool HasDinRailPowerSupply
        {
            get
            {
                // The value is unboxed from the dependency property store. Its only effect is
                // through DinRailPowerSupplyRailMounting, which shows or hides the RailMounting
                // strip. It has no influence on slot positions.
                return (bool)GetValue(HasDinRailPowerSupplyProperty);
            }
            set { SetValue(HasDinRailPowerSupplyProperty, value); }
        }

        /// <summary>
        /// The family group type property
        /// </summary>
        public static readonly DependencyProperty FamilyGroupTypeProperty =
            DependencyProperty.Register("FamilyGroupType",
                                        typeof(FamilyGroupType),
                                        typeof(RealisticProgrammablePanel),
                                        new UIPropertyMetadata(FamilyGroupType.Unknown, FamilyGroupTypeChanged));

        /// <summary>
        /// Gets or sets the type of the family group.
        /// </summary>
        /// <value>
        /// The type of the family group.
        /// </value>
        public FamilyGroupType FamilyGroupType
        {
            // The default is FamilyGroupType.Unknown. FamilyGroupTypeChanged runs only when this
            // value changes and decides on the PNLType current at that moment. It is not rerun
            // when PNLType changes later, and PNLTypeChanged then replaces the family's brush and
            // slot positions. The working order is to set PNLType first and FamilyGroupType after
            // it.
            get { return (FamilyGroupType)GetValue(FamilyGroupTypeProperty); }
            set { SetValue(FamilyGroupTypeProperty, value); }
        }

        /// <summary>
        /// Adjusts the slots when the wire landing board setting changes.
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void WireLandingBoardSlotValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is registered in this class's metadata, so d is a
            // RealisticProgrammablePanel or a subclass of it. The as-cast would only yield null
            // for some other object, and the first member access on panel would then throw.
            var panel = d as RealisticProgrammablePanel;
            // NewValue is the boxed bool that was just stored. WPF skips the callback when the
            // value does not change, so calls alternate strictly between the true branch and the
            // false branch. The false branch always undoes the last true branch for the same kit.
            bool value = (bool)e.NewValue;

            // The true side shrinks or splits existing slots to make room for landing-board slots
            // and reveals a slot the kit layout had left hidden. The false side puts back the
            // heights and tops PNLTypeChanged gives those kits and hides the extra slot again. Any
            // number changed on one side, or in the matching PNLTypeChanged case, must be changed
            // on the other two as well.
            if (value)
            {
                //Based on the panel set the slots height
                if (panel.PNLType == PNLKits.HQDR_4US)
                {
                    // For HQDR_4US, PNLTypeChanged stacks slot 7 at top 380, slot 8 at 415 and
                    // slot 9 at 435. Here all three become 20 high, and 8 and 9 move to 403 and
                    // 426. Slot 7 keeps its top of 380, which gives bands of 380–400, 403–423 and
                    // 426–446 with 3-unit gaps. Slot 9, hidden by the XAML, becomes visible.
                    panel.PlaceHolder7.Height = 20;
                    panel.PlaceHolder8.Height = 20;
                    panel.PlaceHolder9.Height = 20;
                    panel.PlaceHolder8.SetValue(Canvas.TopProperty, 403d);
                    panel.PlaceHolder9.SetValue(Canvas.TopProperty, 426d);
                    panel.PlaceHolder9.Visibility = Visibility.Visible;
                }
                else if(panel.PNLType == PNLKits.HQDR_9path_240)
                {
                    // For HQDR_9path_240, slot 12 stays at top 640 and 13 moves from 680 to 667,
                    // with both shrinking from 37 to 25 high. Slot 14 appears at 695, so the bands
                    // are 640–665, 667–692 and 695–720. Slot 14 takes left 50 and the standard
                    // width of 54, like slots 12 and 13.
                    panel.PlaceHolder12.Height = 25;
                    panel.PlaceHolder13.Height = 25;
                    panel.PlaceHolder13.SetValue(Canvas.TopProperty, 667d);
                    panel.PlaceHolder14.Height = 25;
                    panel.PlaceHolder14.Width = 54;
                    panel.PlaceHolder14.SetValue(Canvas.LeftProperty, 50d);
                    panel.PlaceHolder14.SetValue(Canvas.TopProperty, 695d);
                    panel.PlaceHolder14.Visibility = Visibility.Visible;
                }
                else if (panel.PNLType == PNLKits.HQDR_10path)
                {
                    // For HQDR_10path, PNLTypeChanged has already placed slot 12 at left 50, top
                    // 690 and 27 high, directly under slot 11's band of 660–687, and left it
                    // hidden. The board only needs to reveal it.
                    panel.PlaceHolder12.Visibility = Visibility.Visible;
                }
                else if (panel.PNLType == PNLKits.HQDR_8path)
                {
                    // For HQDR_8path, the layout matches HQDR_9path_240 but shifted down one slot
                    // number. Slots 11 and 12 shrink to 25 high, 12 moves to 667, and slot 13,
                    // which PNLTypeChanged placed at 710 with a height of 15 and never showed,
                    // becomes a 25-high band at 695–720.
                    panel.PlaceHolder11.Height = 25;
                    panel.PlaceHolder12.Height = 25;
                    panel.PlaceHolder12.SetValue(Canvas.TopProperty, 667d);
                    panel.PlaceHolder13.Height = 25;
                    panel.PlaceHolder13.SetValue(Canvas.TopProperty, 695d);
                    panel.PlaceHolder13.Visibility = Visibility.Visible;
                }
                else if (panel.PNLType == PNLKits.HWR_PD_5_120)
                {
                    // For HWR_PD_5_120, PNLTypeChanged has placed slot 7 at left 10, top 425 and
                    // 27 high, just under slot 6's band of 395–422, and hidden it. Adding the
                    // board only makes that prepared slot visible.
                    panel.PlaceHolder7.Visibility = Visibility.Visible;
                }
                else if (panel.PNLType == PNLKits.HWI_P_120)
                {
                    // For HWI_P_120, slot 10 sits at left 88 and is 54 wide. Halving it to 27
                    // leaves it covering 88–115, and slot 13 fills the other half at 115–142 on
                    // the same top of 580. Slot 13's height is not written here, so it keeps its
                    // current value, which is 60 from the XAML unless an earlier kit changed it.
                    panel.PlaceHolder10.Width = 27;
                    panel.PlaceHolder13.Visibility = Visibility.Visible;
                    panel.PlaceHolder13.SetValue(Canvas.LeftProperty, 115d);
                    panel.PlaceHolder13.SetValue(Canvas.TopProperty, 580d);
                    panel.PlaceHolder13.Width = 27;
                }
            }
            else
            {
                //Based on the panel set the slots height
                if (panel.PNLType == PNLKits.HQDR_4US)
                {
                    // These heights of 30 and the top of 415 are the same values PNLTypeChanged
                    // uses for HQDR_4US, so the layout returns to the kit's own. Slot 9 is hidden
                    // instead of being moved back. Its top of 426 and height of 20 stay in place,
                    // and the add branch writes them again anyway.
                    panel.PlaceHolder8.Height = 30;
                    panel.PlaceHolder7.Height = 30;
                    panel.PlaceHolder8.SetValue(Canvas.TopProperty, 415d);
                    panel.PlaceHolder9.Visibility = Visibility.Hidden;
                }
                else if (panel.PNLType == PNLKits.HQDR_9path_240)
                {
                    // Slot 13 returns to top 680, and both 12 and 13 go back to 37 high, the
                    // HQDR_9path_240 values. Slot 12's top is not written because the add branch
                    // never moved it from 640. Slot 14 is hidden again.
                    panel.PlaceHolder13.Height = 37;
                    panel.PlaceHolder12.Height = 37;
                    panel.PlaceHolder14.Visibility = Visibility.Hidden;
                    panel.PlaceHolder13.SetValue(Canvas.TopProperty, 680d);
                }
                else if (panel.PNLType == PNLKits.HQDR_10path)
                {
                    // HQDR_10path only needs slot 12 hidden again. Its position and height were
                    // never changed, so hiding it restores the kit layout completely.
                    panel.PlaceHolder12.Visibility = Visibility.Hidden;
                }
                else if (panel.PNLType == PNLKits.HQDR_8path)
                {
                    // Slots 11 and 12 return to 37 high and 12 returns to top 680, which matches
                    // the HQDR_8path case in PNLTypeChanged. Slot 13 is hidden again, with the 25
                    // height and 695 top from the add branch still in place.
                    panel.PlaceHolder11.Height = 37;
                    panel.PlaceHolder12.Height = 37;
                    panel.PlaceHolder12.SetValue(Canvas.TopProperty, 680d);
                    panel.PlaceHolder13.Visibility = Visibility.Hidden;
                }
                else if (panel.PNLType == PNLKits.HWR_PD_5_120)
                {
                    // For HWR_PD_5_120 the board only revealed slot 7, so hiding it is the whole
                    // reversal.
                    panel.PlaceHolder7.Visibility = Visibility.Hidden;
                }
                else if (panel.PNLType == PNLKits.HWI_P_120)
                {
                    // Slot 10 returns to the full 54 width, which covers 88–142 again. Slot 13 is
                    // hidden, and its left, top and width remain as the add branch set them. Those
                    // values only matter once the slot is shown again, and the add branch then
                    // writes them anew.
                    panel.PlaceHolder10.Width = 54;
                    panel.PlaceHolder13.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Dinrails the power supply rail mounting.
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void DinRailPowerSupplyRailMounting(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The cast relies on this callback being registered only for this class, so d is this
            // panel type.
            var panel = d as RealisticProgrammablePanel;
            bool value = (bool)e.NewValue;

            // RailMounting is a gray strip 20 units high. It sits in the same Grid cell as Device,
            // aligned to the bottom and stretched to the cell's width, so making it visible draws
            // a bar along the bottom edge of the panel artwork. It does not change the slot
            // buttons.
            if (value)
            {
                panel.RailMounting.Visibility= Visibility.Visible;
            }
            else
            {
                panel.RailMounting.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Families the group type changed.
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void FamilyGroupTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback reads panel.FamilyGroupType, which already equals e.NewValue when it
            // runs. It also reads panel.PNLType. That is why the kit has to be set before the
            // family: otherwise these branches compare against the earlier kit.
            var panel = d as RealisticProgrammablePanel;

            // Only DRP_Panels, VIDEO_ARCHITECTURE_LARGE_BREAKER_PANELS and LV16_PANEL are handled.
            // Any other value, including a switch back to Unknown, does nothing. The previous
            // family's brush and slot edits then stay in place until PNLType is changed to a
            // different kit.
            if (panel.FamilyGroupType == FamilyGroupType.DRP_Panels)
            {
                if (panel.PNLType == PNLKits.HQDR_4US)
                {
                    // In the DRP_Panels family, HQDR_4US swaps to a different brush and turns slot
                    // 4 into a 40x40 target. PNLTypeChanged puts that slot at 120,60 with a size
                    // of 54x60, and here it moves to 130,70. The other slots keep the kit layout.
                    panel.Device.Fill = panel.FindResource("Breaker-DR4-Panel-Brush") as DrawingBrush;
                    panel.PlaceHolder4.Height = 40;
                    panel.PlaceHolder4.Width = 40;
                    panel.PlaceHolder4.SetValue(Canvas.LeftProperty, 130d);
                    panel.PlaceHolder4.SetValue(Canvas.TopProperty, 70d);

                }
                else if (panel.PNLType == PNLKits.HQDR_9path_240)
                {
                    // For HQDR_9path_240 in the DRP_Panels family, the brush changes and slot 9
                    // goes from the kit's 54x60 at 160,50 to 40x40 at 170,50. The same top is kept
                    // and the slot sits 10 units further right.
                    panel.Device.Fill = panel.FindResource("DRP-9-BreakerPanel") as DrawingBrush;
                    panel.PlaceHolder9.Height = 40;
                    panel.PlaceHolder9.Width = 40;
                    panel.PlaceHolder9.SetValue(Canvas.LeftProperty, 170d);
                    panel.PlaceHolder9.SetValue(Canvas.TopProperty, 50d);
                }
                else if (panel.PNLType == PNLKits.HWR_PD_5_120)
                {
                    // For HWR_PD_5_120, slot 5 goes from the kit's 54x60 at 120,60 to a 40x40 slot
                    // at 130,60, drawn with the switch variant of the brush.
                    panel.Device.Fill = panel.FindResource("PD5_withSwitch") as DrawingBrush;
                    panel.PlaceHolder5.Height = 40;
                    panel.PlaceHolder5.Width = 40;
                    panel.PlaceHolder5.SetValue(Canvas.LeftProperty, 130d);
                    panel.PlaceHolder5.SetValue(Canvas.TopProperty, 60d);
                }
                else if (panel.PNLType == PNLKits.HQDR_8path)
                {
                    // For HQDR_8path only the brush changes. Every slot keeps the position and
                    // size that PNLTypeChanged gave it.
                    panel.Device.Fill = panel.FindResource("PD8_withSwitch") as DrawingBrush;
                }
                else if (panel.PNLType == PNLKits.HQDR_10path)
                {
                    // For HQDR_10path, slot 10 goes from the kit's 54x60 at 160,35 to a 40x40 slot
                    // at 175,40, together with the switch brush.
                    panel.Device.Fill = panel.FindResource("PD10_withSwitch") as DrawingBrush;
                    panel.PlaceHolder10.Height = 40;
                    panel.PlaceHolder10.Width = 40;
                    panel.PlaceHolder10.SetValue(Canvas.LeftProperty, 175d);
                    panel.PlaceHolder10.SetValue(Canvas.TopProperty, 40d);
                }
            }
            else if (panel.FamilyGroupType == FamilyGroupType.VIDEO_ARCHITECTURE_LARGE_BREAKER_PANELS)
            {
                if (panel.PNLType == PNLKits.HQDR_4US)
                {
                    // In this family only HQDR_4US is handled. Device grows from the kit's width
                    // of 200 to 260, and because the Viewbox scales the whole Grid to fit, the
                    // artwork and every slot shrink a little when drawn. The four remaining slots
                    // form a 2x2 grid with columns at left 40 and 165 and rows at top 90 and 285.
                    panel.Device.Height = 460;
                    panel.Device.Width = 260;
                    panel.Device.Fill = panel.FindResource("MyRoomDRP4-Panel-Brush") as DrawingBrush;
                    panel.PlaceHolder1.SetValue(Canvas.LeftProperty, 40d);
                    panel.PlaceHolder1.SetValue(Canvas.TopProperty, 90d);
                    panel.PlaceHolder2.SetValue(Canvas.LeftProperty, 165d);
                    panel.PlaceHolder2.SetValue(Canvas.TopProperty, 90d);
                    // The shared height and width keep all four slots the same 50x80 size. Slots 5
                    // to 8 are then hidden. Slot 9 is not written in this branch.
                    double height = 80, width = 50;
                    panel.PlaceHolder1.Width = width; panel.PlaceHolder1.Height = height;
                    panel.PlaceHolder2.Width = width; panel.PlaceHolder2.Height = height;
                    panel.PlaceHolder3.Width = width; panel.PlaceHolder3.Height = height;
                    panel.PlaceHolder4.Width = width; panel.PlaceHolder4.Height = height;
                    panel.PlaceHolder3.SetValue(Canvas.LeftProperty, 40d);
                    panel.PlaceHolder3.SetValue(Canvas.TopProperty, 285d);
                    panel.PlaceHolder4.SetValue(Canvas.LeftProperty, 165d);
                    panel.PlaceHolder4.SetValue(Canvas.TopProperty, 285d);
                    panel.PlaceHolder5.Visibility= Visibility.Hidden;
                    panel.PlaceHolder6.Visibility = Visibility.Hidden;
                    panel.PlaceHolder7.Visibility = Visibility.Hidden;
                    panel.PlaceHolder8.Visibility = Visibility.Hidden;
                }
            }
            else if (panel.FamilyGroupType == FamilyGroupType.LV16_PANEL)
            {
                // For the LV16_PANEL family the layout comes entirely from LV16, whatever PNLType
                // is. It is the same layout that the two LV16 kits get through PNLTypeChanged.
                LV16(panel);

            }
        }

        /// <summary>
        /// Lays out the LV16 panel.
        /// </summary>
        /// <param name="panel">The panel.</param>
        private static void LV16(RealisticProgrammablePanel panel)
        {
            // This fixes the Viewbox's own size instead of resizing Device, and Device keeps its
            // earlier size. With the XAML's 200x460 Device, a uniform fit into 200x375 scales the
            // drawing by 375/460, about 0.815, so it is drawn roughly 163 wide. The slot
            // coordinates below stay in Device units.
            panel.DeviceViewBox.Height = 375; panel.DeviceViewBox.Width = 200;
            //section 3          
            panel.PlaceHolder3.SetValue(Canvas.LeftProperty, 37d);
            panel.PlaceHolder3.SetValue(Canvas.TopProperty, 115d);
            panel.PlaceHolder3.Width = 27; panel.PlaceHolder3.Height = 77;
            // TabIndex is set to 1 to 8 in the order sections 3, 4, 1, 2, then the custom column 5
            // to 8. Keyboard Tab therefore moves through the slots in that order rather than by
            // slot number.
            panel.PlaceHolder3.TabIndex = 1;
            //section 4            
            panel.PlaceHolder4.SetValue(Canvas.LeftProperty, 74d);
            panel.PlaceHolder4.SetValue(Canvas.TopProperty, 115d);
            panel.PlaceHolder4.Width = 27; panel.PlaceHolder4.Height = 77;
            panel.PlaceHolder4.TabIndex = 2;
            //section 1            
            panel.PlaceHolder1.SetValue(Canvas.LeftProperty, 12d);
            panel.PlaceHolder1.SetValue(Canvas.TopProperty, 295d);
            panel.PlaceHolder1.Width = 40; panel.PlaceHolder1.Height = 90;
            panel.PlaceHolder1.TabIndex = 3;
            //section 2           
            panel.PlaceHolder2.SetValue(Canvas.LeftProperty, 57d);
            panel.PlaceHolder2.SetValue(Canvas.TopProperty, 295d);
            panel.PlaceHolder2.Width = 40; panel.PlaceHolder2.Height = 90;
            panel.PlaceHolder2.TabIndex = 4;
            //section 3 custom
            double width1 = 35, height1 = 70, Xaxis = 110;
            panel.PlaceHolder5.SetValue(Canvas.LeftProperty, Xaxis);
            panel.PlaceHolder5.SetValue(Canvas.TopProperty, 205d);
            panel.PlaceHolder5.Width = width1; panel.PlaceHolder5.Height = height1;
            panel.PlaceHolder5.TabIndex = 5;
            //section 4 custom            
            panel.PlaceHolder6.SetValue(Canvas.LeftProperty, Xaxis);
            panel.PlaceHolder6.SetValue(Canvas.TopProperty, 280d);
            panel.PlaceHolder6.Width = width1; panel.PlaceHolder6.Height = height1;
            panel.PlaceHolder6.TabIndex = 6;
            //section 5 custom            
            panel.PlaceHolder7.SetValue(Canvas.LeftProperty, Xaxis);
            panel.PlaceHolder7.SetValue(Canvas.TopProperty, 355d);
            panel.PlaceHolder7.Width = width1; panel.PlaceHolder7.Height = height1;
            panel.PlaceHolder7.TabIndex = 7;
            //section 6 custom            
            panel.PlaceHolder8.SetValue(Canvas.LeftProperty, Xaxis);
            panel.PlaceHolder8.SetValue(Canvas.TopProperty, 430d);
            panel.PlaceHolder8.Width = width1; panel.PlaceHolder8.Height = height1;
            panel.PlaceHolder8.TabIndex = 8;
            // Slot 9 and MICSPlaceHolder are hidden. Slots 10 to 15 are not written here and keep
            // whatever visibility they had before.
            panel.PlaceHolder9.Visibility = Visibility.Hidden;
            panel.MICSPlaceHolder.Visibility = Visibility.Hidden;
            // The brush is set last. FindResource throws if the key cannot be found in the
            // resource lookup chain. The as-cast gives null if the resource is not a DrawingBrush,
            // and a null Fill leaves the Device rectangle undrawn.
            panel.Device.Fill = panel.FindResource("MyRoomLV16-Panel-Brush") as DrawingBrush;
        }

        /// <summary>
        /// Pnls the type changed.
        /// </summary>
        /// <param name="d">The d.</param>
        /// <param name="e">The <see cref="System.Windows.DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void PNLTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Each case writes only the properties it lists. Anything else keeps its previous
            // value, whether visibility, size, position, ZIndex, TabIndex, label position or the
            // canvas margin. A kit chosen after None still has slots 1 to 8 hidden unless its own
            // case shows them, and the HWI_P_120 margin stays until another case sets one.
            var panel = d as RealisticProgrammablePanel;
            // 54 is the width every slot button has in the XAML. Cases that assign it restore the
            // standard width after an earlier kit or the HWI_P_120 wire landing board changed it,
            // for example after slot 10 was halved to 27.
            double slotWidth = 54;

            // The switch uses e.NewValue, the kit just stored. The Canvas reports no size of its
            // own, so the Grid, and with it what the Viewbox scales, is sized by Device. The
            // Device Width and Height set below therefore define the coordinate space for all the
            // slot positions that follow.
            switch ((PNLKits)e.NewValue)
            {
                case PNLKits.None:
                    {
                        // None removes the artwork and hides slots 1 to 8 and MICSPlaceHolder,
                        // leaving an empty area. Slots 9 to 15 are not touched.
                        panel.Device.Fill = null;
                        panel.PlaceHolder1.Visibility = Visibility.Hidden;
                        panel.PlaceHolder2.Visibility = Visibility.Hidden;
                        panel.PlaceHolder3.Visibility = Visibility.Hidden;
                        panel.PlaceHolder4.Visibility = Visibility.Hidden;
                        panel.PlaceHolder5.Visibility = Visibility.Hidden;
                        panel.PlaceHolder6.Visibility = Visibility.Hidden;
                        panel.PlaceHolder7.Visibility = Visibility.Hidden;
                        panel.PlaceHolder8.Visibility = Visibility.Hidden;
                        panel.MICSPlaceHolder.Visibility = Visibility.Hidden;
                    } break;
                case PNLKits.HQDR_USB_2_US:
                    {
                        // HQDR_USB_2_US uses a smaller 217x260 Device. It has two standard slots
                        // stacked at left 135, at tops 50 and 130, and a 45x45 slot 3 at 35,200.
                        // Slots 4 to 9 are hidden.
                        panel.Device.Height = 260;
                        panel.Device.Width = 217;
                        panel.PlaceHolder1.SetValue(Canvas.LeftProperty, 135d);
                        panel.PlaceHolder1.SetValue(Canvas.TopProperty, 130d);
                        panel.PlaceHolder1.Width= slotWidth ;
                        panel.PlaceHolder2.SetValue(Canvas.LeftProperty, 135d);
                        panel.PlaceHolder2.SetValue(Canvas.TopProperty, 50d);
                        panel.PlaceHolder2.Width = slotWidth;
                        panel.PlaceHolder3.SetValue(Canvas.LeftProperty, 35d);
                        panel.PlaceHolder3.SetValue(Canvas.TopProperty, 200d);
                        // The chained assignment makes slot 3 a 45x45 square in one statement. The
                        // inner assignment's value, 45, is what gets assigned to Width.
                        panel.PlaceHolder3.Width = panel.PlaceHolder3.Height = 45;
                        panel.PlaceHolder4.Visibility = Visibility.Hidden;
                        panel.PlaceHolder5.Visibility = Visibility.Hidden;
                        panel.PlaceHolder6.Visibility = Visibility.Hidden;
                        panel.PlaceHolder7.Visibility = Visibility.Hidden;
                        panel.PlaceHolder8.Visibility = Visibility.Hidden;
                        panel.PlaceHolder9.Visibility = Visibility.Hidden;
                        panel.PlaceHolder9.Visibility = Visibility.Hidden;
                        panel.Device.Fill = panel.FindResource("DRP2-Panel-Brush") as DrawingBrush;
                        panel.MICSPlaceHolder.Visibility = Visibility.Hidden;
                    }break;
                case PNLKits.HQDR_2US_T:
                    {
                        // HQDR_2US_T has two slots at left 150, with tops 65 and 130. Each slot's
                        // TextPlaceHolder sits 30 units to its left and its ComboBoxPlaceHolder 60
                        // units to its left, both 27 below the slot's top. For slot 1 that gives
                        // 120,157 and 90,157.
                        panel.Device.Height = 260;
                        panel.Device.Width = 217;
                        panel.PlaceHolder1.SetValue(Canvas.LeftProperty, 150d);
                        panel.PlaceHolder1.SetValue(Canvas.TopProperty, 130d);
                        panel.TextPlaceHolder1.SetValue(Canvas.LeftProperty, 120d);
                        panel.TextPlaceHolder1.SetValue(Canvas.TopProperty, 157d);
                        // The combo boxes start Collapsed in the XAML. This case only positions
                        // them, and their visibility is left to code outside this method.
                        panel.ComboBoxPlaceHolder1.SetValue(Canvas.LeftProperty, 90d);
                        panel.ComboBoxPlaceHolder1.SetValue(Canvas.TopProperty, 157d);
                        panel.PlaceHolder1.Width = slotWidth;
                        panel.PlaceHolder2.SetValue(Canvas.LeftProperty, 150d);
                        panel.PlaceHolder2.SetValue(Canvas.TopProperty, 65d);
                        panel.TextPlaceHolder2.SetValue(Canvas.LeftProperty, 120d);
                        panel.TextPlaceHolder2.SetValue(Canvas.TopProperty, 92d);
                        panel.ComboBoxPlaceHolder2.SetValue(Canvas.LeftProperty, 90d);
                        panel.ComboBoxPlaceHolder2.SetValue(Canvas.TopProperty, 92d);
                        panel.PlaceHolder2.Width = slotWidth;
                        panel.PlaceHolder3.Visibility = Visibility.Hidden;
                        panel.PlaceHolder4.Visibility = Visibility.Hidden;
                        panel.PlaceHolder5.Visibility = Visibility.Hidden;
                        panel.PlaceHolder6.Visibility = Visibility.Hidden;
                        panel.PlaceHolder7.Visibility = Visibility.Hidden;
                        panel.PlaceHolder8.Visibility = Visibility.Hidden;
                        panel.PlaceHolder9.Visibility = Visibility.Hidden;
                        panel.PlaceHolder9.Visibility = Visibility.Hidden;
                        panel.Device.Fill = panel.FindResource("PD2-16T-DV-Panel-Brush") as DrawingBrush;
                        panel.MICSPlaceHolder.Visibility = Visibility.Hidden;
                    }break;
                case PNLKits.HQDR_4US_120:
                    {
                        // HQDR_4US_120 stacks four standard slots at left 120 with tops 270, 200,
                        // 130 and 60. The 70-unit steps leave a 10-unit gap between 60-high
                        // buttons. Slot 5 sits below them at 350, and slots 6 and 7 are 45x45
                        // squares further left.
                        panel.Device.Height = 460;
                        panel.Device.Width = 200;
                        panel.PlaceHolder1.SetValue(Canvas.LeftProperty, 120d);
                        panel.PlaceHolder1.SetValue(Canvas.TopProperty, 270d);
                        panel.PlaceHolder1.Width = slotWidth;
                        panel.PlaceHolder2.SetValue(Canvas.LeftProperty, 120d);
                        panel.PlaceHolder2.SetValue(Canvas.TopProperty, 200d);
                        panel.PlaceHolder2.Width = slotWidth;
                        panel.PlaceHolder3.SetValue(Canvas.LeftProperty, 120d);
                        panel.PlaceHolder3.SetValue(Canvas.TopProperty, 130d);
                        panel.PlaceHolder3.Width = slotWidth;
                        panel.PlaceHolder4.SetValue(Canvas.LeftProperty, 120d);
                        panel.PlaceHolder4.SetValue(Canvas.TopProperty, 60d);
                        panel.PlaceHolder4.Width = slotWidth;
                        panel.PlaceHolder5.SetValue(Canvas.LeftProperty, 120d);
                        panel.PlaceHolder5.SetValue(Canvas.TopProperty, 350d);
                        panel.PlaceHolder5.Width = slotWidth;
                        // Canvas.ZIndex decides which sibling is drawn on top and receives the
                        // click where buttons overlap. Here slots 5, 6 and 7 get 2, 3 and 4 in
                        // order.
                        panel.PlaceHolder5.SetValue(Canvas.ZIndexProperty, 2);
                        panel.PlaceHolder6.SetValue(Canvas.LeftProperty, 55d);
                        panel.PlaceHolder6.SetValue(Canvas.TopProperty, 410d);
                        panel.PlaceHolder6.SetValue(Canvas.ZIndexProperty, 3);
                        panel.PlaceHolder6.Width = panel.PlaceHolder6.Height = 45;
                        panel.PlaceHolder7.SetValue(Canvas.LeftProperty, 55d);
                        panel.PlaceHolder7.SetValue(Canvas.TopProperty, 355d);
                        panel.PlaceHolder7.SetValue(Canvas.ZIndexProperty, 4);
                        panel.PlaceHolder7.Width = panel.PlaceHolder7.Height = 45;
                        panel.PlaceHolder8.Visibility = Visibility.Hidden;
                        panel.PlaceHolder9.Visibility = Visibility.Hidden;                    
                        panel.Device.Fill = panel.FindResource("DRP4-120-Panel-Brush") as DrawingBrush;
                        panel.MICSPlaceHolder.Visibility = Visibility.Hidden;
                    }break;
                case PNLKits.HQDR_4US:
                    {
                        // HQDR_4US uses the same 200x460 Device. Its four column slots are at tops
                        // 60, 140, 210 and 280, slots 5 and 6 sit side by side at top 390, and
                        // slots 7, 8 and 9 form a short stack at left 10.
                        panel.Device.Height = 460;
                        panel.Device.Width = 200;
                        panel.PlaceHolder1.SetValue(Canvas.LeftProperty, 120d);
                        panel.PlaceHolder1.SetValue(Canvas.TopProperty, 280d);
                        panel.PlaceHolder1.Width = slotWidth;
                        panel.PlaceHolder2.SetValue(Canvas.LeftProperty, 120d);
                        panel.PlaceHolder2.SetValue(Canvas.TopProperty, 210d);
                        panel.PlaceHolder2.Width = slotWidth;
                        panel.PlaceHolder3.SetValue(Canvas.LeftProperty, 120d);
                        panel.PlaceHolder3.SetValue(Canvas.TopProperty, 140d);
                        panel.PlaceHolder3.Width = slotWidth;
                        panel.PlaceHolder4.SetValue(Canvas.LeftProperty, 120d);
                        panel.PlaceHolder4.SetValue(Canvas.TopProperty, 60d);
                        panel.PlaceHolder4.Width = slotWidth;
                        panel.PlaceHolder5.SetValue(Canvas.LeftProperty, 130d);
                        panel.PlaceHolder5.SetValue(Canvas.TopProperty, 390d);
                        panel.PlaceHolder5.Width = slotWidth;
                        panel.PlaceHolder5.SetValue(Canvas.ZIndexProperty, 2);
                        panel.PlaceHolder6.SetValue(Canvas.LeftProperty, 75d);
                        panel.PlaceHolder6.SetValue(Canvas.TopProperty, 390d);
                        panel.PlaceHolder6.SetValue(Canvas.ZIndexProperty, 3);
                        panel.PlaceHolder6.Width = slotWidth;
                        panel.PlaceHolder7.SetValue(Canvas.LeftProperty, 10d);
                        panel.PlaceHolder7.SetValue(Canvas.TopProperty, 380d);
                        panel.PlaceHolder7.SetValue(Canvas.ZIndexProperty, 4);
                        panel.PlaceHolder7.Width = slotWidth;
                        // Slot 7 covers 380–410, slot 8 covers 415–445, and slot 9 covers 435–450.
                        // Slot 9 overlaps slot 8 by 10 units, and its ZIndex of 6 beats slot 8's
                        // 5, so a click between 435 and 445 goes to slot 9. Slot 9 is hidden
                        // here until the wire landing board shows it.
                        panel.PlaceHolder7.Height = 30;
                        panel.PlaceHolder8.SetValue(Canvas.LeftProperty, 10d);
                        panel.PlaceHolder8.SetValue(Canvas.TopProperty, 415d);
                        panel.PlaceHolder8.SetValue(Canvas.ZIndexProperty, 5);
                        panel.PlaceHolder8.Width = slotWidth;
                        panel.PlaceHolder8.Height = 30;
                        panel.PlaceHolder9.SetValue(Canvas.LeftProperty, 10d);
                        panel.PlaceHolder9.SetValue(Canvas.TopProperty, 435d);
                        panel.PlaceHolder9.Width = slotWidth;
                        panel.PlaceHolder9.Height = 15;
                        panel.PlaceHolder9.SetValue(Canvas.ZIndexProperty, 6);
                        panel.PlaceHolder9.Visibility = Visibility.Hidden;
                        panel.Device.Fill = panel.FindResource("DR4-Panel-Brush") as DrawingBrush;
                        panel.MICSPlaceHolder.Visibility = Visibility.Hidden;
                    }break;                
                case PNLKits.HQDR_5US_120:
                    {
                        // HQDR_5US_120 has a 470-high Device with five standard slots at left 120.
                        // Their tops run 340, 270, 200, 130 and 60, 70 apart. Slot 6 is a 45x45
                        // square at 45,410, and slots 7 and 8 are hidden.
                        panel.Device.Height = 470;
                        panel.Device.Width = 200;
                        panel.PlaceHolder1.SetValue(Canvas.LeftProperty, 120d);
                        panel.PlaceHolder1.SetValue(Canvas.TopProperty, 340d);
                        panel.PlaceHolder1.Width = slotWidth;
                        panel.PlaceHolder2.SetValue(Canvas.LeftProperty, 120d);
                        panel.PlaceHolder2.SetValue(Canvas.TopProperty, 270d);
                        panel.PlaceHolder2.Width = slotWidth;
                        panel.PlaceHolder3.SetValue(Canvas.LeftProperty, 120d);
                        panel.PlaceHolder3.SetValue(Canvas.TopProperty, 200d);
                        panel.PlaceHolder3.Width = slotWidth;
                        panel.PlaceHolder4.SetValue(Canvas.LeftProperty, 120d);
                        panel.PlaceHolder4.SetValue(Canvas.TopProperty, 130d);
                        panel.PlaceHolder4.Width = slotWidth;
                        panel.PlaceHolder5.SetValue(Canvas.LeftProperty, 120d);
                        panel.PlaceHolder5.SetValue(Canvas.TopProperty, 60d);
                        panel.PlaceHolder5.Width = slotWidth;
                        panel.PlaceHolder6.SetValue(Canvas.LeftProperty, 45d);
                        panel.PlaceHolder6.SetValue(Canvas.TopProperty, 410d);
                        panel.PlaceHolder6.SetValue(Canvas.ZIndexProperty, 3);
                        panel.PlaceHolder6.Width = panel.PlaceHolder6.Height = 45;
                        panel.PlaceHolder7.Visibility = Visibility.Hidden;
                        panel.PlaceHolder7.SetValue(Canvas.ZIndexProperty, 4);
                        panel.PlaceHolder8.Visibility = Visibility.Hidden;
                        panel.Device.Fill = panel.FindResource("DRP5-120-Panel-Brush") as DrawingBrush;
                        panel.MICSPlaceHolder.Visibility = Visibility.Hidden;
                    }break;
                case PNLKits.HWR_PD_5_120:
                    {
                        // HWR_PD_5_120 has the same five-slot column as HQDR_5US_120 on a 460-high
                        // Device. Slots 6 and 7 are 27-high strips at left 10, covering 395–422
                        // and 425–452. Slot 7 is hidden here and only shown by the wire landing
                        // board.
                        panel.Device.Height = 460;
                        panel.Device.Width = 200;
                        panel.PlaceHolder1.SetValue(Canvas.LeftProperty, 120d);
                        panel.PlaceHolder1.SetValue(Canvas.TopProperty, 340d);
                        panel.PlaceHolder1.Width = slotWidth;
                        panel.PlaceHolder2.SetValue(Canvas.LeftProperty, 120d);
                        panel.PlaceHolder2.SetValue(Canvas.TopProperty, 270d);
                        panel.PlaceHolder2.Width = slotWidth;
                        panel.PlaceHolder3.SetValue(Canvas.LeftProperty, 120d);
                        panel.PlaceHolder3.SetValue(Canvas.TopProperty, 200d);
                        panel.PlaceHolder3.Width = slotWidth;
                        panel.PlaceHolder4.SetValue(Canvas.LeftProperty, 120d);
                        panel.PlaceHolder4.SetValue(Canvas.TopProperty, 130d);
                        panel.PlaceHolder4.Width = slotWidth;
                        panel.PlaceHolder5.SetValue(Canvas.LeftProperty, 120d);
                        panel.PlaceHolder5.SetValue(Canvas.TopProperty, 60d);
                        panel.PlaceHolder5.Width = slotWidth;
                        panel.PlaceHolder6.SetValue(Canvas.LeftProperty, 10d);
                        panel.PlaceHolder6.SetValue(Canvas.TopProperty, 395d);
                        panel.PlaceHolder6.SetValue(Canvas.ZIndexProperty, 3);
                        panel.PlaceHolder6.Width = slotWidth;
                        panel.PlaceHolder6.Height = 27;
                        panel.PlaceHolder7.SetValue(Canvas.LeftProperty, 10d);
                        panel.PlaceHolder7.SetValue(Canvas.TopProperty, 425d);
                        panel.PlaceHolder7.Width = slotWidth;
                        panel.PlaceHolder7.Height = 27;
                        panel.PlaceHolder7.SetValue(Canvas.ZIndexProperty, 4);
                        panel.PlaceHolder7.Visibility = Visibility.Hidden;
                        panel.PlaceHolder8.Visibility = Visibility.Hidden;
                        panel.Device.Fill = panel.FindResource("PD5") as DrawingBrush;
                        panel.MICSPlaceHolder.Visibility = Visibility.Hidden;
                    }break;
                case PNLKits.HQDR_9path_240:
                    {
                        // HQDR_9path_240 uses a tall 250x730 Device. Nine standard slots run up a
                        // column at left 160, from top 570 for slot 1 to top 50 for slot 9, 65
                        // apart. That leaves a 5-unit gap between 60-high buttons.
                        panel.Device.Height = 730;
                        panel.Device.Width = 250;
                        panel.PlaceHolder1.SetValue(Canvas.LeftProperty, 160d);
                        panel.PlaceHolder1.SetValue(Canvas.TopProperty, 570d);
                        panel.PlaceHolder1.Width = slotWidth;
                        panel.PlaceHolder2.SetValue(Canvas.LeftProperty, 160d);
                        panel.PlaceHolder2.SetValue(Canvas.TopProperty, 505d);
                        panel.PlaceHolder2.Width = slotWidth;
                        panel.PlaceHolder3.SetValue(Canvas.LeftProperty, 160d);
                        panel.PlaceHolder3.SetValue(Canvas.TopProperty, 440d);
                        panel.PlaceHolder3.Width = slotWidth;
                        panel.PlaceHolder4.SetValue(Canvas.LeftProperty, 160d);
                        panel.PlaceHolder4.SetValue(Canvas.TopProperty, 375d);
                        panel.PlaceHolder4.Width = slotWidth;
                        panel.PlaceHolder5.SetValue(Canvas.LeftProperty, 160d);
                        panel.PlaceHolder5.SetValue(Canvas.TopProperty, 310d);
                        panel.PlaceHolder5.Width = slotWidth;
                        panel.PlaceHolder6.SetValue(Canvas.LeftProperty, 160d);
                        panel.PlaceHolder6.SetValue(Canvas.TopProperty, 245d);
                        panel.PlaceHolder6.Width = slotWidth;
                        panel.PlaceHolder7.SetValue(Canvas.LeftProperty, 160d);
                        panel.PlaceHolder7.SetValue(Canvas.TopProperty, 180d);
                        panel.PlaceHolder7.Width = slotWidth;
                        panel.PlaceHolder8.SetValue(Canvas.LeftProperty, 160d);
                        panel.PlaceHolder8.SetValue(Canvas.TopProperty, 115d);
                        panel.PlaceHolder8.Width = slotWidth;
                        // Slot 9 has to be made visible explicitly because the XAML starts slots 9
                        // to 15 hidden. Slots 10 to 13 below are shown for the same reason.
                        panel.PlaceHolder9.Visibility = Visibility.Visible;
                        panel.PlaceHolder9.SetValue(Canvas.LeftProperty, 160d);
                        panel.PlaceHolder9.SetValue(Canvas.TopProperty, 50d);
                        panel.PlaceHolder9.Width = slotWidth;
                        panel.PlaceHolder10.Visibility = Visibility.Visible;
                        panel.PlaceHolder10.SetValue(Canvas.LeftProperty, 175d);
                        panel.PlaceHolder10.SetValue(Canvas.TopProperty, 660d);
                        panel.PlaceHolder10.Width = slotWidth;
                        panel.PlaceHolder11.Visibility = Visibility.Visible;
                        panel.PlaceHolder11.SetValue(Canvas.LeftProperty, 115d);
                        panel.PlaceHolder11.SetValue(Canvas.TopProperty, 660d);
                        panel.PlaceHolder11.Width = slotWidth;
                        panel.PlaceHolder12.Visibility = Visibility.Visible;
                        // Slots 12 and 13 are 37-high strips at left 50, covering 640–677 and
                        // 680–717. These are the values the wire landing board callback shrinks to
                        // 25 and restores again.
                        panel.PlaceHolder12.Height = 37;
                        panel.PlaceHolder12.Width = slotWidth;
                        panel.PlaceHolder12.SetValue(Canvas.LeftProperty, 50d);
                        panel.PlaceHolder12.SetValue(Canvas.TopProperty, 640d);
                        panel.PlaceHolder13.Visibility = Visibility.Visible;
                        panel.PlaceHolder13.Height = 37;
                        panel.PlaceHolder13.Width = slotWidth;
                        panel.PlaceHolder13.SetValue(Canvas.LeftProperty, 50d);
                        panel.PlaceHolder13.SetValue(Canvas.TopProperty, 680d);
                        // Slot 14 is hidden until the wire landing board shows it.
                        panel.PlaceHolder14.Visibility = Visibility.Hidden;
                        // MICSPlaceHolder is hidden for this kit, as in most cases. Only
                        // Trasformer_P1_A and the HWBP_2S kits reposition it instead.
                        panel.Device.Fill = panel.FindResource("DRP-9") as DrawingBrush;
                        panel.MICSPlaceHolder.Visibility = Visibility.Hidden;
                    }break;
                case PNLKits.HWR_PD_8_240:
                    {
                        // HWR_PD_8_240 places eight standard slots at left 164 with tops 543, 477,
                        // 410, 340, 273, 204, 137 and 67. The steps vary between 66 and 70. Slot 9
                        // sits in the same column at 625, below slot 1's band of 543–603.
                        panel.Device.Height = 730;
                        panel.Device.Width = 250;
                        panel.PlaceHolder1.SetValue(Canvas.LeftProperty, 164d);
                        panel.PlaceHolder1.SetValue(Canvas.TopProperty, 543d);
                        panel.PlaceHolder1.Width = slotWidth;
                        panel.PlaceHolder2.SetValue(Canvas.LeftProperty, 164d);
                        panel.PlaceHolder2.SetValue(Canvas.TopProperty, 477d);
                        panel.PlaceHolder2.Width = slotWidth;
                        panel.PlaceHolder3.SetValue(Canvas.LeftProperty, 164d);
                        panel.PlaceHolder3.SetValue(Canvas.TopProperty, 410d);
                        panel.PlaceHolder3.Width = slotWidth;
                        panel.PlaceHolder4.SetValue(Canvas.LeftProperty, 164d);
                        panel.PlaceHolder4.SetValue(Canvas.TopProperty, 340d);
                        panel.PlaceHolder4.Width = slotWidth;
                        panel.PlaceHolder5.SetValue(Canvas.LeftProperty, 164d);
                        panel.PlaceHolder5.SetValue(Canvas.TopProperty, 273d);
                        panel.PlaceHolder5.Width = slotWidth;
                        panel.PlaceHolder6.SetValue(Canvas.LeftProperty, 164d);
                        panel.PlaceHolder6.SetValue(Canvas.TopProperty, 204d);
                        panel.PlaceHolder6.Width = slotWidth;
                        panel.PlaceHolder7.SetValue(Canvas.LeftProperty, 164d);
                        panel.PlaceHolder7.SetValue(Canvas.TopProperty, 137d);
                        panel.PlaceHolder7.Width = slotWidth;
                        panel.PlaceHolder8.SetValue(Canvas.LeftProperty, 164d);
                        panel.PlaceHolder8.SetValue(Canvas.TopProperty, 67d);
                        panel.PlaceHolder8.Width = slotWidth;
                        panel.PlaceHolder9.Visibility = Visibility.Visible;
                        panel.PlaceHolder9.SetValue(Canvas.LeftProperty, 164d);
                        panel.PlaceHolder9.SetValue(Canvas.TopProperty, 625d);
                        panel.PlaceHolder9.Width = slotWidth;
                        panel.PlaceHolder10.Visibility = Visibility.Visible;
                        panel.PlaceHolder10.SetValue(Canvas.LeftProperty, 85d);
                        panel.PlaceHolder10.SetValue(Canvas.TopProperty, 680d);
                        // Slots 10 and 11 are 45x45 squares stacked at left 85, at tops 625 and
                        // 680, beside slot 9.
                        panel.PlaceHolder10.Width = panel.PlaceHolder10.Height = 45;
                        panel.PlaceHolder11.Visibility = Visibility.Visible;
                        panel.PlaceHolder11.Height = panel.PlaceHolder11.Width = 45;
                        panel.PlaceHolder11.SetValue(Canvas.LeftProperty, 85d);
                        panel.PlaceHolder11.SetValue(Canvas.TopProperty, 625d);
                        // Slots 12 and 13 are hidden so that slots an earlier kit showed do not
                        // remain on this drawing.
                        panel.PlaceHolder12.Visibility = Visibility.Hidden;
                        panel.PlaceHolder13.Visibility = Visibility.Hidden;
                        panel.Device.Fill = panel.FindResource("DRP8-120-Panel-Brush") as DrawingBrush;
                        panel.MICSPlaceHolder.Visibility = Visibility.Hidden;
                    }break;
                case PNLKits.HWR_PD_8_AFCI_120_240:
                    {
                        // HWR_PD_8_AFCI_120_240 uses the same eight slot positions as HWR_PD_8_240
                        // but hides slots 9 to 13. Its layout matches HQDR_12path_240 exactly, and
                        // only the brush differs.
                        panel.Device.Height = 730;
                        panel.Device.Width = 250;
                        panel.PlaceHolder1.SetValue(Canvas.LeftProperty, 164d);
                        panel.PlaceHolder1.SetValue(Canvas.TopProperty, 543d);
                        panel.PlaceHolder1.Width = slotWidth;
                        panel.PlaceHolder2.SetValue(Canvas.LeftProperty, 164d);
                        panel.PlaceHolder2.SetValue(Canvas.TopProperty, 477d);
                        panel.PlaceHolder2.Width = slotWidth;
                        panel.PlaceHolder3.SetValue(Canvas.LeftProperty, 164d);
                        panel.PlaceHolder3.SetValue(Canvas.TopProperty, 410d);
                        panel.PlaceHolder3.Width = slotWidth;
                        panel.PlaceHolder4.SetValue(Canvas.LeftProperty, 164d);
                        panel.PlaceHolder4.SetValue(Canvas.TopProperty, 340d);
                        panel.PlaceHolder4.Width = slotWidth;
                        panel.PlaceHolder5.SetValue(Canvas.LeftProperty, 164d);
                        panel.PlaceHolder5.SetValue(Canvas.TopProperty, 273d);
                        panel.PlaceHolder5.Width = slotWidth;
                        panel.PlaceHolder6.SetValue(Canvas.LeftProperty, 164d);
                        panel.PlaceHolder6.SetValue(Canvas.TopProperty, 204d);
                        panel.PlaceHolder6.Width = slotWidth;
                        panel.PlaceHolder7.SetValue(Canvas.LeftProperty, 164d);
                        panel.PlaceHolder7.SetValue(Canvas.TopProperty, 137d);
                        panel.PlaceHolder7.Width = slotWidth;
                        panel.PlaceHolder8.SetValue(Canvas.LeftProperty, 164d);
                        panel.PlaceHolder8.SetValue(Canvas.TopProperty, 67d);
                        panel.PlaceHolder8.Width = slotWidth;
                        panel.PlaceHolder9.Visibility = Visibility.Hidden;
                        panel.PlaceHolder10.Visibility = Visibility.Hidden;
                        panel.PlaceHolder11.Visibility = Visibility.Hidden;
                        panel.PlaceHolder12.Visibility = Visibility.Hidden;
                        panel.PlaceHolder13.Visibility = Visibility.Hidden;
                        panel.Device.Fill = panel.FindResource("DRP8_AFCI_1_Phase-Panel-Brush") as DrawingBrush;
                        panel.MICSPlaceHolder.Visibility = Visibility.Hidden;
                    }break;
                case PNLKits.HQDR_8path_240:
                    {
                        // HQDR_8path_240 has a 600-high Device with six standard slots at left 175
                        // and tops from 410 up to 67. Each has its TextPlaceHolder at left 145 and
                        // its ComboBoxPlaceHolder at 115, placed slightly below the slot's top.
                        panel.Device.Height = 600;
                        panel.Device.Width = 250;
                        panel.PlaceHolder1.SetValue(Canvas.LeftProperty, 175d);
                        panel.PlaceHolder1.SetValue(Canvas.TopProperty, 410d);
                        panel.TextPlaceHolder1.SetValue(Canvas.LeftProperty, 145d);
                        panel.TextPlaceHolder1.SetValue(Canvas.TopProperty, 437d);
                        panel.ComboBoxPlaceHolder1.SetValue(Canvas.LeftProperty, 115d);
                        panel.ComboBoxPlaceHolder1.SetValue(Canvas.TopProperty, 437d);
                        panel.PlaceHolder1.Width = slotWidth;
                        panel.PlaceHolder2.SetValue(Canvas.LeftProperty, 175d);
                        panel.PlaceHolder2.SetValue(Canvas.TopProperty, 340d);
                        panel.TextPlaceHolder2.SetValue(Canvas.LeftProperty, 145d);
                        panel.TextPlaceHolder2.SetValue(Canvas.TopProperty, 367d);
                        panel.ComboBoxPlaceHolder2.SetValue(Canvas.LeftProperty, 115d);
                        panel.ComboBoxPlaceHolder2.SetValue(Canvas.TopProperty, 367d);
                        panel.PlaceHolder2.Width = slotWidth;
                        panel.PlaceHolder3.SetValue(Canvas.LeftProperty, 175d);
                        panel.PlaceHolder3.SetValue(Canvas.TopProperty, 273d);
                        panel.TextPlaceHolder3.SetValue(Canvas.LeftProperty, 145d);
                        panel.TextPlaceHolder3.SetValue(Canvas.TopProperty, 300d);
                        panel.ComboBoxPlaceHolder3.SetValue(Canvas.LeftProperty, 115d);
                        panel.ComboBoxPlaceHolder3.SetValue(Canvas.TopProperty, 300d);
                        panel.PlaceHolder3.Width = slotWidth;
                        panel.PlaceHolder4.SetValue(Canvas.LeftProperty, 175d);
                        panel.PlaceHolder4.SetValue(Canvas.TopProperty, 204d);
                        panel.TextPlaceHolder4.SetValue(Canvas.LeftProperty, 145d);
                        panel.TextPlaceHolder4.SetValue(Canvas.TopProperty, 231d);
                        panel.ComboBoxPlaceHolder4.SetValue(Canvas.LeftProperty, 115d);
                        panel.ComboBoxPlaceHolder4.SetValue(Canvas.TopProperty, 231d);
                        panel.PlaceHolder4.Width = slotWidth;
                        panel.PlaceHolder5.SetValue(Canvas.LeftProperty, 175d);
                        panel.PlaceHolder5.SetValue(Canvas.TopProperty, 137d);
                        panel.TextPlaceHolder5.SetValue(Canvas.LeftProperty, 145d);
                        panel.TextPlaceHolder5.SetValue(Canvas.TopProperty, 158d);
                        panel.ComboBoxPlaceHolder5.SetValue(Canvas.LeftProperty, 115d);
                        panel.ComboBoxPlaceHolder5.SetValue(Canvas.TopProperty, 158d);
                        panel.PlaceHolder5.Width = slotWidth;
                        panel.PlaceHolder6.SetValue(Canvas.LeftProperty, 175d);
                        panel.PlaceHolder6.SetValue(Canvas.TopProperty, 67d);
                        panel.TextPlaceHolder6.SetValue(Canvas.LeftProperty, 145d);
                        panel.TextPlaceHolder6.SetValue(Canvas.TopProperty, 94d);
                        panel.ComboBoxPlaceHolder6.SetValue(Canvas.LeftProperty, 115d);
                        panel.ComboBoxPlaceHolder6.SetValue(Canvas.TopProperty, 94d);
                        panel.PlaceHolder6.Width = slotWidth;
                        // Slots 7 to 13 are hidden. Slots 14 and 15 are not written and keep their
                        // earlier visibility.
                        panel.PlaceHolder7.Visibility = Visibility.Hidden;
                        panel.PlaceHolder8.Visibility = Visibility.Hidden;
                        panel.PlaceHolder9.Visibility = Visibility.Hidden;
                        panel.PlaceHolder10.Visibility = Visibility.Hidden;
                        panel.PlaceHolder11.Visibility = Visibility.Hidden;
                        panel.PlaceHolder12.Visibility = Visibility.Hidden;
                        panel.PlaceHolder13.Visibility = Visibility.Hidden;
                        panel.Device.Fill = panel.FindResource("PD6-42T-DV-Panel-Brush") as DrawingBrush;
                        panel.MICSPlaceHolder.Visibility = Visibility.Hidden;
                    }break;
                case PNLKits.HQDR_10path_240:
                    {
                        // HQDR_10path_240 has four column slots at left 175 with tops 340, 260,
                        // 180 and 100, 80 apart. Each has a label and combo box to its left. The
                        // remaining slots form a cluster of squares and narrow strips near the
                        // bottom of the 600-high Device.
                        panel.Device.Height = 600;
                        panel.Device.Width = 250;
                        panel.PlaceHolder1.SetValue(Canvas.LeftProperty, 175d);
                        panel.PlaceHolder1.SetValue(Canvas.TopProperty, 340d);
                        panel.TextPlaceHolder1.SetValue(Canvas.LeftProperty, 145d);
                        panel.TextPlaceHolder1.SetValue(Canvas.TopProperty, 367d);
                        panel.ComboBoxPlaceHolder1.SetValue(Canvas.LeftProperty, 115d);
                        panel.ComboBoxPlaceHolder1.SetValue(Canvas.TopProperty, 367d);
                        panel.PlaceHolder1.Width = slotWidth;
                        panel.PlaceHolder2.SetValue(Canvas.LeftProperty, 175d);
                        panel.PlaceHolder2.SetValue(Canvas.TopProperty, 260d);
                        panel.TextPlaceHolder2.SetValue(Canvas.LeftProperty, 145d);
                        panel.TextPlaceHolder2.SetValue(Canvas.TopProperty, 287d);
                        panel.ComboBoxPlaceHolder2.SetValue(Canvas.LeftProperty, 115d);
                        panel.ComboBoxPlaceHolder2.SetValue(Canvas.TopProperty, 287d);
                        panel.PlaceHolder2.Width = slotWidth;
                        panel.PlaceHolder3.SetValue(Canvas.LeftProperty, 175d);
                        panel.PlaceHolder3.SetValue(Canvas.TopProperty, 180d);
                        panel.TextPlaceHolder3.SetValue(Canvas.LeftProperty, 145d);
                        panel.TextPlaceHolder3.SetValue(Canvas.TopProperty, 207d);
                        panel.ComboBoxPlaceHolder3.SetValue(Canvas.LeftProperty, 115d);
                        panel.ComboBoxPlaceHolder3.SetValue(Canvas.TopProperty, 207d);
                        panel.PlaceHolder3.Width = slotWidth;
                        panel.PlaceHolder4.SetValue(Canvas.LeftProperty, 175d);
                        panel.PlaceHolder4.SetValue(Canvas.TopProperty, 100d);
                        panel.TextPlaceHolder4.SetValue(Canvas.LeftProperty, 145d);
                        panel.TextPlaceHolder4.SetValue(Canvas.TopProperty, 127d);
                        panel.ComboBoxPlaceHolder4.SetValue(Canvas.LeftProperty, 115d);
                        panel.ComboBoxPlaceHolder4.SetValue(Canvas.TopProperty, 127d);
                        panel.PlaceHolder4.Width = slotWidth;
                        panel.PlaceHolder5.SetValue(Canvas.LeftProperty, 180d);
                        panel.PlaceHolder5.SetValue(Canvas.TopProperty, 530d);
                        // Slots 5 and 6 are 54x54 squares side by side at top 530, with slot 5 at
                        // 180 and slot 6 at 120. Slots 7 and 8 are 45x45 squares one row up at
                        // 455.
                        panel.PlaceHolder5.Width = panel.PlaceHolder5.Height = slotWidth;
                        panel.PlaceHolder5.SetValue(Canvas.ZIndexProperty, 2);
                        panel.PlaceHolder6.SetValue(Canvas.LeftProperty, 120d);
                        panel.PlaceHolder6.SetValue(Canvas.TopProperty, 530d);
                        panel.PlaceHolder6.Width = panel.PlaceHolder6.Height = slotWidth;
                        panel.PlaceHolder6.SetValue(Canvas.ZIndexProperty, 4);
                        panel.PlaceHolder7.SetValue(Canvas.LeftProperty, 55d);
                        panel.PlaceHolder7.SetValue(Canvas.TopProperty, 455d);
                        panel.PlaceHolder7.SetValue(Canvas.ZIndexProperty, 4);
                        panel.PlaceHolder7.Width = panel.PlaceHolder7.Height = 45;
                        panel.PlaceHolder8.SetValue(Canvas.LeftProperty, 110d);
                        panel.PlaceHolder8.SetValue(Canvas.TopProperty, 455d);
                        panel.PlaceHolder8.SetValue(Canvas.ZIndexProperty, 5);
                        panel.PlaceHolder8.Width = panel.PlaceHolder8.Height = 45;
                        panel.PlaceHolder9.Visibility = Visibility.Visible;
                        panel.PlaceHolder9.SetValue(Canvas.LeftProperty, 10d);
                        panel.PlaceHolder9.SetValue(Canvas.TopProperty, 535d);
                        panel.PlaceHolder9.SetValue(Canvas.ZIndexProperty, 3);
                        // Slots 9 and 10 are narrow 30x54 strips at top 535, covering 10–40 and
                        // 50–80 horizontally. Slot 11 has the same shape at 170,450. The ZIndex
                        // values decide which button wins where these overlap the squares.
                        panel.PlaceHolder9.Width = 30;
                        panel.PlaceHolder9.Height = slotWidth;
                        panel.PlaceHolder10.Visibility = Visibility.Visible;
                        panel.PlaceHolder10.SetValue(Canvas.LeftProperty, 50d);
                        panel.PlaceHolder10.SetValue(Canvas.TopProperty, 535d);
                        panel.PlaceHolder10.SetValue(Canvas.ZIndexProperty, 6);
                        panel.PlaceHolder10.Width = 30;
                        panel.PlaceHolder10.Height = slotWidth;
                        panel.PlaceHolder11.Visibility = Visibility.Visible;
                        panel.PlaceHolder11.SetValue(Canvas.LeftProperty, 170d);
                        panel.PlaceHolder11.SetValue(Canvas.TopProperty, 450d);
                        panel.PlaceHolder11.SetValue(Canvas.ZIndexProperty, 7);
                        panel.PlaceHolder11.Width = 30;
                        panel.PlaceHolder11.Height = slotWidth;
                        panel.PlaceHolder12.Visibility = Visibility.Hidden;
                        panel.PlaceHolder13.Visibility = Visibility.Hidden;
                        panel.MICSPlaceHolder.Visibility = Visibility.Hidden;
                        panel.Device.Fill = panel.FindResource("PD4-42T-DV-Panel-Brush") as DrawingBrush;
                    }break;
                case PNLKits.HQ8SUB_8_120:
                    {
                        // HQ8SUB_8_120 uses larger 75x65 slots at left 89, with slot 1 at the
                        // bottom at 500 and slot 8 at the top at 10. The 70-unit steps leave
                        // 5-unit gaps, and slot 1 ends at 565, inside the 650-high Device.
                        panel.Device.Height = 650;
                        panel.Device.Width = 250;
                        panel.PlaceHolder1.SetValue(Canvas.LeftProperty, 89d);
                        panel.PlaceHolder1.SetValue(Canvas.TopProperty, 500d);
                        panel.PlaceHolder1.Width = 75;
                        panel.PlaceHolder1.Height = 65;
                        panel.PlaceHolder2.SetValue(Canvas.LeftProperty, 89d);
                        panel.PlaceHolder2.SetValue(Canvas.TopProperty, 430d);
                        panel.PlaceHolder2.Width = 75;
                        panel.PlaceHolder2.Height = 65;
                        panel.PlaceHolder3.SetValue(Canvas.LeftProperty, 89d);
                        panel.PlaceHolder3.SetValue(Canvas.TopProperty, 360d);
                        panel.PlaceHolder3.Width = 75;
                        panel.PlaceHolder3.Height =65;
                        panel.PlaceHolder4.SetValue(Canvas.LeftProperty, 89d);
                        panel.PlaceHolder4.SetValue(Canvas.TopProperty, 290d);
                        panel.PlaceHolder4.Width = 75;
                        panel.PlaceHolder4.Height = 65;
                        panel.PlaceHolder5.SetValue(Canvas.LeftProperty, 89d);
                        panel.PlaceHolder5.SetValue(Canvas.TopProperty, 220d);
                        panel.PlaceHolder5.Width =75;
                        panel.PlaceHolder5.Height = 65;
                        panel.PlaceHolder6.SetValue(Canvas.LeftProperty, 89d);
                        panel.PlaceHolder6.SetValue(Canvas.TopProperty, 150d);
                        panel.PlaceHolder6.Width = 75;
                        panel.PlaceHolder6.Height =65;
                        panel.PlaceHolder7.SetValue(Canvas.LeftProperty, 89d);
                        panel.PlaceHolder7.SetValue(Canvas.TopProperty, 80d);
                        panel.PlaceHolder7.Width = 75; 
                        panel.PlaceHolder7.Height = 65;
                        panel.PlaceHolder8.SetValue(Canvas.LeftProperty, 89d);
                        panel.PlaceHolder8.SetValue(Canvas.TopProperty, 10d);
                        panel.PlaceHolder8.Width = 75; 
                        panel.PlaceHolder8.Height = 65;
                        panel.PlaceHolder9.Visibility = Visibility.Hidden;
                        panel.PlaceHolder10.Visibility = Visibility.Hidden;
                        panel.PlaceHolder11.Visibility = Visibility.Hidden;
                        panel.PlaceHolder12.Visibility = Visibility.Hidden;
                        panel.PlaceHolder13.Visibility = Visibility.Hidden;
                        panel.Device.Fill = panel.FindResource("PD8-PNL-8-SUB-Panel-Brush") as DrawingBrush;
                        panel.MICSPlaceHolder.Visibility = Visibility.Hidden;
                    }break;
                case PNLKits.HWR_PD_8_120:
                    {
                        // HWR_PD_8_120 uses the same 75x65 size but at left 120, with tops from
                        // 580 down to 20. The 80-unit steps leave 15-unit gaps, and slot 1 ends at
                        // 645, just inside the 650 height.
                        panel.Device.Height = 650;
                        panel.Device.Width = 250;
                        panel.PlaceHolder1.SetValue(Canvas.LeftProperty, 120d);
                        panel.PlaceHolder1.SetValue(Canvas.TopProperty, 580d);
                        panel.PlaceHolder1.Width = 75;
                        panel.PlaceHolder1.Height = 65;
                        panel.PlaceHolder2.SetValue(Canvas.LeftProperty, 120d);
                        panel.PlaceHolder2.SetValue(Canvas.TopProperty, 500d);
                        panel.PlaceHolder2.Width = 75;
                        panel.PlaceHolder2.Height = 65;
                        panel.PlaceHolder3.SetValue(Canvas.LeftProperty, 120d);
                        panel.PlaceHolder3.SetValue(Canvas.TopProperty, 420d);
                        panel.PlaceHolder3.Width = 75;
                        panel.PlaceHolder3.Height = 65;
                        panel.PlaceHolder4.SetValue(Canvas.LeftProperty, 120d);
                        panel.PlaceHolder4.SetValue(Canvas.TopProperty, 340d);
                        panel.PlaceHolder4.Width = 75;
                        panel.PlaceHolder4.Height = 65;
                        panel.PlaceHolder5.SetValue(Canvas.LeftProperty, 120d);
                        panel.PlaceHolder5.SetValue(Canvas.TopProperty, 260d);
                        panel.PlaceHolder5.Width = 75;
                        panel.PlaceHolder5.Height = 65;
                        panel.PlaceHolder6.SetValue(Canvas.LeftProperty, 120d);
                        panel.PlaceHolder6.SetValue(Canvas.TopProperty, 180d);
                        panel.PlaceHolder6.Width = 75;
                        panel.PlaceHolder6.Height = 65;
                        panel.PlaceHolder7.SetValue(Canvas.LeftProperty, 120d);
                        panel.PlaceHolder7.SetValue(Canvas.TopProperty, 100d);
                        panel.PlaceHolder7.Width = 75;
                        panel.PlaceHolder7.Height = 65;
                        panel.PlaceHolder8.SetValue(Canvas.LeftProperty, 120d);
                        panel.PlaceHolder8.SetValue(Canvas.TopProperty, 20d);
                        panel.PlaceHolder8.Width = 75;
                        panel.PlaceHolder8.Height = 65;
                        panel.PlaceHolder9.Visibility = Visibility.Hidden;
                        panel.PlaceHolder10.Visibility = Visibility.Hidden;
                        panel.PlaceHolder11.Visibility = Visibility.Hidden;
                        panel.PlaceHolder12.Visibility = Visibility.Hidden;
                        panel.PlaceHolder13.Visibility = Visibility.Hidden;
                        panel.Device.Fill = panel.FindResource("HWR-PD-8-120FT-Panel-Brush") as DrawingBrush;
                        panel.MICSPlaceHolder.Visibility = Visibility.Hidden;
                    }break;
                case PNLKits.HQDR_12path_240:
                    {
                        // HQDR_12path_240 lays out the same eight slots and hides the same 9 to 13
                        // as HWR_PD_8_AFCI_120_240. Only its brush is different.
                        panel.Device.Height = 730;
                        panel.Device.Width = 250;
                        panel.PlaceHolder1.SetValue(Canvas.LeftProperty, 164d);
                        panel.PlaceHolder1.SetValue(Canvas.TopProperty, 543d);
                        panel.PlaceHolder1.Width = slotWidth;
                        panel.PlaceHolder2.SetValue(Canvas.LeftProperty, 164d);
                        panel.PlaceHolder2.SetValue(Canvas.TopProperty, 477d);
                        panel.PlaceHolder2.Width = slotWidth;
                        panel.PlaceHolder3.SetValue(Canvas.LeftProperty, 164d);
                        panel.PlaceHolder3.SetValue(Canvas.TopProperty, 410d);
                        panel.PlaceHolder3.Width = slotWidth;
                        panel.PlaceHolder4.SetValue(Canvas.LeftProperty, 164d);
                        panel.PlaceHolder4.SetValue(Canvas.TopProperty, 340d);
                        panel.PlaceHolder4.Width = slotWidth;
                        panel.PlaceHolder5.SetValue(Canvas.LeftProperty, 164d);
                        panel.PlaceHolder5.SetValue(Canvas.TopProperty, 273d);
                        panel.PlaceHolder5.Width = slotWidth;
                        panel.PlaceHolder6.SetValue(Canvas.LeftProperty, 164d);
                        panel.PlaceHolder6.SetValue(Canvas.TopProperty, 204d);
                        panel.PlaceHolder6.Width = slotWidth;
                        panel.PlaceHolder7.SetValue(Canvas.LeftProperty, 164d);
                        panel.PlaceHolder7.SetValue(Canvas.TopProperty, 137d);
                        panel.PlaceHolder7.Width = slotWidth;
                        panel.PlaceHolder8.SetValue(Canvas.LeftProperty, 164d);
                        panel.PlaceHolder8.SetValue(Canvas.TopProperty, 67d);
                        panel.PlaceHolder8.Width = slotWidth;
                        panel.PlaceHolder9.Visibility = Visibility.Hidden;
                        panel.PlaceHolder10.Visibility = Visibility.Hidden;
                        panel.PlaceHolder11.Visibility = Visibility.Hidden;
                        panel.PlaceHolder12.Visibility = Visibility.Hidden;
                        panel.PlaceHolder13.Visibility = Visibility.Hidden;
                        panel.Device.Fill = panel.FindResource("DRP8_AFCI_3_Phase-Panel-Brush") as DrawingBrush;
                        panel.MICSPlaceHolder.Visibility = Visibility.Hidden;
                    }break;
                case PNLKits.HQDR_8path:
                    {
                        // HQDR_8path uses the same slot column, row and strips as HQDR_9path_240,
                        // with slot numbers shifted down by one. Slots 9 and 10 take the 660 row,
                        // and slots 11 and 12 take the 37-high strips.
                        panel.Device.Height = 730;
                        panel.Device.Width = 250;
                        panel.PlaceHolder1.SetValue(Canvas.LeftProperty, 160d);
                        panel.PlaceHolder1.SetValue(Canvas.TopProperty, 570d);
                        panel.PlaceHolder1.Width = slotWidth;
                        panel.PlaceHolder2.SetValue(Canvas.LeftProperty, 160d);
                        panel.PlaceHolder2.SetValue(Canvas.TopProperty, 505d);
                        panel.PlaceHolder2.Width = slotWidth;
                        panel.PlaceHolder3.SetValue(Canvas.LeftProperty, 160d);
                        panel.PlaceHolder3.SetValue(Canvas.TopProperty, 440d);
                        panel.PlaceHolder3.Width = slotWidth;
                        panel.PlaceHolder4.SetValue(Canvas.LeftProperty, 160d);
                        panel.PlaceHolder4.SetValue(Canvas.TopProperty, 375d);
                        panel.PlaceHolder4.Width = slotWidth;
                        panel.PlaceHolder5.SetValue(Canvas.LeftProperty, 160d);
                        panel.PlaceHolder5.SetValue(Canvas.TopProperty, 310d);
                        panel.PlaceHolder5.Width = slotWidth;
                        panel.PlaceHolder6.SetValue(Canvas.LeftProperty, 160d);
                        panel.PlaceHolder6.SetValue(Canvas.TopProperty, 245d);
                        panel.PlaceHolder6.Width = slotWidth;
                        panel.PlaceHolder7.SetValue(Canvas.LeftProperty, 160d);
                        panel.PlaceHolder7.SetValue(Canvas.TopProperty, 180d);
                        panel.PlaceHolder7.Width = slotWidth;
                        panel.PlaceHolder8.SetValue(Canvas.LeftProperty, 160d);
                        panel.PlaceHolder8.SetValue(Canvas.TopProperty, 115d);
                        panel.PlaceHolder8.Width = slotWidth;
                        panel.PlaceHolder9.Visibility = Visibility.Visible;
                        panel.PlaceHolder9.SetValue(Canvas.LeftProperty, 175d);
                        panel.PlaceHolder9.SetValue(Canvas.TopProperty, 660d);
                        panel.PlaceHolder9.Width = slotWidth;
                        panel.PlaceHolder10.Visibility = Visibility.Visible;
                        panel.PlaceHolder10.SetValue(Canvas.LeftProperty, 115d);
                        panel.PlaceHolder10.SetValue(Canvas.TopProperty, 660d);
                        panel.PlaceHolder10.Width = slotWidth;
                        panel.PlaceHolder11.Visibility = Visibility.Visible;
                        panel.PlaceHolder11.Height = 37;
                        panel.PlaceHolder11.Width = slotWidth;
                        panel.PlaceHolder11.SetValue(Canvas.LeftProperty, 50d);
                        panel.PlaceHolder11.SetValue(Canvas.TopProperty, 640d);
                        panel.PlaceHolder12.Visibility = Visibility.Visible;
                        panel.PlaceHolder12.Height = 37;
                        panel.PlaceHolder12.Width = slotWidth;
                        panel.PlaceHolder12.SetValue(Canvas.LeftProperty, 50d);
                        panel.PlaceHolder12.SetValue(Canvas.TopProperty, 680d);
                        // Slot 13 is given a 15-high place at 710, under slot 12's band of
                        // 680–717. It is hidden here until the wire landing board callback shows
                        // it.
                        panel.PlaceHolder13.Visibility = Visibility.Hidden;
                        panel.PlaceHolder13.Height = 15;
                        panel.PlaceHolder13.Width = slotWidth;
                        panel.PlaceHolder13.SetValue(Canvas.LeftProperty, 50d);
                        panel.PlaceHolder13.SetValue(Canvas.TopProperty, 710d);
                        panel.Device.Fill = panel.FindResource("PD8") as DrawingBrush;
                        panel.MICSPlaceHolder.Visibility = Visibility.Hidden;
                    }break;
                case PNLKits.HWR_PD_9_120:
                    {
                        // HWR_PD_9_120 uses a 740-high Device with nine standard slots at left
                        // 164, at tops 610, 545, 475, 410, 340, 275, 200, 135 and 65. Slot 10 is a
                        // 45x45 square at 75,680.
                        panel.Device.Height = 740;
                        panel.Device.Width = 250;
                        panel.PlaceHolder1.SetValue(Canvas.LeftProperty, 164d);
                        panel.PlaceHolder1.SetValue(Canvas.TopProperty, 610d);
                        panel.PlaceHolder1.Width = slotWidth;
                        panel.PlaceHolder2.SetValue(Canvas.LeftProperty, 164d);
                        panel.PlaceHolder2.SetValue(Canvas.TopProperty, 545d);
                        panel.PlaceHolder2.Width = slotWidth;
                        panel.PlaceHolder3.SetValue(Canvas.LeftProperty, 164d);
                        panel.PlaceHolder3.SetValue(Canvas.TopProperty, 475d);
                        panel.PlaceHolder3.Width = slotWidth;
                        panel.PlaceHolder4.SetValue(Canvas.LeftProperty, 164d);
                        panel.PlaceHolder4.SetValue(Canvas.TopProperty, 410d);
                        panel.PlaceHolder4.Width = slotWidth;
                        panel.PlaceHolder5.SetValue(Canvas.LeftProperty, 164d);
                        panel.PlaceHolder5.SetValue(Canvas.TopProperty, 340d);
                        panel.PlaceHolder5.Width = slotWidth;
                        panel.PlaceHolder6.SetValue(Canvas.LeftProperty, 164d);
                        panel.PlaceHolder6.SetValue(Canvas.TopProperty, 275d);
                        panel.PlaceHolder6.Width = slotWidth;
                        panel.PlaceHolder7.SetValue(Canvas.LeftProperty, 164d);
                        panel.PlaceHolder7.SetValue(Canvas.TopProperty, 200d);
                        panel.PlaceHolder7.Width = slotWidth;
                        panel.PlaceHolder8.SetValue(Canvas.LeftProperty, 164d);
                        panel.PlaceHolder8.SetValue(Canvas.TopProperty, 135d);
                        panel.PlaceHolder8.Width = slotWidth;
                        panel.PlaceHolder9.Visibility = Visibility.Visible;
                        panel.PlaceHolder9.SetValue(Canvas.LeftProperty, 164d);
                        panel.PlaceHolder9.SetValue(Canvas.TopProperty, 65d);
                        panel.PlaceHolder9.Width = slotWidth;
                        panel.PlaceHolder10.Visibility = Visibility.Visible;
                        panel.PlaceHolder10.SetValue(Canvas.LeftProperty, 75d);
                        panel.PlaceHolder10.SetValue(Canvas.TopProperty, 680d);
                        panel.PlaceHolder10.Width = panel.PlaceHolder10.Height = 45;
                        panel.PlaceHolder11.Visibility = Visibility.Hidden;
                        panel.PlaceHolder12.Visibility = Visibility.Hidden;
                        panel.PlaceHolder13.Visibility = Visibility.Hidden;
                        panel.Device.Fill = panel.FindResource("DRP9-120-Panel-Brush") as DrawingBrush;
                        panel.MICSPlaceHolder.Visibility = Visibility.Hidden;
                    }break;
                case PNLKits.HQDR_10path:
                    {
                        // HQDR_10path has ten standard slots at left 160, with tops from 620 down
                        // to 35, 65 apart. Below them are two 27-high strips at left 50.
                        panel.Device.Height = 730;
                        panel.Device.Width = 250;
                        panel.PlaceHolder1.SetValue(Canvas.LeftProperty, 160d);
                        panel.PlaceHolder1.SetValue(Canvas.TopProperty, 620d);
                        panel.PlaceHolder1.Width = slotWidth;
                        panel.PlaceHolder2.SetValue(Canvas.LeftProperty, 160d);
                        panel.PlaceHolder2.SetValue(Canvas.TopProperty, 555d);
                        panel.PlaceHolder2.Width = slotWidth;
                        panel.PlaceHolder3.SetValue(Canvas.LeftProperty, 160d);
                        panel.PlaceHolder3.SetValue(Canvas.TopProperty, 490d);
                        panel.PlaceHolder3.Width = slotWidth;
                        panel.PlaceHolder4.SetValue(Canvas.LeftProperty, 160d);
                        panel.PlaceHolder4.SetValue(Canvas.TopProperty, 425d);
                        panel.PlaceHolder4.Width = slotWidth;
                        panel.PlaceHolder5.SetValue(Canvas.LeftProperty, 160d);
                        panel.PlaceHolder5.SetValue(Canvas.TopProperty, 360d);
                        panel.PlaceHolder5.Width = slotWidth;
                        panel.PlaceHolder6.SetValue(Canvas.LeftProperty, 160d);
                        panel.PlaceHolder6.SetValue(Canvas.TopProperty, 295d);
                        panel.PlaceHolder6.Width = slotWidth;
                        panel.PlaceHolder7.SetValue(Canvas.LeftProperty, 160d);
                        panel.PlaceHolder7.SetValue(Canvas.TopProperty, 230d);
                        panel.PlaceHolder7.Width = slotWidth;
                        panel.PlaceHolder8.SetValue(Canvas.LeftProperty, 160d);
                        panel.PlaceHolder8.SetValue(Canvas.TopProperty, 165d);
                        panel.PlaceHolder8.Width = slotWidth;
                        panel.PlaceHolder9.Visibility = Visibility.Visible;
                        panel.PlaceHolder9.SetValue(Canvas.LeftProperty, 160d);
                        panel.PlaceHolder9.SetValue(Canvas.TopProperty, 100d);
                        panel.PlaceHolder9.Width = slotWidth;
                        panel.PlaceHolder10.Visibility = Visibility.Visible;
                        panel.PlaceHolder10.SetValue(Canvas.LeftProperty, 160d);
                        panel.PlaceHolder10.SetValue(Canvas.TopProperty, 35d);
                        panel.PlaceHolder10.Width = slotWidth;
                        panel.PlaceHolder11.Visibility = Visibility.Visible;
                        // Slot 11 covers 660–687 and is visible. Slot 12 is prepared at 690–717
                        // but hidden, and the wire landing board callback only toggles its
                        // visibility.
                        panel.PlaceHolder11.Height = 27;
                        panel.PlaceHolder11.Width = slotWidth;
                        panel.PlaceHolder11.SetValue(Canvas.LeftProperty, 50d);
                        panel.PlaceHolder11.SetValue(Canvas.TopProperty, 660d);
                        panel.PlaceHolder12.Visibility = Visibility.Hidden;
                        panel.PlaceHolder12.Height = 27;
                        panel.PlaceHolder12.Width = 54;
                        panel.PlaceHolder12.SetValue(Canvas.LeftProperty, 50d);
                        panel.PlaceHolder12.SetValue(Canvas.TopProperty, 690d);
                        panel.Device.Fill = panel.FindResource("PD10") as DrawingBrush;
                        panel.MICSPlaceHolder.Visibility = Visibility.Hidden;
                    }break;
                case PNLKits.HQDR_10path_120:
                    {
                        // HQDR_10path_120 uses an 800-high Device. Ten standard slots run at left
                        // 175, with tops 620 down to 35, and each has a TextPlaceHolder at 145 and
                        // a ComboBoxPlaceHolder at 115, 27 below the slot's top.
                        panel.Device.Height = 800;
                        panel.Device.Width = 250;
                        panel.PlaceHolder1.SetValue(Canvas.LeftProperty, 175d);
                        panel.PlaceHolder1.SetValue(Canvas.TopProperty, 620d);
                        panel.TextPlaceHolder1.SetValue(Canvas.LeftProperty, 145d);
                        panel.TextPlaceHolder1.SetValue(Canvas.TopProperty, 647d);
                        panel.ComboBoxPlaceHolder1.SetValue(Canvas.LeftProperty, 115d);
                        panel.ComboBoxPlaceHolder1.SetValue(Canvas.TopProperty, 647d);
                        panel.PlaceHolder1.Width = slotWidth;
                        panel.PlaceHolder2.SetValue(Canvas.LeftProperty, 175d);
                        panel.PlaceHolder2.SetValue(Canvas.TopProperty, 555d);
                        panel.TextPlaceHolder2.SetValue(Canvas.LeftProperty, 145d);
                        panel.TextPlaceHolder2.SetValue(Canvas.TopProperty, 582d);
                        panel.ComboBoxPlaceHolder2.SetValue(Canvas.LeftProperty, 115d);
                        panel.ComboBoxPlaceHolder2.SetValue(Canvas.TopProperty, 582d);
                        panel.PlaceHolder2.Width = slotWidth;
                        panel.PlaceHolder3.SetValue(Canvas.LeftProperty, 175d);
                        panel.PlaceHolder3.SetValue(Canvas.TopProperty, 490d);
                        panel.TextPlaceHolder3.SetValue(Canvas.LeftProperty, 145d);
                        panel.TextPlaceHolder3.SetValue(Canvas.TopProperty, 517d);
                        panel.ComboBoxPlaceHolder3.SetValue(Canvas.LeftProperty, 115d);
                        panel.ComboBoxPlaceHolder3.SetValue(Canvas.TopProperty, 517d);
                        panel.PlaceHolder3.Width = slotWidth;
                        panel.PlaceHolder4.SetValue(Canvas.LeftProperty, 175d);
                        panel.PlaceHolder4.SetValue(Canvas.TopProperty, 425d);
                        panel.TextPlaceHolder4.SetValue(Canvas.LeftProperty, 145d);
                        panel.TextPlaceHolder4.SetValue(Canvas.TopProperty, 452d);
                        panel.ComboBoxPlaceHolder4.SetValue(Canvas.LeftProperty, 115d);
                        panel.ComboBoxPlaceHolder4.SetValue(Canvas.TopProperty, 452d);
                        panel.PlaceHolder4.Width = slotWidth;
                        panel.PlaceHolder5.SetValue(Canvas.LeftProperty, 175d);
                        panel.PlaceHolder5.SetValue(Canvas.TopProperty, 360d);
                        panel.TextPlaceHolder5.SetValue(Canvas.LeftProperty, 145d);
                        panel.TextPlaceHolder5.SetValue(Canvas.TopProperty, 387d);
                        panel.ComboBoxPlaceHolder5.SetValue(Canvas.LeftProperty, 115d);
                        panel.ComboBoxPlaceHolder5.SetValue(Canvas.TopProperty, 387d);
                        panel.PlaceHolder5.Width = slotWidth;
                        panel.PlaceHolder6.SetValue(Canvas.LeftProperty, 175d);
                        panel.PlaceHolder6.SetValue(Canvas.TopProperty, 295d);
                        panel.TextPlaceHolder6.SetValue(Canvas.LeftProperty, 145d);
                        panel.TextPlaceHolder6.SetValue(Canvas.TopProperty, 322d);
                        panel.ComboBoxPlaceHolder6.SetValue(Canvas.LeftProperty, 115d);
                        panel.ComboBoxPlaceHolder6.SetValue(Canvas.TopProperty, 322d);
                        panel.PlaceHolder6.Width = slotWidth;
                        panel.PlaceHolder7.SetValue(Canvas.LeftProperty, 175d);
                        panel.PlaceHolder7.SetValue(Canvas.TopProperty, 230d);
                        panel.TextPlaceHolder7.SetValue(Canvas.LeftProperty, 145d);
                        panel.TextPlaceHolder7.SetValue(Canvas.TopProperty, 257d);
                        panel.ComboBoxPlaceHolder7.SetValue(Canvas.LeftProperty, 115d);
                        panel.ComboBoxPlaceHolder7.SetValue(Canvas.TopProperty, 257d);
                        panel.PlaceHolder7.Width = slotWidth;
                        panel.PlaceHolder8.SetValue(Canvas.LeftProperty, 175d);
                        panel.PlaceHolder8.SetValue(Canvas.TopProperty, 165d);
                        panel.TextPlaceHolder8.SetValue(Canvas.LeftProperty, 145d);
                        panel.TextPlaceHolder8.SetValue(Canvas.TopProperty, 192d);
                        panel.ComboBoxPlaceHolder8.SetValue(Canvas.LeftProperty, 115d);
                        panel.ComboBoxPlaceHolder8.SetValue(Canvas.TopProperty, 192d);
                        panel.PlaceHolder8.Width = slotWidth;
                        panel.PlaceHolder9.Visibility = Visibility.Visible;
                        panel.PlaceHolder9.SetValue(Canvas.LeftProperty, 175d);
                        panel.PlaceHolder9.SetValue(Canvas.TopProperty, 100d);
                        panel.TextPlaceHolder9.SetValue(Canvas.LeftProperty, 145d);
                        panel.TextPlaceHolder9.SetValue(Canvas.TopProperty, 127d);
                        panel.ComboBoxPlaceHolder9.SetValue(Canvas.LeftProperty, 115d);
                        panel.ComboBoxPlaceHolder9.SetValue(Canvas.TopProperty, 127d);
                        panel.PlaceHolder9.Width = slotWidth;
                        panel.PlaceHolder10.Visibility = Visibility.Visible;
                        panel.PlaceHolder10.SetValue(Canvas.LeftProperty, 175d);
                        panel.PlaceHolder10.SetValue(Canvas.TopProperty, 35d);
                        panel.TextPlaceHolder10.SetValue(Canvas.LeftProperty, 145d);
                        panel.TextPlaceHolder10.SetValue(Canvas.TopProperty, 62d);
                        panel.ComboBoxPlaceHolder10.SetValue(Canvas.LeftProperty, 115d);
                        panel.ComboBoxPlaceHolder10.SetValue(Canvas.TopProperty, 62d);
                        panel.PlaceHolder10.Width = slotWidth;
                        // Slots 11 and 12 are hidden. Slots 13 to 15 are not written and keep
                        // their previous visibility.
                        panel.PlaceHolder11.Visibility = Visibility.Hidden;
                        panel.PlaceHolder12.Visibility = Visibility.Hidden;
                        panel.Device.Fill = panel.FindResource("PD10-65T-DV-Panel-Brush") as DrawingBrush;
                        panel.MICSPlaceHolder.Visibility = Visibility.Hidden;
                    } break;
                case PNLKits.HQDR_8path_120:
                    {
                        // HQDR_8path_120 uses an 800-high Device with eight labelled column slots
                        // at left 175, at tops 565 down to 55. The bottom holds the largest
                        // cluster of any kit, slots 9 to 15.
                        panel.Device.Height = 800;
                        panel.Device.Width = 250;
                        panel.PlaceHolder1.SetValue(Canvas.LeftProperty, 175d);
                        panel.PlaceHolder1.SetValue(Canvas.TopProperty, 565d);
                        panel.TextPlaceHolder1.SetValue(Canvas.LeftProperty, 145d);
                        panel.TextPlaceHolder1.SetValue(Canvas.TopProperty, 592d);
                        panel.ComboBoxPlaceHolder1.SetValue(Canvas.LeftProperty, 115d);
                        panel.ComboBoxPlaceHolder1.SetValue(Canvas.TopProperty, 592d);
                        panel.PlaceHolder1.Width = slotWidth;
                        panel.PlaceHolder2.SetValue(Canvas.LeftProperty, 175d);
                        panel.PlaceHolder2.SetValue(Canvas.TopProperty, 490d);
                        panel.TextPlaceHolder2.SetValue(Canvas.LeftProperty, 145d);
                        panel.TextPlaceHolder2.SetValue(Canvas.TopProperty, 517d);
                        panel.ComboBoxPlaceHolder2.SetValue(Canvas.LeftProperty, 115d);
                        panel.ComboBoxPlaceHolder2.SetValue(Canvas.TopProperty, 517d);
                        panel.PlaceHolder2.Width = slotWidth;
                        panel.PlaceHolder3.SetValue(Canvas.LeftProperty, 175d);
                        panel.PlaceHolder3.SetValue(Canvas.TopProperty, 420d);
                        panel.TextPlaceHolder3.SetValue(Canvas.LeftProperty, 145d);
                        panel.TextPlaceHolder3.SetValue(Canvas.TopProperty, 447d);
                        panel.ComboBoxPlaceHolder3.SetValue(Canvas.LeftProperty, 115d);
                        panel.ComboBoxPlaceHolder3.SetValue(Canvas.TopProperty, 447d);
                        panel.PlaceHolder3.Width = slotWidth;
                        panel.PlaceHolder4.SetValue(Canvas.LeftProperty, 175d);
                        panel.PlaceHolder4.SetValue(Canvas.TopProperty, 345d);
                        panel.TextPlaceHolder4.SetValue(Canvas.LeftProperty, 145d);
                        panel.TextPlaceHolder4.SetValue(Canvas.TopProperty, 372d);
                        panel.ComboBoxPlaceHolder4.SetValue(Canvas.LeftProperty, 115d);
                        panel.ComboBoxPlaceHolder4.SetValue(Canvas.TopProperty, 372d);
                        panel.PlaceHolder4.Width = slotWidth;
                        panel.PlaceHolder5.SetValue(Canvas.LeftProperty, 175d);
                        panel.PlaceHolder5.SetValue(Canvas.TopProperty, 270d);
                        panel.TextPlaceHolder5.SetValue(Canvas.LeftProperty, 145d);
                        panel.TextPlaceHolder5.SetValue(Canvas.TopProperty, 297d);
                        panel.ComboBoxPlaceHolder5.SetValue(Canvas.LeftProperty, 115d);
                        panel.ComboBoxPlaceHolder5.SetValue(Canvas.TopProperty, 297d);
                        panel.PlaceHolder5.Width = slotWidth;
                        panel.PlaceHolder6.SetValue(Canvas.LeftProperty, 175d);
                        panel.PlaceHolder6.SetValue(Canvas.TopProperty, 195d);
                        panel.TextPlaceHolder6.SetValue(Canvas.LeftProperty, 145d);
                        panel.TextPlaceHolder6.SetValue(Canvas.TopProperty, 222d);
                        panel.ComboBoxPlaceHolder6.SetValue(Canvas.LeftProperty, 115d);
                        panel.ComboBoxPlaceHolder6.SetValue(Canvas.TopProperty, 222d);
                        panel.PlaceHolder6.Width = slotWidth;
                        panel.PlaceHolder7.SetValue(Canvas.LeftProperty, 175d);
                        panel.PlaceHolder7.SetValue(Canvas.TopProperty, 125d);
                        panel.TextPlaceHolder7.SetValue(Canvas.LeftProperty, 145d);
                        panel.TextPlaceHolder7.SetValue(Canvas.TopProperty, 152d);
                        panel.ComboBoxPlaceHolder7.SetValue(Canvas.LeftProperty, 115d);
                        panel.ComboBoxPlaceHolder7.SetValue(Canvas.TopProperty, 152d);
                        panel.PlaceHolder7.Width = slotWidth;
                        panel.PlaceHolder8.SetValue(Canvas.LeftProperty, 175d);
                        panel.PlaceHolder8.SetValue(Canvas.TopProperty, 55d);
                        panel.TextPlaceHolder8.SetValue(Canvas.LeftProperty, 145d);
                        panel.TextPlaceHolder8.SetValue(Canvas.TopProperty, 82d);
                        panel.ComboBoxPlaceHolder8.SetValue(Canvas.LeftProperty, 115d);
                        panel.ComboBoxPlaceHolder8.SetValue(Canvas.TopProperty, 82d);
                        panel.PlaceHolder8.Width = slotWidth;
                        panel.PlaceHolder9.Visibility = Visibility.Visible;
                        panel.PlaceHolder9.SetValue(Canvas.LeftProperty, 180d);
                        panel.PlaceHolder9.SetValue(Canvas.TopProperty, 730d);
                        // Slots 9 and 10 are 54x54 squares at top 730, covering 730–784 within the
                        // 800 height. Slots 11 and 12 are 45x45 squares one row up at 665.
                        panel.PlaceHolder9.Width = panel.PlaceHolder9.Height = slotWidth;
                        panel.PlaceHolder9.SetValue(Canvas.ZIndexProperty, 2);
                        panel.PlaceHolder10.Visibility = Visibility.Visible;
                        panel.PlaceHolder10.SetValue(Canvas.LeftProperty, 120d);
                        panel.PlaceHolder10.SetValue(Canvas.TopProperty, 730d);
                        panel.PlaceHolder10.Width = panel.PlaceHolder10.Height = slotWidth;
                        panel.PlaceHolder10.SetValue(Canvas.ZIndexProperty, 4);
                        panel.PlaceHolder11.Visibility = Visibility.Visible;
                        panel.PlaceHolder11.SetValue(Canvas.LeftProperty, 55d);
                        panel.PlaceHolder11.SetValue(Canvas.TopProperty, 665d);
                        panel.PlaceHolder11.SetValue(Canvas.ZIndexProperty, 4);
                        panel.PlaceHolder11.Width = panel.PlaceHolder11.Height = 45;
                        panel.PlaceHolder12.Visibility = Visibility.Visible;
                        panel.PlaceHolder12.SetValue(Canvas.LeftProperty, 110d);
                        panel.PlaceHolder12.SetValue(Canvas.TopProperty, 665d);
                        panel.PlaceHolder12.SetValue(Canvas.ZIndexProperty, 5);
                        panel.PlaceHolder12.Width = panel.PlaceHolder12.Height = 45;
                        panel.PlaceHolder13.Visibility = Visibility.Visible;
                        panel.PlaceHolder13.SetValue(Canvas.LeftProperty, 10d);
                        panel.PlaceHolder13.SetValue(Canvas.TopProperty, 730d);
                        panel.PlaceHolder13.SetValue(Canvas.ZIndexProperty, 3);
                        // Slots 13 and 14 are 30x47 strips at top 730, at left 10 and 50, and slot
                        // 15 has the same shape at 170,665. Distinct ZIndex values from 2 to 7
                        // settle which button takes clicks where the cluster overlaps.
                        panel.PlaceHolder13.Width = 30;
                        panel.PlaceHolder13.Height = 47;
                        panel.PlaceHolder14.Visibility = Visibility.Visible;
                        panel.PlaceHolder14.SetValue(Canvas.LeftProperty, 50d);
                        panel.PlaceHolder14.SetValue(Canvas.TopProperty, 730d);
                        panel.PlaceHolder14.SetValue(Canvas.ZIndexProperty, 6);
                        panel.PlaceHolder14.Width = 30;
                        panel.PlaceHolder14.Height = 47;
                        panel.PlaceHolder15.SetValue(Canvas.LeftProperty, 170d);
                        panel.PlaceHolder15.SetValue(Canvas.TopProperty, 665d);
                        panel.PlaceHolder15.SetValue(Canvas.ZIndexProperty, 7);
                        panel.PlaceHolder15.Width = 30;
                        panel.PlaceHolder15.Height = 47;
                        panel.PlaceHolder15.Visibility = Visibility.Visible;
                        panel.Device.Fill = panel.FindResource("PD8-65T-DV-Panel-Brush") as DrawingBrush;
                        panel.MICSPlaceHolder.Visibility = Visibility.Hidden;
                    }
                    break;
                case PNLKits.Trasformer_P1_A:
                    {
                        // Trasformer_P1_A places five slots alternately at left 83 and 140, at
                        // tops 277, 192, 155, 108 and 67. Their width and height are not written,
                        // so they keep 54x60 from the XAML or any size an earlier kit set.
                        panel.Device.Height = 440;
                        panel.Device.Width = 200;
                        panel.PlaceHolder1.SetValue(Canvas.LeftProperty, 83d);
                        panel.PlaceHolder1.SetValue(Canvas.TopProperty, 277d);
                        panel.PlaceHolder2.SetValue(Canvas.TopProperty, 192d);
                        panel.PlaceHolder2.SetValue(Canvas.LeftProperty, 83d);
                        panel.PlaceHolder2.SetValue(Canvas.TopProperty, 192d);
                        panel.PlaceHolder3.SetValue(Canvas.LeftProperty, 140d);
                        panel.PlaceHolder3.SetValue(Canvas.TopProperty, 155d);
                        panel.PlaceHolder4.SetValue(Canvas.LeftProperty, 83d);
                        panel.PlaceHolder4.SetValue(Canvas.TopProperty, 108d);
                        panel.PlaceHolder5.SetValue(Canvas.LeftProperty, 140d);
                        panel.PlaceHolder5.SetValue(Canvas.TopProperty, 67d);                                              
                        panel.Device.Fill = panel.FindResource("HWI-PNL-5-DrawingBrush") as DrawingBrush;
                        panel.PlaceHolder6.Visibility = Visibility.Hidden;
                        panel.PlaceHolder7.Visibility = Visibility.Hidden;
                        panel.PlaceHolder8.Visibility = Visibility.Hidden;
                        // MICSPlaceHolder is moved to 145,250, but its visibility is not written
                        // here. It therefore shows only if no earlier kit hid it.
                        panel.MICSPlaceHolder.SetValue(Canvas.LeftProperty, 145d);
                        panel.MICSPlaceHolder.SetValue(Canvas.TopProperty, 250d);
                    } break;
                case PNLKits.HWI_P_120:
                    {
                        // The left margin of 25 shifts the whole slot canvas, and with it every
                        // slot and label, 25 units right of the artwork. The margin stays after
                        // this kit because only the HWBP_2S cases set a different one.
                        panel.PlaceHolderCanvas.Margin = new Thickness(25,0,0,0);
                        panel.Device.Height = 700;
                        panel.Device.Width = 210;
                        // Slots 9 to 12 form a 2x2 block. Slots 9 and 10 are full 60-high slots at
                        // top 580, at left 20 and 88. Slots 11 and 12 are 35-high strips above
                        // them at 530, covering 530–565. Slots 1 to 8 are not written by this
                        // case. Slot 13 is hidden until the wire landing board shows it.
                        panel.PlaceHolder9.Visibility= Visibility.Visible;
                        panel.PlaceHolder9.SetValue(Canvas.LeftProperty, 20d);
                        panel.PlaceHolder9.SetValue(Canvas.TopProperty, 580d);
                        panel.PlaceHolder9.Width = slotWidth;
                        panel.PlaceHolder10.Visibility = Visibility.Visible;
                        panel.PlaceHolder10.SetValue(Canvas.LeftProperty, 88d);
                        panel.PlaceHolder10.SetValue(Canvas.TopProperty, 580d);
                        panel.PlaceHolder10.Width = slotWidth;
                        panel.PlaceHolder11.Visibility = Visibility.Visible;
                        panel.PlaceHolder11.SetValue(Canvas.LeftProperty, 88d);
                        panel.PlaceHolder11.SetValue(Canvas.TopProperty, 530d);
                        panel.PlaceHolder11.Width = slotWidth;
                        panel.PlaceHolder11.Height = 35;
                        panel.PlaceHolder12.Visibility = Visibility.Visible;
                        panel.PlaceHolder12.SetValue(Canvas.LeftProperty, 20d);
                        panel.PlaceHolder12.SetValue(Canvas.TopProperty, 530d);
                        panel.PlaceHolder12.Width = slotWidth;
                        panel.PlaceHolder12.Height = 35;
                        panel.PlaceHolder13.Visibility = Visibility.Hidden;
                        panel.Device.Fill = panel.FindResource("HWI-PNL-8-DrawingBrush") as DrawingBrush;
                    }break;
                case PNLKits.HWAP_8D_120_NFR_5_120_NF_X14:
                case PNLKits.HWAP_8D_208_NFR_8_120NF:
                    {
                        // The HWAP 8D kits only swap the brush. Device size and all slot
                        // positions, sizes and visibility stay as they were.
                        panel.Device.Fill = panel.FindResource("HWAP-8D-DrawingBrush") as DrawingBrush;
                    } break;
                case PNLKits.HWBP_8D_120_NFR_5_120NF_X34:
                case PNLKits.HWBP_8D_208_NFR_8_120NF_X32:
                    {
                        // The HWBP 8D kits also only swap the brush and leave every slot as it
                        // was.
                        panel.Device.Fill = panel.FindResource("HWBP-8D-DrawingBrush") as DrawingBrush;
                    } break;
                case PNLKits.HWBP_2S_120:
                case PNLKits.HWBP_2S_208:
                    {
                        // The margin moves the slot canvas 45 right and 40 up relative to the
                        // artwork. The two slots placed below are therefore drawn at 155,131 and
                        // 109,100 in the Grid's coordinates.
                        panel.PlaceHolderCanvas.Margin = new Thickness(45, -40, 0, 0);
                        panel.Device.Height = 420;
                        panel.Device.Width = 210;
                        panel.PlaceHolder1.SetValue(Canvas.LeftProperty, 110d);
                        panel.PlaceHolder1.SetValue(Canvas.TopProperty, 171d);
                        panel.PlaceHolder2.SetValue(Canvas.LeftProperty, 64d);
                        panel.PlaceHolder2.SetValue(Canvas.TopProperty, 140d);
                        panel.PlaceHolder3.Visibility = Visibility.Hidden;
                        panel.PlaceHolder4.Visibility = Visibility.Hidden;
                        panel.PlaceHolder5.Visibility = Visibility.Hidden;
                        panel.PlaceHolder6.Visibility = Visibility.Hidden;
                        panel.PlaceHolder7.Visibility = Visibility.Hidden;
                        panel.PlaceHolder8.Visibility = Visibility.Hidden;
                        // Only MICSPlaceHolder's top is set. Its left and visibility keep their
                        // earlier values.
                        panel.MICSPlaceHolder.SetValue(Canvas.TopProperty, 250d);
                        panel.Device.Fill = panel.FindResource("HWBP-2S-DrawingBrush") as DrawingBrush;
                    }break;
                case PNLKits.LV17e_120:
                    {
                        // Like LV16, this kit fixes the Viewbox size to 200x300 instead of
                        // resizing Device. Each TabIndex follows the slot number, so Tab order
                        // runs 1 to 9.
                        panel.DeviceViewBox.Height = 300; panel.DeviceViewBox.Width = 200;
                        panel.PlaceHolder1.SetValue(Canvas.LeftProperty, 40d);
                        panel.PlaceHolder1.SetValue(Canvas.TopProperty, 30d);
                        panel.PlaceHolder1.Width = slotWidth;
                        panel.PlaceHolder1.Height = 120;
                        panel.PlaceHolder1.TabIndex = 1;
                        panel.PlaceHolder2.SetValue(Canvas.LeftProperty, 95d);
                        panel.PlaceHolder2.SetValue(Canvas.TopProperty, 30d);
                        panel.PlaceHolder2.Width = slotWidth;
                        panel.PlaceHolder2.Height = 120;
                        panel.PlaceHolder2.TabIndex = 2;
                        panel.PlaceHolder3.SetValue(Canvas.LeftProperty, 30d);
                        panel.PlaceHolder3.SetValue(Canvas.TopProperty, 200d);
                        // Slots 3 and 4 are 50x130 each, at left 30 and 80, so they touch edge to
                        // edge from 30 to 130 with no gap.
                        panel.PlaceHolder3.Width = 50;
                        panel.PlaceHolder3.Height = 130;
                        panel.PlaceHolder3.TabIndex = 3;
                        panel.PlaceHolder4.SetValue(Canvas.LeftProperty, 80d);
                        panel.PlaceHolder4.SetValue(Canvas.TopProperty, 200d);
                        panel.PlaceHolder4.Width = 50;
                        panel.PlaceHolder4.Height = 130;
                        panel.PlaceHolder4.TabIndex = 4;
                        // The bottom row of five 28x90 slots runs at left 2, 32, 62, 92 and 122,
                        // 30 apart, which leaves 2-unit gaps. All five share the top of 400.
                        double height = 90, width = 28, yAxis = 400;
                        panel.PlaceHolder5.SetValue(Canvas.LeftProperty, 2d);
                        panel.PlaceHolder5.SetValue(Canvas.TopProperty, yAxis);
                        panel.PlaceHolder5.Width = width; panel.PlaceHolder5.Height = height;
                        panel.PlaceHolder5.TabIndex = 5;                       
                        panel.PlaceHolder6.SetValue(Canvas.LeftProperty, 32d);
                        panel.PlaceHolder6.SetValue(Canvas.TopProperty, yAxis);
                        panel.PlaceHolder6.Width = width; panel.PlaceHolder6.Height = height;
                        panel.PlaceHolder6.TabIndex = 6;
                        panel.PlaceHolder7.SetValue(Canvas.LeftProperty, 62d);
                        panel.PlaceHolder7.SetValue(Canvas.TopProperty, yAxis);
                        panel.PlaceHolder7.Width = width; panel.PlaceHolder7.Height = height;
                        panel.PlaceHolder7.TabIndex = 7;
                        panel.PlaceHolder8.SetValue(Canvas.LeftProperty, 92d);
                        panel.PlaceHolder8.SetValue(Canvas.TopProperty, yAxis);
                        panel.PlaceHolder8.Width = width; panel.PlaceHolder8.Height = height;
                        panel.PlaceHolder8.TabIndex = 8;
                        panel.PlaceHolder9.SetValue(Canvas.LeftProperty, 122d);
                        panel.PlaceHolder9.SetValue(Canvas.TopProperty, yAxis);
                        panel.PlaceHolder9.Width = width; panel.PlaceHolder9.Height = height;
                        panel.PlaceHolder9.TabIndex = 9;
                        panel.PlaceHolder9.Visibility = Visibility.Visible;
                        panel.MICSPlaceHolder.Visibility = Visibility.Hidden;
                        panel.Device.Fill = panel.FindResource("HQ-LV21-120-DrawingBrush") as DrawingBrush;
                        break;
                    }
                case PNLKits.LV17cb_120:
                    {
                        // LV17cb_120 shows only the artwork in a 135x160 Viewbox. It hides slots 1
                        // to 9 and MICSPlaceHolder, so it has no clickable slots.
                        panel.DeviceViewBox.Height = 160; panel.DeviceViewBox.Width = 135;
                        panel.PlaceHolder1.Visibility = Visibility.Hidden;
                        panel.PlaceHolder2.Visibility = Visibility.Hidden;
                        panel.PlaceHolder3.Visibility= Visibility.Hidden;
                        panel.PlaceHolder4.Visibility = Visibility.Hidden;
                        panel.PlaceHolder5.Visibility = Visibility.Hidden;
                        panel.PlaceHolder6.Visibility = Visibility.Hidden;
                        panel.PlaceHolder7.Visibility = Visibility.Hidden;
                        panel.PlaceHolder8.Visibility = Visibility.Hidden;
                        panel.PlaceHolder9.Visibility = Visibility.Hidden;
                        panel.MICSPlaceHolder.Visibility = Visibility.Hidden;
                        panel.Device.Fill = panel.FindResource("HWI-LV17-120-DrawingBrush") as DrawingBrush;
                        break;
                    }
                case PNLKits.LV14cb_120:
                    {
                        // LV14cb_120 shares the 135x160 Viewbox. Slot 1 is tall at 50x160, slot 2
                        // is 54x154 at the lower left, and slots 3 and 4 are 45x80 stacked at left
                        // 84, at tops 320 and 410.
                        panel.DeviceViewBox.Height = 160; panel.DeviceViewBox.Width = 135;
                        panel.PlaceHolder1.SetValue(Canvas.LeftProperty, 97d);
                        panel.PlaceHolder1.SetValue(Canvas.TopProperty, 60d);
                        panel.PlaceHolder1.Width = 50;
                        panel.PlaceHolder1.Height = 160;
                        panel.PlaceHolder1.TabIndex = 1;
                        panel.PlaceHolder2.SetValue(Canvas.LeftProperty, 7d);
                        panel.PlaceHolder2.SetValue(Canvas.TopProperty, 270d);
                        panel.PlaceHolder2.Width = slotWidth;
                        panel.PlaceHolder2.Height = 154;
                        panel.PlaceHolder2.TabIndex = 2;
                        panel.PlaceHolder3.SetValue(Canvas.LeftProperty, 84d);
                        panel.PlaceHolder3.SetValue(Canvas.TopProperty, 320d);
                        panel.PlaceHolder3.Width = 45;
                        panel.PlaceHolder3.Height = 80;
                        panel.PlaceHolder3.TabIndex = 3;
                        panel.PlaceHolder4.SetValue(Canvas.LeftProperty, 84d);
                        panel.PlaceHolder4.SetValue(Canvas.TopProperty, 410d);
                        panel.PlaceHolder4.Width = 45;
                        panel.PlaceHolder4.Height = 80;
                        panel.PlaceHolder4.TabIndex = 4;
                        panel.PlaceHolder5.Visibility = Visibility.Hidden;
                        panel.PlaceHolder6.Visibility = Visibility.Hidden;
                        panel.PlaceHolder7.Visibility = Visibility.Hidden;
                        panel.PlaceHolder8.Visibility = Visibility.Hidden;
                        panel.PlaceHolder9.Visibility = Visibility.Hidden;
                        panel.MICSPlaceHolder.Visibility = Visibility.Hidden;
                        panel.Device.Fill = panel.FindResource("L-LV14-230-DrawingBrush") as DrawingBrush;
                        break;
                    }
                case PNLKits.LV16_120_3W_22:
                case PNLKits.LV16_208_120_3W_344:
                    {
                        // Both LV16 kits share the layout in LV16, which the LV16_PANEL family
                        // also uses.
                        LV16(panel);
                        break;
                    }
                default:
                    {
                        // Any kit without its own case hides slots 1 to 8 and MICSPlaceHolder. It
                        // does not clear Device.Fill, so the previous kit's artwork stays drawn.
                        panel.PlaceHolder1.Visibility = Visibility.Hidden;
                        panel.PlaceHolder2.Visibility = Visibility.Hidden;
                        panel.PlaceHolder3.Visibility = Visibility.Hidden;
                        panel.PlaceHolder4.Visibility = Visibility.Hidden;
                        panel.PlaceHolder5.Visibility = Visibility.Hidden;
                        panel.PlaceHolder6.Visibility = Visibility.Hidden;
                        panel.PlaceHolder7.Visibility = Visibility.Hidden;
                        panel.PlaceHolder8.Visibility = Visibility.Hidden;
                        panel.MICSPlaceHolder.Visibility = Visibility.Hidden;
                        break;
                    }
            }
        }

        /// <summary>
        /// Devices the button_ selected.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void DeviceButton_Selected(object sender, RoutedEventArgs e)
        {
            // Click is raised by the slot button itself, so OriginalSource is that Button and the
            // cast holds. Its Tag is the string set in the XAML, "1" to "15", which identifies the
            // slot.
            var t =  ((Button)e.OriginalSource).Tag as string;
            // The ArrayList always holds two entries: index 0 is the panel's DataContext, which
            // may be null, and index 1 is the slot Tag string. Listeners of ButtonClickEvent have
            // to unpack them in that order.
            ArrayList list = new ArrayList();
            list.Add(DataContext);
            list.Add(t);
            // The list always exists at this point, so PublishButtonClickEvent always raises the
            // event.
            PublishButtonClickEvent(list);

        }

        /// <summary>
        /// Devices the button right mouse down.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private void ButtonDevice_RightMouseDown(object sender, RoutedEventArgs e)
        {
            // The handler is attached to each slot button through the PlaceHolderButtonStyle
            // EventSetter, so Source is normally that button. If it is not a Button, the as-cast
            // gives null and PublishRightButtonDownEvent raises nothing.
            var button = e.Source as Button;
            PublishRightButtonDownEvent(button);

        }

        /// <summary>
        /// Publishes the right button down event.
        /// </summary>
        /// <param name="source">The source.</param>
        private void PublishRightButtonDownEvent(Button source)
        {
            // A new args object is built for each raise, with the routed event set before
            // RaiseEvent is called. RaiseEvent needs the RoutedEvent property to know which
            // handlers to call.
            var eventArgs = new RoutedEventArgs();
            eventArgs.RoutedEvent = DeviceRightButtonDownEvent;
            // A null button means no DeviceRightButtonDown event at all rather than one with an
            // empty Source.
            if (source != null)
            {
                eventArgs.Source = source;
                RaiseEvent(eventArgs);
            }
        }


        /// <summary>
        /// Publishes the button click event.
        /// </summary>
        /// <param name="source">The source.</param>
        private void PublishButtonClickEvent(ArrayList source)
        {
            // ButtonClickEvent is raised with the two-entry list from DeviceButton_Selected as the
            // args' Source rather than a visual element. A null list raises nothing.
            var eventArgs = new RoutedEventArgs();
            eventArgs.RoutedEvent = ButtonClickEvent;
            if (source != null)
            {
                eventArgs.Source = source;
                RaiseEvent(eventArgs);
            }
        }

        /// <summary>
        /// Devices the button_ device deleted.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void DeviceButton_DeviceDeleted(object sender, RoutedEventArgs e)
        {
            // OriginalSource is the MenuItem that was clicked. The direct cast throws if the click
            // came from something else. PublishDeviceEvent then works out which slot the menu
            // belongs to.
            MenuItem menu = (MenuItem)e.OriginalSource;

            PublishDeviceEvent(DeviceDeleteEvent, menu);
        }

        /// <summary>
        /// Devices the button_ device where programmed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void DeviceButton_DeviceWhereProgrammed(object sender, RoutedEventArgs e)
        {
            // This handler works like the Delete handler but raises DeviceWhereProgrammeEvent,
            // from the "Where Programmed" item.
            MenuItem menu = (MenuItem)e.OriginalSource;

            PublishDeviceEvent(DeviceWhereProgrammeEvent, menu);
        }


        /// <summary>
        /// Devices the button_ device paste.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void DeviceButton_DevicePasted(object sender, RoutedEventArgs e)
        {
            // This handler works like the Delete handler but raises DevicePasteEvent.
            MenuItem menu = (MenuItem)e.OriginalSource;

            PublishDeviceEvent(DevicePasteEvent, menu);
        }

        /// <summary>
        /// Devices the button_ device cut.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void DeviceButton_DeviceCut(object sender, RoutedEventArgs e)
        {
            // This handler works like the Delete handler but raises DeviceCutEvent.
            MenuItem menu = (MenuItem) e.OriginalSource;

            PublishDeviceEvent(DeviceCutEvent, menu);
        }

        /// <summary>
        /// Publishes the device event.
        /// </summary>
        /// <param name="routedEvent">The routed event.</param>
        /// <param name="menu">The menu.</param>
        protected void PublishDeviceEvent(RoutedEvent routedEvent, MenuItem menu)
        {
            // The slot is found through the menu's parent ContextMenu, whose PlacementTarget is
            // the button the menu was opened on, and that button's Tag string. If the parent is
            // not a ContextMenu or the target is not a Button, the as-cast gives null and the next
            // member access throws a NullReferenceException.
            string source = ((menu.Parent as ContextMenu).PlacementTarget as Button).Tag as string;
            var eventArgs = new RoutedEventArgs();
            eventArgs.RoutedEvent = routedEvent;
            // A null Tag raises no event. Otherwise the slot's Tag string, not the menu item,
            // becomes the Source of the bubbling event that the caller chose.
            if (source != null)
            {
                eventArgs.Source = source;
                RaiseEvent(eventArgs);
            }
        }
    }
}
