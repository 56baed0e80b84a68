/*
 * Offers only the vacation-mode time clocks of the project's first domain as conditions, which is
 * the complement of what TimeClockConditionGenerator offers.
 */
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    public class VacationModeGenerator : ConditionGeneratorBase<VacationModeGenerator>
    {
        public override List<ConditionObjectWrapper> Generate(object item)
        {
            if (item is ConditionType)
            {
                // Clocks are read through GetChildTimeclocks, and indexing with [0] assumes at
                // least one domain exists.
                return (from i in Project.Fetch().GetDomains()[0].GetChildTimeclocks() where i.TimeClockType == TimeClockType.VacationMode
                        select new ConditionObjectWrapper(i, ConditionType)).ToList();
            }

            return base.Generate(item);
        }
        private VacationModeGenerator()
            : base(ConditionType.VacationMode)
        {
        }
    }
}
