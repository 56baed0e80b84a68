/*
 * Offers partition walls as conditions. Walls are taken only from non-leaf areas and kept only
 * when their control type is in possibleControlTypes, which the constructor fills with CommonWall
 * alone.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    internal class PartitionWallConditionGenerator : ConditionGeneratorBase<PartitionWallConditionGenerator>
    {
        /// <summary>
        /// This is the filter that Generate applies to each wall's ControlType.
        /// </summary>
        protected ControlType[] possibleControlTypes;
        private PartitionWallConditionGenerator() : base(ConditionType.PartitionWall)
        {
            possibleControlTypes = new[]
            {
                ControlType.CommonWall
            };
        }
        public override List<ConditionObjectWrapper> Generate(object item)
        {
            if (item is ConditionType)
            {
                // Each non-leaf area supplies its walls through GetPartitionWalls, and walls of
                // any other control type are skipped.
                return (from area in RootArea.GetAllNonLeafAreas() from i in area.GetPartitionWalls() where possibleControlTypes.Contains(i.ControlType)
                        select new ConditionObjectWrapper(i, ConditionType)).ToList();
            }

            return base.Generate(item);
        }
    }
}
