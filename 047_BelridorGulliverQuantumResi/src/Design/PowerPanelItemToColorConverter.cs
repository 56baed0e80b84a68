/*
 * Decides whether one power panel choice is supported for an XP or generic panel, and returns true
 * or false rather than a brush. The converter parameter names the kind of choice, and values[1]
 * holds the choice, which is looked up in the matching supported list of the panel's
 * PowerPanelModelSolution. An unknown parameter, any other panel kind, or a choice whose text is
 * empty gives false.
 */
namespace Belridor.Gulliver.QuantumResi.Design;

using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;

public class PowerPanelItemToColorConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        var enclosureModelView = values[0] as EnclosureModelView;
        var brushResult = false;
        if (enclosureModelView != null && !String.IsNullOrEmpty(values[1].ToString()))
        {
            if (enclosureModelView.IsXPPanel || enclosureModelView.IsGenericPanel)
            {
                switch ((string)parameter)
                {
                    case "Load":
                        // For Load the choice is unboxed to int, so it must be a boxed int; a null
                        // supported list marks nothing.
                        if (enclosureModelView.PowerPanelModelSolution.LoadsSupportedForPowerPanelVolatageAndSize != null
                            && enclosureModelView.PowerPanelModelSolution.LoadsSupportedForPowerPanelVolatageAndSize.Contains((int)values[1]))
                        {
                            brushResult = true;
                        }

                        break;
                    case "PanelSize":
                        // PanelSize expects a PowerPanelSize value, while ModelNumber compares the
                        // choice's text form.
                        if (enclosureModelView.PowerPanelModelSolution.PanelSizesSupportedForPowerPanelVoltage != null
                            && enclosureModelView.PowerPanelModelSolution.PanelSizesSupportedForPowerPanelVoltage.Contains((PowerPanelSize)values[1]))
                        {
                            brushResult = true;
                        }

                        break;
                    case "ModelNumber":
                        if (enclosureModelView.PowerPanelModelSolution.ModelNumbersSupportedForPowerPanelVoltage != null
                            && enclosureModelView.PowerPanelModelSolution.ModelNumbersSupportedForPowerPanelVoltage.Contains(values[1].ToString()))
                        {
                            brushResult = true;
                        }

                        break;
                    case "CircuitSelector":
                        // The type is tested first here, so a choice that is not an int gives
                        // false instead of failing the cast.
                        if (values[1] is int
                            && enclosureModelView.PowerPanelModelSolution.CircuitSelectorsSupportedForCurrentVoltage != null
                            && enclosureModelView.PowerPanelModelSolution.CircuitSelectorsSupportedForCurrentVoltage.Contains((int)values[1]))
                        {
                            brushResult = true;
                       }

                        break;
                   case "NumberOfCircuitSelectors":
                        if (values[1] is int
                            && enclosureModelView.PowerPanelModelSolution.PanelType == PanelType.Generic)
                        {
                            // The minimum is the number of Sspm entries in the contained model
                            // info list selected by ContainedModelInfoListId; with three such
                            // entries, a choice of 2 gives false and 3 or 4 give true.
                            int minCircuitSelectorsForSSPM = Belridor.Gulliver.DomainObjects.PowerPanelCalculator.Instance.ContainedModelInfoList[
                                enclosureModelView.PowerPanelModelSolution.ContainedModelInfoListId].Values.Where(value
                                => value.EnclosureDeviceInfo.EnclosureDeviceType == EnclosureDeviceType.Sspm).Count();
                            brushResult = (int)values[1] >= minCircuitSelectorsForSSPM;
                        }

                        break;
                }
            }
        }

        return brushResult;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotImplementedException();
}
