/*
 * Shows a keypad, turns its button clicks into button ids for the view model held in DataContext,
 * and gives that view model to its context menus.
 */
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Programming
{
  /// <summary>
  /// Interaction logic for DynamicKeypadButtonSelectorView.xaml
  /// </summary>
  public partial class DynamicKeypadButtonSelectorView : UserControl, IView, IUIContextAware
  {
    public DynamicKeypadButtonSelectorView(UIContext uiContext)
    {
      // Set before InitializeComponent so the "UIContext" resource and the merged device resources
      // already exist when the XAML looks them up.
      UIContext = uiContext;
      InitializeComponent();     
    }

    private DynamicKeypadButtonSelectorViewModel ViewModel
    {
      get { return DataContext as DynamicKeypadButtonSelectorViewModel; }
    }

    public UIContext UIContext
    {
      get
      {
        return Resources["UIContext"] as UIContext;
      }
      private set
      {
        Resources["UIContext"] = value;

        // Only the constructor calls this setter, so each control merges the device dictionary
        // once.
        ResourceDictionary resourceDictionary = Application.LoadComponent(new System.Uri(@"Programming/Devices/Resources.xaml", System.UriKind.Relative)) as ResourceDictionary;
        Resources.MergedDictionaries.Add(resourceDictionary);
      }
    }

    private void RealisticDevice_ButtonClick(object sender, RoutedEventArgs e)
    {
      // The click's OriginalSource carries the button id as text; for example, "3" becomes 3. A
      // non-string source makes Parse throw.
      uint keypadButtonId = uint.Parse(e.OriginalSource as string);
      ViewModel.KeypadButtonSelected(keypadButtonId);
    }

    private void ContextMenu_ForDevice_Loaded(object sender, RoutedEventArgs e)
    {
      ((ContextMenu)sender).DataContext = ViewModel;
    }

    object IView.DataContext
    {
      get
      {
        return DataContext;
      }
      set
      {
        DataContext = value;
      }
    }
  }
}
