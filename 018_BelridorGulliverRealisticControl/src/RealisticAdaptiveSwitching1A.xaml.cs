/*
 * Draws the device picture for the adaptive switching module in the wiring report. Whenever the
 * DataContext changes, it picks the device artwork from the model appearance and the domestic
 * flag. It then resizes the main grid or shows the CCO load artwork, depending on the same
 * appearance. All brushes are looked up by name through FindResource.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticAdaptiveSwitching1A.xaml
    /// </summary>
    public partial class RealisticAdaptiveSwitching1A : RealisticControlBase
    {
        /// <summary>
        /// The base constructor gets this path. Every brush name passed to FindResource below must
        /// be findable from this control, or FindResource throws.
        /// </summary>
        private const string ResourceDictionaryName = "LoadWiringConfiguration/AdaptiveSwitching1AModule/RealisticAdaptiveSwitching1AResources.xaml";

        /// <summary>
        /// This is a hard cast with no null check. Every non-null DataContext the control receives must be a
        /// LoadWiringReportConfiguration, or the handlers below fail.
        /// </summary>
        private LoadWiringReportConfiguration ReportData => (LoadWiringReportConfiguration)DataContext;

        public RealisticAdaptiveSwitching1A(): base(ResourceDictionaryName)
        {
            InitializeComponent();
            // The control subscribes only after InitializeComponent, so the named elements
            // (Device, MainGrid, CCOLoads, Stripe) exist when the handler first runs. The handler
            // runs on every change, including one inherited from a parent element.
            this.DataContextChanged += RealisticControlAdaptiveSwitchingModule_DataContextChanged;

        }

        /// <summary>
        /// Applies both picture changes for the new report data: the device brush first, then the
        /// appearance-specific layout.
        /// </summary>
        private void RealisticControlAdaptiveSwitchingModule_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            if (DataContext == null)
            {
                return;
            }
            FillDrawingBrushes();
            SetDimensions();
        }

        /// <summary>
        /// Each appearance case chooses between a domestic brush and an international brush. An
        /// appearance not listed leaves Device with the DeviceBrush set in XAML. For example,
        /// DPMKitsAdaptiveWith2OutputsScenes at a non-domestic site gets
        /// DPMInternationalWith2OutputsDeviceBrush.
        /// </summary>
        private void FillDrawingBrushes()
        {
            switch (ReportData.ModelAppearance)
            {
                // These two appearances share the same device artwork.
                case ModelAppearanceType.DPMKits:
                case ModelAppearanceType.DPMKitsWithAdditionalSwitch:
                    if (ReportData.IsDomesticLocation)
                    {
                        Device.Fill = (System.Windows.Media.DrawingBrush)FindResource("DPMAdaptiveDeviceBrush");
                    }
                    else
                    {
                        Device.Fill = (System.Windows.Media.DrawingBrush)FindResource("DPMInternationalBrush");
                    }
                    break;
                case ModelAppearanceType.DPMKitsAdaptiveWith3OutputsScenes:
                    if (ReportData.IsDomesticLocation)
                    {
                        Device.Fill = (System.Windows.Media.DrawingBrush)FindResource("DPMAdaptiveWith3OutputsDeviceBrush");
                    }
                    else
                    {
                        Device.Fill = (System.Windows.Media.DrawingBrush)FindResource("DPMInternationalWith3OutputsDeviceBrush");
                    }
                    break;
                case ModelAppearanceType.DPMKitsAdaptiveWith2OutputsScenes:
                    if (ReportData.IsDomesticLocation)
                    {
                        Device.Fill = (System.Windows.Media.DrawingBrush)FindResource("DPMAdaptiveWith2OutputsDeviceBrush");
                    }
                    else
                    {
                        Device.Fill = (System.Windows.Media.DrawingBrush)FindResource("DPMInternationalWith2OutputsDeviceBrush");
                    }
                    break;

                // DPMKitsSwitchWith3Buttons reuses the plain switch artwork for both location
                // types.
                case ModelAppearanceType.DPMKitsSwitch:
                case ModelAppearanceType.DPMKitsSwitchWith3Buttons:
                    if (ReportData.IsDomesticLocation)
                    {
                        Device.Fill = (System.Windows.Media.DrawingBrush)FindResource("DPMSwitchDeviceBrush");
                    }
                    else
                    {
                        Device.Fill = (System.Windows.Media.DrawingBrush)FindResource("DPMSwitchInternationalDeviceBrush");
                    }
                    break;
                case ModelAppearanceType.DPMKitsSwitch3Outputs:
                    if (ReportData.IsDomesticLocation)
                    {
                        Device.Fill = (System.Windows.Media.DrawingBrush)FindResource("DPMSwitchWith3OutputDeviceBrush");
                    }
                    else
                    {
                        Device.Fill = (System.Windows.Media.DrawingBrush)FindResource("DPMSwitchInternationalWith3OutputsDeviceBrush");
                    }
                    break;
                case ModelAppearanceType.DPMKitsSwitch2Outputs:
                    if (ReportData.IsDomesticLocation)
                    {
                        Device.Fill = (System.Windows.Media.DrawingBrush)FindResource("DPMSwitchWith2OutputDeviceBrush");
                    }
                    else
                    {
                        Device.Fill = (System.Windows.Media.DrawingBrush)FindResource("DPMSwitchInternationalWith2OutputsDeviceBrush");
                    }
                    break;
            }
        }

        /// <summary>
        /// Set the dimensions 
        /// </summary>
        private void SetDimensions()
        {
            // Adaptive appearances only grow MainGrid. The switch appearances reveal the CCOLoads
            // rectangle, which is Hidden in XAML, and the Stripe rectangle. Any other appearance
            // changes nothing here.
            switch (ReportData.ModelAppearance)
            {
                case ModelAppearanceType.DPMKits:
                case ModelAppearanceType.DPMKitsWithAdditionalSwitch:
                case ModelAppearanceType.DPMKitsAdaptiveWith3OutputsScenes:
                case ModelAppearanceType.DPMKitsAdaptiveWith2OutputsScenes:
                    // This raises the height from the 510 set in XAML to 800. CCOLoads stays as
                    // XAML left it.
                    MainGrid.Height = 800;
                    break;
                case ModelAppearanceType.DPMKitsSwitch:
                case ModelAppearanceType.DPMKitsSwitch2Outputs:
                case ModelAppearanceType.DPMKitsSwitch3Outputs:
                    // This fill replaces the XAML CCOCCILoadsWithoutWiringBrush before the
                    // rectangle is made visible.
                    CCOLoads.Fill = (System.Windows.Media.DrawingBrush)FindResource("MQSECCOCCILoadWithoutWiringBrush");
                    CCOLoads.Height = 400;
                    CCOLoads.Width = 220;
                    // The right margin of 780 pushes the 220-wide rectangle toward the left of its
                    // grid cell.
                    CCOLoads.Margin = new System.Windows.Thickness(0, 0, 780, 0);
                    CCOLoads.Visibility = System.Windows.Visibility.Visible;
                    Stripe.Visibility = System.Windows.Visibility.Visible;
                    break;
                case ModelAppearanceType.DPMKitsSwitchWith3Buttons:
                    // Only the fill changes for this appearance. The size, margin and visibility
                    // of CCOLoads are left as they were.
                    CCOLoads.Fill = (System.Windows.Media.DrawingBrush)FindResource("LQSECCOLoadWithoutWiring");


                    break;
            }
        }
    }
}
