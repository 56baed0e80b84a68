/*
 * Mirrors a single-action programming model (one ON preset plus an optional double-tap preset) so
 * that field tweaks can be collected, checked, reported and then written back. Incoming value
 * tweaks land in MergeValueTweak, which fills the ON preset id, double-tap preset id and
 * double-tap flag. ValidateChildObjects uses those ids to decide which added child presets are
 * kept. SyncChildObjectsState then applies each kept preset tweak to the stored model, replacing
 * existing presets where needed. GetPresetType ties the two halves together by mapping a preset id
 * to the ON or double-tap role. The stored model is fetched afresh on every access rather than
 * held, so every step sees its current state.
 */
namespace Belridor.Gulliver.ProjectSyncManager
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Belridor.Gulliver.CoreInfrastructure.Logging;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.Infrastructure;
    using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
    using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;

    using Microsoft.Extensions.Logging;


    /// <summary>
    /// This class is mock object for SAPM. This stores the tweaks and stages the changes to Sap
    /// </summary>
    [BelridorLogging]
    public class SingleActionProgrammingModelMockObject : ProgrammingModelMockObject<SingleActionProgrammingModel>
    {
        /// <summary>
        /// The mock object creation id for ON preset.
        /// </summary>
        private TweakedProperty onPresetID;

        /// <summary>
        /// The mock object creation id for Double tap preset.
        /// </summary>
        private TweakedProperty doubleTapPresetID;

        /// <summary>
        /// Initializes a new instance of the SingleActionProgrammingModelMockObject class.
        /// </summary>
        /// <param name="objectId">The SAPM object Id.</param>
        /// <param name="objectType">The SAPM object type.</param>
        /// <param name="parentId">The parent Id for SAPM.</param>
        /// <param name="parentObjectType">The parent type for SAPM.</param>
        public SingleActionProgrammingModelMockObject(uint objectId, ObjectType objectType, uint parentId, ObjectType parentObjectType)
            : base(objectId, objectType, parentId, parentObjectType)
        {
            // Seeds the extended id with the stored object's Xid as both old and new value, so it
            // reads as unchanged until SetProperty supplies a new one; with no stored object both
            // stay null.
            object tempExtendedId = null;
            if (this.UnderlyingDomainObject != null)
            {
                tempExtendedId = this.UnderlyingDomainObject.Xid;
            }

            this.ExtendedObjectId = new TweakedProperty(TweakType.None, tempExtendedId, tempExtendedId);
        }

        /// <summary>
        /// Gets last on press preset.
        /// </summary>
        internal override Preset PressPreset
        {
            get
            {
                // Dereferences the stored model with no null check, so this needs the object to
                // exist.
                return this.UnderlyingDomainObject.Preset;
            }
        }

        /// <summary>
        /// Gets last off press preset.
        /// </summary>
        /// <remarks>
        /// SAPM doesn't have this property. Hence returning null.
        /// </remarks>
        internal override Preset PressOffPreset
        {
            get
            {
                // Always null, so code reading the off-press preset gets nothing for this model.
                return null;
            }
        }

        /// <summary>
        /// Gets last double press preset.
        /// </summary>
        internal override Preset DoubleTapPreset
        {
            get
            {
                return this.UnderlyingDomainObject.DoubleTapPreset;
            }
        }

        /// <summary>
        /// Gets the on preset id.
        /// </summary>
        public TweakedProperty OnPresetID
        {
            get
            {
                // Built lazily with the stored ON preset id as old value and null as new value;
                // the new value stays null until a value tweak for the ON preset pointer arrives
                // in MergeValueTweak.
                if (this.onPresetID == null)
                {
                    this.onPresetID = new TweakedProperty(TweakType.None, this.UnderlyingDomainObject?.Preset.Id, null);
                }

                return this.onPresetID;
            }
        }

        /// <summary>
        /// Gets the DoubleTap preset id.
        /// </summary>
        public TweakedProperty DoubleTapPresetID
        {
            get
            {
                if (this.doubleTapPresetID == null)
                {
                    // Only a stored model with AllowDoubleTap set to true gives a double-tap
                    // preset whose id can seed the old value; otherwise both values start null, so
                    // this getter never returns null.
                    if (this.UnderlyingDomainObject != null && this.UnderlyingDomainObject.AllowDoubleTap.HasValue &&
                        this.UnderlyingDomainObject.AllowDoubleTap.Value)
                    {
                        this.doubleTapPresetID = new TweakedProperty(TweakType.None, this.UnderlyingDomainObject.DoubleTapPreset.Id, null);
                    }
                    else
                    {
                        this.doubleTapPresetID = new TweakedProperty(TweakType.None, null, null);
                    }
                }

                return this.doubleTapPresetID;
            }
        }

        /// <summary>
        /// Gets the last synced underlying LEOM.
        /// </summary>
        internal override SingleActionProgrammingModel UnderlyingDomainObject
        {
            get
            {
                // Looked up by id on each call rather than cached; the as cast yields null when
                // the id is unknown or names another model type.
                return ProgrammingModel.Fetch(this.DomainObjectId) as SingleActionProgrammingModel;
            }
        }

        protected override string GetProgrammingModelName()
        {
            var programmingModelName = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.SapmOperationName);
            // When the double-tap flag has changed, the plain operation name is wrapped in the
            // DoubleTapOperation text together with the Double label and the old-to-new flag
            // values.
            if (AllowDoubleTap.TweakType == TweakType.Updated)
            {
                programmingModelName = BelridorI18NReader.GetReader().GetInstance().GetString(
                    I18NStringKey.DoubleTapOperation,
                    programmingModelName,
                    BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Double),
                    this.FormatDisplayName(this.AllowDoubleTap.OldValue, this.AllowDoubleTap.NewValue));
            }

            return programmingModelName;
        }

        /// <summary>
        /// The list of parent type for SAPM mock object
        /// </summary>
        internal override IEnumerable<ObjectType> ParentObjectTypeList
        {
            get
            {
                // Created once and kept in the inherited field; both button pointers and time
                // clock events are accepted as parents.
                return this.parentObjectTypeList ?? (this.parentObjectTypeList = new List<ObjectType> { ObjectType.ButtonProgrammingModelPointer, ObjectType.TimeClockEvent });
            }
        }

        /// <summary>
        /// This validates the preset mock child object
        /// </summary>
        internal override void ValidateChildObjects()
        {
            // Each child preset is validated first; in a keypad button tree, added presets must
            // also match one of the merged preset ids.
            foreach (var tweak in this.ChildPresets)
            {
                var presetMock = tweak.NewValue as PresetMockObject;
                if (tweak.TweakType == TweakType.Added)
                {
                    presetMock.ValidateChildObjects();
                    if (this.CurrentTreeType == MockObjectTreeType.KeypadButton)
                    {
                        try
                        {
                            // If no ON preset id tweak arrived, NewValue is still null and
                            // unboxing it to uint throws NullReferenceException, which the catch
                            // turns into an invalid preset plus a log entry.
                            presetMock.IsValid = presetMock.IsValid && presetMock.Id == (uint)this.OnPresetID.NewValue;
                        }
                        catch (NullReferenceException exc)
                        {
                            presetMock.IsValid = false;
                            Log.LogError(exc, "Value tweak not received for added ON Preset id for SAPM object.");
                        }

                        // A preset that does not match the ON id gets a second chance against the
                        // new double-tap id; for example with ON id 42 and double-tap id 57, an
                        // added preset with Id 57 fails the first test and passes this one.
                        if (presetMock.IsValid == false && this.DoubleTapPresetID != null && this.DoubleTapPresetID.NewValue != null)
                        {
                            presetMock.IsValid = presetMock.Id == (uint)this.DoubleTapPresetID.NewValue;
                        }
                    }
                }
                else
                {
                    presetMock.ValidateChildObjects();
                }
            }

            // Invalid presets are dropped from the list, so later reporting and syncing only see
            // the kept ones; the model itself counts as valid only while at least one preset tweak
            // remains.
            this.ChildPresets.RemoveAll(presetTweak => (presetTweak.NewValue as MockObject).IsValid == false);
            if (this.ChildPresets.Count > 0)
            {
                this.IsValid = true;
            }
            else
            {
                this.IsValid = false;
            }
        }

        /// <summary>
        /// Gets the required report information for SAPM object.
        /// </summary>
        /// <returns>Report information containing Property Details and Tweak Type.</returns>
        internal override ReportInformation PrepareDataForReports()
        {
            // Collects every assignment tweak under every child preset; All over an empty sequence
            // yields true, so with no assignments the base report step is skipped as well.
            bool? areAllAssignmentsAddedFromTimeClockDirect = this.ChildPresets.Select(pst => pst.NewValue as PresetMockObject).SelectMany(pst => pst.ChildPresetAssignments).All(psta => (psta.NewValue as PresetAssignmentMockObject).IsNewAssignableObjectTweak);
            // The base report data is prepared unless every assignment came from a new assignable
            // object tweak.
            if (!(areAllAssignmentsAddedFromTimeClockDirect.HasValue && areAllAssignmentsAddedFromTimeClockDirect.Value))
            {
                base.PrepareDataForReports();
            }

            return this.ReportDetails;
        }

        /// <summary>
        /// The method to merge change tweak
        /// </summary>
        /// <param name="syncObject">The input sync direct syncObject</param>
        internal override void MergeValueTweak(SyncedObject syncObject)
        {
            switch (syncObject.PropertyNumber)
            {
                // Each branch stores the converted value and marks the property Updated only when
                // IsUpdated reports a change, so a value equal to the old one leaves the tweak
                // type as it was.
                case ConfigurationPropertyNumberEnum.OnPresetNumber:
                    this.OnPresetID.NewValue = Convert.ToUInt32(syncObject.UpdatedValue);
                    if (this.OnPresetID.IsUpdated)
                    {
                        this.OnPresetID.TweakType = TweakType.Updated;
                    }

                    break;
                case ConfigurationPropertyNumberEnum.DoubleTapPresetNumber:
                    // DoubleTapPresetID is created on first read here if it is still null, so this
                    // test always passes.
                    if (this.DoubleTapPresetID != null)
                    {
                        this.DoubleTapPresetID.NewValue = Convert.ToUInt32(syncObject.UpdatedValue);
                        if (this.DoubleTapPresetID.IsUpdated)
                        {
                            this.DoubleTapPresetID.TweakType = TweakType.Updated;
                        }
                    }

                    break;
                case ConfigurationPropertyNumberEnum.AllowDoubleTap:
                    // The stored AllowDoubleTap flag is only written later, at the end of
                    // SyncChildObjectsState.
                    this.AllowDoubleTap.NewValue = Convert.ToBoolean(syncObject.UpdatedValue);
                    if (this.AllowDoubleTap.IsUpdated)
                    {
                        this.AllowDoubleTap.TweakType = TweakType.Updated;
                    }

                    break;
            }
        }

        /// <summary>
        ///  set tweak value directly for this object
        /// </summary>
        /// <param name="propertyNumber">The property number to which property name compares.</param>
        /// <param name="propertyValue">The property value to bind into new value.</param>
        internal override void SetProperty(uint propertyNumber, object propertyValue)
        {
            switch (propertyNumber)
            {
                case 1: // Extended Id
                    // Other property numbers are ignored.
                    this.ExtendedObjectId.NewValue = Convert.ToString(propertyValue);
                    break;
            }
        }

        /// <summary>
        /// Syncs self's (SAPM) child objects
        /// </summary>
        internal override void SyncChildObjectsState()
        {
            // Applies each preset tweak to the stored model by tweak type, then the double-tap
            // flag, then the press preset programming.
            this.ChildPresets.ForEach(
                mockObject =>
                {
                    var presetMock = mockObject.NewValue as PresetMockObject;

                    switch (mockObject.TweakType)
                    {
                        case TweakType.Added:
                            {
                                // An added preset's role is taken from its id, and the stored
                                // model is asked whether it already holds a preset in that role.
                                var presetTypeMock = this.GetPresetType(presetMock.Id);
                                var presetFound = this.UnderlyingDomainObject.GetChildPresetForPresetType(presetTypeMock);

                                if (presetFound != null)
                                {
                                    // The ON preset's assignments are snapshotted before anything
                                    // is removed, so they can be copied onto the replacement
                                    // preset afterwards.
                                    var oldAssignments = new List<PresetAssignment>();
                                    foreach (var assignment in this.UnderlyingDomainObject.Preset.GetChildPresetAssignments())
                                    {
                                        oldAssignments.Add(assignment);
                                    }

                                    try
                                    {
                                        // Business rule validation is switched off while the old
                                        // preset is removed and the new one added, and the finally
                                        // block switches it back on even if a step throws.
                                        BusinessRuleManager.GetInstance().SuspendValidations = true;

                                        // A shared or global preset is only cleared from this
                                        // model's container, not deleted; a local one is deleted,
                                        // except in the double-tap role, where turning
                                        // AllowDoubleTap off is used instead.
                                        if (presetFound.IsShared || presetFound.IsGlobal)
                                        {
                                            this.ClearChildPreset(presetTypeMock);
                                        }
                                        else
                                        {
                                            if (presetTypeMock == PresetMockObjectType.DoubleTap)
                                            {
                                                this.UnderlyingDomainObject.AllowDoubleTap = false;
                                            }
                                            else
                                            {
                                                presetFound.Delete();
                                            }
                                        }

                                        // The new local preset takes the mock's id and extended
                                        // id, so the stored preset and the mock keep referring to
                                        // the same object for later syncs.
                                        var presetAdded = this.UnderlyingDomainObject.AddNewLocalPresetForPresetType(presetTypeMock);

                                        presetAdded.UpdateDomainObjectId(presetMock.Id);
                                        presetAdded.UpdateXid(presetMock.ExtendedObjectId.NewValue.ToString());

                                        this.UnderlyingDomainObject.RaisePropertyChangeAndMarkDirty("Preset");

                                        // Add new preset due to deleted global or shared preset. Copy old assignments after RaisePropertyChange is done.
                                        oldAssignments.ForEach(presetAssignment =>
                                        {
                                            // An assignment already present on the new preset for
                                            // the same assignable object is reused; otherwise one
                                            // is added, and the old settings are then copied onto
                                            // it.
                                            var presetAssignmentFromNewPreset = presetAdded.GetPresetAssignment(presetAssignment.AssignableObject) ?? presetAdded.AddNewPresetAssignment(presetAssignment.AssignableObject);
                                            presetAssignment.CopySingleChildProperty(presetAssignmentFromNewPreset);
                                        });
                                    }
                                    finally
                                    {
                                        BusinessRuleManager.GetInstance().SuspendValidations = false;
                                    }
                                }
                                else
                                {
                                    // With no existing preset in that role, a new local preset is
                                    // added directly, given the mock's id and extended id, and
                                    // announced under the "OnLevelPreset" property name.
                                    var presetForOnLevel = this.UnderlyingDomainObject.AddNewLocalPresetForPresetType(presetTypeMock);
                                    presetForOnLevel.UpdateDomainObjectId(presetMock.Id);
                                    presetForOnLevel.UpdateXid(presetMock.ExtendedObjectId.NewValue.ToString());

                                    this.UnderlyingDomainObject.RaisePropertyChangeAndMarkDirty("OnLevelPreset");
                                }

                                // The preset mock syncs its own state only after the stored preset
                                // carries its id.
                                presetMock.SyncState();
                            }

                            break;
                        case TweakType.Deleted:
                            // A deleted preset is removed from the model only if it still exists.
                            if (presetMock.UnderlyingDomainObject != null)
                            {
                                presetMock.UnderlyingDomainObject.Delete();
                            }

                            break;
                        case TweakType.Updated:
                            {
                                // An updated preset moves a shade-button control type back to
                                // keypad-button control before the preset syncs.
                                this.ResetShadeButtonLightingControlTypeIfNeeded();
                                presetMock.SyncState();
                            }

                            break;
                        case TweakType.None:
                        case TweakType.ForcedUpdate:
                            presetMock.SyncState();
                            break;
                    }
                });

            // Check AllowDoubleTap and set in LEOM if updated
            if (this.AllowDoubleTap.TweakType == TweakType.Updated)
            {
                // Runs after the preset loop, so a double-tap preset added above is not hidden by
                // a flag change made earlier.
                this.UnderlyingDomainObject.AllowDoubleTap = (bool)this.AllowDoubleTap.NewValue;
            }

            this.SynPressPresetProgrammingWithOtherPresets();
        }

        /// <summary>
        /// Maps a preset id to its role; for example in a keypad tree, id 42 with OnPresetID new
        /// value 42 gives OnLevel, and an id matching neither ON nor double-tap ids gives None.
        /// </summary>
        protected override PresetMockObjectType GetPresetType(uint presetID)
        {
            var presetMockObjectType = PresetMockObjectType.None;
            // In a time clock tree every preset counts as the ON-level preset, whatever its id.
            if (this.CurrentTreeType == MockObjectTreeType.Timeclock)
            {
                presetMockObjectType = PresetMockObjectType.OnPreset;
            }
            else if (presetID.Equals(this.OnPresetID.NewValue) || presetID.Equals(this.OnPresetID.OldValue))
            {
                presetMockObjectType = PresetMockObjectType.OnPreset;
            }
            else if (this.DoubleTapPresetID != null && (presetID.Equals(this.DoubleTapPresetID.NewValue) || presetID.Equals(this.DoubleTapPresetID.OldValue)))
            {
                presetMockObjectType = PresetMockObjectType.DoubleTap;
            }

            return presetMockObjectType;
        }

        #region Private method
        /// <summary>
        /// Clear tweak in LEOM
        /// </summary>
        /// <param name="presetType">Preset type that has to be cleared</param>
        private void ClearChildPreset(PresetMockObjectType presetType)
        {
            // Roles other than OnLevel and DoubleTap clear nothing.
            switch (presetType)
            {
                case PresetMockObjectType.OnPreset:
                    {
                        this.UnderlyingDomainObject.PresetContainer.Clear();
                    }

                    break;
                case PresetMockObjectType.DoubleTap:
                    {
                        this.UnderlyingDomainObject.DoubleTapPresetContainer.Clear();
                    }

                    break;
            }
        }

        /// <summary>
        /// Resets the Lighting control type to "ControlledByKeypadButton" if needed.
        /// </summary>
        private void ResetShadeButtonLightingControlTypeIfNeeded()
        {
            // Only the ShadeButton control type is changed; any other type is left alone.
            if (this.UnderlyingDomainObject != null && this.UnderlyingDomainObject.LightingControlType == LightingControlType.ShadeButton)
            {
                this.UnderlyingDomainObject.LightingControlType = LightingControlType.ControlledByKeypadButton;
            }
        }

        /// <summary>
        /// Gets the logger for this class.
        /// </summary>
        private static ILogger<SingleActionProgrammingModelMockObject> Log
        {
            get
            {
                // Shared by every instance through the static getter.
                return BelridorLogging<SingleActionProgrammingModelMockObject>.Log;
            }
        }

        #endregion
    }
}
