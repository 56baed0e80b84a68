/*
 * Holds the incoming changes for the project's single root time clock and its scheduled events,
 * and applies them. Event tweaks collected through AddChildInternal go through
 * ValidateChildObjects, which pairs and validates add, delete and update tweaks, gives clashing
 * names a generated one, validates each event and drops invalid ones. The object is valid only
 * when at least one event tweak survives. SyncChildObjectsState then writes the accepted tweaks to
 * the TimeClock fetched from DomainObjectId, creating new events through the UI dispatcher.
 * PrepareDataForReports turns the same list into report entries, and reusable-routine tweaks are
 * only located and synced, never validated here.
 */
using System.Linq;
using System.Windows;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System.Collections.Generic;
using System;
using Microsoft.Extensions.Logging;

namespace Belridor.Gulliver.ProjectSyncManager
{
    [BelridorLogging]
    public class TimeclockMockObject : MockObject
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        #region Member Variables
        /// <summary>
        /// Tweaks for child timeclock events; each NewValue is expected to be a
        /// TimeclockEventMockObject, since every loop below casts to that type.
        /// </summary>
        private List<TweakedProperty> childTimeclockEvents;
        /// <summary>
        /// Number of events in the project when this object was built, lowered by one for each
        /// delete tweak accepted in ValidateDeleteTimeclockEvent.
        /// </summary>
        private int totalTimeclockEvents;

        private const int MaxNumberOfTimeclockEvents = 100;
        /// <summary>
        /// Tweaks for child reusable routines, each NewValue a ReusableRoutineMockObject; they are
        /// synced and searched but not validated here.
        /// </summary>
        private List<TweakedProperty> childReusableRoutines;

        private IList<ObjectType> parentObjectTypeList;
        #endregion

        #region Constructor
        public TimeclockMockObject(uint objectId, ObjectType objectType, uint parentId, ObjectType parentObjectType)
            : base(objectId, objectType, parentId, parentObjectType)
        {
            // When the project has no time clock yet, the count stays at zero.
            if (UnderlyingDomainObject != null)
                totalTimeclockEvents = UnderlyingDomainObject.GetChildTimeClockEvents().Count;
        }
        #endregion

        #region Properties

        public List<TweakedProperty> ChildReusableRoutines
        {
            get
            {
                if (childReusableRoutines == null)
                {
                    childReusableRoutines = new List<TweakedProperty>();
                }
                return childReusableRoutines;
            }
        }

        public List<TweakedProperty> ChildTimeclockEvents
        {
            get
            {
                if (childTimeclockEvents == null)
                {
                    childTimeclockEvents = new List<TweakedProperty>();
                }
                return childTimeclockEvents;
            }
            // Stores a copy of the given sequence, so the lists returned by the validation manager
            // become this object's own list.
            private set
            {
                childTimeclockEvents = value.ToList();
            }
        }

        /// <summary>
        /// Looked up again from DomainObjectId on every access rather than cached; the code treats
        /// null as a project that has no time clock yet.
        /// </summary>
        private TimeClock UnderlyingDomainObject
        {
            get
            {
                return TimeClock.Fetch(DomainObjectId);
            }
        }

        public override bool IsConfiguredForReport { get { return false; } }

        #endregion

        #region Overriden Methods

        /// <summary>
        /// The time clock is the root of every tree type, so its only parent type is GulliverRoot.
        /// </summary>
        internal override bool GetIsRootMockObject(MockObjectTreeType currentTreeType)
        {
            return true;
        }

        internal override IEnumerable<ObjectType> ParentObjectTypeList
        {
            get
            {
                if (parentObjectTypeList == null)
                {
                    parentObjectTypeList = new List<ObjectType>() { ObjectType.Project };
                }
                return parentObjectTypeList;
            }
        }

        internal override void ValidateState()
        { 
            //For a given project only one root timeclock object is allowed and there is no scope for addition/deletion of this object as of now.
            //Timeclock is not allowed to assign to other objects
        }

