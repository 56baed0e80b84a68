/*
 * Offers the security-mode sequences as conditions. These are the children of the project's first
 * domain whose object type is Sequence.SecurityModesObjectType.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    internal class SecurityModeConditionGenerator : ConditionGeneratorBase<SecurityModeConditionGenerator>
    {
        private SecurityModeConditionGenerator(): base(ConditionType.SecurityMode)
        {
        }

        public override List<ConditionObjectWrapper> Generate(object item)
        {
            if (item is ConditionType)
            {
                // Indexing with [0] assumes the project has at least one domain.
                return (from i in Project.Fetch().GetDomains()[0].GetChildSequences((ObjectType)Sequence.SecurityModesObjectType)
                        select new ConditionObjectWrapper(i, ConditionType)).ToList();
            }

            return base.Generate(item);
        }
    }
}
