/*
 * Fills in a legend entry laid out by the markup, where the icon sits in the first auto-width
 * column and the label in the second. DrawControl must be called after construction to set the
 * fill, size, text, tooltip and scaled margins.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Belridor.Gulliver.CommonWpfControls
{
    /// <summary>
    /// Interaction logic for LegendItem.xaml
    /// </summary>
    public partial class LegendItem : UserControl
    {
        /// <summary>
        /// Base margins in device-independent units, multiplied by scalingFact before use.
        /// </summary>
        const double GRID_MARGIN = 2;
        const double ICON_MARGIN = 3;
        const double IDENTIFIER_MARGIN = 10;

        public LegendItem()
        {
            InitializeComponent();
        }

        /// <summary>
        /// legendDimension sets both the square's side and the label's font size. scalingFact
        /// scales only the margins, so with scalingFact 1.5 the side margins are 3 and the gap
        /// after the label is 15.
        /// </summary>
        public void DrawControl(double legendDimension, double scalingFact, Brush legendItemBrush, string legendItemText)
        {
            legendIcon.Fill = legendItemBrush;
            legendIcon.Width = legendDimension;
            legendIcon.Height = legendDimension;
            legendIdentifier.Text = legendItemText;
            legendIdentifier.FontSize = legendDimension;
            legendItemGrid.Margin = new Thickness(GRID_MARGIN * scalingFact, 0, GRID_MARGIN * scalingFact, 0);
            legendIcon.Margin = new Thickness(0, 0, ICON_MARGIN * scalingFact, 0);
            legendIdentifier.Margin = new Thickness(0, 0, IDENTIFIER_MARGIN * scalingFact, 0);
            var toolTip = new ToolTip { Content = legendItemText };
            this.ToolTip = toolTip;
        }
    }
}
