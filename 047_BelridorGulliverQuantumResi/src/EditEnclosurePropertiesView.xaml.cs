/*
 * Stores the given UIContext in the control's resources and, when the control unloads, runs the
 * view model's DoneCommand, so closing the popup completes the enclosure edit.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi
{
    public partial class EditEnclosurePropertiesView : UserControl, IView
    {
        public EditEnclosurePropertiesView(UIContext uiContext)
        {
            InitializeComponent();
            this.UIContext = uiContext;
            this.Unloaded += EditEnclosurePropertiesView_Unloaded;
        }

        public UIContext UIContext
        {
            get
            {
                return Resources["UIContext"] as UIContext;
            }
            private set
            {
                Resources["UIContext"] = value;
            }
        }

        /// <summary>
        /// Runs with a null parameter, and DataContext must be an EditEnclosurePropertiesViewModel.
        /// </summary>
        private void EditEnclosurePropertiesView_Unloaded(object sender, RoutedEventArgs e)
        {
            (DataContext as EditEnclosurePropertiesViewModel).DoneCommand.Execute(null);
        }
    }
}
