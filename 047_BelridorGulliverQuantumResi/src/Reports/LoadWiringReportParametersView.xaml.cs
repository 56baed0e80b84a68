/*
 * Hosts the load wiring report's parameter controls as a WPF user control. It hands the UI context
 * to its XAML by keeping it in the control's resource dictionary under the key "UIContext".
 */
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;
using Unity;

namespace Belridor.Gulliver.QuantumResi.Reports;

/// <summary>
/// Interaction logic for LoadWiringReportParametersView.xaml
/// </summary>
public sealed partial class LoadWiringReportParametersView : UserControl, IView, IUIContextAware
{
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="LoadWiringReportParametersView"/> class.
    /// </summary>
    /// <param name="uiContext">The UI context.</param>
    public LoadWiringReportParametersView(UIContext uiContext)
    {
        // The context is stored before InitializeComponent so that any XAML reference to the
        // "UIContext" resource can resolve while the markup loads.
        UIContext = uiContext;
        this.InitializeComponent();
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets or sets the UI context.
    /// </summary>
    /// <value>The UI context.</value>
    public UIContext UIContext
    {
        // The read uses "as", so a missing key or a value of another type yields null rather than
        // throwing.
        get => this.Resources["UIContext"] as UIContext;
        private set => this.Resources["UIContext"] = value;
    }

    #endregion 
}
