/*
 * Reconciles a single-scene keypad button programming model with incoming sync changes. It tracks
 * the on-preset id from value tweaks and validates child preset tweaks against it. It then applies
 * added, deleted and updated presets to the stored model. Validation and sync both read
 * OnPresetID, so the value tweak carrying the on-preset id is expected to be merged before an
 * added preset is checked. Validation removes invalid preset tweaks from ChildPresets, so syncing
 * only acts on the ones that remain.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Microsoft.Extensions.Logging;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.ProjectSyncManager
{
    [BelridorLoggingAttribute]
    public class SingleSceneRaiseLowerProgrammingModelMockObject : ProgrammingModelMockObject<SingleSceneRaiseLowerProgrammingModel>
    {
        /// <summary>
        /// Lazily created backing field for OnPresetID; it keeps the stored and incoming on-preset
        /// ids.
        /// </summary>
        private TweakedProperty onPresetID;
        public TweakedProperty OnPresetID
        {
            get
            {
                if (onPresetID == null)
                {
                    // Created on first read from the stored model's preset id, with no tweak
                    // recorded; MergeValueTweak later sets NewValue and may mark it updated.
                    onPresetID = new TweakedProperty(TweakType.None, UnderlyingDomainObject.Preset?.Id);
                }
                return onPresetID;
            }
        }

        public SingleSceneRaiseLowerProgrammingModelMockObject(UInt32 objectId, ObjectType objectType, UInt32 parentId, ObjectType parentObjectType)
            : base(objectId, objectType, parentId, parentObjectType)
        {
        }

        /// <summary>
        /// A single-scene model has one preset, which serves as the press preset.
        /// </summary>
        internal override Preset PressPreset
        {
            get
            {
                return UnderlyingDomainObject.Preset;
            }
        }

        /// <summary>
        /// Press-off and double-tap presets do not exist for this model, so both always return
        /// null.
        /// </summary>
        internal override Preset PressOffPreset
        {
            get
            {
                return null;
            }
        }

        internal override Preset DoubleTapPreset
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Fetched by DomainObjectId on every access rather than cached; the as cast yields null
        /// when the fetched model is of another type.
        /// </summary>
        internal override SingleSceneRaiseLowerProgrammingModel UnderlyingDomainObject
        {
            get
            {
                return ProgrammingModel.Fetch(this.DomainObjectId) as SingleSceneRaiseLowerProgrammingModel;
            }
        }

        /// <summary>
        /// Only a keypad button may parent this model; the list is built once and cached in the
        /// inherited field.
        /// </summary>
        internal override IEnumerable<ObjectType> ParentObjectTypeList
        {
            get
            {
                if (parentObjectTypeList == null)
                {
                    parentObjectTypeList = new List<ObjectType>
                    {
                        ObjectType.Button
                    };
                }

                return parentObjectTypeList;
            }
        }

        internal override void ValidateChildObjects()
        {
            // Every child preset validates its own children first; added presets on a keypad
            // button tree must also match the on-preset id.
            ChildPresets.ForEach(presetTweak =>
            {
                PresetMockObject presetMockObject = presetTweak.NewValue as PresetMockObject;

                // In TLMW we don't get the remap event for preset. For other assignable programming model it happens in TL only for some of its preset. So if remap is not there then no need to validate.  
                // And in cases where remap is there and we validate newvalue can be null in that particular preset. So we wont be able to check validity.
                if (presetTweak.TweakType == TweakType.Added)
                {
                    presetMockObject.ValidateChildObjects();

                    //we need to re-validate m-objects only for SSRLPM as on-preset is added/remapped later than presets
                    if(CurrentTreeType==MockObjectTreeType.KeypadButton)
                    {
                        try
                        {
                            // An added preset stays valid only if its id equals the incoming
                            // on-preset id: with OnPresetID.NewValue 17, preset 17 keeps its state
                            // and preset 18 becomes invalid.
                            presetMockObject.IsValid = presetMockObject.IsValid && (presetMockObject.Id == (UInt32)OnPresetID.NewValue);
                        }
                        catch (NullReferenceException exception)
                        {
                            // Unboxing a null NewValue to UInt32 throws NullReferenceException,
                            // meaning no on-preset value tweak arrived, so the preset is rejected.
                            presetMockObject.IsValid = false;
                            Log.LogError(exception, "Value tweak not received for added ON Preset id for SSRLPM object.");
                        }
                    }
                }
                else
                {
                    presetMockObject.ValidateChildObjects();
                }
            });

            // Invalid tweaks are dropped here, so reporting and SyncChildObjectsState never see
            // them.
            ChildPresets.RemoveAll(presetTweak => (!((presetTweak.NewValue) as MockObject).IsValid));

            // The model is valid only while at least one preset tweak survives; an empty list
            // makes it invalid.
            IsValid = (ChildPresets.Count > 0);
        }

        internal override ReportInformation PrepareDataForReports()
        {
            // The result is true when every assignment under every child preset is a new
            // assignable-object tweak.
            bool addedNoLburPresetOrPreset = ChildPresets.Select(pst => pst.NewValue as PresetMockObject)
                .SelectMany(pst => pst.ChildPresetAssignments)
                .All(psta => (psta.NewValue as PresetAssignmentMockObject).IsNewAssignableObjectTweak);

            // The base report is built only if some assignment is not such a tweak; with no
            // presets or assignments, All returns true and ReportDetails is returned unchanged.
            if (!addedNoLburPresetOrPreset)
            {
                base.PrepareDataForReports();
            }
            return ReportDetails;
        }

        internal override void MergeValueTweak(SyncedObject syncObject)
        {
            // Only property 2062 is handled, and it carries the on-preset id; every other property
            // number is ignored.
            switch ((int)syncObject.PropertyNumber)
            {
                case 2062:
                    OnPresetID.NewValue = Convert.ToUInt32(syncObject.UpdatedValue);
                    // The tweak type changes only when the new id differs; otherwise the earlier
                    // tweak type is kept.
                    if (OnPresetID.IsUpdated)
                    {
                        OnPresetID.TweakType = TweakType.Updated;
                    }
                    break;
            }
        }

        internal override void SyncChildObjectsState()
        {
            // Applies each surviving preset tweak to the stored model according to its tweak type.
            ChildPresets.ForEach(mockObject =>
            {
                PresetMockObject presetMockObject = mockObject.NewValue as PresetMockObject;
                switch (mockObject.TweakType)
                {
                    case TweakType.Added:
                        {
                            // Resolves to ON_PRESET when the id matches the old or new on-preset
                            // id; otherwise it resolves to the invalid type.
                            PresetMockObjectType type = GetPresetType(presetMockObject.Id);

                            // IMPORTANT: This code assumes "presetMockObject.UnderlyingDomainObject s not null.
                            // Now, it is possible the preset itself is null at Programming model level. 
                                            
                            Preset existingPreset = UnderlyingDomainObject.Preset;

                            // It is possible that presets at PM level is null. So if you swap scene presets on button preset container is null.
                            // Lines of code to cover this exceptional case. 
                            if (existingPreset != null)
                            {
                                // The current assignments are copied into a list before the old
                                // preset is deleted or cleared, so they can be recreated on the
                                // replacement preset.
                                List<PresetAssignment> noOfPresetAssignments = new List<PresetAssignment>();
                                foreach (var pasgn in existingPreset.GetChildPresetAssignments())
                                {
                                    noOfPresetAssignments.Add(pasgn);
                                }
                                try
                                {
                                    // Rules are suspended while the preset is swapped, and the
                                    // finally block turns them back on even if a step throws.
                                    BusinessRuleManager.GetInstance().SuspendValidations = true;
                                    // A shared or global preset is not deleted; instead the
                                    // model's preset container is cleared, which ClearChildPreset
                                    // does only for ON_PRESET.
                                    if (existingPreset.IsShared || existingPreset.IsGlobal)
                                    {
                                        ClearChildPreset(type);
                                    }
                                    else
                                    {
                                        // if you add a global and you have deleted a local they cannot exist together; shared and global can coexist. 
                                        existingPreset.Delete();
                                    }

                                    // The replacement is always a new local preset that takes the
                                    // incoming id and extended id.
                                    Preset addedPreset = UnderlyingDomainObject.AddNewLocalPresetForPresetType(type);
                                    addedPreset.UpdateDomainObjectId(presetMockObject.Id);
                                    addedPreset.UpdateXid(presetMockObject.ExtendedObjectId.NewValue.ToString());
                                    UnderlyingDomainObject.RaisePropertyChangeAndMarkDirty("Preset");

                                    //add new PASS for all existing scene assignments ( Existing PASS will be already there if the preset is--Shared or Global )
                                    noOfPresetAssignments.ForEach(presetAssignment =>
                                    {
                                        // A shared or global preset may already carry an
                                        // assignment for the same assignable object; it is reused,
                                        // otherwise one is added, and the old properties are
                                        // copied onto it.
                                        PresetAssignment secondIterationPA = addedPreset.GetPresetAssignment(presetAssignment.AssignableObject) ?? addedPreset.AddNewPresetAssignment(presetAssignment.AssignableObject);
                                        presetAssignment.CopySingleChildProperty(secondIterationPA);

                                    });
                                }
                                finally
                                {
                                    BusinessRuleManager.GetInstance().SuspendValidations = false;
                                }
                            }
                            else
                            {
                                // With no stored preset, the new preset is always created as
                                // ON_PRESET, whatever GetPresetType would return.
                                Preset addedPreset = UnderlyingDomainObject.AddNewLocalPresetForPresetType(PresetMockObjectType.OnPreset);
                                addedPreset.UpdateDomainObjectId(presetMockObject.Id);
                                addedPreset.UpdateXid(presetMockObject.ExtendedObjectId.NewValue.ToString());
                                UnderlyingDomainObject.RaisePropertyChangeAndMarkDirty("OnLevelPreset");
                            }

                            presetMockObject.SyncState();
                            break;
                        }
                    case TweakType.Deleted:
                        {
                            //delete only DDP. DDB is already deleted.
                            if (presetMockObject.UnderlyingDomainObject != null)
                            {
                                // The domain object is deleted only if it still exists.
                                presetMockObject.UnderlyingDomainObject.Delete();
                            }
                        }
                        break;
                    // Unchanged and updated presets only sync their own state.
                    case TweakType.None:
                    case TweakType.Updated:
                    case TweakType.ForcedUpdate:
                        presetMockObject.SyncState();
                        break;
                    default:
                        break;
                }
            });
            // Runs after all child tweaks are applied, so it works with the final preset set.
            this.SynPressPresetProgrammingWithOtherPresets();
        }

        protected override PresetMockObjectType GetPresetType(uint presetID)
        {
            PresetMockObjectType presetType = PresetMockObjectType.None;
            // Both values are checked, so a preset still carrying the previous on-preset id also
            // resolves as ON_PRESET.
            if (presetID.Equals(OnPresetID.NewValue) || presetID.Equals(OnPresetID.OldValue))
            {
                presetType = PresetMockObjectType.OnPreset;
            }
         
            return presetType;
        }

        protected override string GetProgrammingModelName()
        {
            // Returns the localized single-scene behaviour name.
            return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.LKP_SINGLE_SCENE_BEHAVIOR, null);
        }

        private void ClearChildPreset(PresetMockObjectType presetType)
        {
            // In case of SSRLPM we should delete programming model (Press/Press-Off/DTP) and not Presets.
            if (presetType == PresetMockObjectType.OnPreset)
            {
                // Clears the model's preset container rather than deleting the shared or global
                // preset; other preset types leave it unchanged.
                UnderlyingDomainObject.PresetContainer.Clear();
            }
        }

		#region STATIC PROPERTY
        private static ILogger<SingleSceneRaiseLowerProgrammingModelMockObject> Log
        {
            get { return BelridorLogging<SingleSceneRaiseLowerProgrammingModelMockObject>.Log; }
        }
		#endregion
    }
}
