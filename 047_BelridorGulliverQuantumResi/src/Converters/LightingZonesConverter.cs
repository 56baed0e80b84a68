/*
 * Decides whether a lighting zone is shown for a ControlType. NonDimmingBallast, DimmingBallast
 * and RelayLoad give true. When the parameter is QuantumResiUIContext.LoadShed, only
 * NonDimmingBallast gives true. Everything else, including non-ControlType input, gives false, and
 * ConvertBack returns null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.QuantumResi.Converters
{
    public class LightingZonesConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool retVal = false;

            if (value is ControlType)
            {
                ControlType controlType = (ControlType)value;

                // In the LoadShed context, a DimmingBallast or RelayLoad zone is hidden even
                // though it counts as lighting elsewhere.
                if (parameter is QuantumResiUIContext && (QuantumResiUIContext)parameter == QuantumResiUIContext.LoadShed)
                {
                    if (controlType == ControlType.NonDimmingBallast)
                    {
                        retVal = true;
                    }
                }
                else if (controlType == ControlType.NonDimmingBallast ||
                    controlType == ControlType.DimmingBallast ||
                    controlType == ControlType.RelayLoad)
                {
                    return true;
                }
            }

            // Reached with true only for a NonDimmingBallast in the LoadShed context; every other
            // path gives false.
            return retVal;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
