/*
 * Code-behind for the database merge dialog: it loads the XAML content and opens any hyperlink the
 * user clicks in it.
 */
namespace Belridor.Gulliver.QuantumResi.DatabaseMerge
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Navigation;

    using Belridor.Gulliver.QuantumResi.Common;
    using Belridor.Gulliver.UIFramework.WpfCore;

    /// <summary>
    /// Represents the view and its corresponding logical resources for the Database Merge dialog.
    /// </summary>
    public partial class DatabaseMergeView : UserControl, IView
    {
        public DatabaseMergeView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// The link's absolute URI is handed to the shared utility. Marking the event handled stops
        /// the control from navigating by itself.
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            QuantumResiUtilities.StartProcessWithURL(e.Uri.AbsoluteUri);
            e.Handled = true;
        }
    }
}
