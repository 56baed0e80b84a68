/*
 * Builds the display name of a thermostat keypad from its control station device. The name is the
 * control station's name, with the device name added for gangable devices. It gets a leading path
 * separator in the Design or Programming context, and a cool-zone or heat-zone tag when the device
 * is configured for a split zone. With fewer than four values or no device, the result is an empty
 * string rather than null.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.UIFramework.WpfCore;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// Class to convert text for input/output view.
    /// </summary>
    public class SeeTempKeypadNameConverter : IMultiValueConverter
    {
        #region IMultiValueConverter Members

        /// <summary>
        /// Convert object name and object type to display text.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var objectInfo = string.Empty;
            if (values.Length >= 4)
            {
                var controlStationDeviceModelView = values[0] as ControlStationDeviceModelView;
                if (controlStationDeviceModelView != null)
                {
                    objectInfo = (controlStationDeviceModelView.ParentModelView as ControlStationModelView).Name;
                    if (controlStationDeviceModelView.ModelInfo.ControlStationDeviceInfo.IsGangable)
                        objectInfo = objectInfo + PathProvider.Separator + controlStationDeviceModelView.Name;
                }
                var uiContext = values[3] as UIContext;
                // An empty name gets no leading separator, so a missing device never shows a bare
                // separator.
                if (uiContext != null && !string.Equals(objectInfo, string.Empty))
                {
                    if(uiContext == UIContext.Design || uiContext == UIContext.Programming)
                        objectInfo = PathProvider.Separator + objectInfo;
                }
                // The split-zone tag needs a sixth value; with four or five values only the name
                // and prefix are built. Example: station Hall with gangable device 2, in the
                // Design context and cool-only, gives separator, Hall, separator, 2, then the
                // cool-zone text in parentheses.
                if (values.Length >= 6)
                {
                    var hVACZoneControlUIModelView = values[5] as HVACZoneControlUIModelView;
                    if (hVACZoneControlUIModelView != null && controlStationDeviceModelView != null && controlStationDeviceModelView.IsConfiguredForSplitZone)
                    {
                        // Any split-zone keypad not marked cool-only is labelled as a heat zone.
                        if(hVACZoneControlUIModelView.IsConfiguredOnlyForCoolZone)
                            objectInfo += string.Format(" ({0})",BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SeeTempKeypadCoolZone));
                        else
                            objectInfo += string.Format(" ({0})",BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SeeTempKeypadHeatZone));
                    }
                }
            }
            return objectInfo;
        }

        /// <summary>
        /// Convert back is not supported.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion

    }
}
