/*
 * Base for daily time-clock routines; each routine owns a lazily loaded list of associations with
 * time-clock events. Adding an association goes through a command, and the new association is then
 * read back as the last entry in that list. Cloning is supported only into a TimeClock parent: it
 * creates a reusable routine, records the original-to-clone pair in the clipboard context cache,
 * and pastes each association into the clone. Deleting a routine deletes its associations first.
 * Loading reads only the shared identity fields, and WriteProperties writes nothing at this level.
 */
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Concrete routine types seen here are ReusableRoutine and OneTimeRoutine, selected by
    /// ObjectType.
    /// </summary>
    public abstract class DailyRoutine : ProjectDomainObjectBase
    {
        #region Fields

        /// <summary>
        /// Null until ChildRoutineEventAssociations is first read.
        /// </summary>
        RoutineEventAssociationList childRoutineEventAssociations;
        #endregion

        #region Constructors

        protected DailyRoutine() { }

        protected DailyRoutine(String name, ObjectType type, ProjectDomainObjectBase belridorParent)
            : base(type, name, belridorParent) { }

        #endregion
        #region Properties

        /// <summary>
        /// The first read creates the list and fetches it at once; every later read returns the
        /// same instance. Deleting, cloning, adding and loading children all pass through here and
        /// so trigger the load.
        /// </summary>
        internal RoutineEventAssociationList ChildRoutineEventAssociations
        {
            get
            {
                if (childRoutineEventAssociations == null)
                {
                    childRoutineEventAssociations = new RoutineEventAssociationList(this, "ChildRoutineEventAssociations");
                    childRoutineEventAssociations.Fetch();
                }
                return childRoutineEventAssociations;
            }
        }
        #endregion

        #region Methods

        public static UInt32 GetDailyRoutineIdFromReader(IBelridorDataReader reader)
        {
            // A null routine ID column makes .Value throw InvalidOperationException.
            return reader.GetUInt32("DailyRoutineID").Value;
        }

        /// <summary>
        /// Reads only identity, where-used, name, revision and sort order. Unlike the color-table
        /// row, it does not suppress events, mark the object old or add it to the cache here.
        /// </summary>
        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            id = DailyRoutine.GetDailyRoutineIdFromReader(reader);
            UInt32 whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
            SetWhereUsed(whereUsedId);
            name = reader.GetNotNullString("Name");
            databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
            sortOrder = reader.GetNotNullInt32("SortOrder");
        }

        protected override void DeleteDescendants()
        {
            // Associations are deleted first, so none are left pointing at a deleted routine.
            ChildRoutineEventAssociations.DeleteAll();
        }

        /// <summary>
        /// The clone is always a ReusableRoutine, even when the source is a OneTimeRoutine. Any
        /// parent other than a TimeClock throws NotImplementedException before anything is created.
        /// </summary>
        protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            ReusableRoutine reusableRoutineClone = null;
            if (parent.ObjectType == ObjectType.TimeClock)
            {
                reusableRoutineClone = ((TimeClock) parent).AddNewReusableRoutine(Name);
                // maintain a list of the parents of their corresponding clones or copies
                // expose a read only property to return this list of copies and originals
                // Compile should not explicitly include the parent during GetProcessors, so that copies can be added
                Belridor.Gulliver.Infrastructure.GuiFramework.ClipboardContext.Instance.Cache.Add(this, reusableRoutineClone);

                foreach (RoutineEventAssociation routineEventAssoc in ChildRoutineEventAssociations)
                {
                    // Runs after the clipboard mapping is recorded, so each association is pasted
                    // into a clone that is already registered against its original.
                    routineEventAssoc.PasteIn(reusableRoutineClone);
                }
            }
            else
                throw new NotImplementedException("Cannot create clone  for " + this.GetType().ToString() + "parent" + parent.GetType().ToString() + ".");

            // Copies this routine's single-value properties onto the clone after its associations
            // are pasted.
            CopySingleChildPropertyInternal(reusableRoutineClone);

            return reusableRoutineClone;
        }

        #region ModelObject Overrides
        /// <summary>
        /// This method sets the property of the daily routine to the specified value.
        /// </summary>
        /// <param name="propertyName">The property to set</param>
        /// <param name="propertyValue">The property value</param>
        /// <returns>The old property value</returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Prevalidation runs before the base class applies the change; this class adds no
            // properties of its own.
            BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);

            object propertyOldValue = null;

            propertyOldValue = base.SetPropertyInternal(propertyName, propertyValue);

            return propertyOldValue;
        }

        internal override void WriteProperties(IWriter writer)
        {
            //All properties are written at time clock level
        }

        internal DomainObjectBase AddNewChildInternal(ObjectType childObjectType, String name, TimeClockEvent timeClockEvent)
        {
            // Only RoutineEventAssociation children can be added; any other type throws.
            if (childObjectType == ObjectType.RoutineEventAssociation)
                return ChildRoutineEventAssociations.AddNew(name, timeClockEvent);
            else
                throw new BelridorInvalidArgumentException(I18NStringKey.DomainObject_Error_369, typeof(DailyRoutine).ToString());
        }
        internal DomainObjectBase AddNewChildInternal(ObjectType childObjectType, TimeClockEvent timeClockEvent)
        {
            if (childObjectType == ObjectType.RoutineEventAssociation)
                return ChildRoutineEventAssociations.AddNew(timeClockEvent);
            else
                throw new BelridorInvalidArgumentException(I18NStringKey.DomainObject_Error_369, typeof(DailyRoutine).ToString());
        }


        internal override void MoveChildInternal(DomainObjectBase child)
        {
            // No child type can be moved within a routine, so both overloads always throw.
            switch (child.ObjectType)
            {
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.DomainObject_Error_369, typeof(DailyRoutine).ToString());
            }
        }

        internal override void MoveChildInternal(DomainObjectBase child, int index)
        {
            switch (child.ObjectType)
            {
                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.DomainObject_Error_369, typeof(DailyRoutine).ToString());
            }
        }

        #endregion //ModelObject Overrides

        public ReadOnlyCollection<RoutineEventAssociation> GetChildRoutineEventAssociations()
        {
            // A read-only snapshot; ObservableRoutineEventAssociations gives the observable form
            // of the same list.
            return ChildRoutineEventAssociations.GetContents();
        }

        public BelridorObservableReadOnlyCollection<RoutineEventAssociation> ObservableRoutineEventAssociations
        {
            get
            {
                return ChildRoutineEventAssociations.GetObservableContents();
            }
        }        

        public void RemoveEventAssociation(RoutineEventAssociation routineEventAssociation)
        {
            ChildRoutineEventAssociations.Remove(routineEventAssociation);
        }

        public RoutineEventAssociation AddNewRoutineEventAssociation(String name, TimeClockEvent timeClockEvent)
        {
            // The work is done inside the command; the switch only casts its result by this
            // routine's ObjectType, and a result of the wrong type throws InvalidCastException.
            ICommand cmd = new AddNewRoutineEventAssociationCommand(this, ObjectType.RoutineEventAssociation, name, timeClockEvent);
            DailyRoutine dailyRoutine;

            switch (ObjectType)
            {
                case ObjectType.ReusableRoutine:
                    dailyRoutine = (ReusableRoutine)cmd.Execute();
                    break;

                case ObjectType.OneTimeRoutine:
                    dailyRoutine = (OneTimeRoutine)cmd.Execute();
                    break;

                default:
                    dailyRoutine = (DailyRoutine)cmd.Execute();
                    break;
            }
            // Returns the last association in the list, so this relies on the command appending
            // the new one at the end; an empty list would throw ArgumentOutOfRangeException.
            return (dailyRoutine.ChildRoutineEventAssociations[dailyRoutine.ChildRoutineEventAssociations.Count - 1]);
        }
        public RoutineEventAssociation AddNewRoutineEventAssociation(TimeClockEvent timeClockEvent)
        {
            ICommand cmd = new AddNewRoutineEventAssociationCommand(this, ObjectType.RoutineEventAssociation, timeClockEvent);
            DailyRoutine dailyRoutine;

            switch (ObjectType)
            {
                case ObjectType.ReusableRoutine:
                    dailyRoutine = (ReusableRoutine)cmd.Execute();
                    break;

                case ObjectType.OneTimeRoutine:
                    dailyRoutine = (OneTimeRoutine)cmd.Execute();
                    break;

                default:
                    dailyRoutine = (DailyRoutine)cmd.Execute();
                    break;
            }
            // Same read-back as the named overload: the newest association is taken to be the last
            // one.
            return (dailyRoutine.ChildRoutineEventAssociations[dailyRoutine.ChildRoutineEventAssociations.Count - 1]);
        }

        /// <summary>
        /// Adds an already loaded association to the list without running a command; other child
        /// types throw.
        /// </summary>
        internal override void LoadChildInternal(DomainObjectBase child)
        {
            switch (child.ObjectType)
            {
                case ObjectType.RoutineEventAssociation:
                    ChildRoutineEventAssociations.LoadItem((RoutineEventAssociation)child);
                    break;

                default:
                    throw new BelridorInvalidArgumentException(I18NStringKey.DomainObject_Error_369, typeof(DailyRoutine).ToString());
            }
        }
        #endregion
    }
}
