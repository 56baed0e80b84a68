/*
 * Ranks device models for sorting by checking categories in a fixed order. A control station on
 * either side decides first, then a sensor, then the enclosure type when both models have one, and
 * finally the type of the first family category. Each check tests the first model before the
 * second, so when both models match the same check, the first is placed ahead.
 */
using System.Collections.Generic;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Class used to do custom sorting of the ModelInfoList. The sorting will be done according to the
    /// following priority -
    /// 1. All ControlStations are on top.
    /// 2. Sensors are next on the list.
    /// 3. Load Control Devices are next on the list. Network equipment will be at the bottom within this category. 
    /// 4. Remaining devices will be present in the bottom half of the list. 
    /// </summary>
    public class ModelInfoComparer : IComparer<ModelInfo>
    {
        /// <summary>
        /// Does the custom sorting.
        /// </summary>
        /// <param name="model1">Model 1 in comparison.</param>
        /// <param name="model2">Model 2 in comparison.</param>
        public int Compare(ModelInfo? model1, ModelInfo? model2)
        {
            if (model1?.ControlStationDeviceInfo != null)
            {
                return -1;
            }

            if (model2?.ControlStationDeviceInfo != null)
            {
                return 1;
            }

            if (model1?.FirstSensorInfo != null)
            {
                return -1;
            }

            if (model2?.FirstSensorInfo != null)
            {
                return 1;
            }

            // The enclosure rules apply only when both models have enclosure info, and they move
            // network equipment and load interfaces after the other model.
            if (model1?.EnclosureInfo != null && model2?.EnclosureInfo != null)
            {
                // Network equipment is tested before load interface, so a network-equipment model1
                // goes after a load-interface model2.
                if (Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureTypeExtensionMethods.IsNetworkEquipment(model1.EnclosureInfo.EnclosureType))
                {
                    return 1;
                }

                if (Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureTypeExtensionMethods.IsNetworkEquipment(model2.EnclosureInfo.EnclosureType))
                {
                    return -1;
                }

                if (Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureTypeExtensionMethods.IsLoadInterface(model1.EnclosureInfo.EnclosureType))
                {
                    return 1;
                }

                if (Belridor.Gulliver.InfoObjects.ModelInfo.EnclosureTypeExtensionMethods.IsLoadInterface(model2.EnclosureInfo.EnclosureType))
                {
                    return -1;
                }
            }

            // With null operands the lifted > comparison is false. Every other outcome, including
            // equal family types, returns -1, so the method never returns 0.
            if (model1?.FamilyCategoryInfoList[0]?.FamilyType > model2?.FamilyCategoryInfoList[0]?.FamilyType)
            {
                return 1;
            }

            return -1;
        }
    }
}