        internal override void ValidateChildObjects()
        {
            // Validate the timeclock events object tweaks.
            // We expect only 0 or '2' timeclock event tweaks in the list.
            // If we get 2 timeclock event tweaks in the list, one will be deletion and other addition.
            // Or if we get an update tweak, the two timeclock event tweaks in the list will be the same, i.e. same domain object id.
            // In both the cases update both the timeclock event tweak's IsValid state.
            ChildTimeclockEvents = MockObjectValidationManager.ValidateAndRearrangeMockObjectTweaks(ChildTimeclockEvents,
                ValidateAddTimeclockEvent, ValidateDeleteTimeclockEvent, ValidateUpdateTimeclockEvent);

            // Validate Timeclock event name uniqueness.
            ChildTimeclockEvents = MockObjectValidationManager.ValidateMockObjectsForNameUniqueness(ChildTimeclockEvents,
                UnderlyingDomainObject.GetChildTimeClockEvents().Cast<DomainObjectBase>().ToList(), GetNextTimeclockEventName);

            // After renaming, each surviving add or update tweak validates its own event's
            // children, while a delete tweak marks this time clock valid.
            ChildTimeclockEvents.ForEach(timeclockEventTweak =>
            {
                switch (timeclockEventTweak.TweakType)
                {
                    case TweakType.Added:
                    case TweakType.Updated:
                    case TweakType.ForcedUpdate:
                        (timeclockEventTweak.NewValue as TimeclockEventMockObject).ValidateChildObjects();
                        break;
                    case TweakType.Deleted:
                        IsValid = true;
                        break;
                }
            });

            // Drops every tweak whose event failed validation; this runs after the loop, so the
            // list is not changed while ForEach enumerates it.
            ChildTimeclockEvents.RemoveAll(timeclockEventTweak => !(timeclockEventTweak.NewValue as TimeclockEventMockObject).IsValid);

            // Valid only if some event tweak is left, e.g. three tweaks that were all rejected
            // leave an empty list and IsValid false.
            if (ChildTimeclockEvents.Count > 0)
            {
                IsValid = true;
            }
            else
            {
                IsValid = false;
            }
        }

        /// <summary>
        /// Clears this object's flag and each event's flag, so a later ValidateChildObjects starts
        /// from a fresh state.
        /// </summary>
        internal override void ResetValidationState()
        {
            IsValid = false;
            ChildTimeclockEvents.ForEach(mockObject =>
            {
                (mockObject.NewValue as TimeclockEventMockObject).ResetValidationState();
            });
        }


        /// <summary>
        /// Value tweaks addressed to the time clock itself are ignored; only child events carry
        /// changes.
        /// </summary>
        internal override void MergeValueTweak(SyncedObject syncObject)
        {
        }

        /// <summary>
        /// Registers this object as the root of a new tree of the given type and always reports
        /// success.
        /// </summary>
        internal override bool AddMockObjectToTreeStructure(MockObjectTreeType currentTreeType)
        {
            MockObjectTrees.AddNewTreeToCurrentHierarchy(currentTreeType, this);
            CurrentTreeType = currentTreeType;
			IsValid = true;
            return IsValid;
        }

        internal override void SyncState()
        {
            //For a given project only one root timeclock object is allowed and there is no scope for addition/deletion of this object as of now.
            //Timeclock is not allowed to assign to other objects
            base.SyncState();
        }

        /// <summary>
        /// Reusable routines are synced first, then each event tweak is applied according to its
        /// tweak type.
        /// </summary>
        internal override void SyncChildObjectsState()
        {
            ChildReusableRoutines.ForEach(mockObjectTweak => (mockObjectTweak.NewValue as ReusableRoutineMockObject).SyncState());
            ChildTimeclockEvents.ForEach(mockObject =>
            {
                TimeclockEventMockObject timeClockEventMockObject = (mockObject.NewValue as TimeclockEventMockObject);
                switch (mockObject.TweakType)
                {
                    case TweakType.Added:
                        {
                            // Add a new Timeclock Event.
                            UtilityFunctions.RunOnUIThread(Application.Current?.Dispatcher, () =>
                            {
                                // Domain changes are made through the UI dispatcher at normal
                                // priority. The new event takes its offset, its time of day and
                                // the schedule type of its first schedule tweak; First() throws if
                                // there is no schedule tweak, so an added event needs at least
                                // one. The boolean argument is true when the product type cannot
                                // support non-default timeclock modes.
                                TimeClockEvent timeclockEvent = UnderlyingDomainObject.AddNewTimeClockEvent(Convert.ToInt32(timeClockEventMockObject.Offset.NewValue), Convert.ToUInt32(timeClockEventMockObject.TimeOfDay.NewValue),
                                    null, !GulliverConfiguration.Instance.ProductType.CanSupportNonDefaultTimeclockModes(),
                                    ((TimeClockEventScheduleMockObject)timeClockEventMockObject.ChildTimeClockEventSchedules.First().NewValue).ScheduleType);
                                try
                                {
                                    // A name rejected by pre-validation is logged and the event
                                    // keeps whatever name AddNewTimeClockEvent gave it; the event
                                    // itself is not removed.
                                    timeclockEvent.Name = (string)timeClockEventMockObject.Name.NewValue;
                                }
                                catch (PreValidationException exception)
                                {
                                    Log.LogError(exception);
                                    // Do nothing. If there is an error during sync due to tweak modification, 
                                    // the sync error will be logged in the log files and shown in the log box.
                                }
                                // The domain id is set to the mock object's Id before the children
                                // are synced, so lookups by that id find this new event.
                                timeclockEvent.UpdateDomainObjectId(timeClockEventMockObject.Id);
                                timeClockEventMockObject.SyncChildObjectsState();
                            }, System.Windows.Threading.DispatcherPriority.Normal);
                        }
                        break;
                    case TweakType.Deleted:
                        {
                            //Delete event tweaks doesn not have Domain Object reference
                            if (timeClockEventMockObject.UnderlyingDomainObject != null)
                            {
								timeClockEventMockObject.UnderlyingDomainObject.Delete();
                            }
                            //In case of delete we don't need to do anything else.
                            //Since the underlying timeclock event being deleted will have its own child objects, there is
                            //no need to sync the child objects
                        }
                        break;
                    // Untouched and updated events sync their own properties and children.
                    case TweakType.None:
                    case TweakType.Updated:
                    case TweakType.ForcedUpdate:
                        timeClockEventMockObject.SyncState();
                        break;
                }
            });
        }

