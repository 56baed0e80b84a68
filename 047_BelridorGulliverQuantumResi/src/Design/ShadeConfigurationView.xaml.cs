/*
 * Code-behind for the shade configuration view; it only loads its XAML and holds no logic of its
 * own.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class ShadeConfigurationView : UserControl, IView
    {
        #region Constructor
        public ShadeConfigurationView()
        {
            InitializeComponent();
        }
        #endregion
    } 
}
