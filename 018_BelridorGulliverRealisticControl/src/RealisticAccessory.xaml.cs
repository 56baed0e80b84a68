/*
 * Shows the picture for an accessory insert by mapping each AccessoryKits value to a drawing brush
 * kept in resources. Setting Insert from code, a binding or XAML runs InsertChanged. InsertChanged
 * looks up a brush by its resource key and assigns it to the AccessoryImage rectangle declared in
 * the markup. The constructor passes the accessory resource dictionary path to the base class and
 * then builds the markup, so the rectangle exists before any insert picture is applied. Faceplate,
 * finish, selection and activation looks are named visual states in the markup, not logic in this
 * class.
 */
using Belridor.Gulliver.InfoObjects.ModelInfo;
using System.Windows;
using System.Windows.Media;
using static Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType;

namespace Belridor.Gulliver.RealisticControls;

/// <summary>
/// Interaction logic for RealisticAccessory.xaml
/// </summary>
[TemplateVisualState(Name = "NoActivationHintsState", GroupName = "ActivationStates")]
[TemplateVisualState(Name = "ShowActivationHintsState", GroupName = "ActivationStates")]
public partial class RealisticAccessory : RealisticControlBase
{
    /// <summary>
    /// Resource dictionary to load for resources/styles needed by this control.
    /// </summary>
    private const string ResourceDictionaryName = "Accessories/AccessoriesResources.xaml";

    /// <summary>
    /// Margin AccessoryImage has from the markup, restored before each insert picture is applied.
    /// </summary>
    private Thickness defaultImageMargin;

    /// <summary>
    /// The current insert of this control will need.
    /// </summary>
    public AccessoryKits Insert
    {
        // Bindings, styles and the XAML loader call SetValue directly instead of these accessors,
        // so any side effect of changing the insert has to live in InsertChanged, not here.
        get { return (AccessoryKits)GetValue(InsertProperty); }
        set { SetValue(InsertProperty, value); }
    }

    /// <summary>
    /// The default is default(AccessoryKits). WPF raises the change callback only when the
    /// effective value changes, so a control whose Insert never moves off that default never runs
    /// InsertChanged and keeps whatever fill AccessoryImage already has.
    /// </summary>
    public static readonly DependencyProperty InsertProperty = DependencyProperty.Register(
        nameof(Insert), typeof(AccessoryKits),
        typeof(RealisticAccessory), new UIPropertyMetadata(default(AccessoryKits), new PropertyChangedCallback(InsertChanged)));

    /// <summary>
    /// Each case only swaps the Fill of AccessoryImage. A value with no case falls through the
    /// switch, because there is no default branch, and leaves the previous picture showing. Any kit
    /// value added to the enum needs its own case here to get a picture.
    /// </summary>
    private static void InsertChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // The property is registered on RealisticAccessory only, so d is always that type and this
        // cast cannot fail.
        var casted = (RealisticAccessory)d;
        casted.AccessoryImage.Margin = casted.defaultImageMargin;

