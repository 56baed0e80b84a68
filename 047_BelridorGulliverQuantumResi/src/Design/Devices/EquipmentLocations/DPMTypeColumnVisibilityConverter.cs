/*
 * Decides whether the DPMType column header is shown for a device collection, and returns a
 * boolean instead of a Visibility. Only the first device is examined, and either its device class
 * or its parent enclosure type can hide the header. An empty or missing collection keeps the
 * header visible.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Windows;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Design.Devices.EquipmentLocations
{
    public class DPMTypeColumnVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool isHeaderVisible = true;
            DeviceModelViewCollection deviceModelViewCollection = (value) as DeviceModelViewCollection;
            if (deviceModelViewCollection != null  && deviceModelViewCollection.Count > 0)
            {
                // The enclosure checks cast the first device's parent to EnclosureModelView, so
                // they assume the device sits in an enclosure. The device-class tests run first
                // and skip those casts when one of them matches.
                if (deviceModelViewCollection[0].DeviceClassType.IsLowCostModule() ||
                    deviceModelViewCollection[0].DeviceClassType == DeviceClass.RPS ||
                    deviceModelViewCollection[0].DeviceClassType == DeviceClass.FixtureSensor ||
                    deviceModelViewCollection[0].DeviceClassType == DeviceClass.AuxPortDevice ||
                    ((EnclosureModelView)deviceModelViewCollection[0].ParentModelView).EnclosureType == InfoObjects.ModelInfo.EnclosureType.ProjectorScreenMCAMGroup ||
                    ((EnclosureModelView)deviceModelViewCollection[0].ParentModelView).EnclosureType == InfoObjects.ModelInfo.EnclosureType.ELVLtbullDriver
                    )
                {
                    isHeaderVisible = false;
                }
            }
            return isHeaderVisible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding.DoNothing leaves the source unchanged.
            return Binding.DoNothing;
        }
    }
}
