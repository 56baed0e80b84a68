/*
 * Code-behind for the annotation panel. The constructor stores the given UIContext in the
 * control's resources. Loading the panel moves keyboard focus to the Done button. The two colour
 * lists ignore Ctrl-clicks, so each list keeps a single choice while plain clicks still select.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// Interaction logic for AddAnnotationsView.
    /// </summary>
    public partial class AddAnnotationsView : UserControl, IView
    {
        public AddAnnotationsView(UIContext uiContext)
        {
            this.InitializeComponent();

            this.UIContext = uiContext;
        }

        /// <summary>
        /// Kept under the "UIContext" resource key rather than a field. The getter uses "as", so it
        /// returns null if the key is missing or holds a different type.
        /// </summary>
        public UIContext UIContext
        {
            get { return this.Resources["UIContext"] as UIContext; }
            private set
            {
                this.Resources["UIContext"] = value;
            }
        }

        /// <summary>
        /// UI Load event handler.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event parameters.</param>
        public void AddAnnotationsView_Loaded(object sender, RoutedEventArgs e)
        {
            // The Done button is not focused automatically when the panel is
            // loaded, so set focus on it manually.
            this.DoneButton.Focus();
        }

        /// <summary>
        /// Guard the user from selecting multiple colors
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event parameters.</param>
        private void colorList_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The mask test also catches Ctrl pressed together with other keys. For example, with
            // Ctrl+Shift held, Modifiers has both bits, masking leaves only Control, and the click
            // is swallowed in the tunnelling preview phase before the ListBox can act on it.
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                e.Handled = true;
            }

        }

        /// <summary>
        /// Guard the user from selecting multiple colors
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event parameters.</param>
        private void fillColorList_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Same Ctrl test as the line colour list. Marking the preview event handled stops the
            // fill list from ever seeing the click.
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                e.Handled = true;
            }

        }

    }
}
