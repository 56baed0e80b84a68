/*
 * Offers the first domain's time clocks as conditions, except vacation-mode clocks, which
 * VacationModeGenerator offers instead.
 */
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    public class TimeClockConditionGenerator : ConditionGeneratorBase<TimeClockConditionGenerator>
    {
        public override List<ConditionObjectWrapper> Generate(object item)
        {
            if (item is ConditionType)
            {
                // Indexing with [0] assumes the project has at least one domain.
                return (from i in Project.Fetch().GetDomains()[0].ObservableTimeClocks
                        where i.TimeClockType != TimeClockType.VacationMode
                        select new ConditionObjectWrapper(i, ConditionType)).ToList();
            }

            return base.Generate(item);
        }
        private TimeClockConditionGenerator() : base(ConditionType.TimeClock)
        {
        }
    }
}
