/*
 * Code-behind for the shade schedule parameters view: a check box click handler deals with
 * unchecked item-group boxes. The constructor and UIContext stand in
 * ShadeScheduleReportParametersView.xaml.cs.
 */
namespace Belridor.Gulliver.QuantumResi.Reports;

using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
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
