/*
 * Code-behind for the link assignment detail pane, whose constructor only loads its XAML-defined
 * layout through InitializeComponent.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Interaction logic for LinkAssignmentDetailsView.xaml
    /// </summary>
    public partial class LinkAssignmentDetailsView : UserControl, IView
    {
        public LinkAssignmentDetailsView()
        {
            InitializeComponent();
        }
    }
}
