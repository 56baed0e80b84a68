/*
 * Offers every rentable space in the project, gathered across all processor systems, as a
 * room-properties condition.
 */
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    public class RoomPropertiesConditionGenerator : ConditionGeneratorBase<RoomPropertiesConditionGenerator>
    {
        public override List<ConditionObjectWrapper> Generate(object item)
        {
            // Any argument that is not a ConditionObjectWrapper takes this branch, null included,
            // while a wrapper goes to the base Generate.
            if (item is ConditionObjectWrapper == false)
            {
                List<RentableSpace> allRentableSpaces = Project.Fetch().AllProcessorSystems.SelectMany(system => system.ObservableRentableSpaces).ToList();
                return (allRentableSpaces.Select(rentableSpace => new ConditionObjectWrapper(rentableSpace, ConditionType))).ToList();
            }

            return base.Generate(item);
        }

        private RoomPropertiesConditionGenerator() : base(ConditionType.RoomProperties)
        {
        }
    }
}
