/*
 * Represents an incoming preset or scene during project sync, holding an extended-id tweak and a
 * list of child preset-assignment tweaks. Tree building feeds children through AddChildInternal.
 * ValidateChildObjects then drops invalid children and re-adds existing assignments that are still
 * needed. SyncChildObjectsState applies what remains to the domain preset, and
 * PrepareDataForReports describes it. ResetValidationState clears validity on the preset and its
 * children before a new validation pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Factory;
using Belridor.Gulliver.Infrastructure;
using I18N = Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;

namespace Belridor.Gulliver.ProjectSyncManager
{
    public class PresetMockObject : MockObject
    {
        /// <summary>
        /// Created lazily by ChildPresetAssignments; every entry's NewValue is cast to
        /// PresetAssignmentMockObject by the methods below.
        /// </summary>
        List<TweakedProperty> childPresetAssignments;
        private IList<ObjectType> parentObjectTypeList;

        /// <summary>
        /// Tracks the Xid: both values start from the domain preset's current Xid, or null when
        /// there is no preset, and SetProperty later replaces only NewValue.
        /// </summary>
        internal TweakedProperty ExtendedObjectId { get; set; }
        public List<TweakedProperty> ChildPresetAssignments
        {
            get 
            {
                if (this.childPresetAssignments == null)
                {
                    this.childPresetAssignments = new List<TweakedProperty>();
                }
                return this.childPresetAssignments; 
            }
        }

        /// <summary>
        /// Not cached; every read fetches again, as a Scene when the domain type is Scene and as a
        /// Preset otherwise, so callers check it for null where the preset may not exist yet.
        /// </summary>
        internal Preset UnderlyingDomainObject
        {
            get
            {
                Preset p = null;
                if (DomainObjectType == ObjectType.Scene)
                {
                    p = Scene.FetchScene(DomainObjectId);
                }
                else
                {
                    p = Preset.Fetch(DomainObjectId);
                }
                return p;
            }
        }

        /// <summary>
        /// Timeclock and AreaScene trees never report this preset, KeypadButton trees always do,
        /// and all other trees keep the base answer.
        /// </summary>
        public override bool IsConfiguredForReport
        {
            get
            {
                bool isConfigured = base.IsConfiguredForReport;
                switch (CurrentTreeType)
                {
                    case MockObjectTreeType.Timeclock:
                    case MockObjectTreeType.AreaScene:
                        {
                            isConfigured = false;
                        }
                        break;
                    case MockObjectTreeType.KeypadButton:
                        {
                            isConfigured = true;
                        }
                        break;
                    default:
                        break;
                }
                return isConfigured;
            }
        }

        /// <summary>
        /// In the ShareScene tree the answer is forced to true; in every other tree the base
        /// decides.
        /// </summary>
        internal override Boolean GetIsRootMockObject(MockObjectTreeType currentTreeType)
        {
            Boolean isAsRoot = base.GetIsRootMockObject(currentTreeType);
            if (currentTreeType == MockObjectTreeType.ShareScene)
            {
                //Scenes are root objects in Share Scene Tree as well as in Scene Tree.
                isAsRoot = true;
            }
            return isAsRoot;
        }

        public PresetMockObject(uint objectId, ObjectType objectType, uint parentId, ObjectType parentObjectType)
            : base(objectId, objectType, parentId, parentObjectType, new PresetReportInformation())
        {
            //objectType should be Preset for itself, though It can be scene for in tree S2 extended command (0x8043)
            //object type = scene and parent type = programming model
            string tweakedValue = null;
            // The Xid is read once here, so a later change to the domain preset is not reflected
            // in the old value.
            if (UnderlyingDomainObject is not null)
            {
                tweakedValue = this.UnderlyingDomainObject.Xid;
            }
            ExtendedObjectId = new TweakedProperty(TweakType.None, tweakedValue, tweakedValue);
        }

        // for scene we need to override this collection
        internal override IEnumerable<ObjectType> ParentObjectTypeList
        {
            get 
            {
                // Built on first use and then reused, so the same list instance is returned on
                // every later call.
                if (parentObjectTypeList == null)
                {
                    parentObjectTypeList = new List<ObjectType>
                    {
                        ObjectType.ProgrammingModel,
                        ObjectType.Scene,
                        ObjectType.Button,
                        ObjectType.Output
                    };
                }
                return parentObjectTypeList; 
            }
        }

        /// <summary>
        /// This function is used as post processing step of building MockObject structure. This is plugin point to 
        /// correct the tree structure. We can add more child items or remove items if child object meets certain 
        /// criteria. Put it this way - child object is not valid independently but when we have added all a group, it 
        /// becomes valid. This function suppose to take care that bit.
        /// 
        /// e.g. Preset Assignment. In Lighting programming model, every preset assignment will be by Zone. But in 
        /// Keypad Button Action programming model, there is possibility of Preset assignment to Area. We keep 
        /// preset assignment to Area as valid. while building tree but in post building we check if any of its zones are
        /// not added, then we add those zone preset assignment to this collection. This function is root object specific.
        /// We have to override it to provide custom implementation for this functionality.
        /// 
        /// We also need to take care of circular reference add to make sure that we don't break this functionality.
        /// </summary>
        internal override void ValidateChildObjects()
        {
            // Stays null when the preset is not in the project yet; the existing-assignment pass
            // further down is then skipped.
            List<PresetAssignment> presetAssignments = null;
            if (UnderlyingDomainObject is not null)
            {
                presetAssignments = UnderlyingDomainObject.GetChildPresetAssignments().ToList();
            }
            // Extra Added tweaks are gathered here and inserted after the loop, because
            // ChildPresetAssignments cannot be changed while it is being enumerated.
            List<TweakedProperty> areaBasedPresetAssignmentBasedOnNegativeFlag = new List<TweakedProperty>();
            foreach (TweakedProperty pat in ChildPresetAssignments)
            {
                PresetAssignmentMockObject pamo = pat.NewValue as PresetAssignmentMockObject;
                switch (pat.TweakType)
                {
                    case TweakType.Added:
                        // May be null when the assignable object is not in the project; the
                        // mock-object search below covers objects that arrive with the same
                        // changes.
                        IAssignableObject assignableObject = DomainObjectFactory.GetAssignableObject(pamo.AssignableObjectType, pamo.AssignableObjectId);
                        // Searches the Area tree hierarchy first, then falls back to every mock
                        // object of the assignable type with a matching domain id.
                        MockObject mockObject = MockObjectTrees.FindMockObjectInCurrentHeirarchy(MockObjectTreeType.Area, pamo.AssignableObjectId);
                        if (mockObject is null)
                        {
                            mockObject = MockObjectsTreeBuilder.FetchMockObjects(pamo.AssignableObjectType).Find(delegate (MockObject mockObject)
                            {
                                return mockObject.DomainObjectId == pamo.AssignableObjectId;
                            });
                        }

                        // In Xml file, if AssignableObject doesn't exist, we could just skip it. So, if it is null we don't need to add it as mock object.
                        // But, for scene assignment, AssignableObject cannot be null, because scene assignment should be assigned globally (or at the expense of scene deletion).	
                        if (assignableObject is not null || mockObject is not null)
                        {
                            // in program preset assignment which were pushed earlier when it was attached to programming model
                            // should not be added if the parent programming model is not attached.
                            ProgrammingModel program = ProgrammingModel.Fetch((uint)this.ParentId.OldValue);
                            // Under a DynaliteConventional program only Area assignments are
                            // allowed; for example, a Zone assignment under such a program is
                            // marked invalid and later dropped. The program is fetched from the
                            // old parent id.
                            if (program is not null && program.LightingControlType == LightingControlType.DynaliteConventional && pamo.AssignableObjectType != ObjectType.Area)
                            {
                                pamo.IsValid = false;
                            }
                            else
                            {
                                pamo.ValidateState();
                            }
                        }
                        else
                        {
                            // Neither a domain object nor a mock object exists for the target, so
                            // the assignment is dropped.
                            pamo.IsValid = false;
                        }

                        // For a valid added assignment whose target already has an assignment on
                        // this preset, that existing assignment is queued as a fresh Added tweak.
                        // This is skipped when a Deleted tweak for the same assignable id is in
                        // the list.
                        if (pamo.IsValid && presetAssignments is not null)
                        {
                            PresetAssignment presetAssignment = presetAssignments.FirstOrDefault(assignment => assignment.AssignableObject.Equals(assignableObject));
                            //VSTS #113751: [AutoDesigner] - Converting a Non-Dynet by Area to Dynet by Area results to the Zone being disappear.
                            //Complex Scenario - Having Negative Zones, when the corropsonding preset is deleted, its negative zone's preset also gets deleted.
                            //This allows the negative zone's preset assignment to be shown and not get deleted.
                            if (presetAssignment is not null && !ChildPresetAssignments.Any(presetAssignmentFromProc =>
                                ((PresetAssignmentMockObject)presetAssignmentFromProc.NewValue).AssignableObjectId == presetAssignment.AssignableObject.Id &&
                                presetAssignmentFromProc.TweakType == TweakType.Deleted))
                            {
                                PresetAssignmentMockObject patoSync = MockObjectFactory.CreateMockObject(presetAssignment.Id, presetAssignment.ObjectType,
                                    presetAssignment.BelridorParent.Id, presetAssignment.BelridorParent.ObjectType) as PresetAssignmentMockObject;
                                // The tweak has no old value and the new mock object as its new
                                // value, so sync treats it like any other addition.
                                areaBasedPresetAssignmentBasedOnNegativeFlag.Add(new TweakedProperty(TweakType.Added, null,
                                    patoSync));
                                //Mark isvalid true, so that this assignment can be syncd
                                patoSync.IsValid = true;
                            }
                        }
                        break;
                    case TweakType.SetToUnaffectedProgramming:
                        // Valid only when the existing assignment is not already unaffected, so a
                        // no-op change is dropped.
                        pamo.IsValid = pamo.UnderlyingDomainObject.IsUnaffected() == false;
                        break;
                    case TweakType.Deleted:
                        // Deletions are always kept.
                        pamo.IsValid = true;
                        break;
                    case TweakType.Updated:
                        pamo.ValidateState();
                        break;
                    default:
                        // Only Programming related tweaks apply
                        break;
                }
            }

            // remove child preset assignments that are invalid.
            ChildPresetAssignments.RemoveAll(presetAssignmentTweak => !((MockObject)presetAssignmentTweak.NewValue).IsValid);
            // moving added tweaks (created dynamically) to the front of the list to add them before any others.
            ChildPresetAssignments.InsertRange(0, areaBasedPresetAssignmentBasedOnNegativeFlag);

            // Recursive strategy - if child is invalid, make itself invalid too. But this could be bypassed for root objects.
            // If root is not valid - how come the pendant is valid - it couldn't - but root may not have all its children. 
            // Condition- Root object is not valid, when no children should be allowed to add (only root), but we don't care 
            // root validity at this stage. for non-root objects, we could break this recursive strategy if needed.
            // For example - if preset is root object, then this condition will not be effective. so, no matter what, 
            // preset will not become invalid since we don't care about preset validity at this level.
            if (ChildPresetAssignments.Count == 0 && this.TweakType != TweakType.Added)
            {
                // With every child dropped, an existing preset becomes invalid, while a preset
                // being added stays valid with no children.
                IsValid = false;
            }
            else
            {
                IsValid = true;
            }
        }

        //SetProperty is called with the actual database property numbers
        internal override void SetProperty(uint propertyNumber, object propertyValue)
        {
            // Only property 5 is handled, and it feeds ExtendedObjectId after trimming; every
            // other property number is ignored.
            switch (propertyNumber)
            {
                case 5:
                    ExtendedObjectId.NewValue = propertyValue.ToString().Trim();
                    // The tweak type becomes Updated only when the trimmed value differs;
                    // otherwise it is left unchanged.
                    if (ExtendedObjectId.IsUpdated)
                    {
                        ExtendedObjectId.TweakType = TweakType.Updated;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The preset and all its children become invalid until ValidateChildObjects runs again.
        /// </summary>
        internal override void ResetValidationState()
        {
            IsValid = false;
            ChildPresetAssignments.ForEach(delegate (TweakedProperty mockObject)
            {
                (mockObject.NewValue as PresetAssignmentMockObject).ResetValidationState();
            });
        }

        /// <summary>
        /// Validity comes entirely from the base check of dependent domain objects.
        /// </summary>
        internal override bool AddMockObjectToTreeStructure(MockObjectTreeType currentTreeType)
        {
            // check validity of dependent domain objects.
            IsValid = base.AddMockObjectToTreeStructure(currentTreeType);
            return IsValid;
        }

        internal override void SyncState()
        {
            base.SyncState();
        }
        
        // create dependent DOs and set tweaked properties on it, if tweak is an added tweak.
        internal override void SyncChildObjectsState()
        {
            // Because ValidateChildObjects puts the re-added tweaks first, they are applied before
            // the incoming ones.
            ChildPresetAssignments.ForEach(delegate (TweakedProperty presetAssignmentTweak)
            {
                PresetAssignmentMockObject tweakedPresetAssignment = presetAssignmentTweak.NewValue as PresetAssignmentMockObject;
                if (presetAssignmentTweak.TweakType == TweakType.Added)
                {
                    IAssignableObject assignableObject = DomainObjectFactory.GetAssignableObject(tweakedPresetAssignment.AssignableObjectType,
                        tweakedPresetAssignment.AssignableObjectId);
                    PresetAssignment domainPresetAssignment = null;
                    // Any existing assignment to the same target is removed first, so the add
                    // below replaces it instead of creating a second one.
                    if (UnderlyingDomainObject.GetPresetAssignment(assignableObject) is not null)
                    {
                        UnderlyingDomainObject.RemovePresetAssignment(assignableObject);
                    }
                    try
                    {
                        // List events and business-rule validations are held back while the
                        // assignment is added; the finally block restores events and raises one
                        // collection change even if the add or the sync throws.
                        UnderlyingDomainObject.SuppressListChangedEvent = true;
                        using (BusinessRuleManager.GetInstance().SuspendValidationsBlock())
                        {
                            // Unaffected assignments are created with their command group; every
                            // other command type uses a plain assignment.
                            if (tweakedPresetAssignment.PresetAssignmentCommandType == AssignmentCommandType.Unaffected)
                            {
                                domainPresetAssignment = UnderlyingDomainObject.AddNewUnaffectedPresetAssignment(assignableObject, tweakedPresetAssignment.PresetAssignmentCommandGroup);
                            }
                            else
                            {
                                domainPresetAssignment = UnderlyingDomainObject.AddNewPresetAssignment(assignableObject);
                            }
                        }
                        // The new domain assignment takes the incoming id and Xid so it matches
                        // the merged data before its own state is synced.
                        domainPresetAssignment.UpdateDomainObjectId(tweakedPresetAssignment.DomainObjectId);
                        domainPresetAssignment.UpdateXid(tweakedPresetAssignment.ExtendedObjectId.NewValue.ToString());
                        // Scene Assignment is not synced here. Because Scene is synced first, then Scene Assignment is synced
                        // at Preset.Sync(). If this is a Preset/Scene Assignment it will sync PresetOverride.
                        tweakedPresetAssignment.SyncState();
                    }
                    finally
                    {
                        UnderlyingDomainObject.SuppressListChangedEvent = false;
                        UnderlyingDomainObject.RaisePropertyChangeAndMarkDirty("PresetAssignmentCollection");
                    }
                }
                else if (presetAssignmentTweak.TweakType == TweakType.Deleted)
                {
                    // A deletion whose domain assignment no longer exists is skipped.
                    if (tweakedPresetAssignment.UnderlyingDomainObject is not null)
                    {
                        tweakedPresetAssignment.UnderlyingDomainObject.Delete();
                    }
                }
                else if (presetAssignmentTweak.TweakType == TweakType.Updated ||
                    presetAssignmentTweak.TweakType == TweakType.ForcedUpdate)
                {
                    tweakedPresetAssignment.SyncState();
                }
                else if (presetAssignmentTweak.TweakType == TweakType.SetToUnaffectedProgramming)
                {
                    // Assumes the domain assignment exists; ValidateChildObjects has already read
                    // it for this tweak type.
                    tweakedPresetAssignment.UnderlyingDomainObject.SetToUnaffectedProgramming();
                }
                else
                {
                    // This condition should never come. Recusive strategy has made only these possible cases.
                }
            });
        }

        internal override ReportInformation PrepareDataForReports()
        {
            // Shared or global presets get a localized display name built from their name; other
            // presets show the name as is.
            if (IsConfiguredForReport && UnderlyingDomainObject is not null)
            {
                if (this.UnderlyingDomainObject.IsShared || this.UnderlyingDomainObject.IsGlobal)
                {
                    ReportDetails.DisplayName = I18N.BelridorI18NReader.GetReader().GetInstance().GetString(I18N.I18NStringKey.KEYPADBUTTON_SHARED_PRESET_NAME, UnderlyingDomainObject.Name);
                }
                else
                {
                    ReportDetails.DisplayName = UnderlyingDomainObject.Name;
                }
            }

            ChildPresetAssignments.ForEach(delegate (TweakedProperty mockObject)
            {
                PresetAssignmentMockObject pamo = mockObject.NewValue as PresetAssignmentMockObject;
                // Tweaks for new assignable objects are left out of this preset's report.
                if (!pamo.IsNewAssignableObjectTweak)
                {
                    ReportDetails.AddChildReportDetails(mockObject.TweakType, pamo.PrepareDataForReports());
                }
            });
            return ReportDetails;
        }

        internal override ProjectDomainObjectBase GetUnderlyingDomainObject()
        {
            return this.UnderlyingDomainObject;
        }

        /// <summary>
        /// Whatever the tree type, the parent is the programming model found by the old parent id.
        /// </summary>
        internal override DomainObjectBase GetParentDomainObjectForTreeType(MockObjectTreeType treeType)
        {
            return ProgrammingModel.Fetch((uint)this.ParentId.OldValue); //CESA #87814 - parent of dimming programming model is space);
        }

        /// <summary>
        /// Only preset-assignment children are kept; any other child type is ignored.
        /// </summary>
        internal override void AddChildInternal(ObjectType childType, TweakedProperty childValue)
        {
            switch (childType)
            {
                case ObjectType.PresetAssignment:
                    this.ChildPresetAssignments.Add(childValue);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Matches this object's own id first, then searches the child assignments.
        /// </summary>
        internal override MockObject FindChildMockObject(uint mockObjectId)
        {
            MockObject foundMockObject = null;
            if (mockObjectId.Equals(this.Id))
            {
                foundMockObject = this;
            }
            else
            {
                foundMockObject = FindChildMockObjectInList(ChildPresetAssignments, mockObjectId);
            }
            return foundMockObject;
        }
    }
}
