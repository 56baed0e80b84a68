/*
 * Defines the WPF dependency properties that describe which remote model this display-only control
 * draws, and rebuilds the drawing whenever one of them changes. WPF calls the static change
 * callbacks only when a property's effective value actually changes. Each callback casts the
 * sender back to the control and runs a fixed sequence of helper calls on it. IsLightPico and
 * PicoColor re-run the button steps. PicoType resets the engraving locations, then re-runs
 * brushes, engravings, LEDs and the activation hint. SetupActivationHint sizes the shared
 * ActivateButtonHighlight element for the group of models that the current PicoType belongs to.
 */
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Threading;
using Belridor.Gulliver.CommonWpfControls;
using System.Xml.Serialization;


namespace Belridor.Gulliver.RealisticControls
{
    public partial class ViewOnlyRealisticPicoDevice : RealisticControlBase, IComponentConnector
    {
        private const string ResourceDictionaryName = "Pico/PicoResources.xaml";

        #region Dependency Properties

        /// <summary>
        /// The default is false, so the callback first fires when the value becomes true. A freshly
        /// constructed control therefore runs none of the button or engraving steps for this
        /// property.
        /// </summary>
        public static readonly DependencyProperty IsLightPicoProperty =
            DependencyProperty.Register("IsLightPico", typeof(bool), typeof(ViewOnlyRealisticPicoDevice), new PropertyMetadata(false, IsLightPicoChanged));

        /// <summary>
        /// Bindings, styles and XAML write through SetValue on the registered property and never
        /// call this wrapper, which is why the refresh logic lives in IsLightPicoChanged and not in
        /// the setter.
        /// </summary>
        public bool IsLightPico
        {
            get { return (bool)(GetValue(IsLightPicoProperty)); }
            set { SetValue(IsLightPicoProperty, value); }
        }


        /// <summary>
        /// Runs CollapseButtons, then UpdateButtons, then SetupEngravings, in that order. Unlike
        /// PicoColorChanged, this handler also refreshes engravings.
        /// </summary>
        private static void IsLightPicoChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The cast holds because the property is registered with this class as owner, so only
            // instances of it or its subclasses reach this callback.
            ViewOnlyRealisticPicoDevice csd = (ViewOnlyRealisticPicoDevice)d;
            csd.CollapseButtons();
            UpdateButtons(csd);
            SetupEngravings(csd);
        }



        /// <summary>
        /// The colour is held as a plain string with default "White". Assigning "White" to a new
        /// control is not a change, so PicoColorChanged does not run for it.
        /// </summary>
        public static readonly DependencyProperty PicoColorProperty =
            DependencyProperty.Register("PicoColor", typeof(string), typeof(ViewOnlyRealisticPicoDevice), new PropertyMetadata("White", PicoColorChanged));

        public string PicoColor
        {
            get { return (string)(GetValue(PicoColorProperty)); }
            set { SetValue(PicoColorProperty, value); }
        }

