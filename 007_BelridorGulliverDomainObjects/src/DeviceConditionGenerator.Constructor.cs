/*
 * Written here: the constructor the first commit's DeviceConditionGenerator piece lacks (every
 * generator is a Singleton built through a private constructor that names its condition type and, as the Fan,
 * Motor and PartitionWall generators do, fills possibleControlTypes). The list is inferred from the code that
 * handles Devices conditions: the keypads with active and inactive intensity (Alisse) and the EcoSystem devices
 * whose level RangeBasedCondition bounds to 0..100.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    internal partial class DeviceConditionGenerator
    {
        private DeviceConditionGenerator() : base(ConditionType.Devices)
        {
            possibleControlTypes = new ControlType[] { ControlType.AlisseKeypad, ControlType.Ecosystem };
        }
    }
}
