/*
 * Code-behind for the colour-picker popup, whose label and name text boxes bind two way to Label
 * and Name on the data context.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Common
{
    /// <summary>
    /// Interaction logic for ColorPickerPopupView.xaml
    /// </summary>
    public partial class ColorPickerPopupView : UserControl, IView
    {
        public ColorPickerPopupView()
        {
            this.InitializeComponent();
        }
        /// <summary>
        /// Forwards the interface's data context to the element's own DataContext, so setting it
        /// through IView feeds the bindings.
        /// </summary>
        object IView.DataContext
        {
            get => base.DataContext;
            set => base.DataContext = value;
        }
    }
}
