/*
 * Code-behind for a list of templates with editable names. It keeps the UIContext in the control's
 * resource dictionary and adds a cursor from an embedded resource before InitializeComponent, so
 * both resources exist when the markup loads. When the list loads, or its selection changes after
 * load, the selected item is scrolled into view. Each item's text box takes focus with its text
 * selected when it loads. Key-ups for listed combinations, and any mouse-down on the list while
 * Ctrl is held, are marked handled so enclosing views never receive them.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Interaction logic for AreaTemplateView.xaml
    /// </summary>
    public partial class AreaTemplateView : UserControl, IView, IUIContextAware
    {
        /// <summary>
        /// Each entry pairs a key with an optional modifier; a null modifier matches that key
        /// whatever modifiers are held.
        /// </summary>
        private ISet<(Key, ModifierKeys?)> keyCombinationsToStopBubblingFor;
        public AreaTemplateView(UIContext uiContext)
        {
            LoadResource();
            UIContext = uiContext;
            InitializeComponent();
            keyCombinationsToStopBubblingFor = new HashSet<(Key, ModifierKeys?)>()
            {
                (Key.Space, null),
                (Key.Delete, ModifierKeys.Control),
                (Key.A, ModifierKeys.Control)
            };
        }


        public UIContext UIContext
        {
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }
        private void LoadResource()
        {
            // The stream is read from the entry assembly, not from this one; when no such resource
            // exists the stream is null and no cursor is added.
            var stream = Assembly.GetEntryAssembly().GetManifestResourceStream($"Belridor.Gulliver.QuantumResi.Resources.Images.CloseHandCursor.cur");
            if (stream != null)
            {
                var customCursor = new System.Windows.Input.Cursor(stream);
                Resources.Add("CloseHandCursor", customCursor);
                stream.Close();
                stream.Dispose();
            }
        }

        // Scroll view to selected item on load
        private void AreaTemplatesList_Loaded(object sender, RoutedEventArgs e)
        {
            ScrollSelectedItemIntoView(sender);
        }

        private void AreaTemplatesList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Scrolling will only happen after control is loaded since this event can trigger before load.
            // (For example, selected item initializes to first item and initialization triggers selection changed before the ListBox is loaded.)
            if (!IsLoaded)
                return;
            ScrollSelectedItemIntoView(sender);
        }

        private void ScrollSelectedItemIntoView(object sender)
        {
            if(sender is ListBox listBox)
            {
                listBox.ScrollSelectedItemIntoView();
            }
        }

        private void EditableLinkTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox textBox)
            {
                textBox.FocusTextBoxWithSelection();
            }
        }

        private void TextBox_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Stop bubbling to views for key combinations the text box handles itself
            if (keyCombinationsToStopBubblingFor.Any(x => x.Item1 == e.Key && (x.Item2 == null || Keyboard.Modifiers == x.Item2)))
            {
                // A match needs the held modifiers to equal the listed one: Ctrl+Delete matches,
                // but Delete alone or Ctrl+Shift+Delete does not.
                e.Handled = true;
            }
            return;
        }

        private void ListBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Any button counts, so a Ctrl-held click never reaches the ListBox's own selection
            // handling.
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                e.Handled = true;
            }
        }

    }
}
