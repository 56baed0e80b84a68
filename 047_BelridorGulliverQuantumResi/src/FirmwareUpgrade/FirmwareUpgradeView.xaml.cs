/*
 * Code-behind for the firmware upgrade screen. It keeps the UI context in the control's own
 * resources so the markup can find it by key. It also keeps the area tree fully expanded, both
 * when the tree first loads and each time its bound data changes.
 */
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Belridor.Gulliver.QuantumResi.FirmwareUpgrade
{
   /// <summary>
   /// Interaction logic for FirmwareUpgradeView.xaml
   /// </summary>
   public partial class FirmwareUpgradeView : UserControl, IView, IUIContextAware
   {
      public FirmwareUpgradeView(UIContext uiContext)
      {
         // Assigned before InitializeComponent so the "UIContext" resource already exists when the
         // markup loads.
         UIContext = uiContext;
         InitializeComponent();
      }

      public UIContext UIContext
      {
         // Read back from the resource dictionary, so this is null if the entry is missing or is
         // not a UIContext.
         get { return Resources["UIContext"] as UIContext; }
         private set { Resources["UIContext"] = value; }
      }
      
      private void stretchingAreaTreeView_Loaded(object sender, RoutedEventArgs e)
      {
         ExpandAreaTree(sender);
      }


      /// <summary>
      /// Only an indeterminate (null) state is turned into unchecked. A box that is already checked
      /// or unchecked is left as it is.
      /// </summary>
      private void ToggleCheckboxState(object commandArgs, RoutedEventArgs e)
      {
         if (!(e.Source as CheckBox).IsChecked.HasValue)
         {
            (e.Source as CheckBox).IsChecked = false;
         }
      }

      private void stretchingAreaTreeView_CollectionUpdated(object sender, DataTransferEventArgs e)
      {
         ExpandAreaTree(sender);
      }

      private void ExpandAreaTree(object areaTree)
      {
         TreeView tree = areaTree as TreeView;

         if (tree != null)
         {
            // Passing true expands every node.
            UtilityFunctions.ExpandCollapseTreeNodes(tree, true);
         }
      }
   }
}
