/*
 * Offers shade groups in two levels. A call without a wrapper lists the areas that hold shade
 * groups. A call with an area wrapper lists that area's shade groups, each linked to the area
 * wrapper as its parent.
 */
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    public class ShadeGroupConditionGenerator : ConditionGeneratorBase<ShadeGroupConditionGenerator>
    {
        public override List<ConditionObjectWrapper> Generate(object item)
        {
            ConditionObjectWrapper conditionObjectWrapper = item as ConditionObjectWrapper;
            // Areas whose ObservableShadeGroups is empty are left out of the first level.
            if (conditionObjectWrapper == null)
            {
                return (from i in RootArea.GetAllTemplatesAndNonTemplatedAreas()
                        where i.ObservableShadeGroups.Count > 0 select new ConditionObjectWrapper(i, ConditionType)).ToList();
            }

            // Any other wrapper, such as one around a shade group, goes to the base Generate.
            if (conditionObjectWrapper.ConditionObject is Area)
            {
                return (from i in ((Area)conditionObjectWrapper.ConditionObject).GetShadeGroups()
                        select new ConditionObjectWrapper(i, conditionObjectWrapper, ConditionType)).ToList();
            }

            return base.Generate(item);
        }

        private ShadeGroupConditionGenerator() : base(ConditionType.ShadeGroup)
        {
        }
    }
}