        /// <summary>
        /// Re-runs only the two button steps and leaves engravings, brushes and LEDs as they are.
        /// </summary>
        private static void PicoColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ViewOnlyRealisticPicoDevice csd = (ViewOnlyRealisticPicoDevice)d;
            csd.CollapseButtons();
            UpdateButtons(csd);
        }

        /// <summary>
        /// This property has no change callback, so setting it on its own triggers no redraw; its
        /// value only matters to whatever reads it.
        /// </summary>
        public static readonly DependencyProperty IsCustomEngravingSupportedProperty =
            DependencyProperty.Register("IsCustomEngravingSupported", typeof(bool), typeof(ViewOnlyRealisticPicoDevice), new PropertyMetadata(false));

        public bool IsCustomEngravingSupported
        {
            get { return (bool)(GetValue(IsCustomEngravingSupportedProperty)); }
            set { SetValue(IsCustomEngravingSupportedProperty, value); }
        }

        /// <summary>
        /// The metadata is empty, so the default is null and no callback runs when the brush
        /// changes.
        /// </summary>
        public static readonly DependencyProperty PicoEngravingColor1Property =
            DependencyProperty.Register("PicoEngravingColor1", typeof(Brush), typeof(ViewOnlyRealisticPicoDevice), new PropertyMetadata());

        public Brush PicoEngravingColor1
        {
            get { return (Brush)(GetValue(PicoEngravingColor1Property)); }
            set { SetValue(PicoEngravingColor1Property, value); }
        }


        /// <summary>
        /// Like PicoEngravingColor1, this defaults to null and has no change callback.
        /// </summary>
        public static readonly DependencyProperty PicoEngravingColor2Property =
            DependencyProperty.Register("PicoEngravingColor2", typeof(Brush), typeof(ViewOnlyRealisticPicoDevice), new PropertyMetadata());


        public Brush PicoEngravingColor2
        {
            get { return (Brush)(GetValue(PicoEngravingColor2Property)); }
            set { SetValue(PicoEngravingColor2Property, value); }
        }

        /// <summary>
        /// The default is UNKNOWN, which SetupActivationHint treats as "leave the highlight alone".
        /// A control whose type is never set keeps the highlight sizes from its markup.
        /// </summary>
        public static readonly DependencyProperty PicoTypeProperty =
            DependencyProperty.Register("PicoType", typeof(ModelAppearanceType.PicoKits), typeof(ViewOnlyRealisticPicoDevice), new PropertyMetadata(ModelAppearanceType.PicoKits.Unknown, PicoTypeChanged));

        public ModelAppearanceType.PicoKits PicoType
        {
            get { return (ModelAppearanceType.PicoKits)GetValue(PicoTypeProperty); }
            set { SetValue(PicoTypeProperty, value); }
        }


        /// <summary>
        /// The order matters: engraving locations are collapsed first, before
        /// SetupEngravingLocations and SetupEngravings run for the new type. The activation hint is
        /// sized last. Button state is not refreshed here; that happens only through the
        /// IsLightPico and PicoColor callbacks.
        /// </summary>
        private static void PicoTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ViewOnlyRealisticPicoDevice csd = (ViewOnlyRealisticPicoDevice)d;
            CollapseAllEngravingLocations(csd);

            SetupDrawingBrushes(csd);
            SetupEngravingLocations(csd);
            SetupEngravings(csd);
            SetupLeds(csd);
            SetupActivationHint(csd);
        }

        /// <summary>
        /// Sets ActivateButtonHighlight's Height, Width and Margin from the model group that
        /// PicoType falls into. Every group except the default writes a fixed pixel size, so the
        /// highlight does not scale with the content.
        /// </summary>
        private static void SetupActivationHint(ViewOnlyRealisticPicoDevice csd)
        {
            switch (csd.PicoType)
            {
                // This case lists a single type and gives it the narrowest fixed box of any group.
                // Margin (2, 0, 0, 7) means 2 on the left and 7 on the bottom, since Thickness
                // takes left, top, right, bottom.
                case ModelAppearanceType.PicoKits.PJ_1BRL_GWH_L_10_000:
                    csd.ActivateButtonHighlight.Height = 68;
                    csd.ActivateButtonHighlight.Width = 88;
                    csd.ActivateButtonHighlight.Margin = new Thickness(2, 0, 0, 7);
                    break;
                // This is the tallest group, at 115 high and 94 wide. It shares the margin of 3 on
                // the left and 5 on the bottom with the 67-high and 61-high groups; only the
                // height differs between those three groups.
                case ModelAppearanceType.PicoKits.PJ_3BRLNSE_GWH_L_10_000:
                case ModelAppearanceType.PicoKits.RK_G_GWH_L_10_000:
                case ModelAppearanceType.PicoKits.RK_W_GWH_L_10_000:
                case ModelAppearanceType.PicoKits.RRST_2BRLPSSE_GWH_L_10_000:
                case ModelAppearanceType.PicoKits.RRST_2BRLSE_GWH_L_10_000:
                case ModelAppearanceType.PicoKits.RRST_3BRLNSE_GWH_L_10_000:
                case ModelAppearanceType.PicoKits.RRST_3BRLSE_GWH_L_10_000:
                case ModelAppearanceType.PicoKits.RRST_3BRLSE_GWH_L_20_000:
                case ModelAppearanceType.PicoKits.RRST_3BRLSE_GWH_L_30_000:
                case ModelAppearanceType.PicoKits.RRST_4BRLSE_GWH_L_10_000:
                case ModelAppearanceType.PicoKits.RRST_4BRLSE_GWH_L_20_000:
                case ModelAppearanceType.PicoKits.RRST_4BRLSE_GWH_L_30_000:
                case ModelAppearanceType.PicoKits.RRST_4BRLSE_GWH_L_40_000:
                case ModelAppearanceType.PicoKits.RRST_5BRLSE_GWH_L_20_000:
                case ModelAppearanceType.PicoKits.RRST_5BRLSE_GWH_L_30_000:
                case ModelAppearanceType.PicoKits.RRST_V3BRPSE_GWH_L_10_000:
                case ModelAppearanceType.PicoKits.RRST_V3BRSE_GWH_L_10_000:
                case ModelAppearanceType.PicoKits.RRST_W3BRPSE_GWH_L_10_000:
                case ModelAppearanceType.PicoKits.RRST_W3BRSE_GWH_L_10_000:
                case ModelAppearanceType.PicoKits.WPJ_2BRLSE_GWH_E_10_000:
                case ModelAppearanceType.PicoKits.WPJ_2BRLSE_GWH_L_10_000:
                case ModelAppearanceType.PicoKits.WPJ_3BRLNSE_GWH_L_10_000:
                case ModelAppearanceType.PicoKits.WPJ_3BRLSE_GWH_L_10_000:
                case ModelAppearanceType.PicoKits.WPJ_4BRLSE_GWH_L_10_000:
                case ModelAppearanceType.PicoKits.WPJ_5BRL_GWH_L_10_000:
                case ModelAppearanceType.PicoKits.RRST_4B_GWH_L_10_000:
                case ModelAppearanceType.PicoKits.RRST_4BSE_GWH_L_10_000:
                    csd.ActivateButtonHighlight.Height = 115;
                    csd.ActivateButtonHighlight.Width = 94;
                    csd.ActivateButtonHighlight.Margin = new Thickness(3, 0, 0, 5);
                    break;

                // Same width and margin as the group above, but 67 high.
                case ModelAppearanceType.PicoKits.PJ_3B_D_GWH_L_10_000:
                case ModelAppearanceType.PicoKits.PJ_3B_D_GWH_L_20_000:
                case ModelAppearanceType.PicoKits.PJ_3B_D_GWH_L_30_000:
                case ModelAppearanceType.PicoKits.PJ_3B_D_GWH_L_40_000:
                case ModelAppearanceType.PicoKits.PJ_3B_D_GWH_L_50_000:
                case ModelAppearanceType.PicoKits.PJ_3B_D_GWH_L_60_000:
                case ModelAppearanceType.PicoKits.PJ_3B_DHW_GWH_L_10_000:
                case ModelAppearanceType.PicoKits.PJ_3B_DHW_GWH_L_20_000:
                case ModelAppearanceType.PicoKits.PJ_3B_DHW_GWH_L_30_000:
                case ModelAppearanceType.PicoKits.PJ_3B_DHW_GWH_L_40_000:
                case ModelAppearanceType.PicoKits.PJ_3B_DHW_GWH_L_50_000:
                case ModelAppearanceType.PicoKits.PJ_3B_DHW_GWH_L_60_000:
                case ModelAppearanceType.PicoKits.PJ_4B_D_GWH_L_10_000:
                case ModelAppearanceType.PicoKits.PJ_4B_D_GWH_L_20_000:
                case ModelAppearanceType.PicoKits.PJ_4B_D_GWH_L_30_000:
                case ModelAppearanceType.PicoKits.PJ_4B_D_GWH_L_40_000:
                case ModelAppearanceType.PicoKits.PJ_4B_D_GWH_L_50_000:
                case ModelAppearanceType.PicoKits.PJ_4B_D_GWH_L_60_000:
                case ModelAppearanceType.PicoKits.PJ_4B_DHW_GWH_L_10_000:
                case ModelAppearanceType.PicoKits.PJ_4B_DHW_GWH_L_20_000:
                case ModelAppearanceType.PicoKits.PJ_4B_DHW_GWH_L_30_000:
                case ModelAppearanceType.PicoKits.PJ_4B_DHW_GWH_L_40_000:
                case ModelAppearanceType.PicoKits.PJ_4B_DHW_GWH_L_50_000:
                case ModelAppearanceType.PicoKits.PJ_4B_DHW_GWH_L_60_000:
                case ModelAppearanceType.PicoKits.PJ_5B_DWH_GWH_L_10_000:
                case ModelAppearanceType.PicoKits.PJ_5B_DWH_GWH_L_20_000:
                case ModelAppearanceType.PicoKits.PJ_5B_DWH_GWH_L_30_000:
                case ModelAppearanceType.PicoKits.PJ_5B_DWH_GWH_L_40_000:
                case ModelAppearanceType.PicoKits.PJ_5B_DWH_GWH_L_50_000:
                case ModelAppearanceType.PicoKits.PJ_5B_DWH_GWH_L_60_000:
                case ModelAppearanceType.PicoKits.PJ_3BRLNSE_GWH_L_20_000:
                case ModelAppearanceType.PicoKits.PJ_3BRLNSE_GWH_L_30_000:
                case ModelAppearanceType.PicoKits.PJ_3BRLNSE_GWH_L_40_000:
                case ModelAppearanceType.PicoKits.PJ_3BRL_GWH_L_10_000:
                case ModelAppearanceType.PicoKits.PJ_3BRL_GWH_L_20_000:
                case ModelAppearanceType.PicoKits.PJ_3BRL_GWH_L_30_000:
                case ModelAppearanceType.PicoKits.PJ_3BRL_GWH_L_40_000:
                case ModelAppearanceType.PicoKits.PJ_4BRL_GWH_L_10_000:
                case ModelAppearanceType.PicoKits.PJ_4BRL_GWH_L_20_000:
                case ModelAppearanceType.PicoKits.PJ_4BRL_GWH_L_30_000:
                case ModelAppearanceType.PicoKits.PJ_4BRL_GWH_L_40_000:
                case ModelAppearanceType.PicoKits.PJ_3BRL_DHW_GWH_L_10_000:
                case ModelAppearanceType.PicoKits.PJ_3BRL_DHW_GWH_L_20_000:
                case ModelAppearanceType.PicoKits.PJ_3BRL_DHW_GWH_L_30_000:
                case ModelAppearanceType.PicoKits.PJ_3BRL_DHW_GWH_L_40_000:
                case ModelAppearanceType.PicoKits.PJ_4BRL_DHW_GWH_L_10_000:
                case ModelAppearanceType.PicoKits.PJ_4BRL_DHW_GWH_L_20_000:
                case ModelAppearanceType.PicoKits.PJ_4BRL_DHW_GWH_L_30_000:
                case ModelAppearanceType.PicoKits.PJ_4BRL_DHW_GWH_L_40_000:
                case ModelAppearanceType.PicoKits.WPJ_2BSE_LTD_GWH_L_10_000:
                    csd.ActivateButtonHighlight.Height = 67;
                    csd.ActivateButtonHighlight.Width = 94;
                    csd.ActivateButtonHighlight.Margin = new Thickness(3, 0, 0, 5);

                    break;

                // Same width and margin again, with the shortest height of the fixed groups at 61.
                case ModelAppearanceType.PicoKits.PJ_5BRL_GWH_L_10_000:
                case ModelAppearanceType.PicoKits.PJ_5BRL_GWH_L_20_000:
                case ModelAppearanceType.PicoKits.PJ_5BRL_GWH_L_30_000:
                case ModelAppearanceType.PicoKits.PJ_5BRL_GWH_L_40_000:
                case ModelAppearanceType.PicoKits.PJ_5BRL_GWH_L_50_000:
                case ModelAppearanceType.PicoKits.PJ_5BRL_GWH_L_60_000:
                case ModelAppearanceType.PicoKits.PJ_5BRL_DHW_GWH_L_10_000:
                case ModelAppearanceType.PicoKits.PJ_5BRL_DHW_GWH_L_20_000:
                case ModelAppearanceType.PicoKits.PJ_5BRL_DHW_GWH_L_30_000:
                case ModelAppearanceType.PicoKits.PJ_5BRL_DHW_GWH_L_40_000:
                case ModelAppearanceType.PicoKits.PJ_5BRL_DHW_GWH_L_50_000:
                case ModelAppearanceType.PicoKits.PJ_5BRL_DHW_GWH_L_60_000:
                case ModelAppearanceType.PicoKits.KPJ_2R_GWH_L_10_000:
                case ModelAppearanceType.PicoKits.KPJ_3R_GWH_L_10_000:
                case ModelAppearanceType.PicoKits.KPJ_3R_GWH_L_20_000:
                case ModelAppearanceType.PicoKits.KPJ_4R_GWH_L_10_000:
                case ModelAppearanceType.PicoKits.KPJ_4R_GWH_L_20_000:
                case ModelAppearanceType.PicoKits.KPJ_5R_GWH_L_10_000:
                case ModelAppearanceType.PicoKits.KPJ_5R_GWH_L_20_000:
                case ModelAppearanceType.PicoKits.HPJ_0BRL_LTD_GWH_E_10_000:
                case ModelAppearanceType.PicoKits.PJ_2B_GWH_L_40_000:
                case ModelAppearanceType.PicoKits.PJ_2B_GWH_L_50_000:
                case ModelAppearanceType.PicoKits.PJ_2B_GWH_L_60_000:
                case ModelAppearanceType.PicoKits.KPJ_2RL_GWH_L_10_000:
                case ModelAppearanceType.PicoKits.KPJ_2RL_GWH_L_20_000:
                    csd.ActivateButtonHighlight.Height = 61;
                    csd.ActivateButtonHighlight.Width = 94;
                    csd.ActivateButtonHighlight.Margin = new Thickness(3, 0, 0, 5);
                    break;
                // UNKNOWN breaks without writing anything. If PicoType changes from a known model
                // back to UNKNOWN, the highlight keeps the size set for that previous model.
                case ModelAppearanceType.PicoKits.Unknown:
                    break;
                // Reached by any enum value not listed above, including values added to PicoKits
                // later. These get a fractional height and side margins instead of a fixed width.
                default:
                    csd.ActivateButtonHighlight.Height = 71.400;
                    // NaN is WPF's Auto, so the width comes from layout inside the parent, reduced
                    // by the left and right margins below, not from a fixed number.
                    csd.ActivateButtonHighlight.Width = double.NaN;
                    // With Thickness order left, top, right, bottom, this leaves about 15.8 on the
                    // left, 16.2 on the right and 6.4 below, and nothing on top.
                    csd.ActivateButtonHighlight.Margin = new Thickness(15.771, 0, 16.230, 6.402);
                    break;
            }
        }
        #endregion
    }
}
