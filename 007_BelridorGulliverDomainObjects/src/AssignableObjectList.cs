/*
 * Keeps a list of assignable objects with no duplicates, as judged by `Contains` (equality).
 * Adding a new item or removing one raises `ListChanged` with the object and a flag: true for add,
 * false for remove. `AddSilent` adds without raising the event.
 */
using System.Collections;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// AssignableObjectList is a collection of objects in a design that can be assigned to an 
    /// instance of ButtonGroupTemplate. This list only stores unqiue entries. A object
    /// is unqiue if it is not equal to any other item in the list.
    /// </summary>
    public class AssignableObjectList : ArrayList
    {
        /// <summary>
        /// Handlers get the item cast to `IAssignableObject`, so while a handler is attached only
        /// such objects can be added or removed.
        /// </summary>
        public event ListChangeEventHandler ListChanged;

        /// <summary>
        /// Creates a new instance of AssignableObjectList
        /// </summary>
        public AssignableObjectList() : base()
        {
        }

        /// <summary>
        /// Adds a value to the list without firing the ListChanged event.
        /// Use this method when adding items sequencially (i.e. as part of initialization).
        /// </summary>
        public void AddSilent(object value)
        {
            if(!Contains(value))
            {
                base.Add(value);
            }
        }

        /// <summary>
        /// Add an object to the list if it doesn't already exist in the list.
        /// </summary>
        /// <param name="value">Value to be added.</param>
        /// <returns>Index of the value.</returns>
        public override int Add(object value)
        {
            if (!Contains(value))
            {
                if(ListChanged != null)
                {
                    // The event is raised before the item is stored, so handlers do not yet see it
                    // in the list.
                    ListChanged((IAssignableObject) value, true);
                }
                
                return base.Add(value);
            }

            // A duplicate is not stored and raises no event; the index of the existing equal entry
            // is returned instead.
            return base.IndexOf(value);
        }

        /// <summary>
        /// Remove an object to the list if it exists in the list. If object is not in
        /// the list, fails silently.
        /// </summary>
        /// <param name="obj">Object to remove from the list.</param>
        public override void Remove(object obj)
        {
            base.Remove(obj);
            if (ListChanged != null)
            {
                ListChanged((IAssignableObject)obj, false);
            }
        }
    }
}
