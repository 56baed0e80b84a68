/*
 * Draws a single-gang wall plate and the device or connector fitted to it, picking each picture
 * from named resources. Setting Insert runs InsertChanged, which first restores the full plate
 * layout with the device layer showing. It then either paints the device layer or switches to the
 * connector layer and shrinks the plate parts to zero size. Finish changes arrive through the
 * PropertyChanged event and swap a finish overlay. SetPropertiesForArchitecturalModel changes the
 * corner radius and plate visibility for the faceplate system. Every member works on the named
 * elements declared in the XAML, so they can only be used after InitializeComponent has run.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using static Belridor.Gulliver.InfoObjects.ModelInfo.ModelAppearanceType;

namespace Belridor.Gulliver.RealisticControls;

[TemplateVisualState(Name = "NoActivationHintsState", GroupName = "ActivationStates")]
[TemplateVisualState(Name = "ShowActivationHintsState", GroupName = "ActivationStates")]
public partial class SingleGangDesignerAccessory : RealisticControlBase
{
    /// <summary>
    /// Relative path handed to the base constructor; the brush and image keys looked up with
    /// FindResource below are expected to resolve once the base has loaded it.
    /// </summary>
    private const string ResourceDictionaryName = "SingleGangDesigner/SingleGangDesignerResources.xaml";

    private Thickness _deviceMargin;

    /// <summary>
    /// Called with the new faceplate system as e.NewValue, which is cast to FaceplateSystem, so any
    /// other value type throws InvalidCastException. Architectural systems get square corners and
    /// no plate drawing; all other systems get rounded corners and a visible plate.
    /// </summary>
    protected override void SetPropertiesForArchitecturalModel(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        // d is cast without a check, so this only works when the owning object is a
        // SingleGangDesignerAccessory.
        var singleGangDesigner = (SingleGangDesignerAccessory)d;
        if (((InfoObjects.ModelInfo.FaceplateSystem)e.NewValue).IsArchitecturalFaceplateSystem())
        {
            // Radii of zero draw the colored face with sharp corners.
            singleGangDesigner.FaceplateColorRectangle.RadiusX = 0;
            singleGangDesigner.FaceplateColorRectangle.RadiusY = 0;
            singleGangDesigner.Plate.Visibility = Visibility.Collapsed;
        }
        else
        {
            // Unequal radii (17.4 across, 14.4 down) give slightly elliptical rounded corners on
            // the colored face.
            singleGangDesigner.FaceplateColorRectangle.RadiusX = 17.4;
            singleGangDesigner.FaceplateColorRectangle.RadiusY = 14.4;
            singleGangDesigner.Plate.Visibility = Visibility.Visible;
        }
    }
    
    #region Dependency Properties

    /// <summary>
    /// The default is AccessoryKits.Unknown. WPF calls InsertChanged only when the effective value
    /// changes, so a control that never gets Insert set keeps the layout built by its XAML.
    /// </summary>
    public static readonly DependencyProperty InsertProperty =
        DependencyProperty.Register("Insert", typeof(AccessoryKits), typeof(SingleGangDesignerAccessory),
                                    new UIPropertyMetadata(AccessoryKits.Unknown, InsertChanged));

    public AccessoryKits Insert
    {
        get => (AccessoryKits)GetValue(InsertProperty);
        set => SetValue(InsertProperty, value);
    }

    #endregion

    #region Property Changed Callbacks

    /// <summary>
    /// Rebuilds the insert picture from scratch on every change. ShowInsert and
    /// ToggleVisiblity(template, false) first put back the full-size plate with Device showing and
    /// ConnectorDevice collapsed. Without this reset, moving from a connector kit to a device kit
    /// would leave the plate at zero size. Each case then fills the correct layer. FindResource
    /// throws if a key is missing, and the cast throws if the resource is not a DrawingBrush.
    /// </summary>
    private static void InsertChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var template = (SingleGangDesignerAccessory)d;

        ShowInsert(template);
        ToggleVisiblity(template, false);
        template.Device.Margin = template._deviceMargin;

        // Kits with no case, including Unknown, still get the reset layout, but Device keeps
        // whatever Fill it last had.
        switch ((AccessoryKits)e.NewValue)
        {
            case AccessoryKits._3BRL: // Transmitter
                template.Device.Fill = (DrawingBrush)template.FindResource("SCR-15-DrawingBrush");
                break;
            case AccessoryKits._5BRLIR: // Transmitter WallMount
                template.Device.Fill = (DrawingBrush)template.FindResource("SCR-15-UBTR-DrawingBrush");
                break;
            case AccessoryKits._6BRL: // Transmitter with GCFI
                template.Device.Fill = (DrawingBrush)template.FindResource("SCR-15-GFCI-DrawingBrush");
                break;
            case AccessoryKits._6BRLGFST: // Transmitter with Fast Swap
                template.Device.Fill = (DrawingBrush)template.FindResource("SCR-GFST-DrawingBrush");
                break;
            case AccessoryKits._7B: // Maestro
                template.Device.Fill = (DrawingBrush)template.FindResource("SCR-15-DFDU-DrawingBrush");
                break;
            case AccessoryKits._7BPK: // Maestro HDU
                template.Device.Fill = (DrawingBrush)template.FindResource("SCR-15-HFDU-DrawingBrush");
                break;
            case AccessoryKits._3B2BRL: // 2x15 Plugs
                template.Device.Fill = (DrawingBrush)template.FindResource("SCR-20-DrawingBrush");
                break;
            case AccessoryKits._3B3B: // Maestro HDU
                template.Device.Fill = (DrawingBrush)template.FindResource("SCR-20-DFDU-DrawingBrush");
                break;
            case AccessoryKits._3B3BPK: // Maestro HDU
                template.Device.Fill = (DrawingBrush)template.FindResource("SCR-20-HFDU-DrawingBrush");
                break;
            case AccessoryKits._2BRL2BRL: // 2x20 Plugs
                template.Device.Fill = (DrawingBrush)template.FindResource("SCR-20-GFTR-DrawingBrush");
                break;
            case AccessoryKits._6PF: // 6 Plex
                template.Device.Fill = (DrawingBrush)template.FindResource("SC-6PF-DrawingBrush");
                break;
            case AccessoryKits._18CJ: // 18 Plex CJ
                template.Device.Fill = (DrawingBrush)template.FindResource("SC-CJ-DrawingBrush");
                break;
            case AccessoryKits._18PJ: // 18 PlexJr
                template.Device.Fill = (DrawingBrush)template.FindResource("SC-PJ-DrawingBrush");
                break;
            // The three single-plex variants below share one brush, so they look the same here.
            case AccessoryKits._1PBD: // 1 Plex BD
                template.Device.Fill = (DrawingBrush)template.FindResource("SC-1PS-DrawingBrush");
                break;
            case AccessoryKits._1PBG: // 1 Plex BG
                template.Device.Fill = (DrawingBrush)template.FindResource("SC-1PS-DrawingBrush");
                break;
            case AccessoryKits._1PBN: // 1 Plex BN
                template.Device.Fill = (DrawingBrush)template.FindResource("SC-1PS-DrawingBrush");
                break;
            case AccessoryKits._3B3BRTRTRExtrowDVDDV:
                template.Device.Fill = (DrawingBrush)template.FindResource("SCR-15-DDTR-DrawingBrush");
                break;
            case AccessoryKits._3B3BRTRTRER:
                template.Device.Fill = (DrawingBrush)template.FindResource("SCR-15-HDTR-DrawingBrush");
                break;
            case AccessoryKits._3B3BRTRTRExtrowDVDDV8:
                template.Device.Fill = (DrawingBrush)template.FindResource("SCR-20-DDTR-DrawingBrush");
                break;
            case AccessoryKits._3B3BRTRTRER8:
                template.Device.Fill = (DrawingBrush)template.FindResource("SCR-20-HDTR-DrawingBrush");
                break;
            case AccessoryKits._3BTRBS: // Band Stop
                template.Device.Fill = (DrawingBrush)template.FindResource("SCRS-15-TR-DrawingBrush");
                break;
            case AccessoryKits._5BTRBS: // Five-Gang Band Stop
                template.Device.Fill = (DrawingBrush)template.FindResource("SCRS-20-TR-DrawingBrush");
                break;
            // This is the only case that changes Device.Margin; the other cases keep the margin
            // built by the XAML.
            case AccessoryKits._1BML: // Maestro One
                template.Device.Fill = (DrawingBrush)template.FindResource("MaestroOneLEDDrawingBrush");
                template.Device.Margin = new Thickness(9, 5, 7, 5);
                break;
            // All of these kits fall through to one shared brush.
            case AccessoryKits._2BMK1L: // Sunnata MultiScene (Black Designer, Matte Black, Anodized Aluminum)
            case AccessoryKits._2BMK1LML: // Sunnata MultiScene (Black Designer, Matte Black, Anodized Aluminum)
            case AccessoryKits._2BMK1LMLOIM: // Sunnata MultiScene (Black Designer, Matte Black, Anodized Aluminum)
            case AccessoryKits._2BMK1LMLWD: // Sunnata MultiScene (Black Designer, Matte Black, Anodized Aluminum)
            case AccessoryKits._4BMK1L: // Sunnata MultiScene (Black Designer, Matte Black, Anodized Aluminum)
            case AccessoryKits._4BMK1LML: // Sunnata MultiScene (Black Designer, Matte Black, Anodized Aluminum)
            case AccessoryKits._4BMK1LMLOIM: // Sunnata MultiScene (Black Designer, Matte Black, Anodized Aluminum)
            case AccessoryKits._4BMK1LMLWD: // Sunnata MultiScene (Black Designer, Matte Black, Anodized Aluminum)
            case AccessoryKits._4BMK1LOIM: // Sunnata MultiScene (Black Designer, Matte Black, Anodized Aluminum)
            case AccessoryKits._2BMK1LWD: // Sunnata MultiScene (Black Designer, Matte Black, Anodized Aluminum)
                template.Device.Fill = (DrawingBrush)template.FindResource("MS_OPS6M2U_DV_DrawingBrush");
                break;
            case AccessoryKits._12M2U: // Sunnata MultiScene 12 Button Black Art Designer
                template.Device.Fill = (DrawingBrush)template.FindResource("MS_B202_DrawingBrush");
                break;
            case AccessoryKits._6M2U: // Sunnata MultiScene 6 Button (Black Art Designer)
            case AccessoryKits._6M2R: // Sunnata MultiScene 6 Button (Black Art Designer)
                template.Device.Fill = (DrawingBrush)template.FindResource("MS_B102_DrawingBrush");
                break;
            case AccessoryKits._3M2U: // Sunnata MultiScene 3 Button Black Art Designer
            case AccessoryKits._3M2R: // Sunnata MultiScene 3 Button (Black Art Designer)
                template.Device.Fill = (DrawingBrush)template.FindResource("MSCL_OP153M_DrawingBrush");
                break;
            case AccessoryKits._4BMK2L: // Sunnata MultiScene (Colored Buttons)
            case AccessoryKits._4BMK2LML: // Sunnata MultiScene (Colored Buttons)
                template.Device.Fill = (DrawingBrush)template.FindResource("MS_OPS6_DDV_DrawingBrush");
                break;
            // Connector kits follow one pattern: show ConnectorDevice instead of Device, paint it,
            // then zero the plate parts. For example, with _3PF, ShowInsert first sets the plate
            // to 210.936 by 327.832. ToggleVisiblity(template, true) then collapses Device, and
            // HideInsert sets the plate, insert and face height to 0, so only the connector
            // drawing is left.
            case AccessoryKits._3PF: // 3PF
                ToggleVisiblity(template, true);
                template.ConnectorDevice.Fill = (DrawingBrush)template.FindResource("CON-1B-WH-DrawingBrush");
                HideInsert(template);
                break;
            case AccessoryKits._3PFSA: // 3PFS
                ToggleVisiblity(template, true);
                template.ConnectorDevice.Fill = (DrawingBrush)template.FindResource("CON-1C-WH-DrawingBrush");
                HideInsert(template);
                break;
            case AccessoryKits._3PFSCBLC: // PlexConnector - LC
                ToggleVisiblity(template, true);
                template.ConnectorDevice.Fill = (DrawingBrush)template.FindResource("CON-IF-LC-WH-DrawingBrush");
                HideInsert(template);
                break;
            case AccessoryKits._3PFSCBMTRJ: // PlexConnector - MTRJ
                ToggleVisiblity(template, true);
                template.ConnectorDevice.Fill = (DrawingBrush)template.FindResource("CON-IF-MTRJ-WH-DrawingBrush");
                HideInsert(template);
                break;
            case AccessoryKits._3PFSCBSC: // PlexConnector - SC
                ToggleVisiblity(template, true);
                template.ConnectorDevice.Fill = (DrawingBrush)template.FindResource("CON-IF-SC-WH-DrawingBrush");
                HideInsert(template);
                break;
            case AccessoryKits._3PFSCBST: // PlexConnector - ST
                ToggleVisiblity(template, true);
                template.ConnectorDevice.Fill = (DrawingBrush)template.FindResource("CON-IF-ST-WH-DrawingBrush");
                HideInsert(template);
                break;
            case AccessoryKits._3PFC3L: // PlexConnector - Cat3SL
                ToggleVisiblity(template, true);
                template.ConnectorDevice.Fill = (DrawingBrush)template.FindResource("CON-IP-Conn3");
                HideInsert(template);
                break;
            case AccessoryKits._3PFC5EL: // PlexConnector - Cat5eL
                ToggleVisiblity(template, true);
                template.ConnectorDevice.Fill = (DrawingBrush)template.FindResource("CON-IP-Conn5E");
                HideInsert(template);
                break;
            case AccessoryKits._3PFC6L: // PlexConnector - Cat6L
                ToggleVisiblity(template, true);
                template.ConnectorDevice.Fill = (DrawingBrush)template.FindResource("CON-IP-Conn6");
                HideInsert(template);
                break;
            case AccessoryKits._18PC5EL:
                ToggleVisiblity(template, true);
                template.ConnectorDevice.Fill = (DrawingBrush)template.FindResource("RP-FDU-Plug");
                HideInsert(template);
                break;
        }
    }

    #endregion

    /// <summary>
    /// InitializeComponent must run before the handler is attached, because the handler writes to
    /// FinishContentPresenter, which InitializeComponent creates.
    /// </summary>
    public SingleGangDesignerAccessory() : base(ResourceDictionaryName)
    {
        InitializeComponent();
        _deviceMargin = Device.Margin;

        PropertyChanged += SingleGangDesignerAccessory_PropertyChanged;
    }

    private void ResetFinish()
    {
    }

    /// <summary>
    /// Reacts only to changes of the Finish property and ignores every other notification. Each
    /// finish puts its overlay image in FinishContentPresenter. Gloss clears the overlay, so only
    /// the plain colored rectangles show. The "as Image" cast gives null content instead of
    /// throwing when a resource is not an Image, but FindResource still throws on a missing key. A
    /// finish with no case leaves the previous overlay in place.
    /// </summary>
    private void SingleGangDesignerAccessory_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(Finish))
            switch (Finish)
            {
                case InfoObjects.ModelInfo.ColorFinish.Matte:
                    FinishContentPresenter.Content = FindResource("1-Designer-MatteFinishImage") as Image;
                    break;
                case InfoObjects.ModelInfo.ColorFinish.Gloss:
                    FinishContentPresenter.Content = null;
                    break;
                case InfoObjects.ModelInfo.ColorFinish.Stone:
                    FinishContentPresenter.Content = FindResource("1-Designer-StoneFinishImage") as Image;
                    break;
                case InfoObjects.ModelInfo.ColorFinish.BrightMetal:
                    FinishContentPresenter.Content = FindResource("1-Designer-BrightMetalFinishImage") as Image;
                    break;
                case InfoObjects.ModelInfo.ColorFinish.SatinMetal:
                    FinishContentPresenter.Content = FindResource("1-Designer-SatinMetalFinishImage") as Image;
                    break;
                case InfoObjects.ModelInfo.ColorFinish.AntiqueMetal:
                    FinishContentPresenter.Content = FindResource("1-Designer-AntiqueMetalFinishImage") as Image;
                    break;
                case InfoObjects.ModelInfo.ColorFinish.AnodizedAluminum:
                    FinishContentPresenter.Content = FindResource("1-Designer-AnodizedAluminumFinishImage") as Image;
                    break;
                case InfoObjects.ModelInfo.ColorFinish.StainlessSteel:
                    FinishContentPresenter.Content = FindResource("1-Designer-StainlessSteelFinishImage") as Image;
                    break;
            }
    }

    /// <summary>
    /// Collapses the plate and insert by giving them zero size while leaving their Visibility
    /// unchanged. Only the height of FaceplateColorRectangle is zeroed, which is enough for it to
    /// draw nothing. ShowInsert undoes this. A null template makes this method do nothing.
    /// </summary>
    private static void HideInsert(SingleGangDesignerAccessory template)
    {
        if (template == null)
            return;
        template.FaceplateColorRectangle.Height = 0;

        template.Plate.Height = 0;
        template.Plate.Width = 0;

        template.InsertRectangle.Height = 0;
        template.InsertRectangle.Width = 0;
    }

    /// <summary>
    /// Restores the fixed design sizes in device-independent units: the face is 328.813 high, the
    /// plate 210.936 by 327.832, and the insert opening 87 by 185. InsertChanged calls this on
    /// every change, so these values are the baseline for device kits.
    /// </summary>
    private static void ShowInsert(SingleGangDesignerAccessory template)
    {
        if (template == null)
            return;
        template.FaceplateColorRectangle.Height = 328.813;

        template.Plate.Height = 327.832;
        template.Plate.Width = 210.936;

        template.InsertRectangle.Height = 185;
        template.InsertRectangle.Width = 87;
    }

    /// <summary>
    /// Keeps exactly one of Device and ConnectorDevice visible: true shows the connector layer and
    /// false shows the device layer. Collapsed, unlike Hidden, also drops the element from layout.
    /// A null template makes this method do nothing.
    /// </summary>
    private static void ToggleVisiblity(SingleGangDesignerAccessory template, bool showConnector)
    {
        if (template != null)
            if (showConnector)
            {
                template.Device.Visibility = Visibility.Collapsed;
                template.ConnectorDevice.Visibility = Visibility.Visible;
            }
            else
            {
                template.Device.Visibility = Visibility.Visible;
                template.ConnectorDevice.Visibility = Visibility.Collapsed;
            }
    }
}
