/*
 * Offers the root area parent's variables as conditions. Vacation-mode variables and any variable
 * that has a sensor event handler are left out.
 */
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    public class VariableConditionGenerator : ConditionGeneratorBase<VariableConditionGenerator>
    {
        public override List<ConditionObjectWrapper> Generate(object item)
        {
            if (item is ConditionType)
            {
                // A variable is kept only when both tests pass; for example, a plain variable with
                // no sensor event handler is listed.
                return (from i in RootAreaParent.GetChildVariables()
                        where i.Type != VariableType.VacationMode && !i.HasSensorEventHandler
                        select new ConditionObjectWrapper(i, ConditionType)).ToList();
            }

            return base.Generate(item);
        }
        private VariableConditionGenerator() : base(ConditionType.Variable)
        {

        }
    }
}
