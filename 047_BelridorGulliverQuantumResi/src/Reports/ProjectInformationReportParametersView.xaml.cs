/*
 * Code-behind for the project-information report parameters view. It keeps the UIContext it is
 * given in the view's resource dictionary, where the XAML can look it up, and then loads the
 * markup.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Reports;

/// <summary>
/// Interaction logic for ProjectInformationReportParametersView.xaml
/// </summary>
public partial class ProjectInformationReportParametersView : System.Windows.Controls.UserControl, IView
{
    #region Properties

    /// <summary>
    /// Gets the UIContext.
    /// </summary>
    /// <value>
    /// The UIContext.
    /// </value>
    public UIContext UIContext
    {
        get => Resources["UIContext"] as UIContext;
        private set => Resources["UIContext"] = value;
    }

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="ProjectInformationReportParametersView"/> class.
    /// </summary>
    public ProjectInformationReportParametersView(UIContext uiContext)
    {
        // The UIContext is stored before InitializeComponent, so any XAML lookup of the UIContext
        // resource during loading already finds this value.
        UIContext = uiContext;
        InitializeComponent();
    }

    #endregion
}
