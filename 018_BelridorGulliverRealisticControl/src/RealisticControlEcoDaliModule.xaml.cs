/*
 * Builds the on-screen wiring diagram for an Eco or DALI module and reshapes it whenever a report
 * configuration arrives as the DataContext. The change handler runs five steps in a fixed order:
 * fill the main block's brush, resize the grids, move the labels and text blocks, set the terminal
 * captions, then hide unused parts. Every step except caption setting only acts when the device
 * type is not DIMMERSWITCH. For a dimmer switch, the XAML layout mostly stands, and only the feed
 * and loop labels move. Captions depend only on the model appearance.
 */
using System.Windows;

using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Windows.Media;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.RealisticControls
{
    /// <summary>
    /// Interaction logic for RealisticControlEcoDaliModule.xaml
    /// </summary>
    public partial class RealisticControlEcoDaliModule : RealisticControlBase
    {
        /// <summary>
        /// Every handler step expects DataContext to be a non-null LoadWiringReportConfiguration
        /// when it is read.
        /// </summary>
        LoadWiringReportConfiguration ReportData => (LoadWiringReportConfiguration)DataContext;
        private const string ResourceDictionaryName = "LoadWiringConfiguration/EcoDaliModule/EcoDaliModuleResourceDictionary.xaml";
        public RealisticControlEcoDaliModule()
            : base(ResourceDictionaryName)
        {
            InitializeComponent();
            // The layout is built only from DataContextChanged, so setting a new configuration is
            // what redraws the diagram.
            DataContextChanged += RealisticControlEcoDaliModule_DataContextChanged;
        }

        private void RealisticControlEcoDaliModule_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            if (ReportData == null)
            {
                return;
            }
            FillDrawingBrushes();
            ReArrangeDrawingBrushes();
            ReArrangeBlocksAndTextBlocks();
            SetTextBlocksText();
            SetBlocksVisibilty();
        }

        /// <summary>
        /// Non-dimmer devices get a taller, wider canvas shifted 400 units right, with the main
        /// block narrowed to 675; dimmers keep the XAML sizes.
        /// </summary>
        private void ReArrangeDrawingBrushes()
        {
            if (ReportData.LoadWiringDeviceType != LoadWiringDeviceType.DIMMERSWITCH)
            {
                MainGrid.Height = 900;
                RealisticControlGrid.Width = 900;
                RealisticControlGrid.Margin = new Thickness(400, 12, 0, 0);
                MainBlockRectangle.Width = 675;
            }

        }

        /// <summary>
        /// The EcoOrDali brush comes from the module resource dictionary loaded by the base
        /// constructor. Dimmers keep whatever fill the XAML gives.
        /// </summary>
        void FillDrawingBrushes()
        {
            if (ReportData.LoadWiringDeviceType != LoadWiringDeviceType.DIMMERSWITCH)
            {
                MainBlockRectangle.Fill = (DrawingBrush)FindResource("EcoOrDali");
            }
        }

        /// <summary>
        /// Margins are Thickness(left, top, right, bottom). In the non-dimmer layout each label
        /// sits 55 units left of its text block at the same top, for example Label1 at (485, 100)
        /// beside TextBlock1 at (540, 100).
        /// </summary>
        void ReArrangeBlocksAndTextBlocks()
        {
            if (ReportData.LoadWiringDeviceType != LoadWiringDeviceType.DIMMERSWITCH)
            {
                // Rows at tops 100 to 410 form the upper terminal group, and rows at 482 to 800
                // form the lower group.
                TextBlock1.Margin = new Thickness(540, 100, 105, 755);
                TextBlock2.Margin = new Thickness(540, 138, 105, 718);
                LiveTextBlock1.Margin = new Thickness(540, 200, 105, 645);
                LiveTextBlock2.Margin = new Thickness(540, 240, 105, 610);
                NeutralTextBlock1.Margin = new Thickness(540, 310, 105, 540);
                NeutralTextBlock2.Margin = new Thickness(540, 340, 105, 510);
                GroundGreenTextBlock1.Margin = new Thickness(540, 410, 105, 435);
                TextBlock3.Margin = new Thickness(540, 482, 105, 370);
                TextBlock4.Margin = new Thickness(540, 516, 105, 336);
                LiveTextBlock3.Margin = new Thickness(540, 590, 105, 265);
                LiveTextBlock4.Margin = new Thickness(540, 625, 105, 230);
                NeutralTextBlock4.Margin = new Thickness(540, 690, 105, 160);
                NeutralTextBlock5.Margin = new Thickness(540, 725, 105, 125);
                GroundGreenTextBlock2.Margin = new Thickness(540, 800, 105, 55);
                Label1.Margin = new Thickness(485, 100, 355, 755);
                Label2.Margin = new Thickness(485, 138, 355, 718);
                Label3.Margin = new Thickness(485, 200, 355, 645);
                Label4.Margin = new Thickness(485, 240, 355, 610);
                Label5.Margin = new Thickness(485, 310, 355, 545);
                Label6.Margin = new Thickness(485, 340, 355, 510);
                Label7.Margin = new Thickness(485, 482, 355, 370);
                Label8.Margin = new Thickness(485, 516, 355, 336);
                Label9.Margin = new Thickness(485, 590, 355, 265);
                Label10.Margin = new Thickness(485, 625, 355, 230);
                Label11.Margin = new Thickness(485, 690, 355, 160);
                Label12.Margin = new Thickness(485, 725, 355, 125);
                // Loop labels and feed captions sit left of the main block, one set beside each
                // terminal group.
                Loop1DeviceLabel.Margin = new Thickness(300, 230, 740, 570);
                Loop2DeviceLabel.Margin = new Thickness(300, 610, 740, 190);
                FeedNeutral1.Margin = new Thickness(270, 299, 405, 560);
                FeedNeutral2.Margin = new Thickness(270, 685, 405, 179);
                BreakerFeed1.Margin = new Thickness(270, 200, 405, 660);
                BreakerFeed2.Margin = new Thickness(270, 585, 405, 280);
            }
            else
            {
                // The dimmer branch moves only the feed captions and loop labels.
                FeedNeutral1.Margin = new Thickness(270, 402, 405, 560);
                FeedNeutral2.Margin = new Thickness(270, 815, 405, 149);
                BreakerFeed1.Margin = new Thickness(270, 195, 405, 765);
                BreakerFeed2.Margin = new Thickness(270, 645, 405, 320);
                Loop1DeviceLabel.Margin = new Thickness(300, 210, 740, 670);
                Loop2DeviceLabel.Margin = new Thickness(300, 660, 740, 220);
            }
            // Both loop labels are set for every device type: a loop-specific string, a line
            // break, then a string shared by the two loops.
            Loop1DeviceLabel.Content = string.Format("{0}\n{1}",
                BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LOAD_WIRINGGUI_3033),
                BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.VIEW_GEN_1197));
            Loop2DeviceLabel.Content = string.Format("{0}\n{1}",
                BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LOAD_WIRINGGUI_3034),
                BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.VIEW_GEN_1197));
        }

        /// <summary>
        /// DPMKits uses one caption key and every other appearance uses another. Each key is
        /// requested with 1 for the upper pair of text blocks and 2 for the lower pair.
        /// </summary>
        void SetTextBlocksText()
        {
            if (ReportData.ModelAppearance is ModelAppearanceType.DPMKits)
            {
                TextBlock1.Text = VisualIdManager.GetManager().GetString(I18NStringKey.LOAD_WIRINGGUI_3095, 1);
                TextBlock2.Text = VisualIdManager.GetManager().GetString(I18NStringKey.LOAD_WIRINGGUI_3095, 1);
                TextBlock3.Text = VisualIdManager.GetManager().GetString(I18NStringKey.LOAD_WIRINGGUI_3095, 2);
                TextBlock4.Text = VisualIdManager.GetManager().GetString(I18NStringKey.LOAD_WIRINGGUI_3095, 2);
            }
            else
            {
                TextBlock1.Text = VisualIdManager.GetManager().GetString(I18NStringKey.LOAD_WIRINGGUI_3096, 1);
                TextBlock2.Text = VisualIdManager.GetManager().GetString(I18NStringKey.LOAD_WIRINGGUI_3096, 1);
                TextBlock3.Text = VisualIdManager.GetManager().GetString(I18NStringKey.LOAD_WIRINGGUI_3096, 2);
                TextBlock4.Text = VisualIdManager.GetManager().GetString(I18NStringKey.LOAD_WIRINGGUI_3096, 2);
            }
        }

        /// <summary>
        /// Label13 and NeutralTextBlock3 are never repositioned above, so non-dimmer devices hide
        /// them. Hidden still reserves their layout space, unlike Collapsed.
        /// </summary>
        void SetBlocksVisibilty()
        {
            if (ReportData.LoadWiringDeviceType != LoadWiringDeviceType.DIMMERSWITCH)
            {
                Label13.Visibility = Visibility.Hidden;
                NeutralTextBlock3.Visibility = Visibility.Hidden;
            }
        }
    }
}
