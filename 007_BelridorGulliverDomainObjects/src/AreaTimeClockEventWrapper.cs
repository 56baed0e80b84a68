/*
 * Tracks, for each area, which time clock events reach it and how, as AffectedByType flags: Direct
 * from its own assignment, Child through a descendant, Parent through an ancestor. The dictionary
 * is filled lazily: the first read on any area loads the whole tree, depth first, starting at the
 * domain's root area and reading the area-to-event mapping table. Adds and removes then travel the
 * hierarchy. Direct sends Child upward and Parent downward, Child keeps going up, and Parent keeps
 * going down. Each walk stops at an area whose flags did not change or, on removal, where
 * CanRemove finds another source still holding the event.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Combines the functionality of the TimeClockEvent pseudo collection from Project and the Area assigned collection from TimeClockEvent.
    /// Every Area will contain an AreaTimeClockEventWrapper that manages the impacted TimeClockEvents.
    /// Keeps track of the Area that owns it.
    /// </summary>
    public class AreaTimeClockEventWrapper : IAreaTimeClockEventWrapper
    {
        /// <summary>
        /// Contains the set of impacted TimeClockEvents and for each one, the AffectedByType.
        /// One or more of the following AffectedByType can be set:
        /// Direct: Impacted directly by the TimeClockEvent (on Area's Assigned Areas Collection)
        /// Child: Impacted by an Area that is contained by this area.
        /// Parent: Impacted by an Area that contains this area.
        /// </summary>
        private Dictionary<TimeClockEvent, AffectedByType> timeClockEvents;

        /// <summary>
        /// The Area that owns this instance.
        /// </summary>
        private Area area;

        /// <summary>
        /// Gets the Area that owns this instance.
        /// </summary>
        public Area Area
        {
            get
            {
                return area;
            }
        }

        /// <summary>
        /// Gets the dictionary of impacted TimeClockEvents.
        /// When accessed, if the values are null, it will call LoadAffectingTimeClockEvents on the RootArea of the Area's Domain.
        /// If the values are still null afterwards, the list will be empty.
        /// </summary>
        private Dictionary<TimeClockEvent, AffectedByType> TimeClockEvents
        {
            get
            {
                // A null dictionary means this area has not been loaded. Loading always starts at
                // the root, so ancestors and descendants are loaded in the same pass and cascades
                // find their neighbours ready.
                if (timeClockEvents == null)
                {
                    this.Area.Domain.RootArea.AreaTimeClockEventWrapper.LoadAffectingTimeClockEvents();
                }

                // If the root pass did not reach this area, it starts with an empty dictionary
                // that later adds can fill.
                if (timeClockEvents == null)
                {
                    timeClockEvents = new Dictionary<TimeClockEvent, AffectedByType>();
                }

                return timeClockEvents;
            }
        }

        private IAreaTimeClockEventWrapper ParentAreaWrapper
        {
            get
            {
                // When the parent object is not an Area, null is returned and upward cascades stop
                // at this area.
                if (this.Area.BelridorParent is Area parentArea)
                {
                    return parentArea.AreaTimeClockEventWrapper;
                }

                return null;
            }
        }

        /// <summary>
        /// Initializes a new instance of the AreaTimeClockEventWrapper class.
        /// </summary>
        /// <param name="affectedArea">The Area that owns this instance.</param>
        public AreaTimeClockEventWrapper(Area affectedArea)
        {
            area = affectedArea;
        }

        /// <summary>
        /// Loads the TimeClockEvents that affect the area. Determines the TimeClockEvents assigned directly to the area and Cascades to child areas.
        /// </summary>
        public void LoadAffectingTimeClockEvents()
        {
            // The null check makes loading run once per area; later calls return at once.
            if (timeClockEvents == null)
            {
                // The dictionary is created before recursing. Children's Direct rows then cascade
                // upward as Child into it directly, instead of re-entering the lazy getter and
                // restarting the load from the root.
                timeClockEvents = new Dictionary<TimeClockEvent, AffectedByType>();

                // Children are loaded first, so when this area adds its own Direct rows, the
                // Parent cascade finds each child's dictionary already in place.
                foreach (Area impactedArea in this.Area.GetAreas())
                {
                    impactedArea.AreaTimeClockEventWrapper.LoadAffectingTimeClockEvents();
                }

                uint areaId = area.Id;

                // A new area has no stored rows and keeps only what cascades from its children
                // have put in.
                if (!area.IsNew)
                {
                    using IDBProvider dbReader = DataAccessManager.NewProjectProvider("sel_AreaTCEventMapByAreaID");
                    dbReader.Add("@InpAreaID", areaId);
                    var belridorDataReader = dbReader.ExecuteReader();

                    while (belridorDataReader.Read())
                    {
                        // Each mapping row goes through Add, so a directly assigned event also
                        // marks ancestors as Child and descendants as Parent.
                        var tc = TimeClockEvent.Fetch(belridorDataReader.GetUInt32("TimeClockEventID").Value);
                        Add(tc, AffectedByType.Direct);
                    }
                }
            }
        }

        /// <summary>
        /// Gets all TimeClockEvents that affect the area.
        /// </summary>
        /// <returns>The set of TimeClockEvents that affect the area.</returns>
        public ReadOnlyCollection<TimeClockEvent> GetAffectingTimeClockEvents()
        {
            // The keys are copied into a new list, so later changes to the dictionary do not show
            // in the returned collection.
            return TimeClockEvents.Keys.ToList().AsReadOnly();
        }

        /// <summary>
        /// Gets the TimeClockEvents that affect the area limited to the types affectedBy.
        /// </summary>
        /// <param name="affectedBy">Which of the types of AffectedByType should be allowed, Direct, Parent and/or Child.</param>
        /// <returns>The set of TimeClockEvents that affect the area limited to the types affectedBy.</returns>
        public ReadOnlyCollection<TimeClockEvent> GetAffectingTimeClockEvents(AffectedByType affectedBy)
        {
            // An event matches when any requested bit is set. For example, an entry of
            // Parent|Child is returned for a query of Direct|Child.
            return TimeClockEvents.Where(v => (v.Value & affectedBy) > 0).Select(s => s.Key).ToList().AsReadOnly();
        }

        /// <summary>
        /// Gets all the TimeClockEvents that are scheduled within the supplied dates.
        /// </summary>
        /// <param name="startDate">The start of the range.</param>
        /// <param name="endDate">The end of the range.</param>
        /// <returns>The set of TimeClockEvents that are scheduled within the supplied dates.</returns>
        public ReadOnlyCollection<TimeClockEvent> GetAffectingTimeClockEvents(DateTime startDate, DateTime endDate)
        {
            var parentAreaClockEvents = new List<TimeClockEvent>();

            bool matchFound;
            foreach (TimeClockEvent tcEvent in this.TimeClockEvents.Keys)
            {
                matchFound = false;

                if (tcEvent.IsScheduledByDay)
                {
                    // With both dates set, the event's span must enclose the whole query range.
                    // For an event running from day 10 to day 20, a query for days 12 to 15
                    // matches but a query for days 18 to 25 does not.
                    if (tcEvent.StartDate != null && tcEvent.EndDate != null)
                    {
                        if (tcEvent.StartDate.ToDateTime() <= startDate && tcEvent.EndDate.ToDateTime() >= endDate)
                        {
                            matchFound = true;
                        }
                    }
                    else
                    {
                        // A day-scheduled event lacking either date matches when an exception date
                        // falls within the range, both ends included.
                        matchFound =
                            tcEvent.ExceptionDateList.Dates.ToList().Exists(
                                date => date.ToDateTime() >= startDate && date.ToDateTime() <= endDate);
                    }

                    // A disable date inside the range also makes the event match, for both kinds
                    // of scheduling.
                    if (!matchFound)
                    {
                        matchFound =
                            tcEvent.DisableDateList.Dates.ToList().Exists(
                                date => date.ToDateTime() >= startDate && date.ToDateTime() <= endDate);
                    }
                }
                else
                {
                    // Events not scheduled by day match when an execution date falls within the
                    // range.
                    matchFound =
                        tcEvent.ExecutionDateList.Dates.ToList().Exists(
                            date => date.ToDateTime() >= startDate && date.ToDateTime() <= endDate);

                    if (!matchFound)
                    {
                        matchFound =
                            tcEvent.DisableDateList.Dates.ToList().Exists(
                                date => date.ToDateTime() >= startDate && date.ToDateTime() <= endDate);
                    }
                }

                if (matchFound)
                {
                    parentAreaClockEvents.Add(tcEvent);
                }
            }

            return parentAreaClockEvents.AsReadOnly();
        }

        /// <summary>
        /// Adds the flag value to the dictionary of affecting TimeClockEvents if it is not already set.
        /// </summary>
        /// <param name="timeClockEvent">The TimeClockEvent to add.</param>
        /// <param name="affectedBy">The type of affect.</param>
        /// <returns>True if the the dictionary has changed, otherwise false.</returns>
        private bool AddValue(TimeClockEvent timeClockEvent, AffectedByType affectedBy)
        {
            //If the key doesn't already exist, then add it
            if (!TimeClockEvents.ContainsKey(timeClockEvent))
            {
                TimeClockEvents.Add(timeClockEvent, affectedBy);
                return true;
            }

            //If the key already exists, check if the flag already exists, if not, add it.
            if ((TimeClockEvents[timeClockEvent] & affectedBy) != affectedBy)
            {
                // Example: an entry holding Parent that receives Child becomes Parent|Child and
                // returns true. Receiving Parent again returns false, which is what ends the
                // cascades in Add.
                TimeClockEvents[timeClockEvent] |= affectedBy;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Removes the flag value to the dictionary of affecting TimeClockEvents and removes the value of the timeClockEvent if it is nothing.
        /// </summary>
        /// <param name="timeClockEvent">The TimeClockEvent to remove.</param>
        /// <param name="affectedBy">The type of affect.</param>
        /// <returns>True if the the dictionary has changed, otherwise false.</returns>
        private bool RemoveValue(TimeClockEvent timeClockEvent, AffectedByType affectedBy)
        {
            //If the key and flag already exists, then remove the flag
            if (TimeClockEvents.ContainsKey(timeClockEvent) && (TimeClockEvents[timeClockEvent] & affectedBy) == affectedBy)
            {
                // Every requested bit must already be present. Removing Direct from Direct|Child
                // leaves Child and keeps the key; removing Child after that drops the key
                // entirely.
                TimeClockEvents[timeClockEvent] &= ~affectedBy;

                //If the flag is now nothing, then remove it all together
                if ((int)TimeClockEvents[timeClockEvent] == 0)
                {
                    TimeClockEvents.Remove(timeClockEvent);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds the TimeClockEvent with AffectedByType of Direct.
        /// </summary>
        /// <param name="timeClockEvent">The TimeClockEvent to add.</param>
        public void Add(TimeClockEvent timeClockEvent)
        {
            Add(timeClockEvent, AffectedByType.Direct);
        }

        /// <summary>
        /// Adds the TimeClockEvent with AffectedByType of affectedBy according to what is passed in.
        /// Cascades to parent and/or child areas if the flag contains AffectedByType.Parent and/or AffectedByType.Child.
        /// </summary>
        /// <param name="timeClockEvent">The TimeClockEvent to add.</param>
        /// <param name="affectedBy">The type of affect.</param>
        public void Add(TimeClockEvent timeClockEvent, AffectedByType affectedBy)
        {
            //If the value actually got added to the dictionary, else no need to do anything since it is already there.
            if (AddValue(timeClockEvent, affectedBy))
            {
                // The switch matches the exact value, so a combined value such as Direct|Parent is
                // stored but not cascaded.
                switch (affectedBy)
                {
                    case AffectedByType.Direct | AffectedByType.Child:
                        break;
                    //If impacting a parent or a child, cascade to the other parents/children also.
                    case AffectedByType.Parent:

                        // Parent travels only downward: each child records it and passes it on to
                        // its own children.
                        foreach (Area child in this.Area.GetAreas())
                        {
                            child.AreaTimeClockEventWrapper.Add(timeClockEvent, AffectedByType.Parent);
                        }

                        break;
                    case AffectedByType.Child:

                        // Child travels only upward, one parent at a time, until there is no
                        // parent wrapper or an ancestor already holds Child.
                        if (ParentAreaWrapper != null)
                        {
                            ParentAreaWrapper.Add(timeClockEvent, AffectedByType.Child);
                        }

                        break;
                    //Adding as a Direct affected, must pass Parent and Child to cascade after adding.
                    case AffectedByType.Direct:

                        // A direct assignment marks every ancestor as Child and every descendant
                        // as Parent. With Building > Floor > Room, adding an event directly to
                        // Floor gives Building Child and Room Parent.
                        if (ParentAreaWrapper != null)
                        {
                            ParentAreaWrapper.Add(timeClockEvent, AffectedByType.Child);
                        }

                        foreach (Area child in this.Area.GetAreas())
                        {
                            child.AreaTimeClockEventWrapper.Add(timeClockEvent, AffectedByType.Parent);
                        }

                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Adds the affected TimeClockEvents to the added Area.
        /// </summary>
        /// <param name="newArea">The newly added Area.</param>
        public void AddArea(Area newArea)
        {
            //Adds any TimeClockEvents from the newArea's list (which normally is empty) as a child.
            foreach (TimeClockEvent tc in newArea.AreaTimeClockEventWrapper.GetAffectingTimeClockEvents(AffectedByType.Direct | AffectedByType.Child))
            {
                // The new area's own Direct or Child events make this area a Child holder, and Add
                // with Child continues upward from here.
                this.Add(tc, AffectedByType.Child);
            }

            //Add all Direct, Parent active time clock events to the added Area as a Parent's affect
            foreach (var activeTimeClock in this.TimeClockEvents)
            {
                // Add with Parent cascades only downward into newArea's subtree, so this
                // dictionary is not changed while it is being enumerated.
                if ((activeTimeClock.Value & (AffectedByType.Direct | AffectedByType.Parent)) > 0)
                {
                    newArea.AreaTimeClockEventWrapper.Add(activeTimeClock.Key, AffectedByType.Parent);
                }
            }
        }

        /// <summary>
        /// Removes the TimeClockEvent completely.
        /// </summary>
        /// <param name="timeClockEvent">The TimeClockEvent to remove.</param>
        public void Remove(TimeClockEvent timeClockEvent)
        {
            Remove(timeClockEvent, AffectedByType.Direct);
        }

        /// <summary>
        /// Removes the flag value of affectedBy from the dictionary and cascades to parent and/or child areas as required.
        /// </summary>
        /// <param name="timeClockEvent">The TimeClockEvent to remove.</param>
        /// <param name="affectedBy">The type of affect to remove.</param>
        public void Remove(TimeClockEvent timeClockEvent, AffectedByType affectedBy)
        {
            // CanRemove is checked first, so a Child or Parent flag survives while another child
            // or the parent still supplies the event.
            if (this.CanRemove(timeClockEvent, affectedBy))
            {
                //If the value actually got removed to the dictionary, else no need to do anything since it is not there.
                if (RemoveValue(timeClockEvent, affectedBy))
                {

                    switch (affectedBy)
                    {
                        case AffectedByType.Direct | AffectedByType.Child:
                            break;
                        //If impacting a parent or a child, cascade to the other parents/children also.
                        case AffectedByType.Parent:

                            //Cascade to child areas
                            foreach (Area child in this.Area.GetAreas())
                            {
                                // Each child's CanRemove then confirms that this area no longer
                                // holds the event as Direct or Parent.
                                child.AreaTimeClockEventWrapper.Remove(timeClockEvent, AffectedByType.Parent);
                            }

                            break;
                        case AffectedByType.Child:

                            //Cascade to parent area
                            if (ParentAreaWrapper != null)
                            {
                                // The parent's CanRemove keeps its Child flag if any other child
                                // still holds the event as Direct or Child.
                                ParentAreaWrapper.Remove(timeClockEvent, AffectedByType.Child);
                            }

                            break;
                        //Removing as a Direct affected, must pass Parent and Child to cascade after removing.
                        case AffectedByType.Direct:

                            //If it is still a Child, don't cascade to the Parent.
                            if (!Contains(timeClockEvent, AffectedByType.Child))
                            {
                                //Cascade to parent area
                                if (ParentAreaWrapper != null)
                                {
                                    // When this area still holds the event as Child through a
                                    // descendant, ancestors keep their Child flag and are not
                                    // visited.
                                    ParentAreaWrapper.Remove(timeClockEvent, AffectedByType.Child);
                                }
                            }

                            //If it is still a Parent, don't cascade to the Child.
                            if (!Contains(timeClockEvent, AffectedByType.Parent))
                            {
                                //Cascade to child areas
                                foreach (Area child in this.Area.GetAreas())
                                {
                                    // Likewise, descendants keep their Parent flag while an
                                    // ancestor still supplies the event to this area.
                                    child.AreaTimeClockEventWrapper.Remove(timeClockEvent, AffectedByType.Parent);
                                }
                            }

                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Remove the removed Area from the dictionary of affecting TimeClockEvents.
        /// </summary>
        /// <param name="removedArea">The removed Area.</param>
        public void RemoveArea(Area removedArea)
        {
            //Removes any TimeClockEvents from the removedArea's list as a child.
            foreach (TimeClockEvent tc in removedArea.AreaTimeClockEventWrapper.GetAffectingTimeClockEvents(AffectedByType.Direct | AffectedByType.Child))
            {
                // Each of the removed area's Direct or Child events loses its Child flag here only
                // if CanRemove finds no other child still supplying it.
                this.Remove(tc, AffectedByType.Child);
            }

            //Remove all Direct, Parent active time clock events from the removed Area as a Parent's affect
            foreach (var activeTimeClock in this.TimeClockEvents)
            {
                if ((activeTimeClock.Value & (AffectedByType.Direct | AffectedByType.Parent)) > 0)
                {
                    // Remove with Parent cascades only downward into removedArea's subtree, so
                    // this dictionary is not changed during the loop.
                    removedArea.AreaTimeClockEventWrapper.Remove(activeTimeClock.Key, AffectedByType.Parent);
                }
            }
        }

        /// <summary>
        /// Determines if the TimeClockEvent can be removed if the affectedBy type is Child or Parent. Must assert that other children or the parent does not have the TimeClockEvent.
        /// </summary>
        /// <param name="timeClockEvent">The TimeClockEvent that is being evaluated.</param>
        /// <param name="affectedBy">The affectedType that is being evaluated.</param>
        /// <returns>True if the TimeClockEvent can be removed with the affectBY, otherwise false.</returns>
        public bool CanRemove(TimeClockEvent timeClockEvent, AffectedByType affectedBy)
        {
            switch (affectedBy)
            {
                case AffectedByType.Direct:
                    // Direct is always removable, because it comes from this area's own
                    // assignment.
                    return true;
                case AffectedByType.Child:
                    //Check that no child has it as a direct and/or child
                    foreach (Area child in this.Area.GetAreas())
                    {
                        // Example: Floor has children Room1 and Room2, both holding an event
                        // directly. When Room1 drops it, the cascade to Floor is refused because
                        // Room2 still holds it as Direct.
                        if (child.AreaTimeClockEventWrapper.Contains(timeClockEvent, AffectedByType.Direct | AffectedByType.Child))
                        {
                            return false;
                        }
                    }
                    return true;
                case AffectedByType.Parent:
                    //Check that the parent does not have it as a Direct and/or Parent.
                    return ParentAreaWrapper == null || !ParentAreaWrapper.Contains(timeClockEvent, AffectedByType.Direct | AffectedByType.Parent);
                default:
                    // Combined and other values are never removable here.
                    return false;
            }
        }

        /// <summary>
        /// Checks if the dictionary contains the timeClockEvent with the affectedBy.
        /// </summary>
        /// <param name="timeClockEvent">The TimeClockEvent to check.</param>
        /// <param name="affectedBy">The type of affect to check.</param>
        /// <returns>True if the dictionary contains the timeClockEvent with affectedBy, otherwise false.</returns>
        public bool Contains(TimeClockEvent timeClockEvent, AffectedByType affectedBy)
        {
            // Any overlapping bit counts here, unlike RemoveValue, which needs all requested bits
            // present.
            return TimeClockEvents.ContainsKey(timeClockEvent) && ((TimeClockEvents[timeClockEvent] & affectedBy) > 0);
        }
    }
}
