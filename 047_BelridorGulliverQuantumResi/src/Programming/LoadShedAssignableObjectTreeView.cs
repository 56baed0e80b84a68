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
/// Interaction logic for LoadShedAssignableObjectTreeView.xaml
/// </summary>
public class LoadShedAssignableObjectTreeView : UserControl, IView, IUIContextAware, IComponentConnector
{
    /// <summary>
    /// LoadShedAssignableObjectTreeView Constructor
    /// </summary>
    /// <param name="uiContext"></param>
    public LoadShedAssignableObjectTreeView(UIContext uiContext)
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
        Uri resourceLocator = new Uri ("/Belridor.Gulliver.QuantumResi;component/programming/loadshed/loadsheddetail" +
                                "/loadshedassignableobjecttreeview.xaml", UriKind.Relative);

        Application.LoadComponent (this, resourceLocator);
    }

    [DebuggerNonUserCode]
    [GeneratedCode ("PresentationBuildTasks", "10.0.7.0")]
    internal System.Delegate _CreateDelegate (global::System.Type delegateType, string handler)
    {
        return global::System.Delegate.CreateDelegate (delegateType, this, handler);
    }

    [GeneratedCode ("PresentationBuildTasks", "10.0.7.0")]
    [DebuggerNonUserCode]
    [EditorBrowsable (EditorBrowsableState.Never)]
    void IComponentConnector.Connect (int connectionId, object target)
    {
        if (connectionId == 1)
        {
            this.AssignableObjectTree = (Common.StretchingTreeView)target;
        }
        else
        {
            this._contentLoaded = true;
        }
    }

    object IView.DataContext
    {
        get => base.DataContext;
        set => base.DataContext = value;
    }

    internal Common.StretchingTreeView AssignableObjectTree;

    private bool _contentLoaded;
}
