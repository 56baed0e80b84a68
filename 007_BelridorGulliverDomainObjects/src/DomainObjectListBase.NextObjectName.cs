/*
 * Written here from the callers: lists of buttons, button groups, floor-plan images, graphical
 * objects, devices, engraving positions, time clock events and others name their next item with
 * GetNextObjectName() or GetNextObjectName(baseName), forms the first commit's list base lacks.
 * They number with three digits, as 213 of the callers that pass a length do ("Area 002").
 */
namespace Belridor.Gulliver.DomainObjects
{
    public abstract partial class DomainObjectListBase<C, P>
    {
        /// <summary>
        /// The next unused name from the list's default base name, with a three-digit number.
        /// </summary>
        public string GetNextObjectName()
        {
            return this.GetNextObjectName(3);
        }

        /// <summary>
        /// The next unused name from the given base name, with a three-digit number.
        /// </summary>
        public string GetNextObjectName(string baseName)
        {
            return this.GetNextObjectName(baseName, 3);
        }
    }
}
