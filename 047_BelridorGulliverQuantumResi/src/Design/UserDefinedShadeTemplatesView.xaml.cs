/*
 * Code-behind for the user-defined shade template grid. It scrolls the grid to a requested cell
 * when a new shade fixture is announced over the event messenger. It also manages focus and
 * selection for the fabric model number editors, and loads fabric model numbers on load when shade
 * models are available.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Design
{
  /// <summary>
  /// Interaction logic for UserDefinedShadeTemplatesView.xaml
  /// </summary>
  public partial class UserDefinedShadeTemplatesView : UserControl, IView
  {
    public UserDefinedShadeTemplatesView()
    {
      InitializeComponent();
      // The handler expects the event data to be an object array whose first two items are ints
      // passed to the grid's BringCellIntoFocus; any other data shape is ignored.
      ServiceLocator.Instance.GetEventMessenger().SubscribeToUICommunicationEvent<UICommunicationEvent>(this, BringCellIntoFocus, (UICommunicationType)QuantumResiUICommunicationType.BringNewShadeFixtureIntoView, null, true);
      Loaded += UserDefinedShadeTemplatesView_Loaded;
    }

    private void BringCellIntoFocus(UIEventArgs args)
    {
      var data = ((UIEventArgs<object>)args).Data as object[];
      if (data != null)
      {
        UserDefinedShadeDataGrid.BringCellIntoFocus((int)data[0], (int)data[1]);
      }
    }

    /// <summary>
    /// Clears the selection when the combo box loads, so no fabric model number starts preselected.
    /// </summary>
    private void fabricModelNumberComboBox_Loaded(object sender, RoutedEventArgs e)
    {
      ((ComboBox)sender).SelectedIndex = -1;
    }

    private void fabricModelNumberComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      ComboBox combobox = (ComboBox)sender;
      // Focus is queued at Input priority so it runs after the selection change has been handled,
      // keeping keyboard input on the combo box.
      combobox.Dispatcher.BeginInvoke((System.Action)(() => Keyboard.Focus(combobox)), System.Windows.Threading.DispatcherPriority.Input, null);
    }
    
    private void FabricModelNumberTextbox_Loaded(object sender, RoutedEventArgs e)
    {
      var textbox = (TextBox)sender;
      if (!textbox.IsReadOnly)
      {
        textbox.Focus();
        // Putting the caret at the end means typing appends to the existing model number.
        textbox.CaretIndex = textbox.Text.Length;
      }
    }

    private void UserDefinedShadeTemplatesView_Loaded(object sender, RoutedEventArgs e)
    {
      // The count check loads the list only while it is still empty, so loading the view again
      // does not reload it.
      if (ProductInfoHelper.AreShadeModelsAvailable() && Infrastructure.Services.ShadeValidationServiceManager.Instance.FabricModelNumbers.Count == 0)
        Infrastructure.Services.ShadeValidationServiceManager.Instance.LoadFabricModelNumbers();
    }

    object IView.DataContext
    {
      get => base.DataContext;
      set => base.DataContext = value;
    }
  }
}
