/*
 * Code-behind for the shade schedule parameters view. The constructor stores its UIContext in the
 * view's Resources under the key "UIContext", where resource lookups can reach it. A check box
 * click handler deals with unchecked item-group boxes.
 */
namespace Belridor.Gulliver.QuantumResi.Reports;

using Belridor.Gulliver.Infrastructure.LocalizationFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.DomainObjects.Frameworks;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure.Utilities;
using CoreInfrastructure;

/// <summary>
/// Interaction logic for ShadeScheduleReportParametersView.xaml
/// </summary>
public partial class ShadeScheduleReportParametersView : IView
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ShadeScheduleReportParametersView"/> class.
    /// </summary>
    /// <param name="uiContext">UIContext of the View</param>
    public ShadeScheduleReportParametersView(UIContext uiContext)
    {
        this.InitializeComponent();
        this.UIContext = uiContext;
    }

    /// <summary>
    /// The getter returns null when the resource entry is missing or is not a UIContext, because it
    /// reads with the as operator.
    /// </summary>
    public UIContext UIContext { get => this.Resources["UIContext"] as UIContext; private set => Resources["UIContext"] = value; }


    /// <summary>
    /// Called when [report item group check box clicked].
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
    private void ReportItemGroupCheckBox_Clicked(object sender, RoutedEventArgs e)
    {
        CheckBox selectedReportItem = e.Source as CheckBox;

        // Only an unchecked box is touched, and it is set to false again. Checked boxes and the
        // null (indeterminate) state are left as they are.
        if (selectedReportItem.IsChecked != null && !(bool)selectedReportItem.IsChecked)
        {
            selectedReportItem.IsChecked = false;
        }
    }
}
