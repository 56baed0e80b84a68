/*
 * Code-behind for a popup holding one name text box: it keeps the UI context in the view's
 * resources, selects all text on focus, and runs the view model's DoneCommand when the view
 * unloads.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Interaction logic for EditControlStationPropertiesView.xaml
    /// </summary>
    public partial class EditControlStationPropertiesView : UserControl, IView
    {
        public EditControlStationPropertiesView(UIContext uiContext)
        {
            InitializeComponent();
            UIContext = uiContext; // The UI context has to be set before setting the DataContext 
            Unloaded += new RoutedEventHandler(EditControlStationPropertiesView_Unloaded);
        }

        /// <summary>
        /// Backed by the Resources entry under the key UIContext; the getter returns null if that
        /// entry is missing or of another type.
        /// </summary>
        public UIContext UIContext
        {
            get { return Resources["UIContext"] as UIContext; }
            private set { Resources["UIContext"] = value; }
        }

        /// <summary>
        /// Selecting everything on focus lets typing replace the whole name at once.
        /// </summary>
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            ((TextBox)sender).SelectAll();
        }

        /// <summary>
        /// Unloading runs DoneCommand, so the DataContext must be an
        /// EditControlStationPropertiesViewModel by then or the cast throws.
        /// </summary>
        void EditControlStationPropertiesView_Unloaded(object sender, RoutedEventArgs e)
        {
            ((EditControlStationPropertiesViewModel)DataContext).DoneCommand.Execute(null);
        }

        #region IView Members
        object IView.DataContext
        {
            get { return DataContext; }
            set { DataContext = value; }
        }
        #endregion
    }
}
