/*
 * Code-behind for the migration information view; InitializeComponent builds the XAML grid with
 * its content row and the Yes and No buttons.
 */
namespace Belridor.Gulliver.QuantumResi.Common
{
    using System.Windows.Controls;
    using UIFramework.WpfCore;

    /// <summary>
    /// Interaction logic for ProjectMigrationInformationView.xaml
    /// </summary>
    public partial class ProjectMigrationInformationView : UserControl, IView
    {
        /// <summary>
        /// Initialization
        /// </summary>
        public ProjectMigrationInformationView()
        {
            InitializeComponent();
        }
    }
}
