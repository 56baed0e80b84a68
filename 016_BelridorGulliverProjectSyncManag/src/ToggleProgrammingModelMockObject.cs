/*
 * Holds the incoming changes for a toggle button's programming model: the preset fired on press,
 * an optional double-tap preset, and the flag that allows double tap. MergeValueTweak records
 * property value changes in OnPresetID, DoubleTapPresetID and AllowDoubleTap, and GetPresetType
 * uses the two ids to tell which preset an incoming preset tweak stands for. ValidateChildObjects
 * keeps only valid preset tweaks. SyncChildObjectsState then replaces, deletes or updates the
 * model's presets, recreates the press preset's assignments on a replaced preset and applies
 * AllowDoubleTap. The model itself is fetched from DomainObjectId on every access.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.ProjectSyncManager
{
    [BelridorLogging]
    class ToggleProgrammingModelMockObject : ProgrammingModelMockObject<ToggleProgrammingModel>
    {
        private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
        private class LogT { }
        #region Member Variables
        /// <summary>
        /// Value tweaks for the press and double-tap preset ids, built lazily from the current
        /// model with the project's id as OldValue and NewValue left null until a value tweak
        /// arrives.
        /// </summary>
        private TweakedProperty onPresetID;
        private TweakedProperty doubleTapPresetID;
        #endregion

        #region Constructor
        public ToggleProgrammingModelMockObject(uint objectId, Infrastructure.DomainObjectFramework.ObjectType objectType, uint parentId, Infrastructure.DomainObjectFramework.ObjectType parentObjectType)
            : base(objectId, objectType, parentId, parentObjectType)
        {
        }
        #endregion

        #region Properties
        public TweakedProperty OnPresetID
        {
            get
            {
                if (onPresetID == null)
                {
                    // Reads the current press preset id; a model not yet created leaves both
                    // values null.
                    onPresetID = new TweakedProperty(TweakType.None, UnderlyingDomainObject?.Preset.Id, null);
                }
                return onPresetID;
            }
        }

        public TweakedProperty DoubleTapPresetID
        {
            get
            {
                if (doubleTapPresetID == null)
                {
					//UnderlyingDomainObject will be null here only if a new programming model is being created as part of the current operation
                    if (UnderlyingDomainObject != null && UnderlyingDomainObject.AllowDoubleTap.HasValue && UnderlyingDomainObject.AllowDoubleTap.Value == true)
                    {
                        // Only a model with AllowDoubleTap set to true starts with an old
                        // double-tap id; otherwise both values stay null, and the getter never
                        // returns null.
                        doubleTapPresetID = new TweakedProperty(TweakType.None, UnderlyingDomainObject.DoubleTapPreset.Id, null);
                    }
                    else
                        doubleTapPresetID = new TweakedProperty(TweakType.None, null, null);

                }
                return doubleTapPresetID;
            }
        }
        #endregion

        #region Overridden Methods

        internal override Preset PressPreset
        {
            get { return UnderlyingDomainObject.Preset; }
        }

        /// <summary>
        /// A toggle has no separate press-off preset.
        /// </summary>
        internal override Preset PressOffPreset
        {
            get { return null; }
        }

        internal override Preset DoubleTapPreset
        {
            get { return UnderlyingDomainObject.DoubleTapPreset; }
        }
        
        internal override ToggleProgrammingModel UnderlyingDomainObject
        {
            get
            {
                // Fetched on every access; the as cast gives null when the id belongs to another
                // kind of programming model.
                return ProgrammingModel.Fetch(DomainObjectId) as ToggleProgrammingModel;
            }
        }
        internal override void ValidateChildObjects()
        {
            ChildPresets.ForEach(presetTweak =>
            {
                PresetMockObject childPreset = (presetTweak.NewValue as PresetMockObject);
                // Added presets need extra id matching on keypad buttons; all other tweaks only
                // validate their children.
                if (presetTweak.TweakType == TweakType.Added)
                {
                    childPreset.ValidateChildObjects();

                    //When adding a new Preset to a Timer, there will be two presets, one is for double-tap and one is for single-tap, thus we need to
                    //have additional validation which find the correct preset tweak for the Timer's Preset, otherwise, the IsValid of this single-tap preset
                    //tweak will always be false.
                    if (CurrentTreeType == MockObjectTreeType.KeypadButton)
                    {
                        //If double-tap preset is in the ChildPresets collection and OnPresetID was not found in all the ChildPresets, 
                        //then we know this double-tap preset is not the OnPresetID, since OnPresetID and DoubleTapPresetID can not be the same here.
                        try
                        {
                            // An added preset stays valid only if its id equals the new press
                            // preset id, e.g. preset 42 passes when OnPresetID.NewValue is 42 and
                            // fails when it is 17. Unboxing a missing NewValue (null) to uint
                            // throws NullReferenceException, which marks the preset invalid and
                            // logs the error.
                            childPreset.IsValid = childPreset.IsValid && childPreset.Id == (uint)OnPresetID.NewValue;
                        }
                        catch (NullReferenceException exception)
                        {
                            childPreset.IsValid = false;
                            Log.LogError(exception, "Value tweak not received for added ON Preset id for TPM object.");
                        }

                        //If there is no preset tweak found so far for the OnPresetID, AND there is a double-tap preset tweak (i.e. AllowDoubleTap = true) to process,
                        //let's find out whether this current preset being validated is the DoubleTapPreset.
                        if (!childPreset.IsValid && DoubleTapPresetID != null && DoubleTapPresetID.NewValue != null)
                        {
                            // A preset that failed as the press preset is accepted instead when
                            // its id equals the new double-tap id; the NewValue null check avoids
                            // the unboxing failure seen above.
                            childPreset.IsValid = childPreset.Id == (uint)DoubleTapPresetID.NewValue;
                        }
                    }
                }
                else
                {
                    childPreset.ValidateChildObjects();
                }
            });
            // Invalid preset tweaks are removed after the loop, and the model is valid only if
            // some preset tweak is left.
            ChildPresets.RemoveAll(presetTweak => !(presetTweak.NewValue as MockObject).IsValid);
            if (ChildPresets.Count > 0)
            {
                IsValid = true;
            }
            else
            {
                IsValid = false;
            }
        }


        internal override void MergeValueTweak(SyncedObject syncObject)
        {
            // The synced property number selects which tweak receives the value; numbers not
            // listed here are ignored.
            var propertyNumberEnum = (ConfigurationPropertyNumberEnum)syncObject.PropertyNumber;

            switch (propertyNumberEnum)
            {
                case ConfigurationPropertyNumberEnum.OnPresetNumber:
                    {
                        // NewValue is always stored, but the tweak is marked Updated only when it
                        // differs from OldValue, e.g. an incoming 12 against an old 12 leaves the
                        // tweak at None.
                        OnPresetID.NewValue = Convert.ToUInt32(syncObject.UpdatedValue);
                        if (OnPresetID.IsUpdated)
                        {
                            OnPresetID.TweakType = TweakType.Updated;
                        }
                    }
                    break;

                case ConfigurationPropertyNumberEnum.DoubleTapPresetNumber:
                    {
                        if (DoubleTapPresetID != null)
                        {
                            DoubleTapPresetID.NewValue = Convert.ToUInt32(syncObject.UpdatedValue);
                            if (DoubleTapPresetID.IsUpdated)
                            {
                                DoubleTapPresetID.TweakType = TweakType.Updated;
                            }
                        }
                    }
                    break;

                case ConfigurationPropertyNumberEnum.AllowDoubleTap:
                    {
                        // AllowDoubleTap is only recorded here; it is written to the model in
                        // SyncChildObjectsState.
                        AllowDoubleTap.NewValue = Convert.ToBoolean(syncObject.UpdatedValue);

                        if (AllowDoubleTap.IsUpdated)
                        {
                            AllowDoubleTap.TweakType = TweakType.Updated;
                        }
                    }
                    break;
            }
        }

        internal override void SyncChildObjectsState()
        {
            ChildPresets.ForEach(mockObject =>
            {
                PresetMockObject presetMockObject = (mockObject.NewValue as PresetMockObject);
                switch (mockObject.TweakType)
                {
                    case TweakType.Added:
                        // The preset id is mapped to press or double-tap through the current and
                        // previous ids, and the model's existing preset of that type is fetched.
                        PresetMockObjectType presetTypeAdd = GetPresetType(presetMockObject.Id);
                        Preset presetAdd = UnderlyingDomainObject.GetChildPresetForPresetType(presetTypeAdd);

                        if (presetAdd != null)
                        {
                            // The press preset's assignments are captured before anything is
                            // removed, so they can be recreated on the new preset below.
                            List<PresetAssignment> presetAssignments = new List<PresetAssignment>();
                            foreach (PresetAssignment presetAssignment in UnderlyingDomainObject.Preset.GetChildPresetAssignments())
                            {
                                presetAssignments.Add(presetAssignment);
                            }

							try
                            {
                                // Business rule validations are suspended while the preset is
                                // replaced and are turned back on in finally, even if a step
                                // throws.
                                Infrastructure.BusinessRuleFramework.BusinessRuleManager.GetInstance().SuspendValidations = true;
                                // A shared or global preset is only detached from this model's
                                // container, not deleted.
                                if (presetAdd.IsShared || presetAdd.IsGlobal)
                                {
                                    ClearChildPreset(presetTypeAdd);
                                }
                                else if (presetTypeAdd == PresetMockObjectType.DoubleTap)
                                {
                                    //That means in current project AllowDoubleTap = true and in the new project AllowDoubleTap = false.
                                    //This is a corner case and will never happen since now we won't remove old presset instead toggle's mock object has AllowDoubleTap = false! 
                                    UnderlyingDomainObject.AllowDoubleTap = false; //DomainObjectBase.Delete doesn't remove the DoubleTapPreset
                                }
                                else
                                {
                                    presetAdd.Delete();
                                }

                                // The new local preset takes the incoming Id and extended id, so
                                // it matches the incoming preset tweak.
                                Preset addedPreset = UnderlyingDomainObject.AddNewLocalPresetForPresetType(presetTypeAdd);
                                addedPreset.UpdateDomainObjectId(presetMockObject.Id);
                                addedPreset.UpdateXid(presetMockObject.ExtendedObjectId.NewValue.ToString());
                                UnderlyingDomainObject.RaisePropertyChangeAndMarkDirty("Preset");

                                // Each captured assignment is added again for the same assignable
                                // object, and its properties are copied across.
                                presetAssignments.ForEach(presetAssignment =>
                                {
                                    PresetAssignment presetAssignAdd = addedPreset.AddNewPresetAssignment(presetAssignment.AssignableObject);
                                    presetAssignment.CopySingleChildProperty(presetAssignAdd);
                                });
                            }
                            finally
                            {
                                Infrastructure.BusinessRuleFramework.BusinessRuleManager.GetInstance().SuspendValidations = false;
                            }
                        }
                        else
                        {
                            // With no existing preset of that type, a double-tap preset is always
                            // created, whatever GetPresetType returned.
                            Preset preset = UnderlyingDomainObject.AddNewLocalPresetForPresetType(PresetMockObjectType.DoubleTap);
                            preset.UpdateDomainObjectId(presetMockObject.Id);
                            preset.UpdateXid(presetMockObject.ExtendedObjectId.NewValue.ToString());
                            UnderlyingDomainObject.RaisePropertyChangeAndMarkDirty("OnLevelPreset");
                        }
                        // The preset mock then syncs its own state, now that a domain preset
                        // carries its id.
                        presetMockObject.SyncState();
                        break;
                    case TweakType.Deleted:
                        //Delete event tweaks doesn not have Domain Object reference
                        if (presetMockObject.UnderlyingDomainObject != null)
                        {
                            presetMockObject.UnderlyingDomainObject.Delete();
                        }
                        //In case of delete we don't need to do anything else.
                        //Since the underlying preset being deleted will have its own child objects, there is
                        //no need to sync the child objects
                        break;
                    case TweakType.None:
                    case TweakType.Updated:
                    case TweakType.ForcedUpdate:
                        presetMockObject.SyncState();
                        break;
                }
            });

            // The double-tap flag is applied after the presets, and only when a differing value
            // was merged.
            if (AllowDoubleTap.TweakType == TweakType.Updated)
            {
                UnderlyingDomainObject.AllowDoubleTap = (bool)AllowDoubleTap.NewValue;
            }

            SynPressPresetProgrammingWithOtherPresets();
        }
        #endregion

        #region Private Methods
        protected override PresetMockObjectType GetPresetType(uint presetID)
        {
            PresetMockObjectType presetType = PresetMockObjectType.None;

            // Both new and old ids are checked, so a preset is recognised whether or not its id
            // changed; e.g. with press ids old 5 and new 9, both 5 and 9 map to Level. An id that
            // matches neither pair gives Undefined.
            if (presetID.Equals(OnPresetID.NewValue) || presetID.Equals(OnPresetID.OldValue))
            {
                presetType = PresetMockObjectType.OnPreset;
            }
            else if (DoubleTapPresetID != null)
            {
                //In case DoubleTapPresetID.NewValue = false, and user changed mode to double tap and add extra button configuration beyond 1 button-2 actions supported by primary switch, 
                //we don't need to validate it since we won't sync any preset for it and also we are not supporting configure preset for device with more than 1 button.
                if (presetID.Equals(DoubleTapPresetID.NewValue) || presetID.Equals(DoubleTapPresetID.OldValue))
                {
                    presetType = PresetMockObjectType.DoubleTap;
                }
            }

            return presetType;
        }

        protected override string GetProgrammingModelName()
        {
            string programmingModelName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.STRING_ID_COMMON_STRING_FORM_TOGGLE);

            //The following if condition may cause the modified mock object's name not displayed when programming model original object is not tweaked but its' child object,
            //i.e. when the xml is being processed and I use contractor software to open it for comparing with the device.
            if (AllowDoubleTap.TweakType == TweakType.Updated)
            {
                programmingModelName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FORMAT_ID_SYNC_MANAGER_VIEW_FORMAT_MODEL_DISPLAY_NAME_FOR_MODIFIED,
                    programmingModelName, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.ALLOW_DOUBLE_TAP_COMMON_STRING_BELRIDOR_OS), FormatDisplayName(AllowDoubleTap.OldValue, AllowDoubleTap.NewValue));
            }
            return programmingModelName;
        }

        /// <summary>
        /// Empties the container that holds the preset of the given type; any other type does
        /// nothing.
        /// </summary>
        private void ClearChildPreset(PresetMockObjectType presetType)
        {
            switch (presetType)
            {
                case PresetMockObjectType.OnPreset:
                    UnderlyingDomainObject.PresetContainer.Clear();
                    break;
                case PresetMockObjectType.DoubleTap:
                    UnderlyingDomainObject.DoubleTapPresetContainer.Clear();
                    break;
            }
        }
        #endregion
    }
}
