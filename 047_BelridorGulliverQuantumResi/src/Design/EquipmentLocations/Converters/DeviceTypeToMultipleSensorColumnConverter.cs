/*
 * Tells whether an enclosure device should use the multiple-sensor column and returns a boolean.
 * It is true for any device in a MicroCore enclosure, and otherwise only for the two hybrid sensor
 * classes.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Design.Devices.EquipmentLocations;
using System;
using System.Globalization;
using System.Windows.Data;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.QuantumResi.Design.EquipmentLocations.Converters
{
    public class DeviceTypeToMultipleSensorColumnConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that isn't an EnclosureDeviceModelView, including null, gives false.
            EnclosureDeviceModelView enclosureDevice = value as EnclosureDeviceModelView;
            bool isMultipleSensor = false;
            if (enclosureDevice != null)
            {
                // The parent is cast to EnclosureModelView, so the device must belong to an
                // enclosure, and the enclosure type is checked before the device class.
                if (((EnclosureModelView)enclosureDevice.ParentModelView).EnclosureType == InfoObjects.ModelInfo.EnclosureType.MicroCore)
                {
                    isMultipleSensor = true;
                }
                else if (enclosureDevice.DeviceClassType == DeviceClass.OmnidirectionalHybridSensor ||
                        enclosureDevice.DeviceClassType == DeviceClass.MultidirectionalHybridSensor)
                {
                    isMultipleSensor = true;
                }
            }
            return isMultipleSensor;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
