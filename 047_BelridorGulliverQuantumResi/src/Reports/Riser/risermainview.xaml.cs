/*
 * Fills the named slots of the page's XAML layout with child views, sets the footer, and reports
 * the page's drawing bounds. The constructor requires the configuration to be a
 * RiserGridViewConfiguration, whose page footer font styles the version text. The drawing-data
 * delegate is pushed into the data context after InitializeComponent has created outerGrid.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Belridor.Gulliver.FloorPlan.Configuration;

namespace Belridor.Gulliver.QuantumResi.Reports.Riser
{
    /// <summary>
    /// Interaction logic for RiserMainView.xaml
    /// </summary>
    public partial class RiserMainView : UserControl, IRiserView
    {
        public static readonly DependencyProperty GetRiserDrawingDataFunctionProperty =
            DependencyProperty.Register("GetRiserDrawingDataFunction", typeof(Func<IRiserDrawingData>), typeof(RiserMainView));

        public Func<IRiserDrawingData> GetRiserDrawingDataFunction
        {
            get { return (Func<IRiserDrawingData>)GetValue(GetRiserDrawingDataFunctionProperty); }
            set { SetValue(GetRiserDrawingDataFunctionProperty, value); }
        }

        public string ViewName { get; private set;}
        /// <summary>
        /// Measures outerGrid from its top-left to its bottom-right corner, relative to this view
        /// itself rather than to a topmost riser parent.
        /// </summary>
        private IRiserDrawingData GetDrawingData()
        {
            return new RiserDrawingData(new Rect(RiserUtility.TranslatedPoint(outerGrid, new Point(), this), RiserUtility.TranslatedPoint(outerGrid, new Point(outerGrid.ActualWidth, outerGrid.ActualHeight), this)));
        }
        public RiserMainView(IRiserViewData riserViewData)
        {
            DataContext = riserViewData;
            InitializeComponent();

            var fontDetails = ((RiserGridViewConfiguration)riserViewData.DrawingConfiguration).PageFooterFont;

            FooterTextBlock.Text = ReportUtility.GetVersionText();
            FooterTextBlock.FontFamily = fontDetails.FontFamily;
            FooterTextBlock.FontSize = fontDetails.FontSize;
            FooterTextBlock.FontWeight = fontDetails.FontWeight;
            // The binding is set before the assignment, so the delegate reaches the data context's
            // GetDrawingData.
            var getDrawingDataBinding = new Binding("GetDrawingData");
            getDrawingDataBinding.Mode = BindingMode.OneWayToSource;
            getDrawingDataBinding.Source = DataContext;
            SetBinding(GetRiserDrawingDataFunctionProperty, getDrawingDataBinding);
            GetRiserDrawingDataFunction = new Func<IRiserDrawingData>(
                    GetDrawingData
                   );
        }
        
        /// <summary>
        /// Places a child in the ContentControl whose x:Name equals its ViewName; for example, a
        /// view named Legend goes into the Legend slot. A view with no matching slot is not shown.
        /// </summary>
        public void AddChild(IRiserView childControl)
        {
            ContentControl cControl = this.FindName(childControl.ViewName) as ContentControl;
            if (cControl != null)
                cControl.Content = childControl;
        }

        public void AddChildRange(IEnumerable<IRiserView> childControls)
        {
            foreach (var childControl in childControls)
            {
                AddChild(childControl);
            }
        }

        public double MinimumWidth
        {
            get { return 0; }
        }
    }
}
