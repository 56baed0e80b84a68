/*
 * Code-behind for the project setting configuration control; it only loads its XAML and has no
 * interface or logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Interaction logic for ProjectSettingConfigurationView.xaml
    /// </summary>
    public partial class ProjectSettingConfigurationView : UserControl
    {
        public ProjectSettingConfigurationView()
        {
            InitializeComponent();
        }
    }
}
