/*
 * Code-behind for the scene definition screen: it keeps the UIContext in the control's resources
 * and handles editor events. Selecting a scene scrolls it into view, and a scene name box takes
 * focus with selection as it loads. When a text box or combo box loses focus, its binding is
 * re-read from the source.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

#nullable enable 
namespace Belridor.Gulliver.QuantumResi.Programming
{
  /// <summary>Interaction logic for DefineScenesView.xaml</summary>
  public partial class DefineScenesView : UserControl, IView, IUIContextAware
  {
    public DefineScenesView(UIContext uiContext)
    {
      this.UIContext = uiContext;
      this.InitializeComponent();
    }

    public UIContext UIContext
    {
      get => (this.Resources[(object) "UIContext"] as UIContext)!;
      private set => this.Resources[(object) "UIContext"] = (object) value;
    }

    private void SceneListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // The pattern check skips any sender that is not a ListBox or derived from one.
      if (sender is ListBox listBox)
      {
        UtilityFunctions.ScrollSelectedItemIntoView(listBox);
      }
    }

    private void SceneTextBox_Loaded(object sender, RoutedEventArgs e)
    {
      UtilityFunctions.FocusTextBoxWithSelection((TextBox) sender);
    }

    private void TextBox_LostFocus(object sender, RoutedEventArgs e)
    {
      // UpdateTarget rewrites the control from the bound source, so text that the source rejected
      // or changed is replaced by the stored value; the null-conditional skips boxes with no Text
      // binding.
      BindingOperations.GetBindingExpression((DependencyObject) sender, TextBox.TextProperty)?.UpdateTarget();
    }

    private void ComboBox_LostFocus(object sender, RoutedEventArgs e)
    {
      // This is the same refresh for combo boxes, reapplying SelectedValue from the source.
      BindingOperations.GetBindingExpression((DependencyObject) sender, Selector.SelectedValueProperty)?.UpdateTarget();
    }
  }
}
#nullable restore