        // Only the new value decides the picture; the old value in e is never read, so the result
        // does not depend on which kit was shown before.
        switch ((AccessoryKits)e.NewValue)
        {
            case AccessoryKits.NTR_15:
                // FindResource searches this element, then its ancestors, then application
                // resources, and throws if the key is absent. The cast throws if the resource
                // found is not a DrawingBrush. So every key in this switch must exist as a
                // DrawingBrush within reach of the control.
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("NTR-15-DrawingBrush");
                break;
            // In these keys a VT enum suffix becomes TR, for example NTR15VT maps to NTR-15-TR,
            // while GFTR keeps its own name.
            case AccessoryKits.NTR15VT:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("NTR-15-TR-DrawingBrush");
                break;
            case AccessoryKits.NTR_15_DFDU:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("NTR-15-DFDU-DrawingBrush");
                break;
            case AccessoryKits.NTR_15_GFTR:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("NTR-15-GFTR-DrawingBrush");
                break;
            case AccessoryKits.NTR_15_HFDU:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("NTR-15-HFDU-DrawingBrush");
                break;
            case AccessoryKits.NTR_15_IG_OR:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("NTR-15-IG-OR-DrawingBrush");
                break;

            // The 20 group repeats the 15 group above with the same suffixes and a 20 in the key.
            case AccessoryKits.NTR_20:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("NTR-20-DrawingBrush");
                break;
            case AccessoryKits.NTR20VT:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("NTR-20-TR-DrawingBrush");
                break;
            case AccessoryKits.NTR_20_DFDU:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("NTR-20-DFDU-DrawingBrush");
                break;
            case AccessoryKits.NTR_20_GFTR:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("NTR-20-GFTR-DrawingBrush");
                break;
            case AccessoryKits.NTR_20_HFDU:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("NTR-20-HFDU-DrawingBrush");
                break;
            case AccessoryKits.NTR_20_IG_OR:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("NTR-20-IG-OR-DrawingBrush");
                break;

            case AccessoryKits.ntest1:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("NT-6PF-DrawingBrush");
                break;
            case AccessoryKits.ntest2:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("NT-CJ-DrawingBrush");
                break;
            case AccessoryKits.ntest3:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("NT-PJ-DrawingBrush");
                break;
            case AccessoryKits.ntest5:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("NT-PJ8CJ-DrawingBrush");
                break;
            case AccessoryKits.ntest6:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("NT-PJ8X2-DrawingBrush");
                break;
            case AccessoryKits.ntest7:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("NT-PJ8X3-DrawingBrush");
                break;

            case AccessoryKits.CAR_15:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("CAR-15-DrawingBrush");
                break;
            // The key keeps the CARS spelling from the enum name and the VT-to-TR suffix pattern
            // of the NTR cases.
            case AccessoryKits.CARS15VT:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("CARS-15-TR-DrawingBrush");
                break;
            case AccessoryKits.CAR_15_DFDU:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("CAR-15-DFDU-DrawingBrush");
                break;
            case AccessoryKits.CAR_15_GFTR:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("CAR-15-GFTR-DrawingBrush");
                break;
            case AccessoryKits.CAR_15_HFDU:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("CAR-15-HFDU-DrawingBrush");
                break;

            case AccessoryKits.CAR_20_DFDU:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("CAR-20-DFDU-DrawingBrush");
                break;
            case AccessoryKits.CAR_20_HFDU:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("CAR-20-HFDU-DrawingBrush");
                break;

            case AccessoryKits.ctest1:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("CA-6PF-DrawingBrush");
                break;
            case AccessoryKits.ctest2:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("CA_CJH-DrawingBrush");
                break;
            case AccessoryKits.ctest3:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("CA_PJH-DrawingBrush");
                break;

            case AccessoryKits.SCR_15_UBTR:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("SCR-15-UBTR-DrawingBrush");
                break;
            case AccessoryKits.SCR_15_ACTR:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("SCR-15-ACTR-DrawingBrush");
                break;
            case AccessoryKits.SCR_15_CCTR:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("SCR-15-CCTR-DrawingBrush");
                break;
            case AccessoryKits.SCR15UBVT:
                // This value reuses the SCR15UBTR key, so both kits draw the same picture. Giving
                // it a picture of its own needs both a new resource and a new key here.
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("SCR-15-UBTR-DrawingBrush");
                break;
            case AccessoryKits.SCR_15:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("SCR-15-DrawingBrush");
                break;
            // These two keys do not follow the enum names: GFST takes the GFCI brush and GFVT
            // takes a key spelled SCR-GFST. Building keys from the enum names by pattern would
            // therefore break them.
            case AccessoryKits.SCR_15_GFST:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("SCR-15-GFCI-DrawingBrush");
                break;
            case AccessoryKits.SCR15GFVT:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("SCR-GFST-DrawingBrush");
                break;
            case AccessoryKits.SCR_15_DFDU:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("SCR-15-DFDU-DrawingBrush");
                break;
            case AccessoryKits.SCR_15_HFDU:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("SCR-15-HFDU-DrawingBrush");
                break;
            case AccessoryKits.SCRS15VT:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("SCRS-15-TR-DrawingBrush");
                break;

            case AccessoryKits.SCR_20:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("SCR-20-DrawingBrush");
                break;
            case AccessoryKits.SCR_20_DFDU:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("SCR-20-DFDU-DrawingBrush");
                break;
            case AccessoryKits.SCR_20_GFTR:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("SCR-20-GFTR-DrawingBrush");
                break;
            case AccessoryKits.SCR_20_HFDU:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("SCR-20-HFDU-DrawingBrush");
                break;
            case AccessoryKits.SCRS20VT:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("SCRS-20-TR-DrawingBrush");
                break;

            case AccessoryKits.SCtest1:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("SC-6PF-DrawingBrush");
                break;
            case AccessoryKits.SCtest2:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("SC-CJ-DrawingBrush");
                break;
            case AccessoryKits.SCtest3:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("SC-PJ-DrawingBrush");
                break;
            // SC, SCDFDU and SCGFTR all resolve to the same SC-1PS brush and look identical.
            case AccessoryKits.SC:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("SC-1PS-DrawingBrush");
                break;
            case AccessoryKits.SCDFDU:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("SC-1PS-DrawingBrush");
                break;
            case AccessoryKits.SCGFTR:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("SC-1PS-DrawingBrush");
                break;

            // The MHDT values borrow SCR brush keys. The B variants use the 15 keys and the others
            // use the 20 keys. The GFST variants take DDTR where the plain ones take HDTR.
            case AccessoryKits.MHDTBSC:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("SCR-15-HDTR-DrawingBrush");
                break;
            case AccessoryKits.MHDTBSCGFST:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("SCR-15-DDTR-DrawingBrush");
                break;
            case AccessoryKits.MHDTSC:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("SCR-20-HDTR-DrawingBrush");
                break;
            case AccessoryKits.MHDTSCGFST:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("SCR-20-DDTR-DrawingBrush");
                break;

            // This is the only case that insets AccessoryImage; every other case keeps the margin
            // the rectangle has from the markup.
            case AccessoryKits.MS1PS:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("MaestroOneLEDDrawingBrush");
                // The Thickness order is left, top, right, bottom. If the rectangle stretches in a
                // 100-by-60 cell, the brush is painted into 100-9-7 = 84 by 60-5-5 = 50 units.
                casted.AccessoryImage.Margin = new(9, 5, 7, 5);
                break;

            // Stacked labels share one brush, so adding another kit to this picture needs only one
            // more case label.
            case AccessoryKits.MS2PBUS:
            case AccessoryKits.MS2PSBS:
            case AccessoryKits.MS2PS:
            case AccessoryKits.MS3PCNL:
            case AccessoryKits.MS4P:
            case AccessoryKits.NTRMS1PS:
            case AccessoryKits.NTRMS2PSBS:
            case AccessoryKits.NTRMS3PM:
            case AccessoryKits.NTRMS_GFST:
            case AccessoryKits.MS5PC:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("MS_OPS6M2U_DV_DrawingBrush");
                break;

            // D830B has a brush to itself, while D820S and D810B below share another.
            case AccessoryKits.D830B:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("MS_B202_DrawingBrush");
                break;

            case AccessoryKits.D820S:
            case AccessoryKits.D810B:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("MS_B102_DrawingBrush");
                break;

            // D860B and D880B share one brush.
            case AccessoryKits.D860B:
            case AccessoryKits.D880B:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("MSCL_OP153M_DrawingBrush");
                break;

            // MS5P lands here, unlike MS5PC above, which uses the MS_OPS6M2U_DV brush with the
            // other grouped kits.
            case AccessoryKits.MS5P:
            case AccessoryKits.NTRMS3PSBS:
                casted.AccessoryImage.Fill = (DrawingBrush)casted.FindResource("MS_OPS6_DDV_DrawingBrush");
                break;
        }
    }

    /// <summary>
    /// Create a new realistic accessory.
    /// </summary>
    public RealisticAccessory() : base(ResourceDictionaryName)
    {
        // This builds the markup and assigns the AccessoryImage field. Until it returns, the field
        // is null, and InsertChanged would fail if it ran.
        InitializeComponent();
        defaultImageMargin = AccessoryImage.Margin;
    }
}
