/*
 * Builds a schedule exception received from the controls, either repeating yearly or tied to one
 * year. SetProperty collects the day, month, year and the id of the reusable routine it runs.
 * AddMockObjectToTreeStructure then links it to a valid ReusableRoutineMockObject among the
 * parents received from the processor. SyncState adds a new exception schedule to the parent
 * schedule, copies the date into it and assigns it to the routine. The exception type is chosen
 * from the year. There is no underlying domain object and no child object.
 */
namespace Belridor.Gulliver.ProjectSyncManager
{
    using System.Collections.Generic;
    using System.Linq;
    using DomainObjects;
    using Infrastructure.DomainObjectFramework;
    using Infrastructure.Utilities.AstronomicUtilities;

    public class ExceptionScheduleMockObject : MockObject
    {
        /// <summary>
        /// The parent object types that are referred during the tweaking process.
        /// </summary>
        private IList<ObjectType> parentObjectTypeList;

        /// <summary>
        /// Day of month as received, 0 until SetProperty supplies it.
        /// </summary>
        public byte Day
        {
            get; set;
        }

        public MonthOfYear Month
        {
            get; set;
        }

        /// <summary>
        /// A year of 0 marks the exception as repeating every year; any other value ties it to that
        /// year.
        /// </summary>
        public ushort Year
        {
            get; set;
        }

        /// <summary>
        /// This id is used both to find the parent mock and to fetch the domain routine in
        /// SyncState. It must be set before AddMockObjectToTreeStructure runs, or no parent can
        /// match.
        /// </summary>
        public uint AssociatedReusableRoutineId
        {
            get; set;
        }

        /// <summary>
        /// Constructs a new instance of the <see cref="ExceptionScheduleMockObject"/> class.
        /// Initializes all properties using parameters.
        /// </summary>
        /// <param name="objectId">
        /// Object id of exception schedule.
        /// </param>
        /// <param name="objectType">
        /// Object type of exception schedule.
        /// </param>
        /// <param name="parentId">
        /// Id of the parent.
        /// </param>
        /// <param name="parentObjectType">
        /// Object type of the parent.
        /// </param>
        public ExceptionScheduleMockObject(uint objectId, ObjectType objectType, uint parentId, ObjectType parentObjectType)
            : base(objectId, objectType, parentId, parentObjectType)
        {
        }

        /// <summary>
        /// Gets the parent of the exception schedule.
        /// </summary>
        internal override IEnumerable<ObjectType> ParentObjectTypeList => this.parentObjectTypeList ??= new List<ObjectType>
                                                                                                         {
                                                                                                             ObjectType.ReusableRoutine
                                                                                                         };

        /// <summary>
        /// Method to tweak attributes of exception schedule.
        /// </summary>
        /// <param name="propertyNumber">
        /// Property number which is passed.
        /// </param>
        /// <param name="propertyValue">
        /// Value which is sent for tweak.
        /// </param>
        internal override void SetProperty(uint propertyNumber, object propertyValue)
        {
            // Unknown property numbers are ignored without error.
            switch (propertyNumber)
            {
                case (uint)ExceptionScheduleField.AstronomicMonth:
                    {
                        // Enum.Parse accepts either a member name or a numeric string, and throws
                        // ArgumentException for text that is neither.
                        this.Month = (MonthOfYear)System.Enum.Parse(typeof(MonthOfYear), propertyValue.ToString());
                        break;
                    }

                case (uint)ExceptionScheduleField.AstronomicDayOfMonth:
                    {
                        // Convert.ToByte throws OverflowException for values outside 0 to 255.
                        this.Day = System.Convert.ToByte(propertyValue);
                        break;
                    }

                case (uint)ExceptionScheduleField.ReusableRoutine:
                    {
                        this.AssociatedReusableRoutineId = System.Convert.ToUInt32(propertyValue);
                        break;
                    }

                case (uint)ExceptionScheduleField.Year:
                    {
                        // Convert.ToUInt16 accepts 0 to 65535; 0 later selects the yearly type.
                        this.Year = System.Convert.ToUInt16(propertyValue);
                        break;
                    }

                default:
                    return;
            }
        }

