/*
 * Defines the abstract base for controllers that hold at most one assigned zonable and an optional
 * DALI emergency test group. Both references start empty and are filled on demand: the zonable
 * association is built on first access and queries the project store only for saved controllers.
 * The test group sits in a lazy-load wrapper that is created the first time a group is set. Public
 * assign and unassign calls wrap the change in a command, while the internal overrides change the
 * association directly. Unassigning a daylightable zonable also releases its daylighting sensors
 * from the link, unless another daylightable on that link still uses them.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Linq;

namespace Belridor.Gulliver.DomainObjects
{
    public abstract class ZonableControllerBase : ProjectDomainObjectBase
    {
        /// <summary>
        /// Stays null until a group is first set or loaded; a null field reads as "no group".
        /// </summary>
        protected ReferenceLazyLoad<uint, ObjectType, DaliEmergencyTestGroup> daliEmergencyTestGroupAssignedTo;

        /// <summary>
        /// Do not read this field directly. Go through AssignedZonableRef, which creates the
        /// association on first use.
        /// </summary>
        private Association<IZonable, ZonableControllerBase> assignedZonableRef;

        protected ZonableControllerBase():base()
        {
        }

        protected ZonableControllerBase(ObjectType objectType, string name, ProjectDomainObjectBase parent):base(objectType, name, parent)
        {
        }

        /// <summary>
        /// Gets the associated <see cref="DaliEmergencyTestGroup"/> for this zonable object.
        /// </summary>
        public DaliEmergencyTestGroup DaliEmergencyTestGroupAssignedTo
        {
            get
            {
                return LazyLoadedDaliEmergencyTestGroupAssignedTo;
            }
        }

        /// <summary>
        /// The getter returns null while no wrapper exists. The setter reuses the existing wrapper,
        /// so a later change replaces the wrapped value instead of the wrapper.
        /// </summary>
        protected DaliEmergencyTestGroup LazyLoadedDaliEmergencyTestGroupAssignedTo
        {
            get
            {
                return daliEmergencyTestGroupAssignedTo?.Value;
            }

            set
            {
                if (daliEmergencyTestGroupAssignedTo != null)
                {
                    daliEmergencyTestGroupAssignedTo.Value = value;
                }
                else
                {
                    // The first assignment, including an assignment of null, creates the wrapper
                    // around the given object.
                    daliEmergencyTestGroupAssignedTo = new ReferenceLazyLoad<uint, ObjectType, DaliEmergencyTestGroup>(value);
                }
            }
        }
        /// <summary>
        /// Gets the zonable assigned to the controller.
        /// </summary>
        public IZonable AssignedZonable
        {
            get
            {
                return AssignedZonableRef.AssociationItem;
            }
        }

        /// <summary>
        /// Building the association on first access means callers never get null here, even before
        /// any database fetch.
        /// </summary>
        internal Association<IZonable, ZonableControllerBase> AssignedZonableRef
        {
            get 
            {
                if (assignedZonableRef == null)
                {
                    CreateAssignedZonable();
                }
                return assignedZonableRef; 
            }
        }
        /// <summary>
        /// Returns null when the parent is not a DomainDeviceBase or has no communications master
        /// device.
        /// </summary>
        public virtual DomainDeviceBase CommunicationsMasterDevice
        {
            get
            {
                // ask the parent device for its communications master device
                return (this.BelridorParent as DomainDeviceBase)?.CommunicationsMasterDevice;
            }
        }

        protected DaliEmergencyTestGroup GetAssociatedDaliEmergencyTestGroup()
        {
            return LazyLoadedDaliEmergencyTestGroupAssignedTo;
        }

        /// <summary>
        /// The equality check makes assigning the current group a no-op, so it raises no property
        /// change and does not mark the object dirty.
        /// </summary>
        protected void SetAssociatedDaliEmergencyTestGroup(DaliEmergencyTestGroup newDaliEmergencyTestGroupAssignedTo)
        {
            if (LazyLoadedDaliEmergencyTestGroupAssignedTo != newDaliEmergencyTestGroupAssignedTo)
            {
                LazyLoadedDaliEmergencyTestGroupAssignedTo = newDaliEmergencyTestGroupAssignedTo;
                this.RaisePropertyChangeAndMarkDirty("DaliEmergencyTestGroupAssignedTo");
            }
        }

        /// <summary>
        /// Works like SetAssociatedDaliEmergencyTestGroup but raises no change notification and
        /// leaves the dirty state unchanged.
        /// </summary>
        protected void LoadAssociatedDaliEmergencyTestGroup(DaliEmergencyTestGroup newDaliEmergencyTestGroupAssignedTo)
        {
            if (LazyLoadedDaliEmergencyTestGroupAssignedTo != newDaliEmergencyTestGroupAssignedTo)
            {
                LazyLoadedDaliEmergencyTestGroupAssignedTo = newDaliEmergencyTestGroupAssignedTo;
            }
        }
        /// <summary>
        /// Unassigns a zonable.
        /// </summary>        
        /// <param name="zonable"></param>
        public void UnassignZonable(IZonable zonable)
        {
            // The cast throws InvalidCastException when the zonable is not a
            // ProjectDomainObjectBase.
            UnassignItemCommand command = new UnassignItemCommand(this, (ProjectDomainObjectBase)zonable);
            command.Execute();
        }

        /// <summary>
        /// Assigns a zonable to the controller.
        /// </summary>        
        /// <param name="zonable"></param>
        public void AssignZonable(IZonable zonable)
        {
            AssignItemCommand command = new AssignItemCommand(this, (ProjectDomainObjectBase)zonable);
            command.Execute();
        }

        internal override void UnassignItemInternal(ProjectDomainObjectBase child)
        {
            // Any child that is not an IZonable is rejected with BelridorInvalidArgumentException.
            IZonable zonable = child as IZonable;
            if (zonable != null)
            {
                IDaylightable daylightable = zonable as IDaylightable;
                if (daylightable != null)
                {
                    // Sensors are released first, while the daylightable is still assigned to this
                    // controller.
                    UnassignDaylightingSensorFromLink(daylightable);
                }

                AssignedZonableRef.UnassignItem(zonable);
            }
            else
                throw new BelridorInvalidArgumentException(I18NStringKey.BELRIDOR_719, new object[] { typeof(ZonableControllerBase).ToString() });

            return;
        }

        internal override void AssignItemInternal(ProjectDomainObjectBase child)
        {
            IZonable zonable = child as IZonable;

            if (zonable != null)
            {
                AssignedZonableRef.AssignItem(zonable);
            }
            else
                throw new BelridorInvalidArgumentException(I18NStringKey.BELRIDOR_719, new object[] { typeof(ZonableControllerBase).ToString() });

            return;
        }

        protected void UnassignDaylightingSensorFromLink(IDaylightable daylightable)
        {
            // Does nothing unless the daylightable supports daylighting and belongs to a gain
            // group, because the sensors are reached through that group's daylighting region.
            if (daylightable.SupportsDaylighting() && daylightable.GainGroupAssignedTo != null)
            {
                Link link = daylightable.GetAssociatedLink();
                if (link != null)
                {
                    //check if there is any other Daylightable (Fixture/Lightshow) that is assigned to DL sensors , because if there is any, then we cannot unassign the senosrs
                    var daylightables = DomainObjectUtilities.GetDaylightables(link).Where(d => !d.Equals(daylightable));

                    if ((!daylightables.Any(d => DomainObjectUtilities.IsDaylightableAssignedOnDaylightingSensor(d, daylightable.GainGroupAssignedTo.ParentDaylightingRegion.Sensor1))))
                    {
                        link.UnassignSensor(daylightable.GainGroupAssignedTo.ParentDaylightingRegion.Sensor1);
                    }

                    // Sensor2 is optional in a region and is tested for null before the usage
                    // check. Sensor1 gets no such check.
                    if (daylightable.GainGroupAssignedTo.ParentDaylightingRegion.Sensor2 != null && (!daylightables.Any(d => DomainObjectUtilities.IsDaylightableAssignedOnDaylightingSensor(d, daylightable.GainGroupAssignedTo.ParentDaylightingRegion.Sensor2))))
                    {
                        link.UnassignSensor(daylightable.GainGroupAssignedTo.ParentDaylightingRegion.Sensor2);
                    }
                }
            }
        }

        protected void CreateAssignedZonable()
        {
            // The loader delegate runs when the association needs its item, and it fills the
            // association through LoadItem.
            assignedZonableRef = new Association<IZonable, ZonableControllerBase>(this, "AssignedZonable", FetchAssignedZonable);
        }
        private void FetchAssignedZonable()
        {
            // A new controller has no stored row, so the association stays empty without a query.
            if (!IsNew)
            {
                using (IDBProvider provider = DataAccessManager.NewProjectProvider("sel_ZonableForController"))
                {
                    provider.Add("@InpControllerID", Id);

                    IBelridorDataReader reader = provider.ExecuteReader();
                    // Only the first returned row is used. A null ZonableID, or an object that is
                    // not an IZonable, leaves the association empty.
                    if (reader.Read())
                    {
                        if (reader.GetUInt32("ZonableID").HasValue)
                        {
                            IZonable zonable = DomainObjectUtilities.GetDomainObject(reader.GetNotNullUInt32("ZonableID"),
                                                                                     reader.GetObjectType("ZonableObjectType")) as IZonable;

                            if (zonable != null)
                                 assignedZonableRef.LoadItem(zonable);                            
                        }
                    }
                }
            }
        }
    }
}
