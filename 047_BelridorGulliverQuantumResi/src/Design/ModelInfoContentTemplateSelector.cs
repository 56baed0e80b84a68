/*
 * Picks one of three data templates for a FamilyCategoryInfoModelView, based on its DeviceType and
 * on whether its model has a FirstSensorInfo.
 */
using System;
using System.Windows;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using System.Windows.Controls;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>
    /// DataTemplateSelector for the different types of ModelInfos - Device, Equipment or Enclosure
    /// </summary>
    public class ModelInfoContentTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DeviceModelInfoDataTemplate { get; set; }
        public DataTemplate EquipmentModelInfoDataTemplate { get; set; }
        public DataTemplate EnclosureModelInfoDataTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null && item is FamilyCategoryInfoModelView)
            {
                FamilyCategoryInfoModelView fciModelView = (FamilyCategoryInfoModelView)item;
                Enum deviceType = fciModelView.DeviceType;
                // A model with a FirstSensorInfo gets the device template when its DeviceType is
                // null or a ControlStationDeviceType. This check must stay ahead of the null test
                // that picks the enclosure template.
                if (fciModelView.ModelInfo.FirstSensorInfo != null && (deviceType == null || deviceType is ControlStationDeviceType))
                {
                    return DeviceModelInfoDataTemplate;
                }
                else if (deviceType == null)
                {
                    return EnclosureModelInfoDataTemplate;
                }
                else if (deviceType is EnclosureDeviceType)
                {
                    // An EnclosureDeviceType maps to the equipment template, not the enclosure
                    // one.
                    return EquipmentModelInfoDataTemplate;
                }
                else if (deviceType is ControlStationDeviceType)
                {
                    return DeviceModelInfoDataTemplate;
                }
            }

            // Other items and other DeviceType enums return null, so no template is selected.
            return null;
        }
    }
}
