/*
 * Positions the labels of a 0-10V module wiring drawing and sets its picture from the bound report
 * data. Each time DataContext changes, the control reads LoadWiringDeviceType through ReportData.
 * It then replaces the Device fill and moves the TextBlock and BlockNumber elements declared in
 * its XAML. Both steps act only when the type is not ZeroToTenFeedThrough; otherwise the XAML
 * layout is left as it is.
 */
using Belridor.Gulliver.ModelViews;
using System.Windows.Controls;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Implements interaction logic for RealisticControlZeroToTenModule.xaml. 
    /// </summary>
    public partial class RealisticControlZeroToTenModule : RealisticControlBase
    {
        #region Data Members

        /// <summary>
        /// Relative path handed to the RealisticControlBase constructor, which is where the
        /// "ZeroToTen_Feedthrough" resource used below is looked up from.
        /// </summary>
        private const string ResourceDictionaryName = "LoadWiringConfiguration/ZeroToTenModule/ZeroToTenModuleResourceDictionary.xaml";

        #endregion Data Members

        #region Properties

        /// <summary>
        /// Direct cast, so DataContext must be a non-null LoadWiringReportConfiguration whenever
        /// the handlers below run; any other type throws InvalidCastException, and null fails on
        /// the first member access.
        /// </summary>
        private LoadWiringReportConfiguration ReportData
        {
            get
            {
                return (LoadWiringReportConfiguration)DataContext;
            }
        }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public RealisticControlZeroToTenModule():base(ResourceDictionaryName)
        {
            InitializeComponent();
            // Subscribed after InitializeComponent so the named elements exist before the handler
            // touches them. WPF also raises this event when an inherited DataContext changes or
            // becomes null.
            DataContextChanged += RealisticControlZeroToTenModule_DataContextChanged;
        }

        #endregion Constructor

        #region Event Handlers

        private void RealisticControlZeroToTenModule_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // Both steps read the same ReportData and are redone in full on every change to a
            // non-null DataContext.
            if (ReportData == null)
                return;
            FillDrawingBrush();
            ReArrangeBlocksAndTextBlocks();
        }

        #endregion Event Handlers

        #region Private Methods

        /// <summary>
        /// Fill Drawing Brush.
        /// </summary>
        private void FillDrawingBrush()
        {
            // FindResource throws if the key cannot be resolved; for ZeroToTenFeedThrough the fill
            // set in XAML is kept.
            if(ReportData.LoadWiringDeviceType != LoadWiringDeviceType.ZeroToTenFeedThrough)
                Device.Fill = (System.Windows.Media.DrawingBrush)FindResource("ZeroToTen_Feedthrough");
        }

        /// <summary>
        /// Re-arrange Blocks and TextBlocks.
        /// </summary>
        private void ReArrangeBlocksAndTextBlocks()
        {
            /* Based on DeviceType, the text blocks and block numbers are re-arranged.
             * To keep the interface compact, their margins are customized based on device type.*/
            if (ReportData.LoadWiringDeviceType != LoadWiringDeviceType.ZeroToTenFeedThrough)
            {
                // Thickness is (left, top, right, bottom). Rows step about 34 px from top 76, and
                // top plus bottom stays near 867, e.g. 76+791. The else case restores nothing, so
                // margins set by an earlier call stay if the type later becomes
                // ZeroToTenFeedThrough.
                TextBlock1.Margin = new System.Windows.Thickness(1056, 76, 0, 791);
                TextBlock2.Margin = new System.Windows.Thickness(1056, 110, 0, 758);
                TextBlock3.Margin = new System.Windows.Thickness(1056, 145, 0, 724);
                TextBlock4.Margin = new System.Windows.Thickness(1056, 179, 0, 689);
                TextBlock5.Margin = new System.Windows.Thickness(1056, 212, 0, 656);
                TextBlock6.Margin = new System.Windows.Thickness(1056, 247, 0, 621);
                TextBlock7.Margin = new System.Windows.Thickness(1056, 282, 0, 586);
                TextBlock8.Margin = new System.Windows.Thickness(1056, 316, 0, 552);
                // Top jumps from 316 to 408, a 92 px gap instead of about 34, so the rows from 9
                // on start a separate group on the drawing.
                TextBlock9.Margin = new System.Windows.Thickness(1056, 408, 0, 460);
                TextBlock10.Margin = new System.Windows.Thickness(1056, 442, 0, 422);
                TextBlock11.Margin = new System.Windows.Thickness(1056, 479, 0, 386);
                TextBlock12.Margin = new System.Windows.Thickness(1056, 517, 0, 349);
                TextBlock13.Margin = new System.Windows.Thickness(1056, 553, 0, 307);
                TextBlock14.Margin = new System.Windows.Thickness(1056, 611, 0, 254);
                TextBlock15.Margin = new System.Windows.Thickness(1056, 650, 0, 214);
                TextBlock16.Margin = new System.Windows.Thickness(1056, 689, 0, 177);
                TextBlock17.Margin = new System.Windows.Thickness(1056, 727, 0, 139);
                // Colours are set only in this branch, so they persist after the type changes.
                TextBlock18.Foreground = System.Windows.Media.Brushes.White;
                TextBlock19.Foreground = System.Windows.Media.Brushes.Black;
                TextBlock18.Margin = new System.Windows.Thickness(1056, 766, 0, 98);
                TextBlock19.Margin = new System.Windows.Thickness(1056, 816, 0, 50);
                // These two sit further left (850) with a right margin of 320, away from the 1056
                // column; TextBlock22 is never moved.
                TextBlock20.Margin = new System.Windows.Thickness(850, 549, 320, 331);
                TextBlock21.Margin = new System.Windows.Thickness(850, 760, 320, 110);

                // Each BlockNumberN uses the same top and bottom as TextBlockN, so the number
                // lands on the same row at left 985, e.g. row 1 at top 76.
                BlockNumber1.Margin = new System.Windows.Thickness(985, 76, 250, 791);
                BlockNumber2.Margin = new System.Windows.Thickness(985, 110, 250, 758);
                BlockNumber3.Margin = new System.Windows.Thickness(985, 145, 250, 724);
                BlockNumber4.Margin = new System.Windows.Thickness(985, 179, 250, 689);
                BlockNumber5.Margin = new System.Windows.Thickness(985, 212, 250, 656);
                BlockNumber6.Margin = new System.Windows.Thickness(985, 247, 250, 621);
                BlockNumber7.Margin = new System.Windows.Thickness(985, 282, 250, 586);
                BlockNumber8.Margin = new System.Windows.Thickness(985, 316, 250, 552);
                BlockNumber9.Margin = new System.Windows.Thickness(985, 408, 250, 460);
                BlockNumber10.Margin = new System.Windows.Thickness(985, 442, 250, 422);
                BlockNumber11.Margin = new System.Windows.Thickness(985, 479, 250, 386);
                BlockNumber12.Margin = new System.Windows.Thickness(985, 517, 250, 349);
                BlockNumber13.Margin = new System.Windows.Thickness(985, 553, 250, 307);
                BlockNumber14.Margin = new System.Windows.Thickness(985, 611, 250, 254);
                BlockNumber15.Margin = new System.Windows.Thickness(985, 650, 250, 214);
                BlockNumber16.Margin = new System.Windows.Thickness(985, 689, 250, 177);
                BlockNumber17.Margin = new System.Windows.Thickness(985, 727, 250, 139);
                // Only 18 numbers exist, so TextBlock19 at top 816 has no matching BlockNumber.
                BlockNumber18.Margin = new System.Windows.Thickness(985, 766, 250, 98);

            }
        }

        #endregion Private Methods


    }
}
