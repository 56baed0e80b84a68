/*
 * Tracks incoming changes to an advanced toggle programming model on a keypad button and applies
 * them to the project model. It has three preset-id properties for on, off and double-tap. The
 * constructor reads them from the domain model, and each getter fills in its old value on first
 * read. MergeValueTweak and SetProperty write incoming new values into these properties.
 * ValidateChildObjects then keeps only child presets whose ids match those values.
 * SyncChildObjectsState writes the surviving presets to the domain model, replacing shared or
 * global presets with local copies that carry over their assignments.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Microsoft.Extensions.Logging;
using System;

namespace Belridor.Gulliver.ProjectSyncManager
{
    [BelridorLogging]
    internal class AdvancedToggleProgrammingModelMockObject : ProgrammingModelMockObject<AdvancedToggleProgrammingModel>
    {

        #region Public Properties

        /// <summary>
        /// Fills OldValue from the domain model's current on preset the first time it is read while
        /// still null, so later IsUpdated checks compare against the project's value.
        /// </summary>
        public TweakedProperty OnPresetID
        {
            get
            {
                if (onPresetID.OldValue == null)
                {
                    onPresetID.OldValue = UnderlyingDomainObject?.OnLevelPreset.Id;
                }

                return onPresetID;
            }
        }

        /// <summary>
        /// Same lazy fill as OnPresetID, using the domain model's off preset.
        /// </summary>
        public TweakedProperty OffPresetID
        {
            get
            {
                if (offPresetID.OldValue == null)
                {
                    offPresetID.OldValue = UnderlyingDomainObject?.OffLevelPreset.Id;
                }

                return offPresetID;
            }
        }

        /// <summary>
        /// OldValue is filled only when the domain model has AllowDoubleTap set to true. Otherwise
        /// it stays null, so GetPresetType can match a double-tap id only through NewValue.
        /// </summary>
        public TweakedProperty DoubleTapPresetID
        {
            get
            {
                if (doubleTapPresetID.OldValue == null)
                {
                    if (UnderlyingDomainObject?.AllowDoubleTap != null && UnderlyingDomainObject.AllowDoubleTap.Value)
                    {
                        doubleTapPresetID.OldValue = UnderlyingDomainObject.DoubleTapPreset.Id;
                    }
                }

                return doubleTapPresetID;
            }
        }

        #endregion

        #region Data Member

        /// <summary>
        /// These fields are assigned once in the constructor. The public getters return the same
        /// instances, so changes made through either route land on one object.
        /// </summary>
        private readonly TweakedProperty onPresetID;
        private readonly TweakedProperty offPresetID;
        private readonly TweakedProperty doubleTapPresetID;
        /// <summary>
        /// ValidateState treats the model as complete only when at least this many child presets
        /// remain, one for on and one for off.
        /// </summary>
        private const int MINPRESETCOUNT = 2;

        #endregion

        #region Constructors
        public AdvancedToggleProgrammingModelMockObject(uint objectId, ObjectType objectType, uint parentId, ObjectType parentObjectType)
            : base(objectId, objectType, parentId, parentObjectType)
        {
            // These values stay null when no domain object exists yet for DomainObjectId, so an
            // object that is new to the project starts with empty tracked values.
            object extendedObjectId = null;
            uint? onPresetId = null;
            uint? offPresetId = null;
            uint? doubleTapPresetId = null;
            if (UnderlyingDomainObject != null)
            {
                extendedObjectId = UnderlyingDomainObject.Xid;
                onPresetId = UnderlyingDomainObject.OnLevelPreset.Id;
                offPresetId = UnderlyingDomainObject.OffLevelPreset.Id;
                // The double-tap preset may be absent, so it is the only one read through a
                // null-conditional.
                doubleTapPresetId = UnderlyingDomainObject.DoubleTapPreset?.Id;
            }

            ExtendedObjectId = new TweakedProperty(TweakType.None, extendedObjectId, extendedObjectId);
            // The third argument is null for all three preset ids, unlike ExtendedObjectId, which
            // passes the same value twice.
            this.onPresetID = new TweakedProperty(TweakType.None, onPresetId, null);
            this.offPresetID = new TweakedProperty(TweakType.None, offPresetId, null);
            this.doubleTapPresetID = new TweakedProperty(TweakType.None, doubleTapPresetId, null);
        }
        #endregion

        #region Protected Properties
        internal override Preset PressPreset => UnderlyingDomainObject.OnLevelPreset;

        internal override Preset PressOffPreset => UnderlyingDomainObject.OffLevelPreset;

        internal override Preset DoubleTapPreset => UnderlyingDomainObject.DoubleTapPreset;

        /// <summary>
        /// Fetched from the project on every access rather than cached, so it reflects deletions or
        /// replacements made earlier in the same sync.
        /// </summary>
        internal override AdvancedToggleProgrammingModel UnderlyingDomainObject
        {
            get => ProgrammingModel.Fetch(DomainObjectId) as AdvancedToggleProgrammingModel;
        }
        #endregion

        #region Protected Methods

        internal override void ValidateState()
        {
            // For example, one on preset alone gives a count of 1 and marks the object invalid,
            // while on plus off gives 2 and marks it valid.
            IsValid = ChildPresets.Count >= MINPRESETCOUNT;
        }

        /// <summary>
        /// Only the Area tree re-parents this object under the keypad button recorded in
        /// ParentId.OldValue. Other tree types keep the base class's parent.
        /// </summary>
        internal override DomainObjectBase GetParentDomainObjectForTreeType(MockObjectTreeType treeType)
        {
            var parentObjectProject = base.GetParentDomainObjectForTreeType(treeType);
            if (treeType == MockObjectTreeType.Area)
            {
                parentObjectProject = KeypadButton.Fetch((uint)ParentId.OldValue);
            }
            return parentObjectProject;
        }

        internal override void ValidateChildObjects()
        {
            // Added presets are only checked against the incoming ids when the tree type is
            // KeypadButton. In other trees they keep whatever their own ValidateChildObjects
            // decided.
            ChildPresets.ForEach(presetTweak =>
            {
                PresetMockObject presetMockObject = presetTweak.NewValue as PresetMockObject;

                if (presetTweak.TweakType == TweakType.Added)
                {
                    presetMockObject.ValidateChildObjects();
                    if (CurrentTreeType == MockObjectTreeType.KeypadButton)
                    {

                        try
                        {
                           // Unboxing a null NewValue to uint throws NullReferenceException, so a
                           // missing on or off id tweak lands in the catch below and invalidates
                           // the preset. Example: on is 10, off is 11, and an added preset with id
                           // 10 stays valid.
                           presetMockObject.IsValid = presetMockObject.IsValid && (presetMockObject.Id == (uint)OnPresetID.NewValue ||
                                                        presetMockObject.Id == (uint)OffPresetID.NewValue);
                        }
                        catch (NullReferenceException ex)
                        {
                            presetMockObject.IsValid = false;
                            Log.LogError(ex, "Value tweak not received for added ON or OFF Preset id(s) for ATPM object.");
                        }

                        // A preset that matched neither on nor off gets a second chance as the
                        // double-tap preset. With on 10, off 11 and double-tap 12, an added preset
                        // with id 12 is kept, while one with id 13 is removed below.
                        if (!presetMockObject.IsValid && DoubleTapPresetID != null && DoubleTapPresetID.NewValue != null)
                        {
                            presetMockObject.IsValid = presetMockObject.Id == (uint)DoubleTapPresetID.NewValue;
                        }
                    }

                }
                else
                {
                    presetMockObject.ValidateChildObjects();
                }

            });
            // Invalid presets are dropped here, so SyncChildObjectsState only sees the survivors.
            // The model stays valid as long as any child preset survives, even if ValidateState
            // would require two.
            ChildPresets.RemoveAll(presetTweak => !((MockObject)presetTweak.NewValue).IsValid);

            IsValid = ChildPresets.Count > 0;
        }

        /// <summary>
        /// Sets the tracked new value. The TweakType is changed to Updated only when IsUpdated
        /// reports a change, so receiving the current value again leaves the tweak type alone.
        /// </summary>
        internal override void MergeValueTweak(SyncedObject syncObject)
        {
            switch ((ConfigurationPropertyNumberEnum)syncObject.PropertyNumber)
            {
                case ConfigurationPropertyNumberEnum.OnPresetNumber:
                    OnPresetID.NewValue = Convert.ToUInt32(syncObject.UpdatedValue);
                    if (OnPresetID.IsUpdated)
                    {
                        OnPresetID.TweakType = TweakType.Updated;
                    }
                    break;
                case ConfigurationPropertyNumberEnum.OffPresetNumber:
                    OffPresetID.NewValue = Convert.ToUInt32(syncObject.UpdatedValue);
                    if (OffPresetID.IsUpdated)
                    {
                        OffPresetID.TweakType = TweakType.Updated;
                    }
                    break;
                case ConfigurationPropertyNumberEnum.DoubleTapPresetNumber:
                    if (DoubleTapPresetID != null)
                    {
                        DoubleTapPresetID.NewValue = Convert.ToUInt32(syncObject.UpdatedValue);
                        if (DoubleTapPresetID.IsUpdated)
                        {
                            DoubleTapPresetID.TweakType = TweakType.Updated;
                        }
                    }
                    break;
                case ConfigurationPropertyNumberEnum.AllowDoubleTap:
                    AllowDoubleTap.NewValue = Convert.ToBoolean(syncObject.UpdatedValue);
                    if (AllowDoubleTap.IsUpdated)
                    {
                        AllowDoubleTap.TweakType = TweakType.Updated;
                    }
                    break;
            }
        }

        internal override void SyncChildObjectsState()
        {
            ChildPresets.ForEach(mockObject =>
            {
                // Do one by one operation.
                PresetMockObject presetMockObject = mockObject.NewValue as PresetMockObject;
                switch (mockObject.TweakType)
                {
                    case TweakType.Added:
                        // Maps the preset's id to on, off or double-tap through GetPresetType,
                        // then fetches the domain model's current preset in that slot.
                        var presetType = GetPresetType(presetMockObject.Id);
                        var fetchedPreset = UnderlyingDomainObject.GetChildPresetForPresetType(presetType);
                        // When both the tree type is KeypadButton and this programming model was
                        // itself added, the existing preset is stamped in place. In all other
                        // cases, SyncGUIKeypadProgramming replaces it with a new local preset.
                        if (CurrentTreeType == MockObjectTreeType.KeypadButton && TweakType == TweakType.Added)
                        {
                            fetchedPreset.UpdateDomainObject(presetMockObject.Id, presetMockObject.ExtendedObjectId.NewValue.ToString());
                        }
                        else
                        {
                            SyncGUIKeypadProgramming(presetMockObject, presetType, fetchedPreset);
                        }
                        presetMockObject.SyncState();
                        break;
                    case TweakType.Deleted:
                        if (presetMockObject.UnderlyingDomainObject != null)
                        {
                            presetMockObject.UnderlyingDomainObject.Delete();
                        }
                        break;
                    case TweakType.None:
                    case TweakType.Updated:
                    case TweakType.ForcedUpdate:
                        presetMockObject.SyncState();
                        break;
                }
            });

            // AllowDoubleTap is written after the child presets are processed.
            // SyncGUIKeypadProgramming may set it to false while replacing a local double-tap
            // preset, and this step lets the incoming value have the final say.
            if (AllowDoubleTap.TweakType == TweakType.Updated)
            {
                UnderlyingDomainObject.AllowDoubleTap = (bool)AllowDoubleTap.NewValue;
            }

            SynPressPresetProgrammingWithOtherPresets();
        }

        /// <summary>
        /// Replaces the preset in one slot with a fresh local preset carrying the incoming id and
        /// extended id, and keeps the old preset's assignments on the new one.
        /// </summary>
        private void SyncGUIKeypadProgramming(PresetMockObject presetMockObject, PresetMockObjectType presetType, Preset fetchedPreset)
        {
            if (fetchedPreset != null)
            {
                // The assignments are copied into a separate list before the old preset is cleared
                // or deleted, so they can still be cloned onto the new preset afterwards.
                var componentPresetAssignments = fetchedPreset.GetChildPresetAssignments();

                var otherConnectedPresetAssignment = new System.Collections.Generic.List<PresetAssignment>();
                foreach (var presetAssignment in componentPresetAssignments)
                {
                    otherConnectedPresetAssignment.Add(presetAssignment);
                }

                try
                {
                    //Disable Validation as the Preset can be Invalid for some time after addiion
                    Belridor.Gulliver.Infrastructure.BusinessRuleFramework.BusinessRuleManager.GetInstance().SuspendValidations = true;

                    //Clone the Shared Preset        
                    if (fetchedPreset.IsShared || fetchedPreset.IsGlobal)
                    {
                        // A shared or global preset is not deleted. Only this model's container
                        // for that slot is cleared, which detaches it from this model.
                        ClearChildPreset(presetType);
                    }
                    else
                    {
                        // In case of DoubleTape
                        if (presetType == PresetMockObjectType.DoubleTap)
                        {
                            // A local double-tap preset is removed by turning off AllowDoubleTap
                            // rather than deleting the preset. On and off presets are deleted
                            // directly.
                            UnderlyingDomainObject.AllowDoubleTap = false;
                        }
                        else
                        {
                            fetchedPreset.Delete();
                        }
                    }

                    var newPreset = UnderlyingDomainObject.AddNewLocalPresetForPresetType(presetType);

                    newPreset.UpdateDomainObject(presetMockObject.Id, presetMockObject.ExtendedObjectId.NewValue.ToString());

                    UnderlyingDomainObject.RaisePropertyChangeAndMarkDirty("OnLevelPreset");

                    // Clone the assignments
                    otherConnectedPresetAssignment.ForEach(presetAssignment =>
                    {
                        // Reuses an assignment the new preset already has for the same assignable
                        // object, so each object gets at most one assignment. A new one is added
                        // only when none exists.
                        var newPresetAssignment = newPreset.GetPresetAssignment(presetAssignment.AssignableObject);

                        if (newPresetAssignment == null)
                        {
                            newPresetAssignment = newPreset.AddNewPresetAssignment(presetAssignment.AssignableObject);
                        }

                        presetAssignment.CopySingleChildProperty(newPresetAssignment);
                    });

                }
                finally
                {
                    //Enable Validation as previously
                    Belridor.Gulliver.Infrastructure.BusinessRuleFramework.BusinessRuleManager.GetInstance().SuspendValidations = false;
                }
            }
            else
            {
                // When the domain model has no preset in the requested slot, a new local
                // double-tap preset is created and stamped, whatever the requested slot was.
                var newPreset = UnderlyingDomainObject.AddNewLocalPresetForPresetType(PresetMockObjectType.DoubleTap);
                newPreset.UpdateDomainObject(presetMockObject.Id, presetMockObject.ExtendedObjectId.NewValue.ToString());
                // Call this to inform of database change to UI layer.
                UnderlyingDomainObject.RaisePropertyChangeAndMarkDirty("OnLevelPreset");
            }
        }

        /// <summary>
        /// Checks the on id first, then off, then double-tap, matching either the new or the old
        /// value. With on new=10 and old=5, id 5 still maps to OnLevelPreset, so a preset being
        /// replaced is recognized. The first match wins if ids coincide, and None is returned if
        /// nothing matches.
        /// </summary>
        protected override PresetMockObjectType GetPresetType(uint presetID)
        {
            var objectType = PresetMockObjectType.None;

            if (presetID.Equals(OnPresetID.NewValue) || presetID.Equals(OnPresetID.OldValue))
            {
                objectType = PresetMockObjectType.OnPreset;
            }
            else if (presetID.Equals(OffPresetID.NewValue) || presetID.Equals(OffPresetID.OldValue))
            {
                objectType = PresetMockObjectType.OffPreset;
            }
            else if (DoubleTapPresetID != null && (presetID.Equals(DoubleTapPresetID.NewValue) || presetID.Equals(DoubleTapPresetID.OldValue)))
            {
                objectType = PresetMockObjectType.DoubleTap;
            }

            return objectType;
        }

        protected override string GetProgrammingModelName()
        {
            var programmingModelName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PRESET_ATPM);

            // When AllowDoubleTap changed, the double-tap label and its old and new values are
            // added to the localized model name.
            if (AllowDoubleTap.TweakType == TweakType.Updated)
            {
                programmingModelName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PREFIX_BLANKS_2,
                                                         programmingModelName,
                                                         BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DOUBLE_TAP_LABEL),
                                                         FormatDisplayName(AllowDoubleTap.OldValue, AllowDoubleTap.NewValue));
            }

            return programmingModelName;
        }


        #endregion

        #region Internal Methods
        /// <summary>
        /// Writes NewValue directly and never touches TweakType, unlike MergeValueTweak. Property
        /// numbers it does not recognize are ignored.
        /// </summary>
        internal override void SetProperty(uint propertyNumber, Object propertyValue)
        {
            switch (propertyNumber)
            {
                case (uint)AdvancedToggleProgrammingModelPropertyNumberEnum.ExtendedObjectId:
                    ExtendedObjectId.NewValue = Convert.ToString(propertyValue);
                    break;
                case (uint)AdvancedToggleProgrammingModelPropertyNumberEnum.AdvToggleOnLevelPresetId:
                    onPresetID.NewValue = Convert.ToUInt32(propertyValue);
                    break;
                case (uint)AdvancedToggleProgrammingModelPropertyNumberEnum.AdvToggleOffLevelPresetId:
                    offPresetID.NewValue = Convert.ToUInt32(propertyValue);
                    break;
                case (uint)AdvancedToggleProgrammingModelPropertyNumberEnum.AdvToggleDoubleTapPresetId:
                    doubleTapPresetID.NewValue = Convert.ToUInt32(propertyValue);
                    break;
            }
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// This function will clear the child Preset based on its type
        /// </summary>
        /// <param name="presetType">Type of the preset</param>
        private void ClearChildPreset(PresetMockObjectType presetType)
        {
            // A None preset type matches no case and clears nothing.
            switch (presetType)
            {
                case PresetMockObjectType.OnPreset:
                    UnderlyingDomainObject.OnLevelPresetContainer.Clear();
                    break;
                case PresetMockObjectType.OffPreset:
                    UnderlyingDomainObject.OffLevelPresetContainer.Clear();
                    break;
                case PresetMockObjectType.DoubleTap:
                    UnderlyingDomainObject.DoubleTapPresetContainer.Clear();
                    break;
            }
        }

        #endregion

        private static ILogger<AdvancedToggleProgrammingModelMockObject> Log
        {
            get
            {
                return BelridorLogging<AdvancedToggleProgrammingModelMockObject>.Log;
            }
        }
    }
}
