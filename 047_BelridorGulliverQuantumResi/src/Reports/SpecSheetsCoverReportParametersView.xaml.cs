/*
 * Code-behind for the spec sheet cover parameters view. The constructor keeps its UIContext in the
 * view's Resources under "UIContext". The item-group check box handler turns an indeterminate
 * (null) state into unchecked, so a three-state click cycle never leaves a box undetermined.
 */
namespace Belridor.Gulliver.QuantumResi.Reports;

using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using System.Windows.Controls;

/// <summary>
/// Interaction logic forSpecSheetCoverReportParameters.
/// </summary>
public partial class SpecSheetsCoverReportParametersView : UserControl, IView
{
    /// <summary>
    /// Initializes a new instance of the <see cref="SpecSheetsCoverReportParametersView"/> class.
    /// </summary>
    /// <param name="uiContext">UIContext of the View.</param> 
    public SpecSheetsCoverReportParametersView(UIContext uiContext)
    {
        this.InitializeComponent();
        this.UIContext = uiContext;
    }

    /// <summary>
    /// Reading returns null when the entry is missing or of another type.
    /// </summary>
    public UIContext UIContext { get => this.Resources["UIContext"] as UIContext; private set => Resources["UIContext"] = value; }

    /// <summary>
    /// Called when [report item group check box clicked].
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
    private void ReportItemGroupCheckBox_Clicked(object sender, RoutedEventArgs e)
    {
        var selectedReportItem = e.Source as CheckBox;
        // Only the null state is changed; checked and unchecked boxes keep the state the click
        // gave them.
        if (selectedReportItem.IsChecked == null)
        {
            selectedReportItem.IsChecked = false;
        }
    }
}
