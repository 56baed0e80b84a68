/*
 * Hosts the cloud-integration preset-assignment grid. The UIContext is placed in the control's
 * resources under "UIContext" before the markup loads, and IView reads and writes the control's
 * DataContext.
 */
namespace Belridor.Gulliver.QuantumResi.Programming
{
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;
  public partial class CloudIntegrationPresetAssignmentGridView : UserControl, IView
  {
    public CloudIntegrationPresetAssignmentGridView(UIContext uiContext)
    {
      this.UIContext = uiContext;
      this.InitializeComponent();
    }

    public UIContext UIContext
    {
      get
      {
        return this.Resources["UIContext"] as UIContext;
      }

      private set
      {
        this.Resources["UIContext"] = value;
      }
    }

    object IView.DataContext
    {
      get
      {
        return this.DataContext;
      }

      set
      {
        this.DataContext = value;
      }
    }
  }
}
