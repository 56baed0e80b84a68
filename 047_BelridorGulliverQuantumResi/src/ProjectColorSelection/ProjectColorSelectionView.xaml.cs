/*
 * Hosts the project color popup. The UIContext it receives is stored in the control's resources
 * before the markup loads, so the markup can resolve the "UIContext" resource while loading.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.ProjectColorSelection;

public partial class ProjectColorSelectionView : UserControl, IView, IUIContextAware
{
    public ProjectColorSelectionView(UIContext uiContext)
    {
        UIContext = uiContext;
        InitializeComponent();
    }

    public UIContext UIContext
    {
        get
        {
            // Returns null if the resource is missing or is not a UIContext.
            return Resources["UIContext"] as UIContext;
        }
        private set
        {
            Resources["UIContext"] = value;
        }
    }

    object IView.DataContext
    {
      get { return DataContext; }
      set { DataContext = value; }
    }
}
