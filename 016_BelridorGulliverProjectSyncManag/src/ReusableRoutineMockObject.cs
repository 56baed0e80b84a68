/*
 * Represents a reusable timeclock routine in the comparison trees, tied to an exception schedule
 * node that carries the date it belongs to. When the routine is not in the live project, it joins
 * the tree under its parent timeclock node, and that node is created if needed. Syncing looks up
 * the live timeclock's exception for that date. If one exists, its routine takes this node's
 * domain id and is marked dirty; otherwise a new routine is added to the timeclock. Syncing and
 * reporting both go through AssociatedExceptionSchedule, which must be set before either runs, and
 * the routine never appears in reports itself.
 */
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.ProjectSyncManager
{
    public class ReusableRoutineMockObject : MockObject
    {
        /// <summary>
        /// Assigned only from property number 1 in SetProperty.
        /// </summary>
        private ExceptionScheduleType exceptionScheduleType;

        /// <summary>
        /// Gets or sets for Exception Schedule Mock Object
        /// </summary>
        internal ExceptionScheduleMockObject AssociatedExceptionSchedule { get; set; }

        /// <summary>
        /// List of the parents applicable for ReusableRoutineMockObject
        /// </summary>
        IList<ObjectType> parentObjectTypeList;
        /// <summary>
        /// Fetched anew by DomainObjectId on every read rather than cached. A null result leads to
        /// the add path in AddMockObjectToTreeStructure.
        /// </summary>
        internal ReusableRoutine UnderlyingDomainObject { get => ReusableRoutine.Fetch( DomainObjectId ); }

        /// <summary>
        /// Returns true if the mock object to be considered in report, otherwise returns false
        ///</summary>
        public override bool IsConfiguredForReport { get => false; }

        /// <summary>
        /// Constructor to initialize ReusableRoutineMockObject with given id and type
        /// </summary>
        /// <param name="objectId">ObjectId</param>
        /// <param name="objectType">ObjectType</param>
        public ReusableRoutineMockObject( uint objectId, ObjectType objectType,
                                                    uint parentId, ObjectType parentObjectType )
                                : base( objectId, objectType, parentId, parentObjectType )
        {
        }

        /// <summary>
        /// Gets the parent object types in the form of list.
        /// </summary>
        internal override IEnumerable<ObjectType> ParentObjectTypeList
        {
            get
            {
                // Lazily set to the timeclock type, the only parent this node accepts.
                if ( parentObjectTypeList == null )
                {
                    parentObjectTypeList = new List<ObjectType>() { ObjectType.TimeClock };
                }

                return this.parentObjectTypeList;
            }
        }

        /// <summary>
        /// Setting Exception Schedule Type
        /// </summary>
        /// <param name="propertyNumber">propertyNumber</param>
        /// <param name="propertyValue">propertyValue</param>
        internal override void SetProperty( uint propertyNumber, object propertyValue )
        {
            // Only property number 1 is handled. Its text is parsed, by name or number, into an
            // ExceptionScheduleType; other property numbers are ignored.
            switch ( propertyNumber )
            {
                case 1u:
                    exceptionScheduleType = (ExceptionScheduleType)Enum.Parse( typeof( ExceptionScheduleType ), propertyValue.ToString() );
                    break;
            }
        }

        internal override void ValidateState()
        {

        }

        internal override void ValidateChildObjects()
        {

        }

        internal override void ResetValidationState()
        {
            // Validity is the only state to reset, since the node keeps no children.
            IsValid = false;
        }

        internal override bool AddMockObjectToTreeStructure( MockObjectTreeType currentTreeType )
        {
            TimeClock parentTimeclock = null;

            // Three cases leave IsValid as it was: a RoutineEventAssociation node, a routine
            // already in the live project, and a parent timeclock that cannot be fetched.
            if ( this.ObjectType == ObjectType.RoutineEventAssociation )
            {
                // Will be Sinked with parent
            }
            else if ( this.UnderlyingDomainObject == null )
            {
                parentTimeclock = TimeClock.Fetch( (uint)this.ParentId.OldValue );
                if ( parentTimeclock != null )
                {
                    // the Timeclock MO will be added when the tree structure is validated from the associated Exception schedule MO
                    var timeclockMO = this.GetCurrentTreeHierarchy( currentTreeType ).FirstOrDefault(
                                                        mockObject => mockObject.DomainObjectId == parentTimeclock.Id ) as TimeclockMockObject;

                    // Reuses a timeclock node already in this tree. Otherwise it creates one for
                    // the live timeclock and its parent and adds it as a new tree in the current
                    // hierarchy.
                    if ( timeclockMO == null )
                    {
                        timeclockMO = MockObjectFactory.CreateMockObject( parentTimeclock.Id,
                                                                        ObjectType.TimeClock,
                                                                        parentTimeclock.BelridorParent.Id,
                                                                        parentTimeclock.BelridorParent.ObjectType ) as TimeclockMockObject;
                        this.MockObjectTrees.AddNewTreeToCurrentHierarchy( currentTreeType, timeclockMO );
                    }

                    // Add the child as the reusable routine for the timeclock
                    timeclockMO.AddChildInternal( ObjectType.ReusableRoutine, new TweakedProperty( TweakType.Added, null, this ) );
                    // The tree type is recorded and the node marked valid only after it is
                    // attached under the timeclock node.
                    CurrentTreeType = currentTreeType;
                    IsValid = true;
                }
            }
            return IsValid;
        }

        internal override void SyncState()
        {
            // Requires that ParentId.OldValue names a live timeclock. The associated schedule's
            // month, day and year then select the exception for that date.
            var timeclock = TimeClock.Fetch( (uint)ParentId.OldValue );

            // If the association type is "Routine" then check whether the associated routine event association is already present in the domain or not
            // If it is present then update the domain ids of the mock objects with the domain model routine event association.
            var associatedException = timeclock.Schedule.GetExceptionScheduleForDate( (int)this.AssociatedExceptionSchedule.Month,
                                                                                        (uint)this.AssociatedExceptionSchedule.Day,
                                                                                        (int)this.AssociatedExceptionSchedule.Year );
            if ( associatedException != null )
            {
                // updating the routine domain id 
                var routine = associatedException.AssociatedReusableRoutine;
                // Reuses the routine already linked to that exception by giving it this node's
                // domain id. The property-change calls then mark its event associations and the
                // exception's routine link dirty so they are written back.
                routine.UpdateDomainObjectId( this.DomainObjectId );
                // Update the DomainId of each of the RoutineEventAssociation object in the routine and notify so that
                // the idles will be deleted and new ones will be added for the routine event association.
                routine.GetChildRoutineEventAssociations().ToList().ForEach( routineEventAssociation =>
                {
                    routineEventAssociation.RaisePropertyChangeAndMarkDirty( "ParentId" );
                } );

                associatedException.RaisePropertyChangeAndMarkDirty( "AssociatedReusableRoutine" );
            }
            else
            {
                // Creating new routine
                var timeclockItem = timeclock.AddNewReusableRoutine();
                timeclockItem.UpdateDomainObjectId( this.DomainObjectId );
                base.SyncState();
            }
        }

        internal override void SyncChildObjectsState()
        {
            // Child syncing goes entirely through the associated exception schedule.
            AssociatedExceptionSchedule.SyncState();
        }

        internal override ReportInformation PrepareDataForReports()
        {
            // The exception schedule prepares its own report; this node's ReportDetails is
            // returned without additions.
            AssociatedExceptionSchedule.PrepareDataForReports();
            return ReportDetails;
        }

        internal override ProjectDomainObjectBase GetUnderlyingDomainObject()
        {
            return UnderlyingDomainObject;
        }

        internal override DomainObjectBase GetParentDomainObjectForTreeType( MockObjectTreeType treeType )
        {
            DomainObjectBase parentDomainObject = null;
            switch ( treeType )
            {
                case MockObjectTreeType.Timeclock:
                    parentDomainObject = TimeClock.Fetch( (uint)ParentId.OldValue );
                    break;
            }
            return parentDomainObject;
        }

        internal override void AddChildInternal( ObjectType childType, TweakedProperty childValue )
        {
            // No child objects for this mock object
        }

        internal override MockObject FindChildMockObject( uint mockObjectId )
        {
            MockObject mockObject = null;
            // Matches only itself, since the node holds no children.
            if ( mockObjectId.Equals( this.Id ) )
            {
                mockObject = this;
            }
            return mockObject;
        }
    }
}
