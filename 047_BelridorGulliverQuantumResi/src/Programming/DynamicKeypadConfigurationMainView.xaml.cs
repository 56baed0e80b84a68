/*
 * Loads the XAML of the keypad configuration popup's host view; the composer places the left-nav
 * and detail views into its regions.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for DynamicKeypadConfigurationMainView.xaml
    /// </summary>
    public partial class DynamicKeypadConfigurationMainView : UserControl, IView
    {
         #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public DynamicKeypadConfigurationMainView()
        {
            InitializeComponent();
        }
        #endregion
    }
}
