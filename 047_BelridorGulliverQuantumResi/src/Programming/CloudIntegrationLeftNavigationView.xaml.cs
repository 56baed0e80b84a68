/*
 * Code-behind for the button list on the cloud-integration left side. It stores the UIContext in
 * resources before loading markup and commits name edits made in the grid. The search box, list
 * and add/delete controls are bound to the view model in markup.
 */
namespace Belridor.Gulliver.QuantumResi.Programming
{
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Data;

  using Belridor.Gulliver.ModelViews;
  using Belridor.Gulliver.UIFramework.WpfCore;
  using Belridor.Gulliver.UIFramework.WpfCore.Utils;
  using Belridor.Gulliver.CommonWpfControls;

  /// <summary>
  /// Interaction logic for CloudIntegrationLeftNavigationView.xaml
  /// </summary>
  public partial class CloudIntegrationLeftNavigationView : UserControl, IView
  {
    public CloudIntegrationLeftNavigationView(UIContext uiContext)
    {
      this.UIContext = uiContext;
      this.InitializeComponent();
    }

    public UIContext UIContext
    {
      get { return this.Resources["UIContext"] as UIContext; }
      private set { this.Resources["UIContext"] = value; }
    }

    /// <summary>
    /// Runs when the name editor loses focus. It refreshes the text box from its binding, then
    /// commits the current cell so the grid leaves edit mode. It does nothing if no
    /// ExtendedDataGrid is found below this control.
    /// </summary>
    private void SpellHighlightingTextBox_LostFocus(object sender, RoutedEventArgs e)
    {
      var spellTextBoxGrid = UtilityFunctions.FindVisualChild<ExtendedDataGrid>(this, false);
      if (spellTextBoxGrid != null)
      {
        var source = (UIElement)sender;
        BindingExpression expression = BindingOperations.GetBindingExpression(source, TextBox.TextProperty);
        expression.UpdateTarget();

        spellTextBoxGrid.CommitEdit(DataGridEditingUnit.Cell, true);

      }
    }

    object IView.DataContext
    {
      get { return this.DataContext; }
      set { this.DataContext = value; }
    }
  }
}
