/*
 * Code-behind for the area template list. It registers a drag cursor and the UI context as view
 * resources, and it focuses a template's name box as soon as that box appears. It also swallows a
 * label's left mouse-up when a colour picker was open, or when the release repeats the previous
 * one at the same spot. MouseMove, the preview mouse-up handler and SelectionChanged share two
 * fields that carry this state from one event to the next.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Quote.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public partial class AreaTemplatePanelContentView : UserControl, IView, IUIContextAware
    {
        public AreaTemplatePanelContentView(UIContext uiContext)
        {
            // Runs before InitializeComponent so the cursor key is already in Resources when the
            // markup is parsed; Resources.Add throws on a duplicate key, and this runs only once
            // per instance, from the constructor.
            LoadResource();
            InitializeComponent();
            UIContext = uiContext;
        }

        public UIContext UIContext
        {
            // Returns null until the constructor's setter has run, because the as-cast turns a
            // missing key into null.
            get => Resources["UIContext"] as UIContext;
            private set => Resources["UIContext"] = value;
        }

        private void LoadResource()
        {
            // Load an external cursor from a bundled resource
            Stream stream = System.Reflection.Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.CloseHandCursor.cur");
            // When the manifest resource is not found, the cursor key is never added and no error
            // is raised.
            if (stream != null)
            {
                Cursor dragCursor = new Cursor(stream);
                Resources.Add("CloseHandCursor", dragCursor);
                stream.Close();
                stream.Dispose();
            }
        }

        private void AreaTemplateNameTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            var textBox = (TextBox)sender;
            // Focusing and then selecting all lets the first keystroke replace the whole template
            // name.
            textBox.Focus();
            textBox.SelectAll();
        }

        private Point? lastClickedPosition = null;
        private bool isColorPickerOpen = false;

        private void TemplateLabelBorder_MouseMove(object sender, MouseEventArgs e)
        {
            // Any movement over the label clears the saved position, so a release counts as a
            // repeat only when no move came between the two releases; the picker flag is re-read
            // from the dialog service on every move.
            lastClickedPosition = null;
            isColorPickerOpen = false;
            if (ServiceLocator.Instance.GetDialogService().IsDialogOpen("ColorPickerPopupView"))
            {
                isColorPickerOpen = true;
            }
        }

        // On Mouse click in preview state, it will get the position of mouse and save it.
        // Here, We use preview event because, on border click the list box selction is happening and shows the wrong state of the list box.
        // This is helping us to resolve the wrong state of list box while checking the color picker state
        private void TemplateLabelBorder_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Check if color picker is open then dont enter the custom logic.
            if (!isColorPickerOpen)
            {
                var newclick = e.GetPosition(this);
                // Example: a first release at (40,12) is saved and passes through; a second
                // release at (40,12) with no move in between skips this branch and is marked
                // handled below.
                if (lastClickedPosition == null || lastClickedPosition != newclick)
                {
                    // save the clicked positions
                    lastClickedPosition = e.GetPosition(this);
                    return;
                }
            }

            // On selction changed and mouse up position will be same, So we are making it handled.
            e.Handled = true;
            // Since color picker closed, reset it.
            isColorPickerOpen = false;
            lastClickedPosition = null;
        }

        // Reset the last saved position on selection change, since we will save new position on every mouse click.
        // and OnmouseClick in preview state we will check !null check. The below code is a safe-gaurd for such scenarios 
        private void AreaTemplatePanelListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The saved position is kept while the picker flag is set; otherwise a selection
            // change makes the next release count as a new click.
            if (!isColorPickerOpen && lastClickedPosition != null)
            {
                lastClickedPosition = null;
            }
        }
    }
}
