/*
 * Draws a lifelike panel by filling the Device rectangle with a DrawingBrush chosen by the PNLType
 * dependency property and looked up with FindResource. Only PNLType has a change callback.
 * FamilyGroupType is read inside that callback to pick breaker or other variants, so it must hold
 * its final value before PNLType changes. Every case sets Fill, and most also set Device's Height
 * and Width. Cases that set no size leave whatever size Device already had from an earlier kit.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Automation;
using Belridor.Gulliver.RealisticControls.Properties;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// A realistic control to emulate the PNLs used in HWI and HQGW systems.
    /// </summary>
    public partial class RealisticPanel
    {
        /// <summary>
        /// Read only inside PNLTypeChanged and registered without metadata or a callback, so
        /// changing it later does not redraw the panel. Set it before PNLType, or set PNLType again
        /// afterwards.
        /// </summary>
        public static readonly DependencyProperty FamilyGroupTypeProperty = DependencyProperty.Register("FamilyGroupType", typeof(FamilyGroupType), typeof(RealisticPanel));
        #region Constructors
        /// <summary>
        /// Default Constructor. Initializes a new instance of the RealisticPanel class.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2214: DoNotCallOverridableMethodsInConstructors")]
        public RealisticPanel()
            : base(ResourceDictionaryName)
        {
            // The base constructor receives ResourceDictionaryName first. The brush keys used in
            // PNLTypeChanged are resolved with FindResource on this control, so they must be
            // reachable from its resources.
            this.InitializeComponent();
            PNLTypeChanged(this, new DependencyPropertyChangedEventArgs(PNLTypeProperty, null, this.PNLType));
        }
        #endregion Constructors

        #region Constants
        /// <summary>
        /// The relative path to the resource dictionary with the resources for this component.
        /// </summary>
        private const string ResourceDictionaryName = "ModularPanels/ModularPanelsResources.xaml";
        #endregion Constants

        #region Dependency Property
        /// <summary>
        /// Identifies the PNLType dependency property.
        /// </summary>
        public static readonly DependencyProperty PNLTypeProperty = DependencyProperty.Register("PNLType", typeof(ModelAppearanceType.PNLKits), typeof(RealisticPanel), new UIPropertyMetadata(ModelAppearanceType.PNLKits.HWI_PNL_8D, new PropertyChangedCallback(PNLTypeChanged)));

        /// <summary>
        /// Gets or sets the PNLType for the panel and updates the selected drawing accordingly
        /// </summary>
        public ModelAppearanceType.PNLKits PNLType
        {
            // The callback runs only when the value actually changes, so the default HWI_PNL_8D
            // never triggers it. The constructor therefore draws the current kit once, so a new
            // panel shows the default kit.
            get { return (ModelAppearanceType.PNLKits)GetValue(PNLTypeProperty); }
            set { SetValue(PNLTypeProperty, value); }
        }

        /// <summary>
        /// Gets or sets the FamilyGroupType for the panel and updates the selected drawing accordingly
        /// </summary>
        public FamilyGroupType FamilyGroupType
        {
            // Changes the drawing only for DR_4F, PD_5, DRP_9, PD_8F and PD_10, and only at the
            // moment PNLType changes.
            get { return (FamilyGroupType)GetValue(FamilyGroupTypeProperty); }
            set { SetValue(FamilyGroupTypeProperty, value); }
        }

        /// <summary>
        /// If the PNL type is changed this will change the brush to appopriate one and change the size to the corrspondingly valid one.
        /// </summary>
        /// <param name="d">The dependency object</param>
        /// <param name="e">The Event args</param>
        private static void PNLTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The property is registered on RealisticPanel, so d is always a RealisticPanel here
            // and the as-cast gives a non-null panel.
            RealisticPanel realisticPanel = d as RealisticPanel;

            // Dispatches on the new kit. FindResource throws when a key is missing, and the as
            // DrawingBrush cast leaves Fill null when the resource found is of another type. For
            // example, PD_8_SUB sets Device to 200 wide by 600 high and fills it with the
            // PD8-PNL-8-SUB brush.
            switch ((ModelAppearanceType.PNLKits)e.NewValue)
            {
                // Clears the picture but keeps Device's current Height and Width.
                case ModelAppearanceType.PNLKits.PNLNone:
                    realisticPanel.Device.Fill = null;
                    break;

                // Most kits use a 380 by 600 rectangle. A DrawingBrush stretches to fill by
                // default, so the drawing takes whatever size is set here.
                case ModelAppearanceType.PNLKits.HWI_PNL_5D:
                    realisticPanel.Device.Height = 600;
                    realisticPanel.Device.Width = 380;
                    realisticPanel.Device.Fill = realisticPanel.FindResource("HWI-PNL-5-DrawingBrush") as DrawingBrush;
                    break;

                case ModelAppearanceType.PNLKits.DRP2:
                    realisticPanel.Device.Height = 600;
                    realisticPanel.Device.Width = 380;
                    realisticPanel.Device.Fill = realisticPanel.FindResource("DRP2-Panel-Brush") as DrawingBrush;
                    break;

                case ModelAppearanceType.PNLKits.DRP4_120:
                    realisticPanel.Device.Height = 600;
                    realisticPanel.Device.Width = 380;
                    realisticPanel.Device.Fill = realisticPanel.FindResource("DRP4-120-Panel-Brush") as DrawingBrush;
                    break;

                // Chooses among three drawings by FamilyGroupType: one for BreakerPanel, one for
                // DRIIConnect4, and the plain DR4 brush for any other value.
                case ModelAppearanceType.PNLKits.DR_4F:
                    realisticPanel.Device.Height = 600;
                    realisticPanel.Device.Width = 380;
                    if (realisticPanel.FamilyGroupType == FamilyGroupType.BreakerPanel)
                    {
                        realisticPanel.Device.Fill = realisticPanel.FindResource("Breaker-DR4-Panel-Brush") as DrawingBrush;
                    }
                    else if (realisticPanel.FamilyGroupType == FamilyGroupType.DRIIConnect4)
                    {
                        realisticPanel.Device.Fill = realisticPanel.FindResource("MyRoomDRP4-Panel-Brush") as DrawingBrush;
                    }
                    else
                    {                   
                        realisticPanel.Device.Fill = realisticPanel.FindResource("DR4-Panel-Brush") as DrawingBrush;
                    }
                    break;

                case ModelAppearanceType.PNLKits.DRP5_120:
                    realisticPanel.Device.Height = 600;
                    realisticPanel.Device.Width = 380;
                    realisticPanel.Device.Fill = realisticPanel.FindResource("DRP5-120-Panel-Brush") as DrawingBrush;
                    break;

                // Breaker panels get the variant drawn with a switch, and every other family gets
                // the plain PD5 drawing.
                case ModelAppearanceType.PNLKits.PD_5:
                    realisticPanel.Device.Height = 600;
                    realisticPanel.Device.Width = 380;
                    if (realisticPanel.FamilyGroupType == FamilyGroupType.BreakerPanel)
                    {
                        realisticPanel.Device.Fill = realisticPanel.FindResource("PD5_withSwitch") as DrawingBrush;
                    }
                    else
                    {
                        realisticPanel.Device.Fill = realisticPanel.FindResource("PD5") as DrawingBrush;
                    }
                    break;

                // Follows the same pattern: breaker panels get the breaker-panel DRP-9 drawing,
                // and all others get the standard one.
                case ModelAppearanceType.PNLKits.DRP_9:
                    realisticPanel.Device.Height = 600;
                    realisticPanel.Device.Width = 380;
                    if (realisticPanel.FamilyGroupType == FamilyGroupType.BreakerPanel)
                    {
                        realisticPanel.Device.Fill = realisticPanel.FindResource("DRP-9-BreakerPanel") as DrawingBrush;
                    }
                    else
                    {
                        realisticPanel.Device.Fill = realisticPanel.FindResource("DRP-9") as DrawingBrush;
                    }
                    break;

                case ModelAppearanceType.PNLKits.DRP8_120:
                    realisticPanel.Device.Height = 600;
                    realisticPanel.Device.Width = 380;
                    realisticPanel.Device.Fill = realisticPanel.FindResource("DRP8-120-Panel-Brush") as DrawingBrush;
                    break;

                // The single-phase and three-phase AFCI kits share the 380 by 600 size and differ
                // only in their brush.
                case ModelAppearanceType.PNLKits.DRP8_AFCI_1_Phase:
                    realisticPanel.Device.Height = 600;
                    realisticPanel.Device.Width = 380;
                    realisticPanel.Device.Fill = realisticPanel.FindResource("DRP8_AFCI_1_Phase-Panel-Brush") as DrawingBrush;
                    break;

                // At 200 wide, this sub-panel is drawn at roughly half the common 380 width while
                // keeping the usual 600 height.
                case ModelAppearanceType.PNLKits.PD_8_SUB:
                    realisticPanel.Device.Height = 600;
                    realisticPanel.Device.Width = 200;
                    realisticPanel.Device.Fill = realisticPanel.FindResource("PD8-PNL-8-SUB-Panel-Brush") as DrawingBrush;
                    break;

                // The only kit drawn 650 high, with a width of 300.
                case ModelAppearanceType.PNLKits.HWR_PD_8_120FT:
                    realisticPanel.Device.Height = 650;
                    realisticPanel.Device.Width = 300;
                    realisticPanel.Device.Fill = realisticPanel.FindResource("HWR-PD-8-120FT-Panel-Brush") as DrawingBrush;
                    break;

                case ModelAppearanceType.PNLKits.DRP8_AFCI_3_Phase:
                    realisticPanel.Device.Height = 600;
                    realisticPanel.Device.Width = 380;
                    realisticPanel.Device.Fill = realisticPanel.FindResource("DRP8_AFCI_3_Phase-Panel-Brush") as DrawingBrush;
                    break;

                // Like PD_5, breaker families get the switch variant. PD_10 below follows the same
                // rule.
                case ModelAppearanceType.PNLKits.PD_8F:
                    realisticPanel.Device.Height = 600;
                    realisticPanel.Device.Width = 380;
                    if (realisticPanel.FamilyGroupType == FamilyGroupType.BreakerPanel)
                    {
                        realisticPanel.Device.Fill = realisticPanel.FindResource("PD8_withSwitch") as DrawingBrush;
                    }
                    else
                    {
                        realisticPanel.Device.Fill = realisticPanel.FindResource("PD8") as DrawingBrush;
                    }
                    break;

                case ModelAppearanceType.PNLKits.DRP9_120:
                    realisticPanel.Device.Height = 600;
                    realisticPanel.Device.Width = 380;
                    realisticPanel.Device.Fill = realisticPanel.FindResource("DRP9-120-Panel-Brush") as DrawingBrush;
                    break;

                case ModelAppearanceType.PNLKits.PD_10:
                    realisticPanel.Device.Height = 600;
                    realisticPanel.Device.Width = 380;
                    if (realisticPanel.FamilyGroupType == FamilyGroupType.BreakerPanel)
                    {
                        realisticPanel.Device.Fill = realisticPanel.FindResource("PD10_withSwitch") as DrawingBrush;
                    }
                    else
                    {
                        realisticPanel.Device.Fill = realisticPanel.FindResource("PD10") as DrawingBrush;
                    }
                    break;

                // Sets only the brush, so the kit keeps the size Device already had. For example,
                // it stays 220 by 350 if the previous kit was HWBP_2S, or 380 by 600 after most
                // other kits.
                case ModelAppearanceType.PNLKits.HWI_PNL_8D:
                    realisticPanel.Device.Fill = realisticPanel.FindResource("HWI-PNL-8-DrawingBrush") as DrawingBrush;
                    break;

                // Both kit values share one drawing, so AP4D and AP6D look identical here, and
                // neither changes the size.
                case ModelAppearanceType.PNLKits.HW_AP4D:
                case ModelAppearanceType.PNLKits.HW_AP6D:
                    realisticPanel.Device.Fill = realisticPanel.FindResource("HWAP-8D-DrawingBrush") as DrawingBrush;
                    break;

                // BP6D and BP8D likewise share the HWBP-8D drawing and keep the current size.
                case ModelAppearanceType.PNLKits.HW_BP6D:
                case ModelAppearanceType.PNLKits.HW_BP8D:
                    realisticPanel.Device.Fill = realisticPanel.FindResource("HWBP-8D-DrawingBrush") as DrawingBrush;
                    break;

                // The smallest rectangle, 220 by 350, is shared by HWBP_2S and HWBP_4S with a
                // single brush.
                case ModelAppearanceType.PNLKits.HWBP_2S:
                case ModelAppearanceType.PNLKits.HWBP_4S:
                    realisticPanel.Device.Height = 350;
                    realisticPanel.Device.Width = 220;
                    realisticPanel.Device.Fill = realisticPanel.FindResource("HWBP-2S-DrawingBrush") as DrawingBrush;
                    break;

                // The LV kits set no size and inherit the previous one, as HWI_PNL_8D does.
                case ModelAppearanceType.PNLKits.HQ_LV21_120:
                    realisticPanel.Device.Fill = realisticPanel.FindResource("HQ-LV21-120-DrawingBrush") as DrawingBrush;
                    break;

                // HQ_LV16 and MRLV16 render the same drawing.
                case ModelAppearanceType.PNLKits.HQ_LV16:
                case ModelAppearanceType.PNLKits.MRLV16:
                    realisticPanel.Device.Fill = realisticPanel.FindResource("MyRoomLV16-Panel-Brush") as DrawingBrush;
                    break;

                case ModelAppearanceType.PNLKits.L_LV14_230:
                    realisticPanel.Device.Fill = realisticPanel.FindResource("L-LV14-230-DrawingBrush") as DrawingBrush;
                    break;

                case ModelAppearanceType.PNLKits.HWI_LV17_120:
                    realisticPanel.Device.Fill = realisticPanel.FindResource("HWI-LV17-120-DrawingBrush") as DrawingBrush;
                    break;

                // Both POE kits use the same fractional dimensions, 435.79 by 653.685. POE_EM
                // differs only in its brush.
                case ModelAppearanceType.PNLKits.POE:
                    realisticPanel.Device.Height = 653.685;
                    realisticPanel.Device.Width = 435.79;
                    realisticPanel.Device.Fill = realisticPanel.FindResource("Q-POE-PNL-DrawingBrush") as DrawingBrush;
                    break;

                case ModelAppearanceType.PNLKits.POE_EM:
                    realisticPanel.Device.Height = 653.685;
                    realisticPanel.Device.Width = 435.79;
                    realisticPanel.Device.Fill = realisticPanel.FindResource("Q-POE-PNL-EM-DrawingBrush") as DrawingBrush;
                    break;

                // The DV kits from here on all use 380 by 600, each with its own brush.
                case ModelAppearanceType.PNLKits.PD2_16T_DV:
                    realisticPanel.Device.Height = 600;
                    realisticPanel.Device.Width = 380;
                    realisticPanel.Device.Fill = realisticPanel.FindResource("PD2-16T-DV-Panel-Brush") as DrawingBrush;
                    break;
                case ModelAppearanceType.PNLKits.PD6_42T_DV:                   
                    realisticPanel.Device.Height = 600;
                    realisticPanel.Device.Width = 380;
                    realisticPanel.Device.Fill = realisticPanel.FindResource("PD6-42T-DV-Panel-Brush") as DrawingBrush;
                    break;
                case ModelAppearanceType.PNLKits.PD10_65T_DV:
                    realisticPanel.Device.Height = 600;
                    realisticPanel.Device.Width = 380;
                    realisticPanel.Device.Fill = realisticPanel.FindResource("PD10-65T-DV-Panel-Brush") as DrawingBrush;
                    break;
                case ModelAppearanceType.PNLKits.PD4_42T_DV:
                    realisticPanel.Device.Height = 600;
                    realisticPanel.Device.Width = 380;
                    realisticPanel.Device.Fill = realisticPanel.FindResource("PD4-42T-DV-Panel-Brush") as DrawingBrush;
                    break;
                case ModelAppearanceType.PNLKits.PD8_65T_DV:
                    realisticPanel.Device.Height = 600;
                    realisticPanel.Device.Width = 380;
                    realisticPanel.Device.Fill = realisticPanel.FindResource("PD8-65T-DV-Panel-Brush") as DrawingBrush;
                    break;
                // Kits not listed above leave Device exactly as it was, neither clearing Fill nor
                // resizing it.
                default:
                    break;
            }
        }

        #endregion Dependency Property
    }
}
