/*
 * Code-behind for the variable-state list. It keeps its UIContext in its resources and selects a
 * state's name text as that text box loads. It scrolls the chosen state into view on each
 * selection change. After a deletion, VariableDetailViewModel sends a BringVariableStateIntoView
 * message, and this view answers it by focusing the newly selected row.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public partial class VariableDetailView : UserControl, IView, IUIContextAware
    {
        public VariableDetailView(UIContext uiContext)
        {
            // Stored before InitializeComponent, so the resource entry already exists while the
            // markup loads.
            this.UIContext = uiContext;
            this.InitializeComponent();

            this.ConfigureEventSubscriptions();
        }

        public UIContext UIContext
        {
            // A direct cast, so a missing or non-UIContext entry throws here, while the main and
            // tree views return null instead.
            get { return (UIContext)this.Resources["UIContext"]; }
            private set { this.Resources["UIContext"] = value; }
        }

        private void EditableVariableStateTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            UtilityFunctions.FocusTextBoxWithSelection((TextBox)sender);
        }

        private void VariableState_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (sender is ListBox)
            {
                // The type check guards the as cast, so only a ListBox sender is scrolled.
                UtilityFunctions.ScrollSelectedItemIntoView(sender as ListBox);
            }
        }

        private void ConfigureEventSubscriptions()
        {
            // Only messages whose UIContext equals this view's reach the handler, so other
            // instances of this view ignore deletions made elsewhere.
            ServiceLocator.Instance.GetEventMessenger().SubscribeToUICommunicationEvent<UICommunicationEvent>(this, OnVariableStateDeleted, QuantumResiUICommunicationType.BringVariableStateIntoView,
                args => args.UIContext == this.UIContext, true);
        }

        private void OnVariableStateDeleted(UICommunicationEventArgs eventArgs)
        {
            if (this.VariableStateListView.SelectedItems.Count > 0)
            {
                // Focuses the container of the selected row, which after a deletion is the first
                // remaining state.
                ListBoxItem listBoxItem = (ListBoxItem)this.VariableStateListView.ItemContainerGenerator.ContainerFromIndex(this.VariableStateListView.SelectedIndex);
                listBoxItem.Focus();
            }
        }
    }
}
