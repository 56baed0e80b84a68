/*
 * Tracks a list-valued property as an old and a new list, and counts it as updated when
 * ListComparison reports the two lists unequal.
 */
using Belridor.Gulliver.DomainObjects;
using System.Collections.Generic;

namespace Belridor.Gulliver.ProjectSyncManager 
{
    public class ListTweakedProperty<T> :TweakedProperty
    {
        /// <summary>
        /// These typed lists hide the base value properties. IsUpdated is overridden, though, so it
        /// compares the lists even when reached through a TweakedProperty reference.
        /// </summary>
        public IList<T> OldValue { get; set; }

        public IList<T> NewValue { get; set; }

        public ListTweakedProperty(TweakType tweakType, IList<T> oldValue, IList<T> newValue) : base(tweakType)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }
         
        internal override bool IsUpdated
        {
            get { return !ListComparison<T>.IsEqual(OldValue, NewValue); }
        }
    }
}
