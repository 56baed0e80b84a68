/*
 * Code-behind for the boost percentage grid view; it only loads the markup.
 */
using System.Windows.Controls;

using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class LoadBoostPercentageView : UserControl, IView
    {
        public LoadBoostPercentageView() : base()
        {
            InitializeComponent();
        }
    }
}
