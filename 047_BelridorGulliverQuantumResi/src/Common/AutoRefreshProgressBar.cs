/*
 * Makes a progress bar redraw its filled part when its maximum changes, by replaying a value
 * change with the unchanged value.
 */
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public class AutoRefreshProgressBar : System.Windows.Controls.ProgressBar
    {
        protected override void OnMaximumChanged(double oldMaximum, double newMaximum)
        {
            base.OnMaximumChanged(oldMaximum, newMaximum);
            OnValueChanged(Value, Value);
        }
    }
}
