/*
 * Code-behind for the weather-programming main view; it only passes its UI context to the base
 * user control and loads the XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.QuantumResi.Common.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Interaction logic for WeatherProgrammingMainView.xaml
    /// </summary>
    public sealed partial class WeatherProgrammingMainView : BaseViewUserControl
    {
        /// <summary>
        /// Creates an instance of WeatherProgrammingMainView
        /// </summary>
        /// <param name="uIContext"></param>
        public WeatherProgrammingMainView(UIContext uIContext) : base(uIContext)
        {
            InitializeComponent();
        }
    }
}
