/*
 * Draws a layered faceplate of a wall dimmer or switch by turning the Visibility of named XAML
 * elements on and off. Setting Insert runs a static callback. The callback shows or collapses the
 * LED, button, rocker, dual-zone and infrared-window canvases for the chosen kit, then moves the
 * Kits visual state group to a matching state. A Finish change notification, raised through the
 * base class's PropertyChanged event, first collapses every finish layer and then shows the
 * center, left and right layers of the selected finish. The kit path and the finish path touch
 * separate elements, so Insert and Finish can be set in either order.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.RealisticControls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Resources;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticMaestro.xaml
    /// </summary>
    [TemplateVisualState(GroupName = "Kits", Name = "Empty")]
    [TemplateVisualState(GroupName = "Kits", Name = "Dimmer")]
    [TemplateVisualState(GroupName = "Kits", Name = "Dual_Zone")]
    [TemplateVisualState(GroupName = "Kits", Name = "Dual_Zone_IR")]
    [TemplateVisualState(GroupName = "Kits", Name = "No_LEDs")]
    [TemplateVisualState(GroupName = "Kits", Name = "Switch")]
    [TemplateVisualState(GroupName = "ActivationStates", Name = "NoActivationHintsState")]
    [TemplateVisualState(GroupName = "ActivationStates", Name = "ShowActivationHintsState")]
    public partial class RealisticMaestro : RealisticControlBase
    {
        /// <summary>
        /// Relative path, under the Maestro folder, of the resource dictionary that the constructor
        /// passes to the base class.
        /// </summary>
        private const string ResourceDictionaryName = "Maestro/MaestroResources.xaml";

        #region "Dependency Properties"

        #region Insert Property

        /// <summary>
        /// Registered with Empty as the default. WPF does not run the changed callback for the
        /// default value, or when the same value is set again. Until Insert first changes, the
        /// insert parts keep the visibility the XAML gives them.
        /// </summary>
        public static readonly DependencyProperty InsertProperty = DependencyProperty.Register("Insert", typeof(ModelAppearanceType.MaestroColorChangeKits), typeof(RealisticMaestro), new UIPropertyMetadata(ModelAppearanceType.MaestroColorChangeKits.Empty, new PropertyChangedCallback(InsertChanged)));

        /// <summary>
        /// Bindings, styles and animations write through SetValue and bypass this wrapper. For that
        /// reason all reaction logic lives in InsertChanged rather than in the setter.
        /// </summary>
        public ModelAppearanceType.MaestroColorChangeKits Insert
        {
            get { return (ModelAppearanceType.MaestroColorChangeKits)GetValue(InsertProperty); }
            set { SetValue(InsertProperty, value); }
        }

        /// <summary>
        /// The Maestro_Dimmer canvas is shown first, so only Empty hides it. Each case sets only
        /// the parts that matter to its kit, and any part it leaves out keeps its previous
        /// visibility. The state name passed to GoToState must match a VisualState in the Kits
        /// group of the XAML.
        /// </summary>
        private static void InsertChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The cast holds because the property is registered with RealisticMaestro as owner, so
            // d is always this control or a subclass.
            RealisticMaestro ctrl = (RealisticMaestro)d;
            ctrl.Maestro_Dimmer.Visibility = Visibility.Visible;
            switch ((ModelAppearanceType.MaestroColorChangeKits)(e.NewValue))
            {
                case ModelAppearanceType.MaestroColorChangeKits.Empty:

                    // Collapsing the parent Maestro_Dimmer canvas hides every insert part at once,
                    // so none of its children are touched here.
                    ctrl.Maestro_Dimmer.Visibility = Visibility.Collapsed;
                    ctrl.GoToState("Empty");
                    break;

                // Full single-zone layout: all seven LEDs, the button and the rocker, with the
                // dual-zone and IR-window canvases hidden.
                case ModelAppearanceType.MaestroColorChangeKits.NoLEDs_Button:

                    ctrl.SingleZoneLEDCanvas.Visibility = Visibility.Visible;
                    ctrl.LED_1.Visibility = Visibility.Visible;
                    ctrl.LED_2.Visibility = Visibility.Visible;
                    ctrl.LED_3.Visibility = Visibility.Visible;
                    ctrl.LED_4.Visibility = Visibility.Visible;
                    ctrl.LED_5.Visibility = Visibility.Visible;
                    ctrl.LED_6.Visibility = Visibility.Visible;
                    ctrl.LED_7.Visibility = Visibility.Visible;
                    ctrl.OneZoneButtonCanvas.Visibility = Visibility.Visible;
                    ctrl.OneZoneRockerCanvas.Visibility = Visibility.Visible;
                    ctrl.DualZoneCanvas.Visibility = Visibility.Collapsed;
                    ctrl.IRWindowCanvas.Visibility = Visibility.Collapsed;
                    ctrl.GoToState("Dimmer");
                    break;

                // Of the seven LEDs only LED_4 stays visible, and the rocker is collapsed, leaving
                // a single LED with the button.
                case ModelAppearanceType.MaestroColorChangeKits.WithLEDs_Switch:

                    ctrl.SingleZoneLEDCanvas.Visibility = Visibility.Visible; ;
                    ctrl.LED_1.Visibility = Visibility.Collapsed;
                    ctrl.LED_2.Visibility = Visibility.Collapsed;
                    ctrl.LED_3.Visibility = Visibility.Collapsed;
                    ctrl.LED_4.Visibility = Visibility.Visible;
                    ctrl.LED_5.Visibility = Visibility.Collapsed;
                    ctrl.LED_6.Visibility = Visibility.Collapsed;
                    ctrl.LED_7.Visibility = Visibility.Collapsed;
                    ctrl.OneZoneButtonCanvas.Visibility = Visibility.Visible;
                    ctrl.OneZoneRockerCanvas.Visibility = Visibility.Collapsed;
                    ctrl.DualZoneCanvas.Visibility = Visibility.Collapsed;
                    ctrl.IRWindowCanvas.Visibility = Visibility.Collapsed;
                    ctrl.GoToState("Switch");
                    break;

                // Same parts as NoLEDs_Button plus the infrared window, paired with the IR_Dimmer
                // state.
                case ModelAppearanceType.MaestroColorChangeKits.NoLEDs_Dimmer:

                    ctrl.SingleZoneLEDCanvas.Visibility = Visibility.Visible;
                    ctrl.LED_1.Visibility = Visibility.Visible;
                    ctrl.LED_2.Visibility = Visibility.Visible;
                    ctrl.LED_3.Visibility = Visibility.Visible;
                    ctrl.LED_4.Visibility = Visibility.Visible;
                    ctrl.LED_5.Visibility = Visibility.Visible;
                    ctrl.LED_6.Visibility = Visibility.Visible;
                    ctrl.LED_7.Visibility = Visibility.Visible;
                    ctrl.OneZoneButtonCanvas.Visibility = Visibility.Visible;
                    ctrl.OneZoneRockerCanvas.Visibility = Visibility.Visible;
                    ctrl.DualZoneCanvas.Visibility = Visibility.Collapsed;
                    ctrl.IRWindowCanvas.Visibility = Visibility.Visible;
                    ctrl.GoToState("IR_Dimmer");
                    break;

                // DualZoneCanvas carries its own per-zone LEDs, buttons and rockers, so all
                // single-zone canvases are hidden. LED_1 to LED_7 are left unset, because children
                // of a collapsed canvas are not drawn. Every case that shows SingleZoneLEDCanvas
                // sets all seven LEDs again. Example: going from NoLEDs_Dimmer to
                // WithLEDs_DualZone to WithLEDs_Switch ends with LED_4 as the only visible LED.
                case ModelAppearanceType.MaestroColorChangeKits.WithLEDs_DualZone:

                    ctrl.SingleZoneLEDCanvas.Visibility = Visibility.Collapsed;
                    ctrl.OneZoneButtonCanvas.Visibility = Visibility.Collapsed;
                    ctrl.OneZoneRockerCanvas.Visibility = Visibility.Collapsed;
                    ctrl.DualZoneCanvas.Visibility = Visibility.Visible;
                    ctrl.IRWindowCanvas.Visibility = Visibility.Collapsed;
                    ctrl.GoToState("Dual_Zone");
                    break;

                // Same as the dual-zone case above, except that the IR window is shown and the
                // target state is Dual_Zone_IR.
                case ModelAppearanceType.MaestroColorChangeKits.WithLEDS_DualZone_NoIR:

                    ctrl.SingleZoneLEDCanvas.Visibility = Visibility.Collapsed;
                    ctrl.OneZoneButtonCanvas.Visibility = Visibility.Collapsed;
                    ctrl.OneZoneRockerCanvas.Visibility = Visibility.Collapsed;
                    ctrl.DualZoneCanvas.Visibility = Visibility.Visible;
                    ctrl.IRWindowCanvas.Visibility = Visibility.Visible;
                    ctrl.GoToState("Dual_Zone_IR");
                    break;

                // The remote kits hide the whole single-zone LED strip. The remote dimmer keeps
                // both button and rocker.
                case ModelAppearanceType.MaestroColorChangeKits.NoLEDs_Remote_Dimmer:

                    ctrl.SingleZoneLEDCanvas.Visibility = Visibility.Collapsed;
                    ctrl.OneZoneButtonCanvas.Visibility = Visibility.Visible;
                    ctrl.OneZoneRockerCanvas.Visibility = Visibility.Visible;
                    ctrl.DualZoneCanvas.Visibility = Visibility.Collapsed;
                    ctrl.IRWindowCanvas.Visibility = Visibility.Collapsed;
                    ctrl.GoToState("Remote_Dimmer");
                    break;

                // The remote switch keeps only the button, mirroring how WithLEDs_Switch drops the
                // rocker.
                case ModelAppearanceType.MaestroColorChangeKits.NoLEDs_Remote_Switch:

                    ctrl.SingleZoneLEDCanvas.Visibility = Visibility.Collapsed;
                    ctrl.OneZoneButtonCanvas.Visibility = Visibility.Visible;
                    ctrl.OneZoneRockerCanvas.Visibility = Visibility.Collapsed;
                    ctrl.DualZoneCanvas.Visibility = Visibility.Collapsed;
                    ctrl.IRWindowCanvas.Visibility = Visibility.Collapsed;
                    ctrl.GoToState("Remote_Switch");
                    break;

            }
        }
        #endregion

        #endregion

        #region Constructor
        /// <summary>
        /// The resource dictionary path goes to the base constructor before InitializeComponent
        /// builds the named elements that the handlers below use.
        /// </summary>
        public RealisticMaestro() : base(ResourceDictionaryName)
        {
            InitializeComponent();
            // Subscribed after InitializeComponent, so every finish element that the handler
            // touches already exists when it runs.
            this.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(RealisticMaestro_PropertyChanged);
        }

        /// <summary>
        /// Matches the property name as a plain string and ignores every other notification. The
        /// name raised for Finish must be exactly "Finish" for the faceplate to update.
        /// </summary>
        void RealisticMaestro_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Finish")
            {
                // Collapsing everything first keeps exactly one finish family on screen. Example:
                // switching from Gloss to Stone hides the three Gloss layers in ResetFinish and
                // then shows Stone_Finish_Center, Stone_Finish_Left and Stone_Finish_Right.
                ResetFinish();
                // A Finish value with no case here leaves every finish layer collapsed after the
                // reset.
                switch (Finish)
                {
                    case ColorFinish.Matte:
                        Matte_Finish_Center.Visibility = System.Windows.Visibility.Visible;
                        Matte_Finish_Left.Visibility = System.Windows.Visibility.Visible;
                        Matte_Finish_Right.Visibility = System.Windows.Visibility.Visible;
                        break;

                    case ColorFinish.Gloss:
                        Gloss_Finish_Center.Visibility = System.Windows.Visibility.Visible;
                        Gloss_Finish_Left.Visibility = System.Windows.Visibility.Visible;
                        Gloss_Finish_Right.Visibility = System.Windows.Visibility.Visible;
                        break;

                    case ColorFinish.Stone:
                        Stone_Finish_Center.Visibility = System.Windows.Visibility.Visible;
                        Stone_Finish_Left.Visibility = System.Windows.Visibility.Visible;
                        Stone_Finish_Right.Visibility = System.Windows.Visibility.Visible;
                        break;

                    case ColorFinish.BrightMetal:
                        Bright_Metal_Finish_Center.Visibility = System.Windows.Visibility.Visible;
                        Bright_Metal_Finish_Left.Visibility = System.Windows.Visibility.Visible;
                        Bright_Metal_Finish_Right.Visibility = System.Windows.Visibility.Visible;
                        break;

                    case ColorFinish.SatinMetal:
                        Satin_Metal_Finish_Center.Visibility = System.Windows.Visibility.Visible;
                        Satin_Metal_Finish_Left.Visibility = System.Windows.Visibility.Visible;
                        Satin_Metal_Finish_Right.Visibility = System.Windows.Visibility.Visible;
                        break;

                    case ColorFinish.AntiqueMetal:
                        Antique_Metal_Finish_Center.Visibility = System.Windows.Visibility.Visible;
                        Antique_Metal_Finish_Left.Visibility = System.Windows.Visibility.Visible;
                        Antique_Metal_Finish_Right.Visibility = System.Windows.Visibility.Visible;
                        break;

                    case ColorFinish.AnodizedAluminum:
                        Anodized_Aluminum_Finish_Center.Visibility = System.Windows.Visibility.Visible;
                        Anodized_Aluminum_Finish_Left.Visibility = System.Windows.Visibility.Visible;
                        Anodized_Aluminum_Finish_Right.Visibility = System.Windows.Visibility.Visible;
                        break;

                    // BrushedAluminum has no layers of its own in the XAML and shows the three
                    // Anodized_Aluminum images.
                    case ColorFinish.BrushedAluminum:
                        Anodized_Aluminum_Finish_Center.Visibility = System.Windows.Visibility.Visible;
                        Anodized_Aluminum_Finish_Left.Visibility = System.Windows.Visibility.Visible;
                        Anodized_Aluminum_Finish_Right.Visibility = System.Windows.Visibility.Visible;
                        break;
                }
            }
        }

        /// <summary>
        /// Collapses all twenty-one finish layers, which are seven finish families each split into
        /// center, left endcap and right endcap. A new finish needs its three layers added here as
        /// well as a case in the switch above, or its layers would stay visible under the next
        /// finish chosen.
        /// </summary>
        private void ResetFinish()
        {
            Gloss_Finish_Center.Visibility = System.Windows.Visibility.Collapsed;
            Gloss_Finish_Left.Visibility = System.Windows.Visibility.Collapsed;
            Gloss_Finish_Right.Visibility = System.Windows.Visibility.Collapsed;

            Matte_Finish_Center.Visibility = System.Windows.Visibility.Collapsed;
            Matte_Finish_Left.Visibility = System.Windows.Visibility.Collapsed;
            Matte_Finish_Right.Visibility = System.Windows.Visibility.Collapsed;

            Stone_Finish_Center.Visibility = System.Windows.Visibility.Collapsed;
            Stone_Finish_Left.Visibility = System.Windows.Visibility.Collapsed;
            Stone_Finish_Right.Visibility = System.Windows.Visibility.Collapsed;

            Bright_Metal_Finish_Center.Visibility = System.Windows.Visibility.Collapsed;
            Bright_Metal_Finish_Left.Visibility = System.Windows.Visibility.Collapsed;
            Bright_Metal_Finish_Right.Visibility = System.Windows.Visibility.Collapsed;

            Antique_Metal_Finish_Center.Visibility = System.Windows.Visibility.Collapsed;
            Antique_Metal_Finish_Left.Visibility = System.Windows.Visibility.Collapsed;
            Antique_Metal_Finish_Right.Visibility = System.Windows.Visibility.Collapsed;

            Anodized_Aluminum_Finish_Center.Visibility = System.Windows.Visibility.Collapsed;
            Anodized_Aluminum_Finish_Left.Visibility = System.Windows.Visibility.Collapsed;
            Anodized_Aluminum_Finish_Right.Visibility = System.Windows.Visibility.Collapsed;

            Satin_Metal_Finish_Center.Visibility = System.Windows.Visibility.Collapsed;
            Satin_Metal_Finish_Left.Visibility = System.Windows.Visibility.Collapsed;
            Satin_Metal_Finish_Right.Visibility = System.Windows.Visibility.Collapsed;
        }
        #endregion
    }
}