        /// <summary>
        /// Method to add exception schedule to parent.
        /// </summary>
        /// <param name="currentTreeType">
        /// Type of the current tree.
        /// </param>
        /// <returns>
        /// Returns exception schedule validity.
        /// </returns>
        internal override bool AddMockObjectToTreeStructure(MockObjectTreeType currentTreeType)
        {
            // Picks the first received parent that is valid and whose DomainObjectId equals
            // AssociatedReusableRoutineId. A match of any other mock type becomes null through
            // `as`.
            var parentObject = this.ParentObjectsReceivedFromProcessor.FirstOrDefault(mockObject => mockObject.IsValid && mockObject.DomainObjectId == this.AssociatedReusableRoutineId) as ReusableRoutineMockObject;

            if (parentObject != null)
            {
                // The routine mock keeps a reference to this exception. IsValid turns true only
                // here; with no matching parent it keeps its earlier value.
                parentObject.AssociatedExceptionSchedule = this;
                this.IsValid = true;
                this.CurrentTreeType = currentTreeType;
            }

            return this.IsValid;
        }

        /// <summary>
        /// Method to update attributes of exception schedule in domain layer.
        /// </summary>
        internal override void SyncState()
        {
            // A new exception schedule is always created on the schedule named by the old ParentId
            // value, then given this mock's domain object id.
            var schedule = Schedule.Fetch((uint)this.ParentId.OldValue);
            var exceptionSchedule = schedule.AddNewExceptionSchedule();
            exceptionSchedule.UpdateDomainObjectId(this.DomainObjectId);

            exceptionSchedule.DayOfMonth = this.Day;
            exceptionSchedule.Month = this.Month;
            exceptionSchedule.Year = this.Year;

            // The routine is fetched by the associated id, not by ParentId, and is assigned the
            // new exception.
            var reusableRoutine = ReusableRoutine.Fetch(this.AssociatedReusableRoutineId);
            reusableRoutine.AssignExceptionSchedule(exceptionSchedule);
            // Year 0 gives Yearly with 0. Any other year, for example 1, gives YearSpecific with
            // that same value.
            if (this.Year == 0)
            {
                reusableRoutine.SetExceptionScheduleType(ExceptionScheduleType.RepeatAnnually, 0);
            }
            else
            {
                reusableRoutine.SetExceptionScheduleType(ExceptionScheduleType.DifferentForEachYear, this.Year);
            }

            // The base sync runs only after the domain schedule and routine have been updated.
            base.SyncState();
        }

        /// <summary>
        /// Child objects of exception schedule doesn't require sync.
        /// </summary>
        internal override void SyncChildObjectsState()
        {
        }

        /// <summary>
        /// Exception schedule doesn't have an underlying domain object.
        /// </summary>
        /// <returns>Returns null.</returns>
        internal override ProjectDomainObjectBase GetUnderlyingDomainObject() => null;

        /// <summary>
        /// Gets underlying domain object based on parent tree type.
        /// </summary>
        /// <param name="treeType">
        /// Parent object type.
        /// </param>
        /// <returns>
        /// Parent domain object.
        /// </returns>
        internal override DomainObjectBase GetParentDomainObjectForTreeType(MockObjectTreeType treeType)
        {
            // Every tree type resolves to the reusable routine named by the old ParentId value.
            return ReusableRoutine.Fetch((uint)this.ParentId.OldValue);
        }

        internal override MockObject FindChildMockObject(uint mockObjectId)
        {
            MockObject mockObject = null;

            // The exception has no children, so only its own Id matches; any other id returns
            // null.
            if (mockObjectId.Equals(this.Id))
            {
                mockObject = this;
            }

            return mockObject;
        }

        /// <summary>
        /// Does nothing, as child mock object doesn't exist.
        /// </summary>
        internal override void AddChildInternal(ObjectType childType, TweakedProperty childValue)
        {
        }
    }
}
