/*
 * Redraws the adaptive module graphic to match its report data. Each time the DataContext changes,
 * ReArrangeUIControl picks a device drawing by device type and domestic flag, then recolours and
 * moves text blocks and block-number labels declared in the XAML. The Banked type keeps the XAML's
 * own appearance.
 */
using Belridor.Gulliver.ModelViews;
using System.Windows;
using System.Windows.Media;

namespace Belridor.Gulliver.RealisticControls
{
    public sealed partial class RealisticControlAdaptiveModule : RealisticControlBase
    {
        /// <summary>
        /// The cast runs on every read, so DataContext must be a LoadWiringReportConfiguration
        /// whenever ReArrangeUIControl runs.
        /// </summary>
        private LoadWiringReportConfiguration ReportData => (LoadWiringReportConfiguration)DataContext;
        private const string ResourceDictionaryName = "LoadWiringConfiguration/RealisticLoadWiringReportResources.xaml";

        public RealisticControlAdaptiveModule() : base(ResourceDictionaryName)
        {
            InitializeComponent();
            // Layout is adjusted only when the DataContext changes, not at construction.
            DataContextChanged += RealisticControlAdaptiveModule_DataContextChanged;
        }

        private void RealisticControlAdaptiveModule_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (ReportData == null)
            {
                return;
            }
            ReArrangeUIControl();
        }

        private void ReArrangeUIControl()
        {
            // A domestic Breaker gets the breaker drawing. Every other non-Banked type, including
            // a non-domestic Breaker, gets the feedthrough drawing. Banked changes nothing, and
            // neither branch undoes values an earlier call set.
            if (ReportData.LoadWiringDeviceType == LoadWiringDeviceType.Breaker && ReportData.IsDomesticLocation)
            {
                Device.Fill = (DrawingBrush)FindResource("Domestic_Adaptive_Breaker");
                TextBlock6.Foreground = Brushes.Black;
                TextBlock7.Foreground = Brushes.Black;
                TextBlock8.Foreground = Brushes.Black;
                // Thickness is left, top, right, bottom: top 400 matches BlockNumber9 below, so
                // the text sits beside its number.
                TextBlock9.Margin = new Thickness(1056, 400, 21, 123);
                TextBlock9.Foreground = Brushes.Black;
                TextBlock11.Foreground = Brushes.Black;
                BlockNumber5.Foreground = Brushes.White;
                BlockNumber5.Margin = new Thickness(990, 10, 20, 125);
                BlockNumber5.FontSize = 22;
                BlockNumber6.Foreground = Brushes.Black;
                BlockNumber7.Foreground = Brushes.Black;
                BlockNumber8.Foreground = Brushes.Black;
                // Numbers 8, 9 and 10 share left 997 and step down by 90: tops 310, 400, 490.
                BlockNumber8.Margin = new Thickness(997, 310, 20, 125);
                BlockNumber9.Foreground = Brushes.Black;
                BlockNumber9.Margin = new Thickness(997, 400, 20, 125);
                BlockNumber10.Foreground = Brushes.Black;
                BlockNumber10.Margin = new Thickness(997, 490, 21, 123);
                TextBlock13.Margin = new Thickness(420, 460, 21, 123);
            }
            else if (ReportData.LoadWiringDeviceType != LoadWiringDeviceType.Banked)
            {
                Device.Fill = (DrawingBrush)FindResource("Adaptive_Feedthrough");
                TextBlock10.Foreground = Brushes.White;
                // Top 487 matches BlockNumber10's margin below, keeping the text and its number on
                // one row.
                TextBlock10.Margin = new Thickness(1056, 487, 21, 123);
                TextBlock11.Foreground = Brushes.Black;
                TextBlock11.Margin = new Thickness(1056, 550, 21, 70);
                BlockNumber10.Margin = new Thickness(994, 487, 266, 123);
                TextBlock13.Margin = new Thickness(782, 481, 380, 150);
            }
        }
    }
}
