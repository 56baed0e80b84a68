/*
 * Draws a motor module wiring view bound to a LoadWiringReportConfiguration data context. Each
 * time the data context changes, the handler swaps the device image, then moves the terminal
 * labels and block numbers, then the load wiring, with each step reading the device type on its
 * own. Feed-through devices keep the XAML layout, and any other type gets the fixed margins below.
 * Nothing restores the XAML values, so once a layout is moved it stays moved.
 */
using System.Windows;
using System.Windows.Media;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.RealisticControls
{
  /// <summary>
  /// Interaction logic for RealisticControlMotorModule.xaml
  /// </summary>
  public sealed partial class RealisticControlMotorModule : RealisticControlBase
  {
    private const string ResourceDictionaryName = "LoadWiringConfiguration/MotorModule/MotorModuleResourceDictionary.xaml";

    /// <summary>
    /// Assumes DataContext holds a LoadWiringReportConfiguration. The handler skips a null
    /// context; one of another type makes every caller throw on the cast.
    /// </summary>
    private LoadWiringReportConfiguration ReportData
    {
      get { return (LoadWiringReportConfiguration) DataContext; }
    }

    public RealisticControlMotorModule() : base(ResourceDictionaryName)
    {
      InitializeComponent();
      DataContextChanged += RealisticControlMotorModule_DataContextChanged;
    }

    private void RealisticControlMotorModule_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      if (ReportData == null)
        return;
      FillDrawingBrush();
      ReArrangeBlocksAndTextBlocks();
      ReArrangeLoadsAndInterfaces();
    }

    private void FillDrawingBrush()
    {
      // FindResource throws if the key is missing from every resource the control can reach.
      if (ReportData.LoadWiringDeviceType != LoadWiringDeviceType.FeedThrough)
        Device.Fill = (DrawingBrush)FindResource("Motor_Feedthrough");
    }

    private void ReArrangeBlocksAndTextBlocks()
    {
      if (ReportData.LoadWiringDeviceType != LoadWiringDeviceType.FeedThrough)
      {
        // Thickness order is left, top, right, bottom. Each label row shares its top with the
        // matching BlockNumber: TextBlock1 and BlockNumber1 both sit at top 105, with the labels
        // at left 1056 and the numbers at left 994.
        TextBlock1.Margin = new Thickness(1056, 105, 21, 755);
        TextBlock2.Margin = new Thickness(1056, 148, 21, 708);
        TextBlock3.Margin = new Thickness(1056, 193, 21, 665);
        TextBlock4.Margin = new Thickness(1056, 238, 21, 617);
        TextBlock5.Margin = new Thickness(1056, 285, 21, 575);
        TextBlock6.Margin = new Thickness(1056, 327, 21, 529);
        TextBlock7.Margin = new Thickness(1056, 375, 21, 485);
        TextBlock8.Margin = new Thickness(1056, 418, 21, 438);

        TextBlock9.Margin = new Thickness(1056, 462, 21, 391);
        TextBlock10.Margin = new Thickness(1056, 533, 21, 322);
        TextBlock11.Margin = new Thickness(1056, 583, 21, 275);
        TextBlock12.Margin = new Thickness(1056, 628, 21, 230);
        TextBlock13.Margin = new Thickness(1056, 672, 21, 180);
        // These colours are set only for this device case, so the XAML colours apply otherwise.
        TextBlock14.Foreground = Brushes.White;
        TextBlock14.Margin = new Thickness(1056, 722, 21, 130);
        TextBlock15.Foreground = Brushes.Black;
        TextBlock15.Margin = new Thickness(1056, 790, 21, 72);

        TextBlock16.Margin = new Thickness(782, 453, 295, 416);
        TextBlock17.Margin = new Thickness(782, 710, 295, 155);

        BlockNumber1.Margin = new Thickness(994, 105, 259, 755);
        BlockNumber2.Margin = new Thickness(994, 148, 259, 708);
        BlockNumber3.Margin = new Thickness(994, 193, 259, 665);
        BlockNumber4.Margin = new Thickness(994, 238, 259, 617);
        BlockNumber5.Margin = new Thickness(994, 285, 259, 575);
        BlockNumber6.Margin = new Thickness(994, 327, 259, 529);
        BlockNumber7.Margin = new Thickness(994, 375, 259, 485);
        BlockNumber8.Margin = new Thickness(994, 418, 259, 438);
        BlockNumber9.Margin = new Thickness(994, 462, 259, 391);
        BlockNumber10.Margin = new Thickness(994, 533, 259, 322);
        BlockNumber11.Margin = new Thickness(994, 583, 259, 275);
        BlockNumber12.Margin = new Thickness(994, 628, 259, 230);
        BlockNumber13.Margin = new Thickness(994, 672, 259, 180);
        BlockNumber14.Margin = new Thickness(994, 722, 259, 130);
      }
    }

    private void ReArrangeLoadsAndInterfaces()
    {
      if (ReportData.LoadWiringDeviceType != LoadWiringDeviceType.FeedThrough)
      {
        // Each load sits 100 further right and 89 higher than the one before, going from Load4 to
        // Load1 (left 0 to 300, top 392 to 125).
        Load4Wiring.Margin = new Thickness(0, 392, 314, 208);
        Load3Wiring.Margin = new Thickness(100, 303, 314, 253);
        Load2Wiring.Margin = new Thickness(200, 214, 314, 297);
        Load1Wiring.Margin = new Thickness(300, 125, 314, 347);
      }
    }
  }
}
