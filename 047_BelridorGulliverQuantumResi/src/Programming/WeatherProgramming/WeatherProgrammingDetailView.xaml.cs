/*
 * Code-behind for a weather programming detail view whose markup is empty; it only hands the UI
 * context to the base control.
 */
using Belridor.Gulliver.QuantumResi.Common.Controls;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Programming.WeatherProgramming
{
    public sealed partial class WeatherProgrammingDetailView : BaseViewUserControl
    {
        public WeatherProgrammingDetailView(UIContext uiContext)
            : base(uiContext)
        {
            InitializeComponent();
        }
    }
}
