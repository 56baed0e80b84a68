/*
 * Code-behind for the in-fixture sensor sensitivity popup: it loads the XAML and exposes the
 * control's DataContext through IView.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi
{
    /// <summary>
    /// Interaction logic for InFixtureSensorSensitivityPopupView.xaml
    /// </summary>
    public partial class InFixtureSensorSensitivityPopupView : UserControl, IView
    {
        public InFixtureSensorSensitivityPopupView()
        {
            InitializeComponent();
        }
		
		/// <summary>
		/// The explicit IView member forwards to the WPF DataContext, so a view model set through
		/// the interface is what the XAML binds to.
		/// </summary>
		object IView.DataContext { get { return base.DataContext; } set { base.DataContext = value; } }
    }
}
