/*
 * Code-behind for the integration ID tree. When each ID box loads, it copies the box's starting
 * text into that box's validation rule. When focus leaves a box, it refreshes the box from its
 * source. It also handles keyboard movement between a row and its ID box: Enter commits the edit
 * and sends focus back to the enclosing tree row, and F2 on a row searches that row's visuals
 * depth-first and focuses the first text box, which is the ID box. Selecting a row gives it
 * keyboard focus, so the F2 handler sees the row as its source.
 */
using Belridor.Gulliver.QuantumResi.Programming.IntegrationIDs;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace Belridor.Gulliver.QuantumResi.Programming
{

    public partial class IntegrationIdsTreeView : UserControl, IView, IUIContextAware
    {

        /// <summary>
        /// The context is kept in the control's own resource dictionary under the key "UIContext",
        /// and the getter returns null if that entry is missing or is another type.
        /// </summary>
        public UIContext UIContext
        {
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }

        /// <summary>
        /// Text of the most recently loaded non-blank ID box. It is static, so every instance of
        /// this view shares one value.
        /// </summary>
        public static string OldIntegrationId;

        public IntegrationIdsTreeView(UIContext uiContext)
        {
            // Assigned before InitializeComponent so the resource entry exists before the markup
            // is loaded.
            this.UIContext = uiContext;
            InitializeComponent();
        }

        private void TextBoxIntegrationId_Loaded(object sender, RoutedEventArgs e)
        {
            TextBox textBox = e.Source as TextBox;
            // Blank or whitespace-only IDs skip the whole update, leaving the static value and the
            // rule unchanged.
            if (textBox.Text.Trim().Length > 0)
            {
                OldIntegrationId = textBox.Text;
                Binding S = (textBox.GetBindingExpression(TextBox.TextProperty)).ParentBinding;
                // Index 1 matches the markup, where ExceptionValidationRule is listed first; any
                // other rule layout leaves BoundValue untouched.
                if (S.ValidationRules.Count < 2 || !(S.ValidationRules[1] is IntegrationIdValidationRule))
                    return;
                IntegrationIdValidationRule S2 = S.ValidationRules[1] as IntegrationIdValidationRule;
                if (S2 == null)
                    return;
                else
                    S2.BoundValue = OldIntegrationId;
            }
        }

        private void FocusTreeViewItem(object sender, RoutedEventArgs e)
        {
            TreeViewItem selectedTreeViewItem = e.Source as TreeViewItem;
            if (selectedTreeViewItem != null)
            {
                selectedTreeViewItem.Focus();
            }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Re-reads the source value into the box after focus leaves; any exception from
                // the lookup or the update is swallowed.
                BindingOperations.GetBindingExpression((DependencyObject)sender, System.Windows.Controls.TextBox.TextProperty).UpdateTarget();
            }
            catch
            {
            }
        }

        private void IntegrableObjectTree_Loaded(object sender, RoutedEventArgs e)
        {
            TreeView treeItem = sender as TreeView;
            if (treeItem != null)
            {
                UtilityFunctions.ExpandCollapseTreeNodes(treeItem, true);
            }
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            { 
                BindingExpression expression = GetBindingExpression(TextBox.TextProperty);
                expression?.UpdateSource();
                var _ = Keyboard.FocusedElement;

                // Focusing the enclosing row pulls keyboard focus out of the box, so its
                // LostFocus-triggered binding commits the typed ID.
                FindVisualParent<TreeViewItem>(e.OriginalSource as FrameworkElement).Focus();
                
            }
            
        }

        public T FindVisualParent<T>(UIElement element) where T : UIElement
        {
            // Checks the starting element itself first, then walks up visual parents; returns null
            // when no ancestor is a T.
            while (element != null)
            {
                if (element is T correctlyTyped)
                {
                    return correctlyTyped;
                }

                element = VisualTreeHelper.GetParent(element) as UIElement;
            }
            return null;
        }


        private void StretchingTreeViewItem_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F2)
            {
                var _ = Keyboard.FocusedElement;
                // The key event comes from the focused row, so the search starts there and reaches
                // that row's header template before any child rows.
                TextBox test = FindVisualChild<TextBox>(e.OriginalSource as FrameworkElement);
                if (test != null)
                {
                    test.Focus();
                }
            }
        }

        public T FindVisualChild<T>(Visual parent) where T : Visual
        {
            T child = null;

            // Pre-order depth-first: each child is tested, then searched fully, before the next
            // sibling; returns null when nothing matches.
            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    child = FindVisualChild<T>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }
    }
}
