/*
 * Code-behind for the loads details panel that exposes the WPF DataContext through IView, so
 * composers can attach a view model.
 */
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public partial class LoadsDetailsView : IView
    {
        public LoadsDetailsView()
        {
            InitializeComponent();
        }

        object IView.DataContext
        {
            get
            {
                return DataContext;
            }
            set
            {
                DataContext = value;
            }
        }
    }
}
