/*
 * Offers the fixed set of time-period conditions. These are three wrappers around the project's
 * first domain, each tied to one runtime property.
 */
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects
{
    public class TimePeriodGenerator : ConditionGeneratorBase<TimePeriodGenerator>
    {
        public override List<ConditionObjectWrapper> Generate(object item)
        {
            if (item is ConditionType)
            {
                Domain project = Project.Fetch().GetDomains()[0];

                // The list is always time of day, day of week and day of month, in that order,
                // whatever the project holds. Here the ConditionType is passed explicitly rather
                // than read from the ConditionType property.
                return new List<ConditionObjectWrapper>
                {
                    new ConditionObjectWrapper(project, ConditionType.TimePeriod, RuntimePropertyNumberEnum.TimeOfDay),
                    new ConditionObjectWrapper(project, ConditionType.TimePeriod, RuntimePropertyNumberEnum.DayOfWeek),
                    new ConditionObjectWrapper(project, ConditionType.TimePeriod, RuntimePropertyNumberEnum.DayOfMonth)
                };
            }

            return base.Generate(item);
        }

        private TimePeriodGenerator() : base(ConditionType.TimePeriod)
        {
        }
    }
}
