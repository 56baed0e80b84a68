using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming;

/// <summary>
/// Interaction logic for LoadShedPresetAssignmentGridView.xaml
/// </summary>
public class LoadShedPresetAssignmentGridView : UserControl, IView, IUIContextAware, IComponentConnector
{
    /// <summary>
    /// LoadShedPresetAssignmentGridView Constructor
    /// </summary>
    /// <param name="uiContext"></param>
    public LoadShedPresetAssignmentGridView(UIContext uiContext)
    {
        UIContext = uiContext;

        InitializeComponent();
    }

    /// <summary>
    /// Retrieves the UI Context
    /// </summary>
    public UIContext UIContext
    {
        get => (UIContext)Resources["UIContext"];
        private set => Resources["UIContext"] = value;
    }

    /// <summary>
    /// InitializeComponent
    /// </summary>
    [DebuggerNonUserCode]
    [GeneratedCode ("PresentationBuildTasks", "10.0.7.0")]
    public void InitializeComponent()
    {
        if (_contentLoaded) {
            return;
        }

        _contentLoaded = true;
        Uri resourceLocator = new Uri ("/Belridor.Gulliver.QuantumResi;component/programming/loadshed/loadshedpreset" +
                                       "assignmentgrid/loadshedpresetassignmentgridview.xaml",
            UriKind.Relative);

        Application.LoadComponent (this, resourceLocator);
    }

    [GeneratedCode ("PresentationBuildTasks", "10.0.7.0")]
    [DebuggerNonUserCode]
    [EditorBrowsable (EditorBrowsableState.Never)]
    void IComponentConnector.Connect (int connectionId, object target)
    {
        switch (connectionId)
        {
            case 1:
                this.LoadShedPresetAssignmentDataGridContainer = (Grid)target;
                return;
            case 2:
                this.LoadShedExtendedDataGrid = (CommonWpfControls.ExtendedDataGrid)target;
                return;
            default:
                this._contentLoaded = true;
                return;
        }
    }

    object IView.DataContext
    {
        get => base.DataContext;
        set => base.DataContext = value;
    }

    internal Grid LoadShedPresetAssignmentDataGridContainer;

    internal CommonWpfControls.ExtendedDataGrid LoadShedExtendedDataGrid;

    private bool _contentLoaded;
}
