/*
 * Gives every design object its shared lifecycle. Construction checks that non-root types get a
 * parent, trims and pre-validates the name, and leaves the object new and dirty until MarkOld
 * cleans it. Property writes go either through SetPropertyCommand (SetProperty, Set) or straight
 * through SetPropertyInternal and the TrySet/Update helpers, which compare, store, mark dirty and
 * raise change notifications; marking dirty can also raise the transfer flag. Delete, paste and
 * duplicate are wrapped in command objects, while cloning, child moves and export are virtual
 * hooks that throw until a derived class overrides them. Parent references form a chain that
 * ancestor lookup climbs, and equality and hashing rest on the numeric id alone.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.DatabaseIntegrity;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
#pragma warning disable 0169

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// The DomainObjectBase is a object that manages the properies for Arrangements, Systems, and Areas.
    /// </summary>
    [DebuggerDisplay("{GetType().Name} {id}")]
    [BelridorLogging]
    public abstract partial class DomainObjectBase : BindableBase, IEquatable<DomainObjectBase>, IDebugLoggable
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        /// <summary>
        /// Set only by MarkDeleted and cleared by MarkNew or MarkUnDeletedInternal;
        /// ValidateAndReturn rejects any object with this flag set.
        /// </summary>
        private bool isDeleted;
        /// <summary>
        /// Starts true, so a freshly built object counts as modified until MarkOld or MarkClean
        /// resets it.
        /// </summary>
        private bool isDirty = true;

        // Reininitialized (from database) property, not serialized.
        protected bool needsTransfer;
        /// <summary>
        /// Starts true; MarkOld clears it, and MarkNew sets it again while also un-deleting and
        /// dirtying the object.
        /// </summary>
        public bool IsNew { get; private set; } = true;


        // Engraving objects need id, so add here
        protected uint id;

        // Engraving/Reporting objects need names, so add here
        protected string name;
        /// <summary>
        /// Holds -1 until the SortOrder setter assigns a position.
        /// </summary>
        protected int sortOrder = -1;

        /// <summary>
        /// Backing field of ObjectType, written by the constructors and by ChangeObjectType.
        /// </summary>
        private ObjectType objectType;
        /// <summary>
        /// The parameterless constructor leaves this reference null, the full constructor wraps the
        /// given parent (even a null one), and SetParent can replace the whole reference.
        /// </summary>
        protected ReferenceLazyLoad<uint, ObjectType, DomainObjectBase> belridorParent;
        /// <summary>
        /// The list that holds this object as a child. DeleteInternal hands the object to it and
        /// then clears it; when it is null, DeleteInternal treats the object as a root.
        /// </summary>
        private IDomainObjectList parentList;

        /// <summary>
        /// Changed through the DatabaseRevision setter, which marks the object dirty only when the
        /// value differs.
        /// </summary>
        protected ushort databaseRevision;

        // Make no assumptions about ordering of the components in the csv string
        internal const char ImportExportDelimiter = ',';

        // Templates
        protected uint? templateID;
        /// <summary>
        /// These template fields are normally written through their setters or SetPropertyInternal,
        /// but SetTemplateIDBasedOnObject assigns them directly, so those writes raise no
        /// per-property notification.
        /// </summary>
        protected uint? templateUsedID;
        protected uint? templateReferenceID;
        protected uint? templateInstanceNumber;

        /// <summary>
        /// Built on the first read of ValidationState, so an object that is never validated never
        /// creates its ValidationState.
        /// </summary>
        private readonly Lazy<ValidationStateBase> validationState;

        /// <summary>
        /// Shared reader that turns I18N keys into exception text; assigned once in the static
        /// constructor.
        /// </summary>
        protected static readonly IBelridorI18NReaderInstance stringManager;

        /// <summary>
        /// Derived classes fill their fields from a database row here.
        /// </summary>
        protected abstract void InitializeFromDatabase(IBelridorDataReader reader);

        /// <summary>
        /// DeleteInternal calls this first, so children are handled before this object leaves its
        /// parent list or is flagged deleted.
        /// </summary>
        protected abstract void DeleteDescendants();

        /// <summary>
        /// Derived classes write their persisted properties to the given writer.
        /// </summary>
        internal abstract void WriteProperties(IWriter writer);

        /// <summary>
        /// Runs once, before the first use of any derived type. It registers the name rule for Name
        /// and a string rule tied to AddNewChildCommand; the pattern ^.{0,50}$ accepts from 0 to 50
        /// characters.
        /// </summary>
        static DomainObjectBase()
        {
            stringManager = BelridorI18NReader.GetReader().GetInstance();
            NameValidationRule.Create(typeof(DomainObjectBase), "Name", I18NKey.Strings.Main.INVALID_NAME);
            StringValidationRules.Create(typeof(DomainObjectBase), typeof(AddNewChildCommand), I18NKey.Strings.Main.INVALID_NAME, "^.{0,50}$");
        }

        /// <summary>
        /// Used to indicate if the domain object has been deleted.
        /// </summary>
        public override bool IsDeleted => isDeleted;

        /// <summary>
        /// Used to indicate if the object has been modified since its time of creation
        /// or last save.
        /// </summary>
        public override bool IsDirty => isDirty;

        /// <summary>
        /// Read from the global configuration on every access, so a configuration change takes
        /// effect at the next delete.
        /// </summary>
        protected static bool IsBlackboxLoggingEnabled => GulliverConfiguration.Instance.IsBlackboxLoggingEnabled;

        /// <summary>
        /// Sets a flag indicating that the object should be treated
        /// as if it didn't exist in the Database.  This
        /// will cause the Update call to perform an
        /// insert instead.
        /// </summary>
        protected virtual void MarkNew()
        {
            IsNew = true;
            isDeleted = false;
            // Unlike MarkUnDeletedInternal, this path also marks dirty, which raises an IsDirty
            // notification and, unless SuppressEvent is set, the transfer flag.
            MarkDirty();
        }

        /// <summary>
        /// Sets a flag indicating that the object should be treated
        /// as if it was loaded from the Database.  This
        /// will cause the Update call to perform an
        /// update instead.
        /// </summary>
        internal virtual void MarkOld()
        {
            IsNew = false;
            // MarkClean notifies only when the object was dirty, so marking an already clean
            // object old changes IsNew silently.
            MarkClean();
        }

        /// <summary>
        /// Sets a flag indicating that the object
        /// will be deleted from the database
        /// when the Update() method is called.
        /// </summary>
        protected void MarkDeleted()
        {
            // The flag is set before MarkDirty, so anything reacting to the IsDirty notification
            // already sees the object as deleted.
            isDeleted = true;
            MarkDirty();
            OnPropertyChanged("IsDeleted");
        }

        internal void MarkUnDeletedInternal()
        {
            // Only the deleted flag is cleared; the dirty and transfer state stay as they were.
            isDeleted = false;
            OnPropertyChanged("IsDeleted");
        }

        /// <summary>
        /// Sets a flag indicating that the object
        /// has been modified.
        /// </summary>
        private void MarkDirty()
        {
            // Passes false, so IsDirty is announced.
            MarkDirty(false);
        }

        protected virtual void MarkTemplateObjectDirty()
        {
            // The ancestor search runs only when a parent reference exists; otherwise the check
            // runs against this object's own template ids alone.
            var ancestorObj = belridorParent != null ? GetAncestorObject(ObjectType.Area) : null;
            MarkTemplateObjectDirty(ancestorObj);
        }

        protected void MarkTemplateObjectDirty(DomainObjectBase associatedObject)
        {
            // Dirtying happens when this object or the ancestor carries a TemplateID, or else when
            // the ancestor's TemplateUsedID differs from this one's. For example, with both
            // TemplateIDs null, an ancestor TemplateUsedID of 4 and an own value of 7 marks dirty,
            // while 4 and 4 changes nothing. With no ancestor and no own TemplateID, nothing
            // happens.
            if (this.TemplateID != null || (associatedObject != null && associatedObject.TemplateID != null))
            {
                this.MarkDirty();
            }
            else if (associatedObject != null)
            {
                if (associatedObject.TemplateUsedID != this.TemplateUsedID)
                {
                    this.MarkDirty();
                }
            }
        }

        protected virtual void MarkDirty(bool suppressEvent)
        {
            // Set unconditionally, even when the object is already dirty.
            isDirty = true;

            // The transfer flag depends on the inherited SuppressEvent property. The suppressEvent
            // argument governs only the IsDirty notification below.
            if (!SuppressEvent)
            {
                SetNeedsTransfer(true);
            }

            if (!suppressEvent)
            {
                OnPropertyChanged("IsDirty");
            }
        }

        internal virtual void RaisePropertyChange([CallerMemberName] string propertyName = null)
        {
            OnPropertyChanged(propertyName);
        }

        internal virtual void RaisePropertyChangeAndMarkDirty([CallerMemberName] string propertyName = null)
        {
            // Passes true, so only the named property is announced and not IsDirty, although the
            // dirty flag, and possibly the transfer flag, still change.
            MarkDirty(true);
            OnPropertyChanged(propertyName);
        }

        internal virtual void RaisePropertyChangesAndMarkDirty(params string[] propertyNames)
        {
            // One dirty mark covers all the names; each name then gets its own change
            // notification, in the order given.
            MarkDirty(true);
            foreach (string propertyName in propertyNames)
            {
                OnPropertyChanged(propertyName);
            }
        }

        /// <summary>
        /// Resets the IsDirty and IsNew flags. This method
        /// tells the object that it is a "pristine"
        /// state.  This is called automatically after
        /// an object is saved, so there should rarely be
        /// reason to call it manually.
        /// </summary>
        internal void MarkClean()
        {
            // Notifies only on a real transition from dirty to clean. needsTransfer is left
            // untouched, so a clean object can still be flagged for transfer.
            if (isDirty)
            {
                isDirty = false;
                OnPropertyChanged("IsDirty");
            }
        }

        /// <summary>
        /// This flag specifies if an object should be
        /// sent to the processor.  Generally, this should only be set by
        /// Project.
        /// </summary>
        public override bool NeedsTransfer
        {
            get { return this.needsTransfer; }
            internal set
            {
                // On a change, MarkDirty runs first and may itself raise needsTransfer to true;
                // the requested value is applied afterwards. Setting false on an object flagged
                // true therefore ends false and dirty, and setting the value it already has does
                // nothing at all.
                if (this.needsTransfer != value)
                {
                    MarkDirty();

                    this.SetNeedsTransfer(value);
                }
            }
        }

        private void SetNeedsTransfer(bool value)
        {
            // OnNeedsTransferChanged runs only on an actual change, so repeated sets to the same
            // value are silent.
            if (needsTransfer != value)
            {
                needsTransfer = value;
                OnNeedsTransferChanged();
            }
        }

        /// <summary>
        /// Hook for derived classes; the base does nothing.
        /// </summary>
        protected virtual void OnNeedsTransferChanged()
        {
        }

        public override ValidationStateBase ValidationState
        {
            get { return validationState.Value; }
        }


        protected DomainObjectBase()
        {
            // Both constructors create the lazy validation state the same way, handing this object
            // to ValidationState.
            validationState = new Lazy<ValidationStateBase>(() => new ValidationState(this));

            // This path sets ObjectType to Invalid and leaves name, parent reference and sort
            // order at their field defaults.
            ObjectType = ObjectType.INVALID;
            this.needsTransfer = false;
        }

        protected DomainObjectBase(ObjectType objectType, string name, DomainObjectBase parent)
        {
            validationState = new Lazy<ValidationStateBase>(() => new ValidationState(this));

            // Throws when a type outside the root-capable list (User, the default value, Project,
            // SystemController, CollectorModule, Processor, CommunicationAddress) has no parent.
            // It also throws when a User has no parent while User.NeedsParent is true. Because &&
            // binds tighter than ||, the type list and the null-parent test form one clause.
            if (objectType != ObjectType.User &&
                objectType != default(ObjectType) &&
                objectType != ObjectType.Project &&
                objectType != ObjectType.SystemController &&
                objectType != ObjectType.CollectorModule &&
                objectType != ObjectType.Processor &&
                objectType != ObjectType.CommunicationAddress &&
                parent == null ||
                (objectType == ObjectType.User && User.NeedsParent && parent == null))

            {
                throw new BelridorInvalidArgumentException(I18NKey.Strings.Csae_Debug.DOCANNOTNULL);
            }

            ObjectType = objectType;
            // InboundAddress objects skip trimming and name validation, and their name field stays
            // null.
            if (objectType != ObjectType.InboundAddress)
            {
                if (!string.IsNullOrEmpty(name))
                {
                    // Trimming happens before validation, so "  Lobby " is both checked and stored
                    // as "Lobby".
                    name = name.Trim();
                }

                // No instance is passed because construction is not finished. The field is then
                // written directly, with no change notification and no dirty mark beyond the
                // initial state.
                Singleton<BusinessRuleManager>.Instance.PreValidate(typeof(DomainObjectBase), null, "Name", name);
                this.name = name;
            }
            this.belridorParent = new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parent);
            // Called last, so preference defaults can see ObjectType, name and parent. As a
            // virtual call from a base constructor, a derived override runs before the derived
            // constructor body.
            InitializeDefaultValuesFromPreference();
        }

        /// <summary>
        /// Used to get the record id used to uniquely identify a
        /// record.
        /// </summary>

        [Loggable]
        public override uint Id
        {
            get { return id; }
            protected set
            {
                // Zero is rejected with a localized message. UpdateDomainObjectId writes the field
                // directly and does not go through this check.
                if (value == 0u)
                {
                    throw new ArgumentException(stringManager.GetExceptionString(I18NKey.Strings.Main.VALID_ID_REQUIRED));
                }
                id = value;
            }
        }

        /// <summary>
        /// This method should never be called except by Project to update
        /// IDs of newly inserted objects.
        /// </summary>
        /// <param name="id">The new ID.</param>
        internal virtual void UpdateDomainObjectId(uint id)
        {
            // PropertyChanging is raised before the write and PropertyChanged after it, and the
            // object is marked dirty without an IsDirty notification.
            OnPropertyChanging("Id");
            this.id = id;
            RaisePropertyChangeAndMarkDirty("Id");
        }

        /// <summary>
        /// Used to set or get the Name.
        /// </summary>
        [Exportable, Loggable]
        public override string Name
        {
            get { return name; }
            set
            {
                // Goes straight to SetPropertyInternal, so the value is pre-validated and, when it
                // differs, OnNameChanged runs before the notification. Unlike the constructor,
                // this path does not trim the value, and no SetPropertyCommand is involved.
                SetPropertyInternal("Name", value);
            }
        }

        [Exportable]
        public override ObjectType ObjectType
        {
            get { return objectType; }
            protected set
            {
                objectType = value;
            }
        }

        /// <summary>
        /// Database revision for which database object/column is introduced
        /// </summary>
        public ushort DatabaseRevision
        {
            get
            {
                return databaseRevision;
            }
            protected set
            {
                if (databaseRevision != value)
                {
                    this.databaseRevision = value;
                    RaisePropertyChangeAndMarkDirty(nameof(DatabaseRevision));
                }
            }
        }

        /// <summary>
        /// Used to set or get the sort order.
        /// </summary>
        public virtual int SortOrder
        {
            get { return sortOrder; }
            internal set
            {
                // OnSortOrderChanged runs before the change notification, so derived reactions are
                // done by the time listeners hear about SortOrder.
                if (sortOrder != value)
                {
                    sortOrder = value;
                    OnSortOrderChanged();
                    RaisePropertyChangeAndMarkDirty();
                }
            }
        }

        /// <summary>
        /// Returns true if the object is valid.
        /// </summary>
        public sealed override bool HasValidId
        {
            get
            {
                // True for any nonzero Id; ValidateAndReturn uses this test to reject objects that
                // have no id yet.
                return (Id != 0u);
            }
        }

        /// <summary>
        /// Our parent if we're not getting onto the root object.
        /// </summary>
        [Loggable]
        public virtual DomainObjectBase BelridorParent
        {
            // Returns the Value of the lazy reference.
            get { return belridorParent.Value; }
            internal set
            {
                // The comparison uses the current parent's Equals, which compares ids, so
                // assigning a different instance with the same id changes nothing.
                if (!belridorParent.Value.Equals(value))
                {
                    belridorParent.Value = value;
                    RaisePropertyChangeAndMarkDirty();
                }
            }
        }

        /// <summary>
        /// This field has no meaning for DomainObjectBase
        /// </summary>
        public override IWhereUsable WhereUsed
        {
            get
            {
                // Always reports the DoNotCare marker, and every assignment throws
                // InvalidOperationException.
                return WhereUsedFactory.DoNotCare;
            }
            internal set
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Returns the id of the parent reference.
        /// </summary>
        public override Nullable<uint> ParentAsIDomainObjectId
        {
            // Read from the reference's stored id rather than from the parent object.
            get { return this.belridorParent.ReferenceId; }
        }

        public virtual IDomainObjectList ParentList
        {
            get { return this.parentList; }
            internal set
            {
                // Assigned when no list is held yet or when the new one differs by Equals; an
                // equal list keeps the existing instance.
                if (this.parentList == null || !this.parentList.Equals(value))
                {
                    this.parentList = value;
                }
            }
        }

        /// <summary>
        /// Method used for re-parenting a temporary Belridor parent.
        /// </summary>
        /// <param name="belridorParent">New parent.</param>
        public virtual void SetParent(ReferenceLazyLoad<uint, ObjectType, DomainObjectBase> belridorParent)
        {
            // Replaces the whole reference with no dirty mark and no notification, unlike the
            // BelridorParent setter.
            this.belridorParent = belridorParent;
        }

        protected virtual void SetParent(ObjectType parentObjectType, uint? parentID)
        {
            // The base always throws; a type that restores its parent from a type and id must
            // override this.
            throw new NotImplementedException("SetParent method not implemented for" + this.GetType().ToString());
        }

        public override IRuntimeDomainObject RuntimeDomainObject
        {
            get
            {
                // Every read throws with the object type in the message unless a derived class
                // overrides the property.
                throw new BelridorException(I18NKey.Strings.Studio_Strings.OPERATION_NOT_SUPPORTED, objectType.ToString());
            }
        }

        /// <summary>
        /// Used to set or get the TemplateID
        /// </summary>
        public uint? TemplateID
        {
            get
            {
                return this.templateID;
            }
            internal set
            {
                // Update stores and notifies on change without any business-rule pre-validation.
                this.Update(ref templateID, value, "TemplateID");
            }
        }

        public uint? TemplateUsedID
        {
            get
            {
                return this.templateUsedID;
            }
            internal set
            {
                // TrySet pre-validates and stores; on a change, IsInstanceArea is announced
                // alongside TemplateUsedID under a single dirty mark.
                if (this.TrySet(ref templateUsedID, value, "TemplateUsedID"))
                {
                    RaisePropertyChangesAndMarkDirty("TemplateUsedID", "IsInstanceArea");
                }
            }
        }

        /// <summary>
        /// Used to set or get the TemplateRef
        /// </summary>
        public uint? TemplateReferenceID
        {
            get
            {
                return this.templateReferenceID;
            }
            internal set
            {
                this.Update(ref templateReferenceID, value, "TemplateReferenceID");
            }
        }

        /// <summary>
        /// Used to set or get the TemplateInstanceNumber
        /// </summary>
        public uint? TemplateInstanceNumber
        {
            get
            {
                return this.templateInstanceNumber;
            }
            internal set
            {
                this.Update(ref templateInstanceNumber, value, "TemplateInstanceNumber");
            }
        }

        /// <summary>
        /// Deletes the object and all of its children.
        /// </summary>
        /// <exception cref="System.ArgumentException">An object must be
        /// selected if you are attempting to delete.</exception>
        public void Delete()
        {
            // Deletion goes through DeleteCommand rather than straight to DeleteInternal.
            var command = new DeleteCommand(this);
            command.Execute();
        }

        internal virtual void Delete(bool calledExternally)
        {
            // Only calls with calledExternally true are checked; a call passing false deletes even
            // an object whose CanBeDeletedExternally returns false.
            if (!this.CanBeDeletedExternally() && calledExternally)
            {
                throw new ItemCannotBeDeletedException(I18NKey.Strings.Csae_Debug.CANNOT_DELETEINTERNAL);
            }

            // Logging happens before removal, while Id, type and name are still readable.
            this.LogDeleteOperationIfRequired();

            this.DeleteInternal();
        }

        private void LogDeleteOperationIfRequired()
        {
            if (IsBlackboxLoggingEnabled)
            {
                Log.LogInformation("Blackbox Logger - ****************** DELETING DOMAIN OBJECT ******************");
                Log.LogInformation("Blackbox Logger - Deleting DO ObjectID: {ObjectId} / type {ObjectType} with name {Name}",
                                    this.Id, this.ObjectType, this.Name);
            }
        }

        public virtual bool CanBeDeletedExternally()
        {
            return true;
        }

        protected virtual void DeleteInternal()
        {
            // Descendants go first, then the object leaves its parent list. Only a root object
            // without a parent list is flagged deleted here; a listed object is handed to the
            // list's RemoveChild instead.
            DeleteDescendants();

            // check if it's root object first
            IDomainObjectList dol = this.ParentList;
            if (dol != null)
            {
                dol.RemoveChild(this);
                // Because the field is cleared, a later DeleteInternal on the same object would
                // take the root branch and flag it deleted.
                parentList = null;
            }
            else
            {
                MarkDeleted();
            }
        }

        internal virtual void DeleteChild()
        {
            // Marks this object deleted and dirty without touching descendants or any parent list.
            MarkDeleted();
        }

        /// <summary>
        /// Used to remove a child domain object without deleting it from the
        /// database, like inside the ValidatePaste method.
        /// </summary>
        /// <typeparam name="C">The type of children.</typeparam>
        /// <typeparam name="P">The parent type.</typeparam>
        /// <param name="suppressSort">if set to <c>true</c> [suppress sort].</param>
        internal void RemoveFromParentListWithoutDelete<C, P>(bool suppressSort)
            where C : DomainObjectBase
            where P : DomainObjectBase
        {
            if (this.ParentList != null)
            {
                // The cast to C throws InvalidCastException when this object is not a C; with no
                // parent list, nothing happens.
                this.ParentList.RemoveItemWithoutDelete(((C)this), suppressSort);
                if (!suppressSort)
                {
                    // When suppressSort is true, the remaining items keep their current sort
                    // numbers until someone calls UpdateSortOrder.
                    this.ParentList.UpdateSortOrder();
                }
            }
        }

        protected virtual void OnSortOrderChanged()
        { }

        protected virtual void OnNameChanged()
        { }

        /// <summary>
        /// Used to paste the domain object to a location in the design
        /// tree.  The domain object that is being pasted onto should be
        /// determined based on the ValidatePaste method of  the IParent interface.
        /// </summary>
        public DomainObjectBase PasteObjectIn(DomainObjectBase target)
        {
            // Both public paste overloads pass true for isExternalCall and cloneAssociations; the
            // internal PasteIn overloads pass false for isExternalCall.
            return this.PasteIn_Private(target, true, true);
        }
        /// <summary>
        /// Used to paste graphical object to a location on the design sheet.
        /// </summary>
        /// <param name="targetSheet">The design sheet to paste the object to.</param>
        /// <param name="shapeData">Shape data of UI object on the design sheet.</param>
        /// <param name="targetObject">The target domain object being pasted.</param>
        /// <returns></returns>
        public DomainObjectBase PasteObjectIn(GraphicalSheet targetSheet, IShapeData shapeData, DomainObjectBase targetObject)
        {
            return this.PasteIn_Private(targetSheet, true, true, shapeData, targetObject);
        }

        /// <summary>
        /// Used to paste the domain object to a location in the design
        /// tree.  The domain object that is being pasted onto should be
        /// determined based on the ValidatePaste method of IParent.
        /// This is internal version, which should not be called externally.
        /// </summary>
        internal DomainObjectBase PasteIn(DomainObjectBase target)
        {
            // This internal form also skips association cloning.
            return this.PasteIn_Private(target, false, false);
        }

        internal DomainObjectBase PasteIn(DomainObjectBase target, bool cloneAssociations)
        {
            return this.PasteIn_Private(target, false, cloneAssociations);
        }

        /// <summary>
        /// Used to paste graphical object to a location on the design sheet.
        /// This is internal version, which should not be called externally.
        /// </summary>
        /// <param name="targetSheet">The design sheet to paste the object to.</param>
        /// <param name="cloneAssociations">Boolean flag to determine if associations need to be cloned or not.</param>
        /// <param name="shapeData">Shape data of UI object on the design sheet.</param>
        /// <param name="targetObject">The target domain object being pasted.</param>
        /// <returns></returns>
        internal DomainObjectBase PasteIn(GraphicalSheet targetSheet, bool cloneAssociations, IShapeData shapeData, DomainObjectBase targetObject)
        {
            return this.PasteIn_Private(targetSheet, false, cloneAssociations, shapeData, targetObject);
        }

        private DomainObjectBase PasteIn_Private(DomainObjectBase target, bool isExternalCall, bool cloneAssociations)
        {
            PasteCommand command = new PasteCommand(this, target, isExternalCall, cloneAssociations);
            command.Execute();
            // Returns whatever clone the command set during Execute.
            return command.ClonedObject;
        }

        /// <summary>
        /// Used to paste graphical object to a location on the design sheet.
        /// </summary>
        /// <param name="targetSheet">The design sheet to paste the object to.</param>
        /// <param name="isExternalCall">Boolean flag to determine if paste is triggered from inside or outside the object.</param>
        /// <param name="cloneAssociations">Boolean flag to determine if associations need to be cloned or not.</param>
        /// <param name="shapeData">Shape data of UI object on the design sheet.</param>
        /// <param name="targetObject">The target domain object being pasted.</param>
        /// <returns></returns>
        private DomainObjectBase PasteIn_Private(GraphicalSheet targetSheet, bool isExternalCall, bool cloneAssociations, IShapeData shapeData, DomainObjectBase targetObject)
        {
            PasteCommand command = new PasteCommand(this, targetSheet, isExternalCall, cloneAssociations, shapeData, targetObject);
            command.Execute();
            return command.ClonedObject;
        }

        /// <summary>
        /// Used to duplicate the domain object to a location in the design
        /// tree.  The domain object that is being pasted onto should be
        /// determined based on the ValidatePaste method of  the IParent interface.
        /// </summary>
        public IEnumerable<DomainObjectBase> DuplicateObjects(DomainObjectBase target, int duplicateCount)
        {
            // duplicateCount is passed to the command unchanged, and the command's collection of
            // clones is returned.
            DuplicateCommand command = new DuplicateCommand(this, target, duplicateCount);
            command.Execute();
            return command.ClonedObject;
        }

        internal DomainObjectBase Clone(DomainObjectBase parent)
        {
            // CloneInternal must be overridden because the base throws. The clone is marked dirty
            // with an IsDirty notification, which also raises its transfer flag unless
            // SuppressEvent is set.
            var cloneObject = CloneInternal(parent);
            cloneObject.MarkDirty();
            return cloneObject;
        }

        internal DomainObjectBase Clone(DomainObjectBase parent, IShapeData shapeData, DomainObjectBase associatedDoParent)
        {
            // Same as the single-parent form, with the shape data and associated parent passed
            // through to the override.
            var cloneObject = CloneInternal(parent, shapeData, associatedDoParent);
            cloneObject.MarkDirty();
            return cloneObject;
        }

        internal virtual void CloneAssociations()
        {
            // The base always throws; only types that override this support association cloning.
            throw new NotImplementedException("Clone association procedures for " + this.GetType().ToString() + " is not implemented yet.");
        }

        /// <summary>
        /// Copies property of a child, if target contains a singleton of the same child type as this.
        /// </summary>
        /// <param name="target"></param>
        internal virtual void CopySingleChildProperty(DomainObjectBase target)
        {
            // Accepted when the runtime types match or the ObjectType values match, so a different
            // class sharing the same ObjectType also passes; anything else gets an
            // ArgumentException naming this type.
            if (target.GetType().Equals(this.GetType()) || target.ObjectType == this.ObjectType)
            {
                CopySingleChildPropertyInternal(target);
            }
            else
            {
                throw new ArgumentException("Parameter must be " + this.GetType().ToString(), "target");
            }
        }

        #region ChangeObjectType
        /// <summary>
        /// Used in situations such as changing zone type between Shade and VenetianBlind
        /// where the only change is the type itself
        /// </summary>
        /// <param name="newObjectType"></param>
        protected virtual bool CanChangeObjectType(ObjectType newObjectType)
        {
            // The base refuses every change, so ChangeObjectType throws unless a derived class
            // allows the target type.
            return false;
        }

        /// <summary>
        /// Used to change object type between two similar derived types (e.g. ShadeZone & VenetianBlindZone)
        /// Not to be used coming from other object types (e.g. ShadeZone to Keypad)
        /// </summary>
        /// <param name="newObjectType"></param>
        internal void ChangeObjectType(ObjectType newObjectType)
        {
            if (CanChangeObjectType(newObjectType))
            {
                // Asking for the current type is a no-op: no cache update, no notification and no
                // dirty mark.
                if (ObjectType != newObjectType)
                {
                    // remove item from cache
                    Cache.GetCache().Remove(this);

                    ObjectType = newObjectType;
                    // Add to cache after objec type changed as caching is based off of the ObjectType of the item.
                    Cache.GetCache().Add(this);
                    // The change is announced and the object dirtied only after the cache holds it
                    // under the new type.
                    RaisePropertyChangeAndMarkDirty("ObjectType");
                }
            }
            else
            {
                throw new BelridorException("Invalid object type set. ShadeZone.ObjectType can only be set to ShadeZone or VenetianBlindZone");
            }
        }
        #endregion

        #region Domain Object Property Setters

        /// <summary>
        /// Sets the domain object property through a method call. This can only be called within the domain object namespace when a
        /// property's value must be set directly. The caller is responsible for calling the Validate() method after set operation.
        /// </summary>
        /// <param name="propertyName">The name of the domain object property as declared in PropertyConstants class.</param>
        /// <param name="propertyValue">The new value for the domain object property.</param>
        /// <returns>Old value of the property if it is set successfully, otherwise null.</returns>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            // Every handled case below replaces this null with the prior value, whether or not the
            // value changed; it stays null only if the switch throws.
            object oldValue = null;
            
            // Pre-validation runs before the name is matched, so an unknown property is still
            // validated before NotSupportedException is thrown.
            Singleton<BusinessRuleManager>.Instance.PreValidate(typeof(DomainObjectBase), this, propertyName, propertyValue);

            switch (propertyName)
            {
                case "Name":
                    // TryUpdate casts the incoming object to the field type, so a value of the
                    // wrong type throws before anything is stored. On a change, OnNameChanged runs
                    // before the notification.
                    if (TryUpdate(ref name, ref oldValue, propertyValue))
                    {
                        OnNameChanged();
                        RaisePropertyChangeAndMarkDirty("Name");
                    }
                    break;
                case "TemplateID":
                    // The template ids use Update, which notifies and marks dirty on change, with
                    // no separate hook.
                    this.Update(ref templateID, ref oldValue, propertyValue, "TemplateID");
                    break;
                case "TemplateUsedID":
                    if (TryUpdate(ref templateUsedID, ref oldValue, propertyValue))
                    {
                        RaisePropertyChangesAndMarkDirty("TemplateUsedID", "IsInstanceArea");
                    }
                    break;
                case "TemplateReferenceID":
                    this.Update(ref templateReferenceID, ref oldValue, propertyValue, "TemplateReferenceID");
                    break;
                case "TemplateInstanceNumber":
                    this.Update(ref templateInstanceNumber, ref oldValue, propertyValue, "TemplateInstanceNumber");
                    break;
                default:
                    // Any other name ends here, after it has already been pre-validated.
                    throw new NotSupportedException();
            }

            return oldValue;
        }

        /// <summary>
        /// Used to get a specific ancestor of a domain object.
        /// The function searches the parents until the object type is found otherwise null.
        /// </summary>
        /// <param name="objectTypeOfAncestor">The object type of the ancestor that we're searching for.</param>
        /// <returns>The ancestor object, if found, otherwise null.</returns>
        public DomainObjectBase GetAncestorObject(ObjectType objectTypeOfAncestor)
        {
            // An object of the requested type gets null for itself unless it is ISelfRecursive; in
            // that case the search skips itself and finds the nearest ancestor of the same type.
            // The starting object itself is never returned.
            if (ObjectType == objectTypeOfAncestor && !(this is ISelfRecursive))
            {
                return null;
            }

            // For example, when the parent chain is Area then Project and Project is requested,
            // Area is checked first and then Project is returned. A type absent from the chain
            // runs to the root and yields null.
            return RecurseToFindAncestor(objectTypeOfAncestor, this.BelridorParent);
        }

        /// <summary>
        /// Used to get a specific ancestor of a domain object, if found.
        /// The function searches the parents until the object type is found otherwise null.
        /// </summary>
        /// <param name="objectTypeOfAncestor">The object type of the ancestor that we're searching for.</param>
        /// <param name="ancestor">The ancestor object, if found.</param>
        /// <returns>True if found, otherwise false.</returns>
        public bool TryGetAncestorObject(ObjectType objectTypeOfAncestor, out DomainObjectBase ancestor)
        {
            ancestor = GetAncestorObject(objectTypeOfAncestor);

            // Null from the search maps to false, with the out value also null.
            return ancestor != null;
        }

        private DomainObjectBase RecurseToFindAncestor(ObjectType objectTypeOfAncestor, DomainObjectBase currentObject)
        {
            // Stops at the first match or where the chain ends in a null parent; each level
            // climbed adds one recursive call.
            if (currentObject == null || currentObject.ObjectType == objectTypeOfAncestor)
            {
                return currentObject;
            }

            return RecurseToFindAncestor(objectTypeOfAncestor, currentObject.BelridorParent);
        }
        #endregion

        #region Copy methods
        public bool IsCloneOf(DomainObjectBase target)
        {
            // Uses the same type test as CopySingleChildProperty: matching runtime type or
            // matching ObjectType, otherwise ArgumentException.
            if (target.GetType().Equals(this.GetType()) || target.ObjectType == this.ObjectType)
            {
                return IsCloneOfInternal(target);
            }

            throw new ArgumentException("Parameter must be " + this.GetType().ToString(), "target");
        }

        public bool IsCloneOf(DomainObjectBase target, params object[] advanceOptions)
        {
            if (target.GetType().Equals(this.GetType()) || target.ObjectType == this.ObjectType)
            {
                // advanceOptions reach the derived comparison untouched.
                return IsCloneOfInternal(target, advanceOptions);
            }

            throw new ArgumentException("Parameter must be " + this.GetType().ToString(), "target");
        }

        protected virtual bool IsCloneOfInternal(DomainObjectBase parent, params object[] advanceOptions)
        {
            // This and the other clone, compare and copy hooks below throw in the base class; each
            // derived type overrides the ones its copy and paste paths reach.
            throw new NotImplementedException("Clone procedures for " + this.GetType().ToString() + " is not implemented yet.");
        }

        protected virtual DomainObjectBase CloneInternal(DomainObjectBase parent)
        {
            throw new NotImplementedException("Clone procedures for " + this.GetType().ToString() + " is not implemented yet.");
        }

        protected virtual DomainObjectBase CloneInternal(DomainObjectBase parent, IShapeData drawingData, DomainObjectBase associatedDoParent)
        {
            throw new NotImplementedException("Clone procedures for " + this.GetType().ToString() + " is not implemented yet.");
        }

        protected virtual bool IsCloneOfInternal(DomainObjectBase cloneDomainObject)
        {
            throw new NotImplementedException("IsCloneOf method for " + this.GetType().ToString() + " is not implemented yet.");
        }
        
        protected virtual void CopySingleChildPropertyInternal(DomainObjectBase target)
        {
            throw new NotImplementedException();
        }

        #endregion

        /// <summary>
        /// Returns a child object's property names and values which need to be exported.
        /// </summary>
        /// <returns>Exportable properties and values.</returns>
        internal virtual List<KeyValuePair<string, object>> GetExportableData()
        {
            // The base throws; export works only for types that override this.
            throw new NotImplementedException("GetCsvData is not implemented for " + this.GetType().ToString());
        }

        internal virtual bool CanTransferToProcessor()
        {
            // The base allows transfer; derived types can return false.
            return true;
        }

        public virtual List<DatabaseIntegrityIssueDetail> CheckObjectIntegrityAndAttemptToFix()
        {
            // The base finds no issues and returns an empty list, never null.
            return new List<DatabaseIntegrityIssueDetail>();
        }

        /// <summary>
        /// Sets the domain object property and throws if an error occurs the value cannot be set by caller,
        /// since it will be rolled back due to business rule failures
        /// </summary>
        /// <param name="propertyName">The name of the domain object property as declared in PropertyConstants class.</param>
        /// <param name="propertyValue">The new value for the domain object property.</param>
        /// <exception cref="InvalidPropertyException">Thrown when an invalid property name is provided and likely an issue in the code.</exception>
        /// <returns>The old property value if the change is applied.</returns>
        public IDomainObject SetProperty(string propertyName, object propertyValue)
        {
            // Shares the command path with Set but takes the property name explicitly; the
            // command's result is returned unchanged.
            var command = new SetPropertyCommand(this, propertyName, propertyValue);

            IDomainObject result = command.Execute();

            return result;
        }

        #region Child operations

        internal virtual DomainObjectBase AddNewChildInternal(ObjectType childObjectType)
        {
            // All child add, move and load operations throw NotSupportedException with a localized
            // message naming the method, so a parent type must override the overloads its commands
            // call.
            throw new NotSupportedException(stringManager.GetExceptionString(I18NKey.Strings.Csae_Debug.NOT_IMPLEMENTED, "AddNewChildInternal"));
        }

        internal virtual DomainObjectBase AddNewChildInternal(ObjectType childObjectType, string name)
        {
            throw new NotSupportedException(stringManager.GetExceptionString(I18NKey.Strings.Csae_Debug.NOT_IMPLEMENTED, "AddNewChildInternal"));
        }

        internal virtual DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index)
        {
            throw new NotSupportedException(stringManager.GetExceptionString(I18NKey.Strings.Csae_Debug.NOT_IMPLEMENTED, "AddNewChildInternal"));
        }

        internal virtual DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index, string name)
        {
            throw new NotSupportedException(stringManager.GetExceptionString(I18NKey.Strings.Csae_Debug.NOT_IMPLEMENTED, "AddNewChildInternal"));
        }

        internal virtual void MoveChildInternal(DomainObjectBase child)
        {
            throw new NotSupportedException(stringManager.GetExceptionString(I18NKey.Strings.Csae_Debug.NOT_IMPLEMENTED, "MoveChildInternal"));
        }

        internal virtual void MoveChildInternal(DomainObjectBase child, int index)
        {
            throw new NotSupportedException(stringManager.GetExceptionString(I18NKey.Strings.Csae_Debug.NOT_IMPLEMENTED, "MoveChildInternal"));
        }

        internal virtual void MoveChildInternal(DomainObjectBase child, bool retainShape)
        {
            throw new NotSupportedException(stringManager.GetExceptionString(I18NKey.Strings.Csae_Debug.NOT_IMPLEMENTED, "MoveChildInternal"));
        }

        internal virtual void MoveChildInternal(DomainObjectBase child, int index, bool retainShape)
        {
            throw new NotSupportedException(stringManager.GetExceptionString(I18NKey.Strings.Csae_Debug.NOT_IMPLEMENTED, "MoveChildInternal"));
        }

        internal virtual void MoveBeforeInternal(DomainObjectBase child, DomainObjectBase refChild)
        {
            throw new NotSupportedException(stringManager.GetExceptionString(I18NKey.Strings.Csae_Debug.NOT_IMPLEMENTED, "MoveBeforeInternal"));
        }

        internal virtual void MoveAfterInternal(DomainObjectBase child, DomainObjectBase refChild)
        {
            throw new NotSupportedException(stringManager.GetExceptionString(I18NKey.Strings.Csae_Debug.NOT_IMPLEMENTED, "MoveAfterInternal"));
        }

        internal virtual void LoadChildInternal(DomainObjectBase child)
        {
            throw new NotSupportedException(stringManager.GetExceptionString(I18NKey.Strings.Csae_Debug.NOT_IMPLEMENTED, "LoadChildInternal"));
        }

        internal virtual void LoadItemInternal(DomainObjectBase child)
        {
            throw new NotSupportedException(stringManager.GetExceptionString(I18NKey.Strings.Csae_Debug.NOT_IMPLEMENTED, "LoadItemInternal"));
        }

        #endregion

        /// <summary>
        /// Used to initialize some of the default values of the properties of the objects derived from DomainObjectBase
        /// </summary>
        internal virtual void InitializeDefaultValuesFromPreference()
        { }

        protected static DO ValidateAndReturn<DO>(DO domainObject)
            where DO : DomainObjectBase
        {
            // Returns the object only when it is non-null, has a nonzero id and is not deleted; in
            // every other case it returns default(DO), which is null for these class types.
            bool isValid = true;

            if (domainObject == null) { return default(DO); }

            if (domainObject.HasValidId != true) { isValid = false; }

            if (domainObject.isDeleted) { isValid = false; }

            return isValid ? domainObject : default(DO);
        }
        
        // Retrieving global preference object from cache
        protected static PreferenceDomainObjectBase GetProjectPreference(PreferenceInfoType preferenceInfoType)
        {
            // Fetches the project-level preference of the given kind from PreferenceManager.
            return Singleton<PreferenceManager>.Instance.GetPreference(preferenceInfoType, PreferenceTypes.Project);
        }

        #region Helpers

        protected static bool TryUpdate<T>(ref T field, ref object oldValue, object newValue)
        {
            // oldValue is filled before the comparison, so callers get the previous value even
            // when nothing changes. Unboxing null into a non-nullable value type throws at the
            // cast, while a nullable field such as uint? accepts null.
            oldValue = field;
            var checkedValue = (T)newValue;

            // The static object.Equals handles null on either side, so null replacing null counts
            // as unchanged and returns false.
            if (!Equals(field, checkedValue))
            {
                field = checkedValue;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets the property value of the domain object using the SetProperty command. Not recommended to be used in large loops or recursions,
        /// since automatic validation gets performed, in which case callers need to Validate explicitly in those situations.
        /// </summary>
        /// <param name="value">The value assigned to the domain object property.</param>
        /// <param name="propertyName">The name of the property provided by the compiler</param>
        /// <returns>The old value of the property when it got changed.</returns>
        protected IDomainObject Set(object value, [CallerMemberName] string propertyName = null)
        {
            // The property name defaults to the caller through CallerMemberName, so Set(value)
            // inside a property setter routes that property through SetPropertyCommand.
            var command = new SetPropertyCommand(this, propertyName, value);

            IDomainObject result = command.Execute();

            return result;
        }

        /// <summary>
        /// Used to set the underlying domain object property using a pre-validation. 
        /// PropertyName can be auto assigned by the compiler, so help to prevent hard coding the property name.
        /// This can be called only within the domain object namespace.
        /// </summary>
        /// <typeparam name="T">The type of the domain object property.</typeparam>
        /// <param name="field">The domain object property.</param>
        /// <param name="value">The value assigned to the domain object property.</param>
        /// <param name="propertyName">The name of the property provided by the compiler.</param>
        /// <returns>True if the value changes, otherwise false.</returns>
        protected bool TrySet<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            // Pre-validation runs even when the value is unchanged. No notification or dirty mark
            // happens here, so a caller that gets true must announce the change itself.
            Singleton<BusinessRuleManager>.Instance.PreValidate(typeof(DomainObjectBase), this, propertyName, value);

            if (!Equals(field, value))
            {
                field = value;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Used to update the underlying domain object property. PropertyName can be auto assigned by the compiler, so help to prevent hard coding the property name.
        /// This function will raise property changes for any registered views.
        /// </summary>
        /// <typeparam name="T">The type of the domain object property.</typeparam>
        /// <param name="field">The domain object property.</param>
        /// <param name="value">The value assigned to the domain object property.</param>
        /// <param name="propertyName">The name of the property provided by the compiler.</param>
        protected void Update<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            // No business-rule check; the field is assigned and RaisePropertyChangeAndMarkDirty is
            // called only on a real change.
            if (!Equals(field, value))
            {
                field = value;

                RaisePropertyChangeAndMarkDirty(propertyName);
            }
        }

        /// <summary>
        /// Used to update the underlying domain object property. PropertyName can be auto assigned by the compiler, so help to prevent hard coding the property name.
        /// This function will raise property changes for any registered views.
        /// </summary>
        /// <typeparam name="T">The type of the domain object property.</typeparam>
        /// <param name="field">The domain object property.</param>
        /// <param name="oldValue">The old value assigned to the domain object property.</param>
        /// <param name="newValue">The new value assigned to the domain object property.</param>
        /// <param name="propertyName">The name of the property provided by the compiler.</param>
        protected void Update<T>(ref T field, ref object oldValue, object newValue, [CallerMemberName] string propertyName = null)
        {
            // Same as the generic Update, but it also reports the prior value through oldValue for
            // SetPropertyInternal to return.
            if (TryUpdate(ref field, ref oldValue, newValue))
            {
                RaisePropertyChangeAndMarkDirty(propertyName);
            }
        }

        #endregion

        #region Template Code

        /// <summary>
        /// Sets the TemplateID for "this" based on its parent.
        /// This is being used to to sync the AreaTemplateID from the left DomainObject to the right DomainObject
        /// </summary>
        internal virtual void SetTemplateIDBasedOnParent()
        {
            // A null parent leaves all template fields untouched.
            SetTemplateIDBasedOnObject(BelridorParent);
        }

        /// <summary>
        /// Sets the TemplateID for "this", and if the object is unassigned, the supplied referenceObject's parent areaTemplate is the refObj itself
        /// This begin being used to to sync the AreaTemplateID from the left DomainObject to the right DomainObject
        /// </summary>
        /// <param name="referenceObject">The object used to pull the TemplateID from</param>
        internal void SetTemplateIDBasedOnObject(DomainObjectBase referenceObject)
        {
            if (referenceObject == null)
            {
                return;
            }

            // A different TemplateID copies the reference's value and clears the other three
            // fields, so the steps below start with no used id.
            if (TemplateID != referenceObject.TemplateID)
            {
                this.templateID = referenceObject.TemplateID;
                this.templateUsedID = null;
                this.templateReferenceID = null;
                this.templateInstanceNumber = null;

                this.MarkDirty(true);
            }

            // When the reference has no TemplateUsedID but this object does, the used, reference
            // and instance fields are all cleared.
            if (referenceObject.TemplateUsedID == null
                && this.templateUsedID != null)
            {
                this.templateUsedID = null;
                this.templateReferenceID = null;
                this.templateInstanceNumber = null;
                this.MarkDirty(true);
            }

            // Finally the used id is copied across. Example: this object has TemplateID 5, used 7,
            // reference 9 and instance 2, and the reference has TemplateID 5 and used null. Step
            // one is skipped, step two clears used, reference and instance, and here both used ids
            // are null, so nothing changes.
            if (TemplateUsedID != referenceObject.TemplateUsedID)
            {
                this.templateUsedID = referenceObject.TemplateUsedID;

                this.MarkDirty(true);
            }

            // Only while a merge is in progress, and only for objects that are not default
            // template objects, is the instance number copied. It goes through the property
            // setter, so this change alone raises a notification.
            if (Project.IsMergingInProgress &&
                TemplateInstanceNumber != referenceObject.TemplateInstanceNumber &&
                !IsDefaultTemplateObject())
            {
                TemplateInstanceNumber = referenceObject.TemplateInstanceNumber;
            }
        }

        private bool IsDefaultTemplateObject()
        {
            // True only when TemplateUsedID is set while TemplateID and TemplateReferenceID are
            // both null.
            return TemplateID == null && TemplateUsedID != null && TemplateReferenceID == null;
        }

        #endregion Template Code

        // Equals and GetHashCode are used to help Generics work correctly
        public override bool Equals(object obj)
        {
            DomainObjectBase dob = obj as DomainObjectBase;
            if (dob == null) return false;
            // Equality rests on Id alone, so objects of different types that share an id compare
            // equal, as do two objects still at id 0.
            return dob.Id == Id;
        }

        public override int GetHashCode()
        {
            // Hashes only the id to match Equals, keeping hash-based collections consistent.
            return id.GetHashCode();
        }

        public override string ToString()
        {
            // Returns only the id, formatted with the invariant culture, so 1234 prints as "1234"
            // whatever the UI culture.
            return id.ToString(I18NManager.InvariantCulture);
        }

        #region IEquatable<DomainObjectBase> Members
        public bool Equals(DomainObjectBase other)
        {
            // Compares the raw id field, giving the same result as the object overload.
            return null != other && id == other.id;
        }
        #endregion

        public virtual bool SupportsMultipleGraphicalObjects()
        {
            // The base reports false.
            return false;
        }

        public string ToDebugString()
        {
            string typeName = GetType().Name;
            StringBuilder stringBuilder = new StringBuilder();
            // Produces text such as "Area [Id=12, Name=Lobby, BelridorParent=4]". Property order
            // follows reflection, and a parent shows as its id because ToString returns the id.
            stringBuilder.Append($"{typeName} [{string.Join(", ", this.FormatLoggableProperties())}");

            string debugDetails = GetToDebugStringDetails();
            // Derived details are appended after a comma only when they are not blank.
            if (!string.IsNullOrWhiteSpace(debugDetails))
            {
                stringBuilder.Append(", ").Append(debugDetails);
            }

            stringBuilder.Append("]");
            return stringBuilder.ToString();
        }

        private IEnumerable<string> FormatLoggableProperties()
        {
            // Only public instance properties carrying LoggableAttribute are listed, including
            // those declared on derived types.
            foreach (PropertyInfo prop in GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)
                                                   .Where(p => p.GetCustomAttribute<LoggableAttribute>() != null))
            {
                object value;
                try
                {
                    value = prop.GetValue(this);
                }
                catch
                {
                    // A getter that throws shows as <error> instead of breaking the debug text; a
                    // null value prints as null.
                    value = "<error>";
                }

                yield return $"{prop.Name}={value ?? "null"}";
            }
        }

        protected virtual string GetToDebugStringDetails()
        {
            // The base adds no extra details.
            return null;
        }
    }
}
