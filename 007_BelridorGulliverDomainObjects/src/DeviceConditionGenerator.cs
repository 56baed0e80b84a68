/*
 * Lists, at the top of the device condition tree, every control station device and enclosure
 * device in all areas under the root area whose control type is in possibleControlTypes. Any
 * deeper selection gets no children.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects.Interfaces;

namespace Belridor.Gulliver.DomainObjects
{
    internal partial class DeviceConditionGenerator: ConditionGeneratorBase<DeviceConditionGenerator>
    {
        /// <summary>
        /// Generate keeps only devices whose ControlType is in this array.
        /// </summary>
        protected ControlType[] possibleControlTypes;

        /// <summary>
        /// generate a list of records supported by this type based on the item.
        /// </summary>
        /// <param name="item">the item currently selected; devices are returned when it is the ConditionType</param>
        /// <returns>the List of ConditionObjectWrapper</returns>
        public override List<ConditionObjectWrapper> Generate(object item)
        {
            // The top level is recognized by the ConditionType itself being passed as the item.
            if (item is ConditionType)
            {
                // Union removes duplicates using ConditionObjectWrapper.Equals and GetHashCode, so
                // an object that appears in both sources is listed once.
                return RootArea.GetAllTemplatesAndNonTemplatedAreas().SelectMany(i => i.GetAllControlStationDevices()).
                    Where(i => possibleControlTypes.Contains(i.ControlType)).Select(i => new ConditionObjectWrapper(i, ConditionType)).Union(
                    RootArea.GetAllTemplatesAndNonTemplatedAreas().SelectMany(i => i.GetAllEnclosureDevices()).
                    Where(i => possibleControlTypes.Contains(i.ControlType)).Select(i => new ConditionObjectWrapper(i, ConditionType))
                    ).ToList();
            }
            else
            {
                // A selected device has nothing below it, so this returns the empty base list.
                return base.Generate(item);
            }
        }
    }
}
