/*
 * Hosts a fixed piece of report markup; the code only loads the XAML in the constructor and adds
 * no properties or logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// Interaction logic for InformationTableContent.xaml
    /// </summary>
    public partial class InformationTableContent : System.Windows.Controls.UserControl
    {
        #region Constructors

        public InformationTableContent()
        {
            InitializeComponent();
        }
        #endregion
    }
}
