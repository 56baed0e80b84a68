using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Shapes;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Programming;

/// <summary>
/// Interaction logic for LoadShedTreeView.xaml
/// </summary>
public class LoadShedTreeView : UserControl, IView, IUIContextAware, IComponentConnector, IStyleConnector
{
    /// <summary>
    /// LoadShedTreeView constructor
    /// </summary>
    /// <param name="uiContext"></param>
    public LoadShedTreeView(UIContext uiContext)
    {
        UIContext = uiContext;

        InitializeComponent();
    }

    /// <summary>
    ///Retrieves the UI Context
    /// </summary>
    public UIContext UIContext
    {
        get => (UIContext)Resources["UIContext"];
        private set => Resources["UIContext"] = value;
    }

    private void EditableLoadShedSequenceStepTextBox_Loaded(object sender, RoutedEventArgs e)
    {
        UtilityFunctions.FocusTextBoxWithSelection((TextBox)sender);
    }

    private void LoadShedSequenceStep_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (sender is ListBox listBox) {
            UtilityFunctions.ScrollSelectedItemIntoView(listBox);
        }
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
        Uri resourceLocator =
            new Uri ("/Belridor.Gulliver.QuantumResi;component/programming/loadshed/loadshedtree/loadshedtreeview.xaml",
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
            case 2:
                this.ItemListContainerPanel = (DockPanel)target;
                break;
            case 3:
                this.LoadShedView = (ListBox)target;
                this.LoadShedView.SelectionChanged += LoadShedSequenceStep_SelectionChanged;

                break;
            case 4:
                this.AddNewItemButtonPanel = (Border)target;
                break;
            case 5:
                this.HorizontalSeparatorline = (Rectangle)target;
                break;
            default:
                this._contentLoaded = true;
                break;
        }
    }

    [GeneratedCode ("PresentationBuildTasks", "10.0.7.0")]
    [DebuggerNonUserCode]
    [EditorBrowsable(EditorBrowsableState.Never)]
    void IStyleConnector.Connect(int connectionId, object target)
    {
        if (connectionId == 1)
        {
            var itemTemplate = (TextBox)target;
            itemTemplate.Loaded += EditableLoadShedSequenceStepTextBox_Loaded;
        }
    }

    object IView.DataContext
    {
        get => base.DataContext;
        set => base.DataContext = value;
    }

    internal DockPanel ItemListContainerPanel;

    internal ListBox LoadShedView;

    internal Border AddNewItemButtonPanel;

    internal Rectangle HorizontalSeparatorline;

    private bool _contentLoaded;
}
