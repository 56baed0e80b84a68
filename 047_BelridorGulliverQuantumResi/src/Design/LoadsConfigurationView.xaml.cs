/*
 * Code-behind for the loads configuration view; it only loads its empty markup.
 */
using System.Windows.Controls;

using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class LoadsConfigurationView : UserControl, IView
    {
        public LoadsConfigurationView()
        {
            InitializeComponent();
        }
    }
}
