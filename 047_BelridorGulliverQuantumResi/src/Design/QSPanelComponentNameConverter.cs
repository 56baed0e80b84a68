/*
 * Chooses the display label of one panel module for any of three item types. It returns an empty
 * string when the value is null, unmatched, or lacks what a branch needs. The converter parameter
 * matters only for domain enclosure devices on a panel that has a QS panel solution.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.I18N;

using Belridor.Gulliver.ModelViews;
using System;
using System.Globalization;
using System.Text;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class QSPanelComponentNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var name = string.Empty;
            if (value != null)
            {
                //for domain object (GWB, QSPanelEnclosure)
                if (value is IPanelComponent panelComponent)
                {
                    // The name lookup needs the parent panel's QS panel solution; without one,
                    // only enclosure devices get a label and other components stay empty.
                    if (panelComponent.ParentPanel?.QSPanelSolution != null)
                    {
                        // The parameter is cast to string, so it must be a string or null;
                        // "Abbreviation" selects the device type's abbreviation instead of the
                        // model name.
                        if ((string)parameter == "Abbreviation" && panelComponent is EnclosureDevice enclosureDevice)
                        {
                            name = enclosureDevice.EnclosureDeviceType.GetAbbreviation();
                        }
                        else
                        {
                            name = panelComponent.ComponentModelInfo.GetQSPanelComponentName(panelComponent.ParentPanel.QSPanelSolution);
                        }
                    }
                    else if (panelComponent is EnclosureDevice privateScreen)
                    {
                        name = privateScreen.DeviceClassType == DeviceClass.PRIVACY_SCREEN ? Infrastructure.I18N.BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Privacy__Screen) : privateScreen.EnclosureDeviceType.GetAbbreviation();
                    }
                }
                else if (value is IPanelComponentModelView panelComponentModelView)
                {
                    // Model views have no abbreviation option and get a name only when their panel
                    // has a solution.
                    if (panelComponentModelView.ParentPanel?.QSPanelSolution != null)
                    {
                        name = panelComponentModelView.ComponentModelInfo.GetQSPanelComponentName(panelComponentModelView.ParentPanel.QSPanelSolution);

                    }
                }
                else if (value is PanelComponentItem item)
                {
                    name = item.Label;
                }
            }
            return name;
        }


        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
