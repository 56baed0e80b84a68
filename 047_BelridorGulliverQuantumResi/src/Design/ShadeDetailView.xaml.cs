/*
 * Code-behind that only loads the shade details markup. Implementing IView lets
 * ShadeDetailViewComposer, which is typed on this class, host it.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Interaction logic for ShadeDetailView.xaml
    /// </summary>
    public partial class ShadeDetailView : UserControl, IView
    {
        /// <summary>
        /// Creates an instance of <see cref="ShadeDetailView"/>.
        /// </summary>
        public ShadeDetailView()
        {
            // Builds the controls declared in the XAML, including the regions the composer fills.
            InitializeComponent();
        }
    }
}
