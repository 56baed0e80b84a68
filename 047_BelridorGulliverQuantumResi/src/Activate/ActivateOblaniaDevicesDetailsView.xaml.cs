/*
 * Code-behind for the device activation grid view. It keeps the supplied UIContext in the
 * control's resources and turns Escape in a device-name text box into the view model's escape
 * command for that row.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.QuantumResi.Activate
{
  /// <summary>
  /// Interaction logic for ActivateOblaniaDevicesDetailsView.xaml
  /// </summary>
  public partial class ActivateOblaniaDevicesDetailsView : UserControl, IView, IUIContextAware
  {
    public ActivateOblaniaDevicesDetailsView(UIContext uiContext)
    {
      // Set before InitializeComponent so the resource already exists when the markup loads.
      this.UIContext = uiContext;
      this.InitializeComponent();
    }

    /// <summary>
    /// Contains the basic infrastructure that very module can make use of
    /// </summary>
    public UIContext UIContext
    {
      // The value lives in the Resources dictionary under "UIContext", so resource lookups by that
      // key see the same object.
      get { return this.Resources["UIContext"] as UIContext; }
      private set { this.Resources["UIContext"] = value; }
    }

    /// <summary>
    /// Wired through DeviceNameTextBoxGridStyle. Only Escape is acted on, and the event is not
    /// marked handled, so it still reaches the text box.
    /// </summary>
    private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.Escape)
      {
        TextBox _txtBox = (TextBox)sender;
        ActivateOblaniaDevicesDetailsViewModel vm = this.DataContext as ActivateOblaniaDevicesDetailsViewModel;
        // The row's link node, taken from the text box's DataContext, is the command parameter.
        vm.EscapeKeyPressCommand.Execute(_txtBox.DataContext as Belridor.Gulliver.ModelViews.LinkNodeModelView);
      }
    }
  }
}
