/*
 * Offers sequences as conditions, drawn from the root area's parent and from every child area that
 * is not an instance area.
 */
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    public class SequenceConditionGenerator : ConditionGeneratorBase<SequenceConditionGenerator>
    {
        public override List<ConditionObjectWrapper> Generate(object item)
        {
            if (item is ConditionType)
            {
                // Union keeps a sequence only once when both sources reach it, and lists the
                // parent's sequences first.
                return (from i in RootAreaParent.GetChildSequences().Union(RootArea.GetAllChildAreas().Where(area => !area.IsInstanceArea).SelectMany(area => area.GetChildSequences()))
                        select new ConditionObjectWrapper(i, ConditionType)).ToList();
            }

            return base.Generate(item);
        }

        private SequenceConditionGenerator() : base(ConditionType.Sequences)
        {
        }
    }
}
