/*
 * Hosts the cloud-integration details pane, whose markup stacks three regions: button properties,
 * preset selection, and the assignment tree and grid, which takes the remaining height. The
 * UIContext lives in the control's resources.
 */
namespace Belridor.Gulliver.QuantumResi.Programming
{
  using System.Windows.Controls;
  using Belridor.Gulliver.UIFramework.WpfCore;

  /// <summary>
  /// Interaction logic for CloudIntegrationDetailsView.xaml
  /// </summary>
  public partial class CloudIntegrationDetailsView : UserControl, IView
  {
    public CloudIntegrationDetailsView(UIContext uiContext)
    {
      this.UIContext = uiContext;
      this.InitializeComponent();
    }

    public UIContext UIContext
    {
      get { return this.Resources["UIContext"] as UIContext; }
      private set { this.Resources["UIContext"] = value; }
    }

    object IView.DataContext
    {
      get { return this.DataContext; }
      set { this.DataContext = value; }
    }
  }
}