        internal override ReportInformation PrepareDataForReports()
        {
            //UnderlyingDomainObject being null means previously there were no timeclocks in the current project.
            //So one will be created.
            if (UnderlyingDomainObject != null)
            {
                // Without an existing time clock, the report entry keeps its default display name.
                ReportDetails.DisplayName = UnderlyingDomainObject.DisplayName;
            }

            ChildTimeclockEvents.ForEach(mockObject =>
            {
                TimeclockEventMockObject timeclockMockObject = mockObject.NewValue as TimeclockEventMockObject;
                // If there is an update timeclock event preceeded by a delete timeclock event, then discard the update Timeclock event.
                if (mockObject.TweakType == TweakType.Updated || mockObject.TweakType == TweakType.ForcedUpdate)
                {
                    // If there is a delete timeclock event preceeding the update timeclock event mockObject being iterated, then do not add as a child to the report.
                    if (ChildTimeclockEvents.Any(tweakObject => tweakObject.TweakType == TweakType.Deleted && (tweakObject.NewValue as MockObject).DomainObjectId == timeclockMockObject.DomainObjectId))
                    {
                        // An update tweak whose DomainObjectId also has a Deleted tweak in the
                        // list is left out, e.g. Deleted id 8 together with Updated id 8 reports
                        // only the deletion.
                        return;
                    }
                    else
                    {
                        ReportDetails.AddChildReportDetails(mockObject.TweakType, timeclockMockObject.PrepareDataForReports());
                    }
                }
                else
                {
                    // Added, Deleted and None tweaks are always reported.
                    ReportDetails.AddChildReportDetails(mockObject.TweakType, timeclockMockObject.PrepareDataForReports());
                }
            });
            return ReportDetails;
        }

        internal override ProjectDomainObjectBase GetUnderlyingDomainObject()
        {
            return UnderlyingDomainObject;
        }

        /// <summary>
        /// Null, because the time clock has no parent domain object in any tree.
        /// </summary>
        internal override DomainObjectBase GetParentDomainObjectForTreeType(MockObjectTreeType treeType)
        {
            return null;
        }

        /// <summary>
        /// Child tweaks of any other object type are silently ignored.
        /// </summary>
        internal override void AddChildInternal(ObjectType childType, TweakedProperty childValue)
        {
            if (childType == ObjectType.ReusableRoutine)
            {
                ChildReusableRoutines.Add(childValue);
            }
            else if (childType == ObjectType.TimeClockEvent)
            {
                ChildTimeclockEvents.Add(childValue);
            }
        }

