/*
 * Gives controllable items an integration number and a BACnet object number. Neither number is
 * stored on the item: the getters always ask manager singletons. Writes go through
 * SetPropertyInternal, which pre-validates, tells the manager to add, update or remove the entry,
 * notifies the project's integration template and raises change events for the number and its
 * has-flag. Moving an item to another area regenerates its integration number, changing its Id
 * clears and regenerates it, and deleting it releases both numbers and passes the item to each
 * delegate from GetDelegatesToLoadDependentAssignments.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// Subclasses adjust path naming, BACnet references, related types and delete-time delegates
    /// through the virtual members.
    /// </summary>
    public abstract class DomainControlBase : ConditionDomainObjectBase, IReportable,IBACNetAssignableObject
    {
        /// <summary>
        /// Cached by CurrentProject on first read and never reset here, so the item keeps using the
        /// first project it fetched.
        /// </summary>
        private Project project;
        #region Constants
        /// <summary>
        /// Path segments that IntegrationText uses in place of the lower-cased object type name.
        /// </summary>
        private const string ZoneHrefName = "zone";
        private const string DeviceHrefName = "device";
        private const string AreaSceneHrefName = "areascene";        
        /// <summary>
        /// Property names that the SetPropertyInternal switch matches on and that change events
        /// carry, so they must stay in step with the case labels.
        /// </summary>
        private const string HasBACNetIdProperty = "HasBACNetId";
        private const string BACNetIdProperty = "BACNetId";
        private const string BACNetIdReferenceProperty = "BACNetIdReference";
        #endregion

        #region Properties
        /// <summary>
        /// Has no backing field: the getter reads the integration id manager, and the setter routes
        /// through SetPropertyInternal, which updates that manager.
        /// </summary>
        public uint? IntegrationId
        {
            get
            {
                return IntegrationIdManager.GetManager().GetIntegrationId(this);
            }
            set
            {
                SetPropertyInternal("IntegrationId", value);
            }
        }

        /// <summary>
        /// Joins a segment from GetIntegrationObjectName with the object Id; for example, a zone
        /// with Id 42 gives "/zone/42".
        /// </summary>
        public virtual string IntegrationText
        {
            get
            {
                return "/" + GetIntegrationObjectName() + "/" + this.Id.ToString();
            }
        }

        /// <summary>
        /// True only when the manager holds a number of 1 or more. Setting true asks the current
        /// template to generate a number, and setting false clears it.
        /// </summary>
        public virtual bool HasIntegrationId
        {
            get
            {
                return IsIntegrationIdValid(this.IntegrationId);
            }
            set
            {
                SetPropertyInternal("HasIntegrationId", value);
            }
        }

        /// <summary>
        /// Read through the cached project. If it is null, generating or changing an integration
        /// number throws.
        /// </summary>
        public IIntegrationIdTemplate CurrentIntegrationIDTemplate
        {
            get
            {
                return this.CurrentProject.CurrentIntegrationIdTemplate;
            }
        }

        public override DomainObjectBase BelridorParent
        {
            get
            {
                return base.BelridorParent;
            }
            // Finds the nearest Area ancestor before and after reparenting and regenerates the
            // integration number only when that area changed. Moving within the same area keeps
            // the number.
            internal set
            {
                
                Area currentArea = this.GetAncestorObject(ObjectType.Area) as Area;
                base.BelridorParent = value;

                Area areaAfterReparent = this.GetAncestorObject(ObjectType.Area) as Area;
                if (currentArea != areaAfterReparent)
                {
                    UpdateIntegrationId();
                }
            }
        }

        /// <summary>
        /// Fetched lazily on first use, then reused for the life of the object.
        /// </summary>
        private Project CurrentProject
        {
            get
            {
                if (project == null)
                {
                    project = Project.Fetch();
                }
                return project;
            }
        }

        public virtual string DisplayName
        {
            get { return this.Name; }
        }

        #endregion //Properties

        #region Constructors
        protected DomainControlBase()
        {
        }

        protected DomainControlBase(ObjectType objectType, string name, ProjectDomainObjectBase parent)
            : base(objectType, name, parent)
        {
        }

        #endregion //Constructors

        #region Methods
        #region Overridden Methods
        /// <summary>
        /// Handles the integration and BACnet properties itself and passes all others to the base.
        /// Pre-validation runs first for every property, so a rule failure stops the change before
        /// any manager is touched. Each handled case returns the value that was current before the
        /// change.
        /// </summary>
        public override object SetPropertyInternal(string propertyName, object propertyValue)
        {
            BusinessRuleManager.GetInstance().PreValidate(typeof(DomainControlBase), this, propertyName, propertyValue);

            switch (propertyName)
            {
                case "IntegrationId":
                    {
                    // Captured before the manager changes, so the old value can be returned.
                    object currentValue = this.IntegrationId;
                    // Two invalid values, such as null and 0, count as the same, so clearing a
                    // number that is already empty does nothing and raises no events.
                    if (!AreIntegrationIdValuesSame(IntegrationIdManager.GetManager().GetIntegrationId(this), (uint?)propertyValue))
                    {
                        bool raisePropertyChangedForHasIntegrationId = false;
                        // Case when the exisitng value is reset e.g. deleting the device, integration id will be invalid
                        if (!IsIntegrationIdValid((uint?)propertyValue))
                        {
                            // The new value is null or 0. The entry is removed only if one
                            // existed, which flips HasIntegrationId to false and so needs its own
                            // event.
                            if (this.HasIntegrationId)
                            { // Case when the new integration id is invalid but existing integration id is valid            
                                IntegrationIdManager.GetManager().RemoveDomainControlBase(this);
                                raisePropertyChangedForHasIntegrationId = true;
                            }
                        }
                        else if (this.HasIntegrationId)
                        { // Setting the integration id directly via panel programmer 
                            // Replaces an existing number in place. HasIntegrationId stays true,
                            // so no event is raised for it.
                            IntegrationIdManager.GetManager().UpdateIntegrationId(this, ((uint?)propertyValue).Value);
                        }
                        else  
                        {
                            // Adding fails when the manager refuses the number, for example when
                            // it is already in use. That becomes a pre-validation error, and no
                            // events are raised.
                            if (IntegrationIdManager.GetManager().AddItegrationId(this, ((uint?)propertyValue).Value))                        
                                raisePropertyChangedForHasIntegrationId = true;                            
                            else
                                throw new PreValidationException(I18NStringKey.IntegrationIdAlreadyExists);

                        }
                

                        // The template is notified only after the manager has been updated, so it
                        // sees the new number. Without a template the change throws.
                        if (this.CurrentIntegrationIDTemplate == null)
                        {
                            throw new BelridorException(I18NStringKey.IntegrationIdCreationFailed);
                        }
                        // Update the integration id in the template
                        this.CurrentIntegrationIDTemplate.IntegrationIdHasChanged(this);
                        // Raised before the IntegrationId event, and only when the number went
                        // from none to some or back.
                        if (raisePropertyChangedForHasIntegrationId)
                        {
                            // RaisePropertyChange is needed so that
                            // external change events can be raised and
                            // ui gets the changed value
                            this.RaisePropertyChangeAndMarkDirty("HasIntegrationId");
                        }
                        // RaisePropertyChange is needed so that
                        // external change events can be raised and
                        // ui gets the changed value
                        this.RaisePropertyChangeAndMarkDirty("IntegrationId");
                    }
                    return currentValue;
                    }
                case "HasIntegrationId":
                    {
                        // Compares validity rather than a stored flag, so setting true while a
                        // valid number exists returns at once.
                        object currentHasValue = this.HasIntegrationId;
                        // If the new value is same as the existing value, just return
                        if (IsIntegrationIdValid(this.IntegrationId) == (bool)propertyValue)
                        {
                            return currentHasValue;
                        }
                        if ((bool)propertyValue)
                        {
                            if (this.CurrentIntegrationIDTemplate != null)
                            {
                                // Assigns through the IntegrationId setter, so the add path there
                                // runs the duplicate check, notifies the template and raises both
                                // events.
                                this.IntegrationId = this.CurrentIntegrationIDTemplate.GenerateIntegrationId(this);
                            }
                            else
                            {
                                throw new BelridorException(I18NStringKey.IntegrationIdCreationFailed);
                            }
                        }
                        else
                        {
                            // Null is invalid, so the IntegrationId case removes the manager entry
                            // and raises HasIntegrationId.
                            this.IntegrationId = null;
                        }
                        return currentHasValue;
                    }
                case BACNetIdProperty:
                    {
                        object currentValue = this.BACNetId;
                        // If the new value is same as the existing value, just return
                        if (BACNetIdManager.GetManager().AreBACNetIdValuesSame(this.BACNetId, (uint?)propertyValue))
                        {
                            return currentValue;
                        }
                        bool raisePropertyChangedForHasBACNetId = false;
                        // Only a true result from the manager raises HasBACNetId. The BACNetId
                        // event is raised either way.
                        bool isBACNetIdAssigned = BACNetIdManager.GetManager().AssignBACNetId(this, (uint?)propertyValue);
                        if (isBACNetIdAssigned)
                        {
                            raisePropertyChangedForHasBACNetId = true;
                        }
                        if (raisePropertyChangedForHasBACNetId)
                        {
                            RaisePropertyChangeAndMarkDirty(HasBACNetIdProperty);
                        }
                        RaisePropertyChangeAndMarkDirty(BACNetIdProperty);
                        return currentValue;
                    }
                case HasBACNetIdProperty:
                    {
                        object currentValue = this.HasBACNetId;
                        if (this.HasBACNetId == (bool)propertyValue)
                        {
                            return currentValue;
                        }
                        // The manager assigns or removes the number for the requested flag. This
                        // case raises no events itself.
                        BACNetIdManager.GetManager().SetBACNetId(this, (bool)propertyValue);
                        return currentValue;
                    }
                case BACNetIdReferenceProperty:
                    {
                        object currentValue = this.BACNetIdReference;
                        // The passed value is not used. The manager is only told to refresh the
                        // reference, and the getter derives that reference from object type and
                        // hierarchy.
                        BACNetIdManager.GetManager().SetBACNetIdReference(this);
                        return currentValue;
                    }
                default:
                    return base.SetPropertyInternal(propertyName, propertyValue);
            }
        }

        /// <summary>
        /// Releases both numbers before the base delete and raises the has-flag events so listeners
        /// see them clear.
        /// </summary>
        protected override void DeleteInternal()
        {
            if (this.HasIntegrationId)
            {
                IntegrationIdManager.GetManager().RemoveDomainControlBase(this);
                RaisePropertyChangeAndMarkDirty("HasIntegrationId");
            }
            if (this.HasBACNetId)
            {
                BACNetIdManager.GetManager().RemoveBACNetAssignableObject(this);
                RaisePropertyChangeAndMarkDirty(HasBACNetIdProperty);
            }

            IAssignableObject domainControlBaseAsAssignable = this as IAssignableObject;
            // Skipped for new items and for types that do not implement IAssignableObject.
            // Otherwise each delegate receives this item before the base delete runs.
            if (!IsNew && domainControlBaseAsAssignable != null)
            {
                this.GetDelegatesToLoadDependentAssignments().ForEach(del => del(domainControlBaseAsAssignable));
            }

            base.DeleteInternal();
        }
        #endregion //Overridden Methods

        /// <summary>
        /// Subclasses may override this to change what runs on delete. The default list holds the
        /// preset and template assignment loaders.
        /// </summary>
        internal virtual List<LoadAssignments> GetDelegatesToLoadDependentAssignments()
        {
            return new List<LoadAssignments>() { PresetAssignment.LoadAllPresetAssignments, TemplateAssignment.LoadAllTemplateAssignments };
        }
        
        /// <summary>
        /// Several device and zone types share a segment, and AreaScene has its own. Any other type
        /// falls back to its enum name in lower case, so a type named TypeArea gives "typearea".
        /// </summary>
        private string GetIntegrationObjectName()
        {
            switch (this.ObjectType)
            {
                case ObjectType.TypeLightExtensionSystem:
                case ObjectType.TypeKeypadSystem:
                    return DeviceHrefName;
                case ObjectType.Zone:
                case ObjectType.TypeLogicalZone:
                case ObjectType.TypeXMODMaster:
                    return ZoneHrefName;

                    case ObjectType.TypeAreaScene:
                    return AreaSceneHrefName;
                default:
                    return this.ObjectType.ToString().ToLower();
            }
        }

        /// <summary>
        /// A value of 0 is treated as no number, the same as null.
        /// </summary>
        private bool IsIntegrationIdValid(uint? integrationId)
        {
            // integrationId not null and is not 0, is valid integration id
            if(integrationId != null && integrationId.Value >= 1u)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Two invalid values always match, two valid values match only if they are equal, and one
        /// of each never matches. Value is read only when both are valid, so a null here never
        /// throws.
        /// </summary>
        private bool AreIntegrationIdValuesSame(uint? value1, uint? value2)
        {
            var value1IsValid = IsIntegrationIdValid(value1);
            var value2IsValid = IsIntegrationIdValid(value2);

            if (value1IsValid == value2IsValid)
            {
                if (!value1IsValid || value1.Value == value2.Value)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Areas never get a number regenerated. For other items, only an area-unit template links
        /// the number to the area, so items under any other template type keep their number.
        /// </summary>
        internal void UpdateIntegrationId()
        {
            //DomainControlBase is not valid for Integration Id if DomainControlBase is Area.
            if (this.ObjectType == ObjectType.Area)
            {
                return;
            }
            Area area = this.GetAncestorObject(ObjectType.Area) as Area;
            if (this.HasIntegrationId)
            {
                //Integration Id has to be regenerated in case of AreaUnit Template only, otherwise no need
                if (this.CurrentIntegrationIDTemplate.TemplateType != IntegrationIDTemplateType.TypeAreaUnit)
                {
                    return;
                }
                // Updated in the manager by Id rather than through the IntegrationId setter, so
                // this path runs no pre-validation, template notification or change events.
                IntegrationIdManager.GetManager().UpdateIntegrationIdInternally(this.Id,
                    this.CurrentIntegrationIDTemplate.GenerateIntegrationId(this));
            }
        }
        #endregion //Methods

        #region IReportable Members
        /// <summary>
        /// Taken from the object's Path.
        /// </summary>
        public string FullPath
        {
            get
            {
                return this.Path.FullPath;
            }
        }
        public virtual byte HierarchyLevel
        {
            get
            {
                throw new NotImplementedException();
            }
        }
        public virtual string UserUniqueId
        {
            get
            {
                throw new NotImplementedException();
            }
            protected set
            {
                throw new NotImplementedException();
            }
        }
        public virtual ReadOnlyCollection<IReportable> GetChildren(IDomainObject user)
        {
            throw new NotImplementedException("GetChildren method not implemented for" + this.GetType().ToString());
        }
        /// <summary>
        /// The reporting parent is the nearest Area ancestor, or null when there is none or it is
        /// not an IReportable.
        /// </summary>
        public virtual IReportable GetAncestor()
        {                    
            return GetAncestorObject(ObjectType.Area) as IReportable;
        }
        /// <summary>
        /// Works only through GetChildren, which subclasses override, and passes a null user.
        /// </summary>
        public virtual bool HasChildren
        {
            get
            {
                return GetChildren(null).Count > 0;                
            }
        }
        #endregion

        #region BACNet Related
        /// <summary>
        /// Indicates whether a BAC Net Id has been assigned to the object or not.
        /// </summary>
        public virtual bool HasBACNetId
        {
            // Validity is judged by the BACnet manager, not by the 1-or-more rule used for
            // integration numbers.
            get
            {
                return BACNetIdManager.GetManager().IsBACNetIdValid(this.BACNetId);
            }
            set
            {
                // Goes through SetProperty, whose HasBACNetId case hands the flag to the manager.
                SetProperty(HasBACNetIdProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the BAC Net Id.
        /// </summary>
        public uint? BACNetId
        {
            get
            {
                // Read from the manager on every access, like IntegrationId.
                return BACNetIdManager.GetManager().GetBACNetId(this);
            }
            set
            {
                SetProperty(BACNetIdProperty, value);
            }
        }

        /// <summary>
        /// Explicit interface members expose the base Id and ObjectType to code that holds the item
        /// as an IBACNetAssignableObject.
        /// </summary>
        uint IBACNetAssignableObject.Id
        {
            get
            {
                return Id;
            }
        }

        ObjectType IBACNetAssignableObject.ObjectType
        {
            get
            {
                return ObjectType;
            }
        }        

        /// <summary>
        /// Indicates the BAC Net Id of another object,
        /// which is being referred by this object with its BAC Net Id.
        /// </summary>
        public IBACNetAssignableObject BACNetIdReference
        {
            get
            {
                IBACNetAssignableObject referredBACNetObject = null;
                // Types not listed return null, meaning the item refers to no other object.
                switch (ObjectType)
                {
                    case ObjectType.Zone:
                    case ObjectType.TypeXMODComponent:
                        // Both the Zone and XMOD Component refer
                        // their parent object with its BAC Net Id.
                        referredBACNetObject = this.BelridorParent as IBACNetAssignableObject;
                        break;
                    case ObjectType.TypeKeypad:
                    case ObjectType.TypeKeypadSystem:
                    case ObjectType.TypeLightExtensionSystem:
                    case ObjectType.TypeLogicalZone:
                    case ObjectType.TypeDeviceDimmer:
                    case ObjectType.TypeXSWGroup:
                        // These objects refer their parent area with its BAC Net Id.
                        referredBACNetObject = GetAncestorObject(ObjectType.Area) as IBACNetAssignableObject;
                        break;
                }
                return referredBACNetObject;
            }
            set
            {
                SetProperty(BACNetIdReferenceProperty, value);
            }
        }

        /// <summary>
        /// Null by default. Subclasses may return the object types related to them.
        /// </summary>
        public virtual ReadOnlyCollection<ObjectType> RelatedBACNetAssignableObjects
        {
            get
            {
                return null;
            }
        }
        #endregion

        #region Overridden Properties and Methods
        /// <summary>
        /// The integration entry is cleared before the Id changes and regenerated afterwards, so
        /// the template containers track the item under its new Id. The regenerated number comes
        /// from the template and need not match the old one: an item holding 7 may get another
        /// value.
        /// </summary>
        internal override void UpdateDomainObjectId(uint id)
        {
            bool hasIntegrationId = this.HasIntegrationId;

            // If the object has integration id, need to reset the integration id before updating the id
            if(hasIntegrationId)
            {
                this.HasIntegrationId = false;
            }

            base.UpdateDomainObjectId(id);

            // Need to set the integration id to update the object in the template containers
            if (hasIntegrationId)
            {
                this.SetIntegrationId();
            }
        }
        #endregion

        /// <summary>
        /// Generates a number through the HasIntegrationId setter between the manager's BeginEdit
        /// and EndEdit calls.
        /// </summary>
        internal void SetIntegrationId()
        {
            IntegrationIdManager.GetManager().BeginEdit();
            this.HasIntegrationId = true;
            IntegrationIdManager.GetManager().EndEdit();
        }

        #region Nested Types
        /// <summary>
        /// Signature of the loaders run on delete. Each receives the item being deleted.
        /// </summary>
        internal delegate void LoadAssignments(IAssignableObject assignableObject);
        #endregion
    }
}
