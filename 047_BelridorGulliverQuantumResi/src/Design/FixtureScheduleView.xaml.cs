/*
 * Plain fixture schedule view that only initializes its XAML.
 */
using System.Windows.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;
using System.Windows;
using Belridor.Gulliver.CommonWpfControls;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Interaction logic for FixtureScheduleView.xaml
    /// </summary>
    public partial class FixtureScheduleView : System.Windows.Controls.UserControl, IView
    {
        public FixtureScheduleView()
        {
            InitializeComponent();
        }
    }
}