        /// <summary>
        /// Matches this object first, then searches the event tweaks, and only if nothing is found
        /// there the reusable routine tweaks; returns null when the id is in neither list.
        /// </summary>
        internal override MockObject FindChildMockObject(uint mockObjectId)
        {
            MockObject returnMockObject = null;
            if (mockObjectId.Equals(Id))
            {
                returnMockObject = this;
            }
            else
            {
                returnMockObject = FindChildMockObjectInList(ChildTimeclockEvents, mockObjectId);

                if (returnMockObject == null)
                {
                    returnMockObject = FindChildMockObjectInList(ChildReusableRoutines, mockObjectId);
                }
            }
            return returnMockObject;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Builds the next automatic name: the localized base text, a space if that text is not
        /// empty, and a number padded to three digits.
        /// </summary>
        private string GetNextTimeclockEventName()
        {
            string newTimeclockEventNameBaseString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.STRING_ID_TIMECLOCK_EVENT_EDIT_SCREEN_TIMECLOCK_EVENT_NAME);
            if (newTimeclockEventNameBaseString.Length > 0)
                newTimeclockEventNameBaseString += " ";

            uint newIndexValue = 0;
            // One slot per existing event plus one per added or updated tweak, which is enough for
            // every name scanned below; slots left for names without the base prefix and a number
            // stay zero.
            uint[] sortedNums = new uint[UnderlyingDomainObject.GetChildTimeClockEvents().Count +
                ChildTimeclockEvents.Count(tweak => tweak.TweakType == TweakType.Added || tweak.TweakType == TweakType.Updated || tweak.TweakType == TweakType.ForcedUpdate)];

            uint sortedNumListInsertionIndex = 0;
            // Existing names and the new names of pending add and update tweaks are both scanned,
            // so a generated name clashes with neither.
            List<string> currentNames = UnderlyingDomainObject.GetChildTimeClockEvents().Select(domainObject => domainObject.Name).ToList();
            IEnumerable<string> nextNames = ChildTimeclockEvents.Where(tweak => tweak.TweakType == TweakType.Added || tweak.TweakType == TweakType.Updated ||
                tweak.TweakType == TweakType.ForcedUpdate).Select(tweak => (tweak.NewValue as TimeclockEventMockObject).Name.NewValue.ToString());

            // Before adding "Timeclock Event " it checks the maximmum used auto-generated number (item number) and uses the next one to add the new Timeclock Event 
            // (e.g.: If Timeclock Event 005 is the maximum number out of all the existing Timeclock Event numbers, it uses Timeclock Event 006 as the new Timeclock Event's name) 
            // or, if the maximum number is already the largest possible value,
            // It finds the first unused number by sorting the existing Timeclock Event numbers.
            foreach (string name in currentNames.Concat(nextNames))
            {
                // calling uint.tryparse(name.substring{"Timeclock Event".length) returns true if name = "Timeclock Event 001" is passed. 
                // Out result of the uint.tryparse(name.substring{"Timeclock Event".length) will be 1.

                if (name.StartsWith(newTimeclockEventNameBaseString, StringComparison.CurrentCultureIgnoreCase) &&
                    (uint.TryParse(name.Substring(newTimeclockEventNameBaseString.Length), out uint suffixedId)))
                {
                    // Tracks the largest suffix, e.g. names ending 004, 012 and 007 give 12, so
                    // the result ends in 013. Matching ignores case and the rest of the name must
                    // parse as a uint, so a name with extra text after the number is skipped.
                    if (suffixedId > newIndexValue)
                        newIndexValue = suffixedId;
                    sortedNums[sortedNumListInsertionIndex++] = suffixedId;
                }
            }

            // A gap is searched for only when the largest suffix is uint.MaxValue, because
            // incrementing it would overflow.
            if (newIndexValue == UInt32.MaxValue)
            {
                // Sorting is required if the maximum number is already MaxValue.
                Array.Sort(sortedNums);
                uint lastid = 0;
                // After sorting, any zero slots come first and leave lastid at 0; the first step
                // larger than one gives lastid + 1, e.g. 0, 1, 2, 5 gives 3. If there is no gap,
                // the result stays MaxValue.
                for (uint i = 0; i < sortedNums.LongLength; i++)
                {
                    if ((sortedNums[i] - lastid) > 1)
                    {
                        // this is the first unused case
                        newIndexValue = lastid + 1;
                        break;
                    }

                    lastid = sortedNums[i];
                }
            }
            else
            {
                //Increment the max number.
                newIndexValue++;
            }
            // The 000 format pads to at least three digits, e.g. 13 becomes 013 while 1000 stays
            // 1000.
            return newTimeclockEventNameBaseString + newIndexValue.ToString(new String('0', 3), I18NManager.CurrentCulture);
        }

        /// <summary>
        /// Callback for ValidateAndRearrangeMockObjectTweaks; add and update tweaks both defer to
        /// the event's own ValidateState.
        /// </summary>
        private void ValidateUpdateTimeclockEvent(MockObject timeclockEventMockObject)
        {
            timeclockEventMockObject.ValidateState();   //Resets and validates all the updates
        }

        /// <summary>
        /// A deletion needs no checks: it is accepted outright and the tracked event count drops by
        /// one.
        /// </summary>
        private void ValidateDeleteTimeclockEvent(MockObject timeclockEventMockObject)
        {
            timeclockEventMockObject.IsValid = true;
            totalTimeclockEvents--;
        }

        private void ValidateAddTimeclockEvent(MockObject timeclockEventMockObject)
        {
            if (totalTimeclockEvents >= MaxNumberOfTimeclockEvents)
            {
                timeclockEventMockObject.IsValid = false;
                return;
            }
            timeclockEventMockObject.ValidateState();   //Validates the updates
            if (timeclockEventMockObject.IsValid)
                totalTimeclockEvents++;
        }
        #endregion
    }
}
