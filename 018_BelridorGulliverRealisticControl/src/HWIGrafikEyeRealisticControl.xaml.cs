/*
 * Draws a lighting keypad picture by layering named shapes and swapping their brushes and margins,
 * driven by three dependency properties. A picture is built only once both a model appearance and
 * a non-zero zone count are set; whichever of the two is set second triggers RenderImage. For the
 * GXI style RenderImage swaps one full-device brush. For other styles it positions the open lid,
 * closed lid, faceplate, lower part and a plain strip over some zone buttons. Clicks on either lid
 * button flip the shared isLidClosed flag and swap the open and closed views, and IsTranslucent
 * only changes the closed lid's opacity.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.RealisticControls;

public partial class HWIGrafikEyeRealisticControl : RealisticControlBase
{
    private const string ResourceDictionaryName = "HWIGrafikEye/HWIGrafikEyeResources.xaml";

    /// <summary>
    /// Defaults to false, so the closed lid starts fully opaque; every change reapplies the opacity
    /// through UpdateTopSectionOpacity.
    /// </summary>
    public static readonly DependencyProperty IsTranslucentProperty =
        DependencyProperty.Register("IsTranslucent", typeof(bool), typeof(HWIGrafikEyeRealisticControl),
                new UIPropertyMetadata(false, IsTranslucentChanged));

    /// <summary>
    /// Zero is the default and holds back rendering from ModelAppearancePropertyChanged; only 2, 3,
    /// 4 and 6 have layouts in RenderImage.
    /// </summary>
    public static readonly DependencyProperty NumberOfZonesProperty =
                DependencyProperty.Register("NumberOfZones",typeof(int), typeof(HWIGrafikEyeRealisticControl),
                    new UIPropertyMetadata(0, NumberOfZonesChanged));

    /// <summary>
    /// Undefined is the default and holds back rendering from NumberOfZonesChanged.
    /// </summary>
    public static readonly DependencyProperty ModelAppearanceProperty =
                DependencyProperty.Register("ModelAppearance", typeof(ModelAppearanceType.GrxAppearanceType),
                    typeof(HWIGrafikEyeRealisticControl),
                    new UIPropertyMetadata(ModelAppearanceType.GrxAppearanceType.Undefined, ModelAppearancePropertyChanged));

    /// <summary>
    /// False until the first lid click; read by ShowIntegraleGRXGXI to choose the closed or open
    /// GXI brush.
    /// </summary>
    private bool isLidClosed;

    public HWIGrafikEyeRealisticControl() : base(ResourceDictionaryName)
    {
        InitializeComponent();
    }

    public bool IsTranslucent
    {
        get => (bool)GetValue(IsTranslucentProperty);
        set => SetValue(IsTranslucentProperty, value);
    }

    private static void IsTranslucentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var hwiGrafikEyeControl = (HWIGrafikEyeRealisticControl)d;
        hwiGrafikEyeControl.UpdateTopSectionOpacity();
    }

    public int NumberOfZones
    {
        get => (int)GetValue(NumberOfZonesProperty);
        set => SetValue(NumberOfZonesProperty, value);
    }

    public ModelAppearanceType.GrxAppearanceType ModelAppearance
    {
        get => (ModelAppearanceType.GrxAppearanceType)GetValue(ModelAppearanceProperty);
        set => SetValue(ModelAppearanceProperty, value);
    }

    /// <summary>
    /// Together with NumberOfZonesChanged this makes rendering wait for both values, in either
    /// order: setting ModelAppearance to WindFwc while NumberOfZones is 0 draws nothing, and a
    /// later NumberOfZones of 3 then draws the three-zone layout.
    /// </summary>
    private static void ModelAppearancePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var csd = (HWIGrafikEyeRealisticControl)d;
        if(csd.NumberOfZones == 0)
            return;
        RenderImage(csd); 
    }

    private static void NumberOfZonesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var csd = (HWIGrafikEyeRealisticControl)d;
        if (csd.ModelAppearance.Equals(ModelAppearanceType.GrxAppearanceType.Undefined))
            return;

        RenderImage(csd);
    }

    /// <summary>
    /// Zone counts other than 2, 3, 4 and 6 match no case, so margins and brushes from the previous
    /// layout or the XAML stay as they were.
    /// </summary>
    private static void RenderImage(HWIGrafikEyeRealisticControl csd)
    {
        // The GXI style is drawn by one full-device brush, so the layered parts below are not
        // touched for it.
        if(csd.ModelAppearance.Equals(ModelAppearanceType.GrxAppearanceType.GXI))
        {
            ShowIntegraleGRXGXI(csd);
            return;
        }

        csd.OpenTopLidCover.Visibility = csd.isLidClosed ? Visibility.Collapsed : Visibility.Visible;
        csd.FaceplateColor.Visibility = Visibility.Visible;
        csd.LowerPart.Visibility = Visibility.Visible;

        if (csd.ModelAppearance.Equals(ModelAppearanceType.GrxAppearanceType.WindFwc))
        {
            // Collapsed first so that only the four-zone case below shows the strip.
            csd.ZoneHider.Visibility = Visibility.Collapsed;
            switch (csd.NumberOfZones)
            {
                case 2:
                    // The two-zone unit is narrowest, so the open lid sits 60 in from each side of
                    // the 550-wide grid.
                    csd.OpenTopLidCover.Margin =  new Thickness(50+10,10,50+10,180);
                    csd.OpenTopLidCover.Fill = csd.FindResource("GRX-2ZoneUpperViewWithButtons") as DrawingBrush;
                    csd.CloseTopLidCover.Margin =  new Thickness(85 ,35, 85 ,130);
                    csd.FaceplateColor.Margin = new Thickness(85,193,85,12);
                    csd.LowerPart.Margin = new Thickness(80,193,80,0);
                    break;
                case 3:
                    csd.OpenTopLidCover.Margin = new Thickness(45,10,45,180);
                    csd.OpenTopLidCover.Fill = csd.FindResource("GRX-3Zone-UpperViewWithButtons") as DrawingBrush;
                    csd.CloseTopLidCover.Margin = new Thickness(70,35,70+1,130);
                    csd.FaceplateColor.Margin = new Thickness(70,193,70+1,12);
                    csd.LowerPart.Margin = new Thickness(65,193,65,0);
                    break;
                case 4:
                    // Four and six zones share the full-width upper view, which starts at the top
                    // of the grid rather than 10 down as for two and three zones.
                    csd.OpenTopLidCover.Margin = new Thickness(15,0,18,148);
                    csd.OpenTopLidCover.Fill = csd.FindResource("GRXUpperViewWithZoneButtons") as DrawingBrush;
                    csd.CloseTopLidCover.Margin = new Thickness(42,35,42+2,160);
                    csd.FaceplateColor.Margin = new Thickness(42,193,42+2,6);
                    csd.LowerPart.Margin= new Thickness(35,193,35,0);
                    csd.ZoneHider.Visibility = Visibility.Visible;
                    // Only WindFwc case that shows the strip, placed 315 in from the left.
                    csd.ZoneHider.Margin = new Thickness(315,75,290,0);
                    break;
                case 6:
                    csd.OpenTopLidCover.Margin = new Thickness(15,0,18,148);
                    csd.OpenTopLidCover.Fill = csd.FindResource("GRXUpperViewWithZoneButtons") as DrawingBrush;
                    csd.CloseTopLidCover.Margin = new Thickness(42,35,42+2,160);
                    csd.FaceplateColor.Margin = new Thickness(42,193,42+2,6);
                    csd.LowerPart.Margin = new Thickness(35,193,35,0);
                    break;
            }
            // Both lid buttons sit inside CloseTopLidCover and are looked up by name; when one is
            // not found its margin step is skipped.
            var lidClosedButton = UtilityFunctions.FindChild<Button>(csd, "LidClosedButton");
            var lidOpenButton = UtilityFunctions.FindChild<Button>(csd, "LidOpenButton");
            if (lidClosedButton != null)
            {
                // Follows the open lid's width: for two zones its side margins of 60 give this
                // button side margins of 65.
                lidClosedButton.Margin = new Thickness(csd.OpenTopLidCover.Margin.Left + 5, 0,
                    csd.OpenTopLidCover.Margin.Right + 5, 0);
            }

            if (lidOpenButton != null)
            {
                // Copies the closed lid's left, top and right margins, e.g. 85, 35 and 85 for two
                // zones, with no bottom margin.
                lidOpenButton.Margin = new Thickness(
                    csd.CloseTopLidCover.Margin.Left,
                    csd.CloseTopLidCover.Margin.Top,
                    csd.CloseTopLidCover.Margin.Right, 0);
            }
        }
        else
        {
            // All non-GXI styles other than WindFwc share one fixed body layout; only the strip
            // moves with the zone count.
            csd.OpenTopLidCover.Margin = new Thickness(15, 10, 18, 148);
            csd.OpenTopLidCover.Fill = csd.FindResource("GRXUpperViewWithZoneButtons") as DrawingBrush;
            csd.CloseTopLidCover.Margin = new Thickness(42, 35, 44, 160);
            csd.FaceplateColor.Margin = new Thickness(42, 193, 44, 6);
            csd.LowerPart.Margin = new Thickness(35, 193, 35, 0);
            csd.ZoneHider.Visibility = Visibility.Visible;

            switch (csd.NumberOfZones)
            {
                case 2:
                    // The strip is 40 wide and left-aligned, so its left margin places it, moving
                    // from 210 for two zones to 510 for six.
                    csd.ZoneHider.Margin = new Thickness(210, 80, 290, 0);
                    break;
                case 3:
                    csd.ZoneHider.Margin = new Thickness(260, 80, 290, 0);
                    break;
                case 4:
                    csd.ZoneHider.Margin = new Thickness(315, 80, 290, 0);
                    break;
                case 6:
                    csd.ZoneHider.Margin = new Thickness(510, 80, 210.113, 0);
                    break;
            }
        }
    }

    private void UpdateTopSectionOpacity()
    {
        // At 0.7 the parts beneath the closed lid show through it.
        CloseTopLidCover.Opacity = this.IsTranslucent ? 0.7 : 1;
    }

    /// <summary>
    /// The Button style's EventSetter wires every Button to this handler, so both lid buttons land
    /// here.
    /// </summary>
    private void LidOpenClosedButton_Click(object sender, RoutedEventArgs e)
    {
        // Flipped before the GXI check so that ShowIntegraleGRXGXI picks the brush for the new lid
        // state.
        isLidClosed = !isLidClosed;
        // Walks up from the clicked button to its owning control to read the appearance; for GXI
        // only the device brush changes and the layered parts are left alone.
        if (UtilityFunctions.FindParent<RealisticControlBase>(sender as DependencyObject) is HWIGrafikEyeRealisticControl control)
        {
            if (control.ModelAppearance == ModelAppearanceType.GrxAppearanceType.GXI)
            {
                ShowIntegraleGRXGXI(control);
                return;
            }
        }

        var lidClosedButton = UtilityFunctions.FindChild<Button>(this, "LidClosedButton");
        var lidOpenButton = UtilityFunctions.FindChild<Button>(this, "LidOpenButton");
        // Closing hides the open-lid picture and shows the closed lid with its open button; the
        // code below does the reverse.
        if (isLidClosed)
        {
            lidClosedButton.Visibility = Visibility.Collapsed;
            lidOpenButton.Visibility = Visibility.Visible;
            this.OpenTopLidCover.Visibility = Visibility.Collapsed;
            this.CloseTopLidCover.Visibility = Visibility.Visible;
            return;
        }

        lidClosedButton.Visibility = Visibility.Visible;
        lidOpenButton.Visibility = Visibility.Collapsed;
        this.OpenTopLidCover.Visibility = Visibility.Visible;
        this.CloseTopLidCover.Visibility = Visibility.Collapsed;
    }

    /// <summary>
    /// Chooses one of eight brushes from the zone count and lid state; four zones use keys with the
    /// GXI prefix, the others GRX keys. Other counts keep the current fill, which starts as the
    /// six-zone closed brush set in the XAML.
    /// </summary>
    private static void ShowIntegraleGRXGXI(HWIGrafikEyeRealisticControl csd)
    {
        csd.Integrale_Device.Visibility = Visibility.Visible;
                switch (csd.NumberOfZones)
                {
                    case 2:
                        // FindResource throws when a key is absent from the merged resources, and
                        // the as cast gives null when the resource is not a DrawingBrush, leaving
                        // the rectangle without a fill.
                        if(csd.isLidClosed)
                            csd.Integrale_Device.Fill = csd.FindResource("GRX-2ZoneClose") as DrawingBrush;
                        else
                            csd.Integrale_Device.Fill = csd.FindResource("GRX-2ZoneOpen") as DrawingBrush;
                        break;
                    case 3:
                        if(csd.isLidClosed)
                            csd.Integrale_Device.Fill = csd.FindResource("GRX-3ZoneClose") as DrawingBrush;
                        else
                            csd.Integrale_Device.Fill = csd.FindResource("GRX-3ZoneOpen") as DrawingBrush;
                        break;
                    case 4:
                        if(csd.isLidClosed)
                            csd.Integrale_Device.Fill = csd.FindResource("GXI-4ZoneClose") as DrawingBrush;
                        else
                            csd.Integrale_Device.Fill = csd.FindResource("GXI-4ZoneOpen") as DrawingBrush;
                        break;
                    case 6:
                        if(csd.isLidClosed)
                            csd.Integrale_Device.Fill = csd.FindResource("GRX-6ZoneClose") as DrawingBrush;
                        else
                            csd.Integrale_Device.Fill = csd.FindResource("GRX-6ZoneOpen") as DrawingBrush;
                        break;
    }
    }
}
