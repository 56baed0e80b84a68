/*
 * Written here from the callers: the lists of areas, domains, processor systems, gain groups, cities, power-on states,
 * shared scenes, area templates and switch-leg groups name their next item after an object type, given as the type or
 * as its number (a form the first commit's list base lacks). The base name is the type's display text (its
 * I18NInformation text, or the member's name where it has none), numbered with three digits as the other forms.
 */
namespace Belridor.Gulliver.DomainObjects
{
    public abstract partial class DomainObjectListBase<C, P>
    {
        /// <summary>The next unused name from the object type's display text, e.g. "Area 002".</summary>
        public string GetNextObjectName(ObjectType objectType)
        {
            return this.GetNextObjectName(objectType.GetValueString(), 3);
        }

        /// <summary>The same, the object type given by its number.</summary>
        public string GetNextObjectName(uint objectType)
        {
            return this.GetNextObjectName((ObjectType)objectType);
        }

        /// <summary>The same, skipping the items the delegate ignores.</summary>
        public string GetNextObjectName(uint objectType, IgnoreItemDelegate ignoreItemDelegate)
        {
            return this.GetNextObjectName(((ObjectType)objectType).GetValueString(), 3, null, ignoreItemDelegate);
        }
    }
}
