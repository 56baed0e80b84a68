/*
 * Called with a ConditionType, it offers every templated and non-templated area as a lighting-area
 * condition, one wrapper per area. Any other argument is passed to the base Generate.
 */
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    public class LightingAreaConditionGenerator : ConditionGeneratorBase<LightingAreaConditionGenerator>
    {
        public override List<ConditionObjectWrapper> Generate(object item)
        {
            if (item is ConditionType)
            {
                return (from i in RootArea.GetAllTemplatesAndNonTemplatedAreas()
                        select new ConditionObjectWrapper(i, ConditionType)).ToList();
            }

            return base.Generate(item);
        }

        private LightingAreaConditionGenerator() : base(ConditionType.LightingArea)
        {

        }
    }
}
