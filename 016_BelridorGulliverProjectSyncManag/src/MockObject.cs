using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.ProjectSyncManager
{
    public abstract class MockObject
    {
        #region Protected/Private Members

        /// <summary>
        /// Created on the first read of ChildObjectTweaks.
        /// </summary>
        private List<TweakedProperty> childObjectTweaks;

        #endregion Protected/Private Members

        #region Public Properties

        public ObjectType ObjectType { get; set; }

        public TweakedProperty ParentId { get; set; }

        public ObjectType ParentObjectType { get; set; }

        public uint Id { get; set; }

        /// <summary>
        /// Represents if an object/tweak is valid or not, based on value and parent, type etc.
        /// </summary>
        public bool IsValid { get; set; }

        /// <summary>
        /// A Tweak-typed mock stands for the domain object named by its parent id.
        /// </summary>
        public uint DomainObjectId
        {
            get
            {
                // For example, a Tweak with ParentId 42 resolves to 42, while any other mock
                // resolves to its own Id.
                return ObjectType == ObjectType.Tweak ? (uint)ParentId.OldValue : Id;
            }
        }

        public Belridor.Gulliver.Infrastructure.DomainObjectFramework.ObjectType DomainObjectType
        {
            get
            {
                // Same rule as DomainObjectId: a Tweak reports its ParentObjectType.
                return ObjectType == ObjectType.Tweak ? ParentObjectType : ObjectType;
            }
        }

        /// <summary>
        /// Set when AddMockObjectToTreeStructurePrivate places the object. Parent searches accept
        /// received mocks only while their tree type is still Unknown.
        /// </summary>
        public MockObjectTreeType CurrentTreeType { get; internal set; }

        /// <summary>
        /// Represents whether or not an object is loaded in the geneerated report
        /// </summary>
        public virtual bool IsConfiguredForReport
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Contains information required to display an object in report
        /// </summary>
        public ReportInformation ReportDetails { get; internal set; }

        /// <summary>
        /// Singleton containts all of the mock object trees
        /// </summary>
        public MockObjectTrees MockObjectTrees
        {
            get
            {
                return MockObjectTrees.Instance;
            }
        }

        /// <summary>
        /// List of child tweaks
        /// </summary>
        public List<TweakedProperty> ChildObjectTweaks
        {
            get
            {
                if (childObjectTweaks == null)
                    childObjectTweaks = new List<TweakedProperty>();

                return childObjectTweaks;
            }
        }

        /// <summary>
        /// Gets the parent objects which are recieved from processor. List can include objects which are not fully qualified.
        /// </summary>
        internal IEnumerable<MockObject> ParentObjectsReceivedFromProcessor
        {
            // Evaluated anew on each read, using the subclass's allowed parent types.
            get { return MockObjectsTreeBuilder.FetchMockObjects(ParentObjectTypeList); }
        }

        internal abstract IEnumerable<ObjectType> ParentObjectTypeList { get; }

        /// <summary>
        /// Set once by the constructor from GetTweakType and read-only afterwards.
        /// </summary>
        public TweakType TweakType { get; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Get a list object types required for target tree type
        /// </summary>
        /// <param name="treeType">Target tree type</param>
        internal IEnumerable<ObjectType> RequiredObjectTypes(MockObjectTreeType treeType)
        {
            return MockObjectTrees.GetObjectTypesRequiredForTreeType(treeType);
        }

        /// <summary>
        /// Get entire mock object tree for a given tree
        /// </summary>
        /// <param name="currentTreeType">Required tree type</param>
        internal IEnumerable<MockObject> GetCurrentTreeHierarchy(MockObjectTreeType currentTreeType)
        {
            return MockObjectTrees.GetMockObjectTree(currentTreeType);
        }

        /// <summary>
        /// If this function returns true, then it means mock object is root of current tree.
        /// </summary>
        internal virtual bool GetIsRootMockObject(MockObjectTreeType currentTreeType)
        {
            return false;
        }

        #endregion Public Methods

        #region Constructor

        public MockObject(uint objectId, ObjectType objectType, uint parentId, ObjectType parentObjectType, ReportInformation reportInfo)
        {
            Id = objectId;
            ObjectType = objectType;
            ParentObjectType = parentObjectType;
            ReportDetails = reportInfo;
            // The parent id starts with equal old and new values. Tree placement and
            // DomainObjectId read OldValue and unbox it as a uint.
            ParentId = new TweakedProperty(TweakType.None, parentId, parentId);
            // Assigned last because GetTweakType calls the subclass's GetUnderlyingDomainObject,
            // which reads DomainObjectId and so needs Id, ObjectType and ParentId to be set
            // already. Subclass constructor bodies have not run at this point.
            TweakType = GetTweakType();
        }

        public MockObject(uint objectId, ObjectType objectType, uint parentId, ObjectType parentObjectType) : this(objectId, objectType, parentId, parentObjectType, new ReportInformation())
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Base function to find child mock object recursively
        /// </summary>
        /// <param name="mockObjectId">target object id</param>
        internal virtual MockObject FindChildMockObject(uint mockObjectId)
        {
            // Depth-first: checks this object, then each child subtree in list order, stopping at
            // the first match. Returns null when nothing matches.
            MockObject retVal;
            if (mockObjectId.Equals(Id))
            {
                retVal = this;
            }
            else
            {
                retVal = FindChildMockObjectInList(ChildObjectTweaks, mockObjectId);
            }
            return retVal;
        }

        /// <summary>
        /// Sets a property in an object
        /// </summary>
        /// <param name="propertyNumber">property number to set.</param>
        /// <param name="propertyValue">new property value</param>
        internal virtual void SetProperty(uint propertyNumber, object propertyValue)
        {
        }

        /// <summary>
        /// Validates an object (business logic)
        /// </summary>
        internal virtual void ValidateState()
        {
        }

        /// <summary>
        /// Validates child objects
        /// </summary>
        internal virtual void ValidateChildObjects()
        {
        }

        /// <summary>
        /// Merge value tweak by syncing it with underlying domai object
        /// </summary>
        internal virtual void MergeValueTweak(SyncedObject syncObject)
        {
        }

        /// <summary>
        /// Set validation to false, and prepare for re-validation
        /// </summary>
        internal virtual void ResetValidationState()
        {
            IsValid = false;
        }

        /// <summary>
        /// Sync underlying domain object with mock object
        /// </summary>
        internal virtual void SyncState()
        {
            SyncChildObjectsState();
        }


        /// <summary>
        /// Sync state of child objects
        /// </summary>
        internal virtual void SyncChildObjectsState()
        {

        }


        /// <summary>
        /// Prepares report data model for excel report generation.
        /// </summary>
        internal virtual ReportInformation PrepareDataForReports()
        {
            return null;
        }
        #endregion Methods

        /// <summary>
        /// Format display name as per value change
        /// </summary>
        /// <param name="valueBefore">Value before change</param>
        /// <param name="valueAfter">Value after change</param>
        public virtual string FormatDisplayName(object valueBefore, object valueAfter)
        {
            return FormatDisplayName(valueBefore, valueAfter, I18NStringKey.ValueChangedTextFormat);
        }

        /// <summary>
        /// Format display name as per value change
        /// </summary>
        /// <param name="valueBefore">Value before change</param>
        /// <param name="valueAfter">Value after change</param>
        /// <param name="stringKeyForChangedValued">changed value string</param>

        public virtual string FormatDisplayName(object valueBefore, object valueAfter, I18NStringKey stringKeyForChangedValued)
        {
            string displayName = string.Empty;

            // A null or unchanged before-value shows the after-value alone, so 5 and 5 give 5.
            // Otherwise the localized format receives both values, for example 3 and 5. In the
            // first branch ToString is called on valueAfter, so it must not be null.
            if ((valueBefore == null) || (valueBefore.Equals(valueAfter)))
            {
                displayName = valueAfter.ToString();
            }
            else
            {
                displayName = BelridorI18NReader.GetReader().GetInstance().GetString(stringKeyForChangedValued, valueBefore, valueAfter);
            }

            return displayName;
        }

        /// <summary>
        /// Format display name as per value change
        /// </summary>
        /// <param name="valueBefore">Value before change</param>
        /// <param name="valueAfter">Value after change</param>
        /// <param name="stringKeyForSameValue">same value string</param>
        /// <param name="stringKeyForChangedValued">changed value string</param>

        public virtual string FormatDisplayName(object valueBefore, object valueAfter, I18NStringKey stringKeyForSameValue, I18NStringKey stringKeyForChangedValued)
        {
            string displayName = string.Empty;

            // Makes the same choice as above, but the unchanged case also goes through a localized
            // string, which receives the after-value as text.
            if ((valueBefore == null) || (valueBefore.Equals(valueAfter)))
            {
                displayName = BelridorI18NReader.GetReader().GetInstance().GetString(stringKeyForSameValue, valueAfter.ToString());
            }
            else
            {
                displayName = BelridorI18NReader.GetReader().GetInstance().GetString(stringKeyForChangedValued, valueBefore, valueAfter);
            }

            return displayName;
        }
        /// <summary>
        /// Adds current mock object to parent mock object in mock object tree structure
        /// </summary>
        private bool AddMockObjectToTreeStructurePrivate(MockObjectTreeType currentTreeType)
        {
            // For a Tweak whose domain object still exists, the parent comes from the domain
            // hierarchy. Otherwise the subclass picks the parent for this tree type.
            DomainObjectBase parentDomainObject = null;
            DomainObjectBase domainObject = GetUnderlyingDomainObject();

            if (ObjectType == ObjectType.Tweak && domainObject != null)
            {
                parentDomainObject = domainObject.BelridorParent;
            }
            else
            {
                parentDomainObject = GetParentDomainObjectForTreeType(currentTreeType);
            }

            // Falls back to the raw ParentId when no domain parent is found, for example for a
            // parent the processor sent that the project does not have yet.
            uint parentDomainObjectId = parentDomainObject != null ? parentDomainObject.Id : (uint)ParentId.OldValue;

            // The parent is searched first among the mocks already placed in this tree.
            MockObject parentMockObject = MockObjectTrees.Instance.FindMockObjectInCurrentHeirarchy(currentTreeType, parentDomainObjectId);

            if (parentMockObject == null)
            {
                // Next, it is searched among received mocks of an allowed parent type that match
                // the id, are valid and are not yet placed in any tree. The first match wins.
                parentMockObject = ParentObjectsReceivedFromProcessor.FirstOrDefault(mockOject => mockOject.DomainObjectId == parentDomainObjectId && mockOject.IsValid && mockOject.CurrentTreeType == MockObjectTreeType.Unknown);
                if (parentMockObject == null && parentDomainObject != null)
                {
                    // As a last resort, a mock is built for the project parent from that parent's
                    // own project parent and placed first. This recurses upward until an ancestor
                    // is found or none can be, and the recursive result is stored in this object's
                    // IsValid. The domain parent must have a BelridorParent.
                    parentMockObject = MockObjectFactory.CreateMockObject(parentDomainObject.Id, parentDomainObject.ObjectType, parentDomainObject.BelridorParent.Id, parentDomainObject.BelridorParent.ObjectType);
                    IsValid = parentMockObject.AddMockObjectToTreeStructure(currentTreeType);

                }
            }

            // Only a valid parent accepts the child, wrapped as a tweak with a null old value and
            // this object as the new value. When no valid parent exists, IsValid keeps whatever it
            // already held.
            if (parentMockObject != null && parentMockObject.IsValid)
            {
                parentMockObject.AddChildInternal(DomainObjectType, new TweakedProperty(TweakType, null, this));

                CurrentTreeType = currentTreeType;
                IsValid = true;
            }

            return IsValid;
        }

        internal void InitiateTreeStructureCreation()
        {
            foreach (var treeType in MockObjectTrees.GetAllMockObjectTreeTypes())
            {
                // Stops as soon as the object is valid, so it lands in at most one tree. An object
                // that is already valid on entry is never placed.
                if (IsValid)
                {
                    return;
                }

                // A tree is tried only if one of its required object types is an allowed parent
                // type. For example, an LED whose parent list holds only ControlStationDevice
                // tries only trees that require that type.
                if (RequiredObjectTypes(treeType).Intersect(ParentObjectTypeList).Any())
                {
                    AddMockObjectToTreeStructure(treeType);
                }
            }
        }

        /// <summary>
        /// Find child mock object in a list of child objects or tweaks
        /// </summary>
        /// <param name="objectList">Recevied child object or tweak list</param>
        /// <param name="mockObjectID">child object id to find</param>
        internal MockObject FindChildMockObjectInList(IEnumerable<TweakedProperty> objectList, uint mockObjectID)
        {
            // Returns null when the list is empty or no subtree holds the id; otherwise returns
            // the first match in list order.
            MockObject mockObject = null;
            foreach (var tweakedObject in objectList)
            {
                //because add child logic ensures parent node to be only mock object
                mockObject = ((MockObject)tweakedObject.NewValue).FindChildMockObject(mockObjectID);
                if (mockObject != null)
                {
                    break;
                }
            }
            return mockObject;
        }

        /// <summary>
        /// Get tweak type when object type is of object
        /// </summary>
        TweakType GetTweakType()
        {
            // Tweak-typed mocks count as deletions. Other mocks count as updates when the project
            // already has the domain object and as additions otherwise.
            TweakType tweakType;
            DomainObjectBase domainObject = GetUnderlyingDomainObject();

            if (ObjectType == ObjectType.Tweak)
            {
                tweakType = TweakType.Deleted;
            }
            else
            {
                tweakType = domainObject != null ? Belridor.Gulliver.ProjectSyncManager.TweakType.Updated : Belridor.Gulliver.ProjectSyncManager.TweakType.Added;
            }
            return tweakType;
        }

        /// <summary>
        /// Validate child tweaks
        /// </summary>
        internal void ValidateChildObjectTweaks(TweakedProperty tweakedProperty)
        {
            // Added, Updated and ForcedUpdate children validate their own children. A Deleted
            // child marks this object valid, and any other tweak type changes nothing.
            switch (tweakedProperty.TweakType)
            {
                case TweakType.Added:
                case TweakType.Updated:
                case TweakType.ForcedUpdate:
                    ((MockObject)tweakedProperty.NewValue).ValidateChildObjects();
                    break;
                case TweakType.Deleted:
                    IsValid = true;
                    break;
            }
        }
        /// <summary>
        /// GetUnderlyingDomainObject is also called during construction, so implementations may
        /// rely only on state the base constructor has already set.
        /// </summary>
        internal abstract ProjectDomainObjectBase GetUnderlyingDomainObject();
        internal abstract DomainObjectBase GetParentDomainObjectForTreeType(MockObjectTreeType treeType);
        internal abstract void AddChildInternal(ObjectType childType, TweakedProperty childValue);

        /// <summary>
        /// Internal method to set tweak values
        /// </summary>
        protected void SetPropertyInternal(TweakedProperty tweakedProperty, object value)
        {
            // A null property is skipped. TweakType becomes Updated when the new value differs
            // from the old one and is never set back to None, so changing 10 to 12 and then back
            // to 10 still leaves Updated.
            if (tweakedProperty != null)
            {
                tweakedProperty.NewValue = value;
                if (tweakedProperty.IsUpdated)
                {
                    tweakedProperty.TweakType = Gulliver.ProjectSyncManager.TweakType.Updated;
                }
            }
        }

        internal virtual bool AddMockObjectToTreeStructure(MockObjectTreeType currentTreeType)
        {
            // Virtual entry point used both by tree creation and by the recursive placement of
            // parents.
            return AddMockObjectToTreeStructurePrivate(currentTreeType);
        }

        protected bool AddObjectToAreaTree(MockObjectTreeType currentTreeType)
        {
            bool isDeleted = false;
            // Returns true for every Added or Deleted object, whether or not it was placed, and
            // places it only when the current tree is Area. Any other tweak type returns false
            // without placement, and the placement result itself is not returned.
            if ((TweakType == TweakType.Deleted) || (TweakType == TweakType.Added))
            {
                if (currentTreeType == MockObjectTreeType.Area)
                {
                    AddMockObjectToTreeStructurePrivate(currentTreeType);
                }

                isDeleted = true;
            }

            return isDeleted;
        }
    }
}
