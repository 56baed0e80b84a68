/*
 * Code-behind for the shared scene list control. It keeps its UI context in the control's own
 * resource dictionary and reacts to two view events. When an item's Mode becomes Creation, the
 * item template swaps in an editable TextBox, and that TextBox's Loaded handler passes it to
 * UtilityFunctions.FocusTextBoxWithSelection. A selection change raised by a ListBox is passed to
 * UtilityFunctions.ScrollSelectedItemIntoView.
 */
using System.Windows.Controls;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for SharedSceneTreeView.xaml
    /// </summary>
    public partial class SharedSceneTreeView : UserControl, IView, IUIContextAware
    {
        /// <summary>
        /// Initializes the SharedSceneTreeView.
        /// </summary>
        /// <param name="uiContext"></param>
        public SharedSceneTreeView(UIContext uiContext)
        {
            // The context is stored before InitializeComponent, so the resource entry exists
            // before the XAML content is built.
            UIContext = uiContext;
            InitializeComponent();
        }

        /// <summary>
        /// UI Context of the current UserControl
        /// </summary>
        public UIContext UIContext
        {
            // The as-cast yields null if the entry is missing or holds another type.
            get { return Resources["UIContext"] as UIContext; }

            private set { Resources["UIContext"] = value; }
        }

        /// <summary>
        /// Shared Scene Text box Loaded Handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditableSharedSceneTextBox_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            UtilityFunctions.FocusTextBoxWithSelection((TextBox)sender);
        }

        /// <summary>
        /// Selection Changed Event Handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SharedSceneView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Senders that are not a ListBox are ignored.
            if (sender is ListBox listBox) {
                UtilityFunctions.ScrollSelectedItemIntoView(listBox);
            }
        }
    }
}
