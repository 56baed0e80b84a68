/*
 * Code-behind for the upload dialog's WPF view: it only loads the XAML markup and marks the
 * control as an IView.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.ExportToMyProject
{
    /// <summary>
    /// Interaction logic for ExportToMyProjectView.xaml
    /// </summary>
    public partial class ExportToMyProjectView : UserControl, IView
    {
        public ExportToMyProjectView()
        {
            InitializeComponent();
        }
    }
}
