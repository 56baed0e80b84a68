/*
 * Code-behind for the RFI list view. Before InitializeComponent it loads open-hand and closed-hand
 * cursors from resources embedded in the entry assembly into the control's resource dictionary, so
 * the XAML can refer to them by key. It keeps the UIContext in resources as the area tree view
 * does. It selects a list item when that item gains keyboard focus or is clicked, and it scrolls
 * the RFI list so the selected item stays in view.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Controls;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.IO;
using System.Reflection;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Interaction logic for RFIView.xaml
    /// </summary>
    public partial class RFIView : UserControl, IView
    {
        #region Constructors
        public RFIView(UIContext uiContext)
        {
            // The cursors are added before the XAML is loaded so that resource lookups for them
            // made during InitializeComponent can find them.
            LoadResource();
            InitializeComponent();
            UIContext = uiContext;
        }
        #endregion

        #region Model
        public UIContext UIContext
        {
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }
        #endregion

        #region Method(s)
        private void LoadResource()
        {
            // The lookup uses the entry assembly, not this class's assembly. A missing resource
            // gives null, and that cursor key is then never added.
            Stream cursorStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.OpenHandCursor.cur");
            if (cursorStream != null)
            {
                var cursor = new Cursor(
                cursorStream);
                Resources.Add("OpenHandCursor", cursor);
                cursorStream.Close();
                cursorStream.Dispose();
            }

            Stream handCloseCursorStream = Assembly.GetEntryAssembly().GetManifestResourceStream("Belridor.Gulliver.QuantumResi.Resources.Images.CloseHandCursor.cur");
            if (handCloseCursorStream != null)
            {
                var closedHandCursor = new Cursor(
                handCloseCursorStream);
                Resources.Add("CloseHandCursor", closedHandCursor);

                handCloseCursorStream.Close();
                handCloseCursorStream.Dispose();
            }
        }

        /// <summary>
        /// Selecting on preview of keyboard focus makes tabbing or arrowing onto an item select it,
        /// as well as clicking it.
        /// </summary>
        private void ListBox_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            (sender as ListBoxItem).IsSelected = true;
        }

        private void ListBox_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            (sender as ListBoxItem).IsSelected = true;
        }

        private void AllRFIs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Runs on every selection change, including one made from code, so the chosen RFI is
            // always scrolled into view.
            UtilityFunctions.ScrollSelectedItemIntoView(allRFIs);
        }
        #endregion
    }
}
