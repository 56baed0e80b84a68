/*
 * Shared base for time-clock schedule mocks that holds the tweaked date-list children and drives
 * their validation, syncing and reporting. Children arrive through AddChildInternal into
 * ChildDateList, each a TweakedProperty whose NewValue is a ScheduleDateListMockObject.
 * ValidateChildObjects validates and prunes that list. SyncChildObjectsState links added lists to
 * the schedule's own date-list objects, syncs updated ones and deletes removed ones.
 * PrepareDataForReports nests each child's report. Derived classes supply the stored schedule
 * through UnderlyingDomainObject and select the date-list slots through ScheduleType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;

namespace Belridor.Gulliver.ProjectSyncManager
{    
    /// <summary>
    /// The role of "TimeClockEventScheduleMockObject" is to act as the base class for "TimeclockEventScheduleByDayMockObject" 
    /// and "TimeclockEventScheduleByDateMockObject"
    /// </summary>
    public abstract class TimeClockEventScheduleMockObject : MockObject
    {
        #region Private Fields

        /// <summary>
        /// Both lists are created lazily on first read, so the properties never hand callers a null
        /// list.
        /// </summary>
        private IList<ObjectType> parentObjectTypeList;
        private List<TweakedProperty> childDateList;
        #endregion

        #region Public Properties

        /// <summary>
        /// This is a helper list used to access the list of tweaked child dates
        /// </summary>
        public List<TweakedProperty> ChildDateList
        {
            get
            {
                if (this.childDateList == null)
                {
                    this.childDateList = new List<TweakedProperty>();
                }
                return this.childDateList;
            }
        }
       
        #endregion

        #region constructor
        /// <summary>
        /// Constructs an object of TimeClockEventScheduleMockObject
        /// </summary>
        /// <param name="objectId">Id of the time clock event schedule object which is been instantiated.</param>
        /// <param name="objectType">Object type of the time clock event schedule object</param>
        /// <param name="parentId">Id of the parent (TimeClockEvent) object of the time clock event schedule object being instantiated</param>
        /// <param name="parentObjectType">Object type of the parent (TimeClockEvent) object of the time clock event schedule object which is been instantiated</param>
        protected TimeClockEventScheduleMockObject(uint objectId, ObjectType objectType, uint parentId, ObjectType parentObjectType)
            : base(objectId, objectType, parentId, parentObjectType)
        {
        }

        #endregion

        #region Internal Methods
        /// <summary>
        /// This abstract property updates and gets the mock object's underlying 
        /// domain object. This method queries DB and returns the updated domain 
        /// object. Custom validations gets re-run if there are any unsaved 
        /// changes in the mock object.        
        /// </summary>
        internal abstract TimeClockEventSchedule UnderlyingDomainObject { get; }

        /// <summary>
        /// This abstract property holds the time clock event schedule type value
        /// </summary>
        public abstract TimeclockEventScheduleType ScheduleType { get; }

        /// <summary>
        /// Provides a list of possible "Parent Type". This is provided for the purpose of 
        /// importing the database, when the "Parent Type" is unknown. Object always knows 
        /// its parent base type (Interface, Preset, Element etc.) and provides the list of 
        /// possible derived types (ContactInterface, VariableInterface, HvacInterface). 
        /// </summary>
        internal override IEnumerable<ObjectType> ParentObjectTypeList
        {
            // A schedule's parent is always a time-clock event, so the list holds that single
            // type.
            get
            {
                if (this.parentObjectTypeList == null)
                {
                    this.parentObjectTypeList = new List<ObjectType>()
                    {
                        ObjectType.TimeClockEvent
                    };
                }
                return this.parentObjectTypeList;
            }
        }

        /// <summary>
        /// This method gets the DomainObject to be used in GetUnderlyingDomainObject()
        /// </summary>
        internal override ProjectDomainObjectBase GetUnderlyingDomainObject()
        {
            return UnderlyingDomainObject;
        }

        /// <summary>
        /// Returns the parent domain object associated with the current mock object based on the current treetype for which the 
        /// transaction is requested
        /// </summary>
        /// <param name="treeType"></param>
        /// <returns></returns>
        internal override DomainObjectBase GetParentDomainObjectForTreeType(MockObjectTreeType treeType)
        {
            // The tree type is ignored: the parent is always the time-clock event fetched by the
            // original parent id in ParentId.OldValue.
            return TimeClockEvent.Fetch((uint)ParentId.OldValue);
        }

        /// <summary>
        /// Children objects that use this base mock for their internal working need to inherit this method and provide 
        /// the respective instruction set to add the children objects
        /// </summary>
        /// <param name="childType"></param>
        /// <param name="childValue"></param>
        internal override void AddChildInternal(ObjectType childType, TweakedProperty childValue)
        {
            // Only schedule date lists are kept; any other child type is dropped silently.
            switch (childType)
            {
                case ObjectType.DateList:
                    this.ChildDateList.Add(childValue);
                    break;
                default:
                    break;
            }
        }
        
        /// <summary>
        /// Finds the child MockObject having the mockObjectId passed and recursively checks the grand children as well
        /// </summary>
        /// <param name="mockObjectId"></param>
        /// <returns></returns>
        internal override MockObject FindChildMockObject(uint mockObjectId)
        {
            MockObject tweakedObject = null;
            // The object matches itself first; otherwise the search is passed to the base helper
            // over the date-list children.
            if (mockObjectId.Equals(this.DomainObjectId))
            {
                tweakedObject = this;
            }
            else
            {
                tweakedObject = this.FindChildMockObjectInList(this.ChildDateList, mockObjectId);
            }
            return tweakedObject;
        }

        /// <summary>
        /// The method identifies the validate Date List children and sets the IsValid flag accordingly.
        /// If there are no dateList children, then the validation passes as dates are optional. 
        /// </summary>
        internal override void ValidateChildObjects()
        {
            // An empty child list passes only for day schedules; for date schedules, the final Any
            // check sets IsValid to false.
            if ((ScheduleType == TimeclockEventScheduleType.ByDay) && (!this.ChildDateList.Any()))
            {
                // Day based schedules are allowed without dates,
                // since the days of the week define them.
                IsValid = true;
            }
            else
            {
                // The shared manager receives the child list plus ValidateScheduleDateList in two
                // callback slots, so each child date list has its own state checked; the third
                // slot is null.
                MockObjectValidationManager.ValidateAndRearrangeMockObjectTweaks(
                    this.ChildDateList,
                    this.ValidateScheduleDateList,
                    null,
                    this.ValidateScheduleDateList);

                // Added and updated children then validate their own dates. Deleted entries only
                // set this schedule's flag to true, and the final Any check replaces that value.
                this.ChildDateList.ForEach(dateList =>
                {
                    switch (dateList.TweakType)
                    {
                        case TweakType.Added:
                        case TweakType.Updated:
                        case TweakType.ForcedUpdate:
                            {
                                ((MockObject)dateList.NewValue).ValidateChildObjects(); break;
                            }
                        case TweakType.Deleted:
                            {
                                IsValid = true; break;
                            }
                        default:
                            break;
                    }
                });
                // Remove the date lists that failed validation
                this.ChildDateList.RemoveAll(dateList => !((MockObject)dateList.NewValue).IsValid);

                // Example: with three date lists of which one fails, two remain and IsValid is
                // true; if all three fail, the list is empty and the schedule is invalid.
                IsValid = this.ChildDateList.Any();
            }
        }

        /// <summary>
        /// This method resets the IsValid flag and also the validation state of 
        /// the child list. 
        /// </summary>
        internal override void ResetValidationState()
        {
            // The schedule stays invalid until the next validation pass, and each child is reset
            // too so no earlier result carries over.
            this.IsValid = false;
            this.ChildDateList.ForEach(mockObject=>
                {
                    (mockObject.NewValue as ScheduleDateListMockObject).ResetValidationState();
                });
        }

        /// <summary>
        /// The method identifies the child domain object(s) from the child mock object
        /// and calls the respective methods to sync-up the child state
        /// </summary>
        internal override void SyncChildObjectsState()
        {
            // Each child is handled by its tweak type; entries with None are synced as well.
            this.ChildDateList.ForEach(mockObject =>
            {
                ScheduleDateListMockObject childMockObject = mockObject.NewValue as ScheduleDateListMockObject;
                switch (mockObject.TweakType)
                {
                    case TweakType.Added:
                        {
                            // For an added list, the schedule's existing date-list object of the
                            // matching kind gets the mock's id before the child syncs. Day
                            // schedules offer disable and exception lists; date schedules offer
                            // disable and execution lists.
                            DateList newDateList = null;
                            switch (this.ScheduleType)
                            {
                                case TimeclockEventScheduleType.ByDay:
                                    {
                                        TimeClockEventScheduleByDay dayScheduleObject = (TimeClockEventScheduleByDay)this.UnderlyingDomainObject;
                                        switch ((DateListType)childMockObject.DateListType.NewValue)
                                        {
                                            case DateListType.TimeClockEventDisabledDates:
                                                newDateList = dayScheduleObject.DisableDateList;
                                                break;
                                            case DateListType.TimeClockEventExceptionDates:
                                                newDateList = dayScheduleObject.ExceptionDateList;
                                                break;
                                        }
                                        break;
                                    }
                                case TimeclockEventScheduleType.ByDate:
                                    {
                                        TimeClockEventScheduleByDate dateScheduleObject = (TimeClockEventScheduleByDate)this.UnderlyingDomainObject;
                                        switch ((DateListType)childMockObject.DateListType.NewValue)
                                        {
                                            case DateListType.TimeClockEventDisabledDates:
                                                newDateList = dateScheduleObject.DisableDateList;
                                                break;
                                            case DateListType.TimeClockEventExecutionDates:
                                                newDateList = dateScheduleObject.ExecutionDateList;
                                                break;
                                        }
                                        break;
                                    }
                            }

                            // Any other list type leaves newDateList null, so no id is changed,
                            // but the child still syncs.
                            if (newDateList != null)
                            {
                                newDateList.UpdateDomainObjectId(childMockObject.Id);
                            }                            
                            childMockObject.SyncState();
                            break;
                        }
                    case TweakType.None:
                    case TweakType.Updated:
                    case TweakType.ForcedUpdate:
                        {
                            childMockObject.SyncState();
                            break;
                        }
                    case TweakType.Deleted:
                        {
                            // A deleted list is removed from the database only if it still exists
                            // there.
                            if (childMockObject.UnderlyingDomainObject != null)
                            {
                                childMockObject.UnderlyingDomainObject.Delete();
                            }
                            break;
                        }
                    default:
                        break;
                }
            });
        }

        /// <summary>
        /// Prepares data for generation of project sync reports
        /// </summary>
        /// <returns>Report details collected from child mock objects</returns>
        internal override ReportInformation PrepareDataForReports()
        {
          
            // Each child's report is nested under this schedule together with the child's tweak
            // type.
            this.ChildDateList.ForEach(mockObject =>
            {
                ScheduleDateListMockObject scheduleDateListMockObject = mockObject.NewValue as ScheduleDateListMockObject;
                this.ReportDetails.AddChildReportDetails(
                    mockObject.TweakType,
                    scheduleDateListMockObject.PrepareDataForReports());
            });

            return this.ReportDetails;
        }

        /// <summary>
        /// This callback method is responsible for validating the ScheduleDateList object passed in any.
        /// </summary>
        /// <param name="scheduleDateListMockObkect"></param>
        private void ValidateScheduleDateList(MockObject scheduleDateListMockObkect)
        {
            // Callback for the validation manager; it runs only the child's own state checks.
            scheduleDateListMockObkect.ValidateState();
        }
        #endregion
    }
}
