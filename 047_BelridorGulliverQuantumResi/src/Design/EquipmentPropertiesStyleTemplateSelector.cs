/*
 * Chooses the properties template for the item shown in the equipment properties panel. An
 * enclosure holding a device of class DeviceClass.HerculesCausticFlexProcessSer gets
 * HerculesPropertiesTemplate, any other enclosure gets SelectedDevicePropertiesTemplate, and any
 * other item gets null.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.Design
{
    public class EquipmentPropertiesStyleTemplateSelector : DataTemplateSelector
    {
        // Properties set via XAML
        public DataTemplate SelectedDevicePropertiesTemplate { get; set; }

        public DataTemplate HerculesPropertiesTemplate { get; set; }
        
        // Select the template based on item type
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Check if the item is of type EnclosureModelView
            if (item is EnclosureModelView enclosureModelView)
            {
                // One matching device is enough, even in a mixed enclosure; an enclosure with no
                // devices gets the general template.
                return enclosureModelView.DeviceModelViewCollection.Any(device => device.DeviceClassType.Equals(DeviceClass.HerculesCausticFlexProcessSer)) 
                    ? HerculesPropertiesTemplate 
                    : SelectedDevicePropertiesTemplate;
            }

            // Return no template if the item is not an EnclosureModelView
            return null;
        }
    }
}
