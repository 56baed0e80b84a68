/*
 * Supplies two comparers that sort emergency controllers in two levels. Switch-leg controllers
 * sort by the Id of the assigned switch leg's parent, then by the switch leg's own Id. Emitter
 * controllers sort the same way on AssignedZonable.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using System.Collections.Generic;

namespace Belridor.Gulliver.DomainObjects
{
    internal class SwitchLegComparer : IComparer<SwitchLegController>
    {
        public int Compare(SwitchLegController x, SwitchLegController y)
        {
            var processorComparison = x.AssignedSwitchLeg.BelridorParent.Id.CompareTo(y.AssignedSwitchLeg.BelridorParent.Id);
            return processorComparison == 0 ? x.AssignedSwitchLeg.Id.CompareTo(y.AssignedSwitchLeg.Id) : processorComparison;
        }
    }

    internal class EmitterComparer : IComparer<EmitterController>
    {
        public int Compare(EmitterController x, EmitterController y)
        {
            var emitterComparison = x.AssignedZonable.BelridorParent.Id.CompareTo(y.AssignedZonable.BelridorParent.Id);
            // Ties are broken by the zonable's own uint Id, read through
            // IObjectWithIdentifierAndEnumeratedType.
            return emitterComparison == 0
                ? ((IObjectWithIdentifierAndEnumeratedType<uint, ObjectType>)x.AssignedZonable).Id.CompareTo(((IObjectWithIdentifierAndEnumeratedType<uint, ObjectType>)y.AssignedZonable).Id)
                : emitterComparison;
        }
    }
}
