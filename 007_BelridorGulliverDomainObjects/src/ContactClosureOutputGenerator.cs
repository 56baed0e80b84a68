/*
 * Registers the contact closure output condition kind with the shared zone generator and allows
 * only the ContactClosureOutput control type.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Contact closure condition generator - zone based.
    /// </summary>
    public class ContactClosureOutputGenerator: ZoneConditionGenerator<ContactClosureOutputGenerator>
    {
        private ContactClosureOutputGenerator(): base (ConditionType.CCO)
        {
            possibleControlTypes = new ControlType[] {ControlType.ContactClosureOutput };
        }
    }
}
