/*
 * Internal per-area tracker of the TimeClockEvents that affect one Area. Events can be queried all
 * together, filtered by AffectedByType, or limited to a start and end date. Add and Remove exist
 * with and without an AffectedByType, so an event can be tracked under a specific affected-by
 * kind, and Contains checks an event only together with that kind. AddArea and RemoveArea work on
 * other Area objects, and LoadAffectingTimeClockEvents fills the tracker from every event in the
 * system.
 */
using System;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Internal interface for time clock events on Areas.
    /// </summary>
    internal interface IAreaTimeClockEventWrapper
    {
        /// <summary>
        /// The Area that this time clock events tracking object is attached to.
        /// </summary>
        Area Area { get; }
        /// <summary>
        /// Function to determine which time clock events affect this Area.
        /// </summary>
        /// <returns></returns>
        ReadOnlyCollection<TimeClockEvent> GetAffectingTimeClockEvents();
        /// <summary>
        /// Function to determine which time clock events affect this Area based on Affected By.
        /// </summary>
        /// <param name="affectedBy">The AffectedBy value on the time clock event to be returned </param>
        /// <returns></returns>
        ReadOnlyCollection<TimeClockEvent> GetAffectingTimeClockEvents(AffectedByType affectedBy);
        /// <summary>
        /// Function to determine which time clock events affect this Area based on event start and end date.
        /// </summary>
        /// <param name="startDate">Start of the date range</param>
        /// <param name="endDate">End of the date range</param>
        /// <returns></returns>
        ReadOnlyCollection<TimeClockEvent> GetAffectingTimeClockEvents(DateTime startDate, DateTime endDate);
        /// <summary>
        /// Using information from the provided time clock event object, the area will be tracked if the time clock event amends the Area.
        /// </summary>
        /// <param name="timeClockEvent"></param>
        void Add(TimeClockEvent timeClockEvent);

        /// <summary>
        /// Overload naming the AffectedByType explicitly, matching the filtered
        /// GetAffectingTimeClockEvents and the two-argument Remove and Contains.
        /// </summary>
        void Add(TimeClockEvent timeClockEvent, AffectedByType affectedByType);
        /// <summary>
        /// The area referenced by this tracking object is removed from the time clock event.
        /// </summary>
        /// <param name="timeClockEvent"></param>
        void Remove(TimeClockEvent timeClockEvent);

        /// <summary>
        /// Counterpart of the two-argument Add, taking the same event and AffectedByType pair.
        /// </summary>
        void Remove(TimeClockEvent timeClockEvent, AffectedByType affectedByType);

        /// <summary>
        /// There is no one-argument Contains, so an event is always checked together with an
        /// AffectedByType.
        /// </summary>
        bool Contains(TimeClockEvent timeClockEvent, AffectedByType affectedBy);

        /// <summary>
        /// Method to add time clock events to the newly added area object.
        /// </summary>
        /// <param name="newArea"> new Area object to which time clock events will be propagated.</param>
        void AddArea(Area newArea);

        /// <summary>
        /// Method to remove the removed area object from the time clock events.
        /// </summary>
        /// <param name="removedArea"> removed object to which all the time clock events information will be detached.</param>
        void RemoveArea(Area removedArea);

        /// <summary>
        /// Method to load all the time clock events that are currently in the system.
        /// </summary>
        void LoadAffectingTimeClockEvents();
    }
}
