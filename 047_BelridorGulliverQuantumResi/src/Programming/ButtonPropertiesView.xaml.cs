/*
 * Code-behind for the button properties panel, which pushes combo box edits into their bindings.
 * Its two combo boxes commit a value either when Enter is pressed or when a list item is chosen.
 */
using System.Windows.Controls;
using System.Windows.Input;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for ButtonPropertiesView.xaml
    /// </summary>
    public partial class ButtonPropertiesView : IView, IUIContextAware
    {
        public ButtonPropertiesView(UIContext uiContext)
        {
            // The context is stored in Resources before InitializeComponent, so markup using that
            // resource key finds it while loading.
            UIContext = uiContext;
            this.InitializeComponent();
        }

        public UIContext UIContext
        {
            // Backed by the resource dictionary, not a field; yields null if the entry is missing
            // or of another type.
            get { return this.Resources["UIContext"] as UIContext; }
            private set { this.Resources["UIContext"] = value; }
        }

        private void ComboBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter commits typed text to the source; other keys leave the binding to its own
            // update trigger.
            if(e.Key == Key.Enter)
                (sender as ComboBox).GetBindingExpression(ComboBox.TextProperty).UpdateSource();
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Deselection events with no added items are ignored, and only the first added item is
            // used.
            if (e.AddedItems.Count > 0)
            {
                ComboBox comboBox = sender as ComboBox;
                ParameterValueDisplayObject selectedItem = e.AddedItems[0] as ParameterValueDisplayObject;

                // Text is set to the item's display string before the update, so the source gets
                // the chosen entry rather than stale typed text.
                comboBox.SetValue(ComboBox.TextProperty, selectedItem.DisplayString);

                comboBox.GetBindingExpression(ComboBox.TextProperty).UpdateSource();
            }
        }
    }
}
