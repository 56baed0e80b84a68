/*
 * Holds one scene step as reported by a running system and reconciles it with the project's
 * PresetAssignment. Property numbers arrive through SetProperty or MergeValueTweak and are stored,
 * converted to database form, in a dictionary keyed by position in the parameter-type list of the
 * current command type. The constructor seeds that list and dictionary from the stored assignment,
 * so later tweaks are compared against stored values. ValidateState checks the collected values
 * against range, enum and scene rules, and AddMockObjectToTreeStructure hangs the object under its
 * preset in a sync tree. SyncState writes accepted values back to the domain object, and
 * PrepareDataForReports turns each changed parameter into localized before-and-after text. The
 * command type must be known before parameter values are stored, because it decides both the index
 * range and the conversion applied.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Factory;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.RuntimeDomainObjectFramework;
using Microsoft.Extensions.Logging;
using Area = Belridor.Gulliver.DomainObjects.Area;
using Preset = Belridor.Gulliver.DomainObjects.Preset;
using ShadeGroup = Belridor.Gulliver.DomainObjects.ShadeGroup;

namespace Belridor.Gulliver.ProjectSyncManager
{
    /// <summary>
    /// PresetAssignmentMockObject class is used to get the information about PresetAssignment and is used to sync the object
    /// </summary>
    [BelridorLogging]
    public class PresetAssignmentMockObject : MockObject
    {
        #region Fields
        /// <summary>
        /// field containing Assignment command group type for this PresetAssignmentMockObject
        /// </summary>
        private AssignmentCommandGroup presetAssignmentCommandGroup;

        /// <summary>
        /// field containing Assignment command type for this PresetAssignmentMockObject
        /// </summary>
        private AssignmentCommandType presetAssignmentCommandType;

        /// <summary>
        /// dictionary that contains assignment parameters for an assignable object
        /// </summary>
        private Dictionary<int,TweakedProperty> assignmentCommandParameters;

        /// <summary>
        /// These numbers are cast to I18NStringKey. The level, switched level, intensity, fade and
        /// delay ones are passed in same/updated pairs to FormatDisplayName, and the hour, minute
        /// and second ones label the parts of the text built by GetFadeDelayAsString.
        /// </summary>
        private const int levelUpdatedStringId = 16125;
        private const int levelSameStringId = 24406;
        private const int switchedLevelUpdatedStringId = 16580;
        private const int switchedLevelSameStringId = 24410;
        private const int intensitySameStringId = 33182;
        private const int intensityUpdatedStringId = 33183;
        private const int fadeSameStringId = 24407;
        private const int fadeUpdatedStringId = 16126;
        private const int delaySameStringId = 24408;
        private const int delayUpdatedStringId = 16127;
        private const int hourStringId = 15400;
        private const int minuteStringId = 15401;
        private const int secondStringId = 15402;

        /// <summary>
        /// String containing the text "unaffected"
        /// </summary>
        private string unaffectedString;

        /// <summary>
        /// Reference to the AssignableObject
        /// </summary>
        private IAssignableObject assignableObject;

        /// <summary>
        /// field to hold assignment command parameters of the AssignmentCommandType
        /// </summary>
        private IList<AssignmentCommandParameterType> parameterTypesForCommandType;

        /// <summary>
        /// list of ObjectTypes that can be parent object of PresetAssignment
        /// </summary>
        private IList<ObjectType> parentObjectTypeList;

        /// <summary>
        /// Flag to check if the preset assignment has an invalid value tweak
        /// </summary>
        private bool hasInvalidTweaks;

        /// <summary>
        /// Mock object of the assignable item. ValidateState looks it up first in the Area tree and
        /// then in the full list for its object type. IsNewAssignableObjectTweak only reports
        /// whether that lookup found one, so it stays false until ValidateState has run.
        /// </summary>
        private MockObject assignableMockObject;
        #endregion

        #region Properties
        /// <summary>
        /// Property to hold the ID of Object assigned to this PresetAssignment
        /// </summary>
        internal uint AssignableObjectId { get; set; }

        /// <summary>
        /// Property to hold the ObjectType of Object assigned to this PresetAssignment
        /// </summary>
        internal ObjectType AssignableObjectType { get; set; }

        /// <summary>
        /// Property to fetch the value of AssignmentCommandGroup
        /// </summary>
        internal AssignmentCommandGroup PresetAssignmentCommandGroup
        {
            get
            {
                return presetAssignmentCommandGroup;
            }
        }

        /// <summary>
        /// Property to fetch the value of PresetAssignmentCommandType
        /// </summary>
        internal AssignmentCommandType PresetAssignmentCommandType
        {
            get
            {
                return presetAssignmentCommandType;
            }
        }

        /// <summary>
        /// Property to return the underlying DomainObject on which this MockObject is built
        /// </summary>
        internal PresetAssignment UnderlyingDomainObject
        {
            get
            {
                // Fetches from the project on every read rather than caching, so it is null for an
                // assignment that exists only on the running system. The constructor,
                // ValidateState, AddUpdateAssignmentCommandParameter and the report grouping all
                // use that null to tell a new assignment from an edited one.
                return PresetAssignment.Fetch(this.DomainObjectId);
            }
        }

        /// <summary>
        /// Property to get the list of AssignmentCommandParameter
        /// </summary>
        internal Dictionary<int,TweakedProperty> AssignmentCommandParameters
        {
            get
            {
                // Returns the live dictionary, so callers see and can change the same entries used
                // for validation, sync and reports.
                return assignmentCommandParameters;
            }
        }
        
        /// <summary>
        /// Property to hold the extended object id (Xid) of the underlying PresetAssignment
        /// </summary>
        internal TweakedProperty ExtendedObjectId { get; set; }

        private static ILogger<PresetAssignmentMockObject> Log
        {
            get
            {
                return BelridorLogging<PresetAssignmentMockObject>.Log;
            }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// constructor for the PresetAssignmentMockObject class
        /// </summary>
        /// <param name="objectId">ID of the Preset Assignment</param>
        /// <param name="objectType">Object Type of the Preset Assignment</param>
        /// <param name="parentId">ID of the parent object</param>
        /// <param name="parentObjectType">ObjectType of the parent object</param>
        public PresetAssignmentMockObject(uint objectId, ObjectType objectType, uint parentId, ObjectType parentObjectType)
            : base(objectId, objectType, parentId, parentObjectType, new PresetReportInformation())
        {          
            // Created before anything else so that SetProperty and MergeValueTweak can add to it
            // even when no stored assignment exists.
            this.assignmentCommandParameters = new Dictionary<int, TweakedProperty>();
            // Stays null for a new assignment, which gives ExtendedObjectId null old and new
            // values.
            string newValue = null;
            // Only a stored assignment supplies the starting assignable object, command group,
            // command type and parameters; for a new one all of these arrive later through
            // SetProperty.
            if (this.UnderlyingDomainObject != null)
            {
                // Assignable Object
                var p = this.UnderlyingDomainObject.AssignableObject as DomainObjectBase;
                // The assignable object is read through DomainObjectBase to get its id and object
                // type. These are the keys later passed to
                // DomainObjectFactory.GetAssignableObject.
                this.AssignableObjectId = p.Id;
                this.AssignableObjectType = p.ObjectType;

                // The command group is kept as stored here; PrepareDataForReports recalculates it
                // from the control type and command type before reporting.
                this.presetAssignmentCommandGroup = this.UnderlyingDomainObject.AssignmentCommandGroup;

                this.presetAssignmentCommandType = this.UnderlyingDomainObject.AssignmentCommandType;

                // MaintainCurrentLevel gets an empty parameter-type list, so no parameters are
                // loaded and AddUpdateAssignmentCommandParameter ignores every index for it.
                if (this.presetAssignmentCommandType == AssignmentCommandType.LevelUnchanged)
                {
                    this.parameterTypesForCommandType = new List<AssignmentCommandParameterType>();
                }
                else
                {
                    // The parameter-type list must be in place before
                    // FillAssignmentCommandParameterDetails runs, because that method keys the
                    // dictionary by positions in this list.
                    this.parameterTypesForCommandType = AssignmentCommandParameterInfo.GetAssignmentCommandInfo(this.presetAssignmentCommandType).ParameterList;
                    this.FillAssignmentCommandParameterDetails();
                }
                newValue = this.UnderlyingDomainObject.Xid;
            }
            // Cached localized text. It is used by GetShadeGroupState and by the fan speed and
            // open/close/stop descriptions when a value has no enum name, and as the single report
            // line for MaintainCurrentLevel.
            this.unaffectedString = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.Enum_unaffected);
            // Old and new values start equal with TweakType.None; SetProperty later changes only
            // NewValue.
            this.ExtendedObjectId = new TweakedProperty(TweakType.None, newValue, newValue);
        }
        #endregion

        #region Override Properties
        internal override IEnumerable<ObjectType> ParentObjectTypeList
        {
            get
            {
                // Built on first read and reused afterwards; only Preset and Scene are accepted as
                // parents.
                if (parentObjectTypeList == null)
                {
                    parentObjectTypeList = new List<ObjectType> { ObjectType.Preset, ObjectType.Scene };
                }
                return parentObjectTypeList;
            }
        }
        #endregion 

        #region Override Methods
        /// <summary>
        /// Method to set the property by the given property number
        /// </summary>
        /// <param name="propertyNumber">property number for which the propertyValue is to be updated</param>
        /// <param name="propertyValue">property value to be updated</param>
        internal override void SetProperty(uint propertyNumber, object propertyValue)
        {
            // The property number is cast to PresetAssignmentProperty, and numbers with no
            // matching case are ignored. In the parameter cases, the int value of a
            // PresetAssignmentCommandParameter is used directly as the position in
            // parameterTypesForCommandType and as the dictionary key.
            switch ((PresetAssignmentProperty) propertyNumber)
            {
                case PresetAssignmentProperty.AssignableObjectId:
                    // Convert.ToUInt32 throws on a negative or too-large number or on non-numeric
                    // text.
                    this.AssignableObjectId = Convert.ToUInt32(propertyValue);
                    break;
                case PresetAssignmentProperty.AssignableObjectType:
                    // Because propertyValue is turned into text first, Enum.Parse accepts either a
                    // member name or a numeric string; other text throws.
                    this.AssignableObjectType = (ObjectType)Enum.Parse(typeof(ObjectType), propertyValue.ToString());
                    break;
                case PresetAssignmentProperty.AssignmentCommandGroup:
                    this.presetAssignmentCommandGroup = (AssignmentCommandGroup)Enum.Parse(typeof(AssignmentCommandGroup), propertyValue.ToString());
                    break;
                // This case needs AssignableObjectType and AssignableObjectId to be set already,
                // because it resolves the assignable object from them to translate the command
                // type.
                case PresetAssignmentProperty.AssignmentCommandType:
                    this.presetAssignmentCommandType = (AssignmentCommandType)Enum.Parse(typeof(AssignmentCommandType), propertyValue.ToString());
                    // Stored in the field, so later steps see this object until ValidateState or
                    // PrepareDataForReports fetch it again.
                    this.assignableObject = DomainObjectFactory.GetAssignableObject(this.AssignableObjectType, this.AssignableObjectId);

                    if (this.presetAssignmentCommandType != AssignmentCommandType.LevelUnchanged)
                    {
                        if (this.assignableObject != null)
                        {
                            // Processor command types are mapped to the command type used for this
                            // control type. For example, a Switched zone always ends up with
                            // LOWER, whatever the processor sent. With no resolvable assignable
                            // object, the processor type is kept as sent.
                            this.presetAssignmentCommandType = this.GetGUIAssignmentCommandTypeFromProcessorValue(assignableObject.ControlType, presetAssignmentCommandType);
                        }
                        // The parameter list is taken for the mapped type, so the indices used by
                        // later parameter properties refer to the mapped type's list.
                        this.parameterTypesForCommandType = AssignmentCommandParameterInfo.GetAssignmentCommandInfo(this.presetAssignmentCommandType).ParameterList;
                    }
                    else
                    {
                        // With an empty list, any later parameter property for this assignment is
                        // dropped by AddUpdateAssignmentCommandParameter.
                        this.parameterTypesForCommandType = new List<AssignmentCommandParameterType>();
                    }
                    break;
                case PresetAssignmentProperty.AssignableLevel:
                    // Convert.ToUInt16 throws for values outside 0 to 65535 before anything is
                    // stored. The delay, intensity, time and colour cases below convert with Int32
                    // instead.
                    this.AddUpdateAssignmentCommandParameter((int) PresetAssignmentCommandParameter.Level, Convert.ToUInt16(propertyValue));
                    break;
                case PresetAssignmentProperty.SwitchOnOrFadeIn:
                    this.AddUpdateAssignmentCommandParameter((int) PresetAssignmentCommandParameter.SwitchOnOrFadeIn, Convert.ToUInt16(propertyValue));
                    break;
                case PresetAssignmentProperty.SwitchOffOrFadeOut:
                    this.AddUpdateAssignmentCommandParameter((int) PresetAssignmentCommandParameter.SwitchOffOrFadeOut, Convert.ToUInt16(propertyValue));
                    break;
                case PresetAssignmentProperty.Delay:
                    this.AddUpdateAssignmentCommandParameter((int) PresetAssignmentCommandParameter.Delay, Convert.ToInt32(propertyValue));
                    break;
                case PresetAssignmentProperty.AssignableIntensity:
                    this.AddUpdateAssignmentCommandParameter((int) PresetAssignmentCommandParameter.AssignableIntensity, Convert.ToInt32(propertyValue));
                    break;
                case PresetAssignmentProperty.TimeSwitchedOfOrDelay:
                    this.AddUpdateAssignmentCommandParameter((int) PresetAssignmentCommandParameter.TimeSwitchedOfOrDelay, Convert.ToInt32(propertyValue));
                    break;
                case PresetAssignmentProperty.TimeDelayOrMaintain:
                    this.AddUpdateAssignmentCommandParameter((int) PresetAssignmentCommandParameter.TimeDelayOrMaintain, Convert.ToInt32(propertyValue));
                    break;
                case PresetAssignmentProperty.SceneNumber:
                    this.AddUpdateAssignmentCommandParameter((int) PresetAssignmentCommandParameter.SceneNumber, Convert.ToUInt16(propertyValue));
                    break;
                case PresetAssignmentProperty.ColorDoubleCIEx:
                    this.AddUpdateAssignmentCommandParameter((int)PresetAssignmentCommandParameter.ColorDoubleCIEx, Convert.ToInt32(propertyValue));
                    break;
                case PresetAssignmentProperty.ColorDoubleCIEy:
                    this.AddUpdateAssignmentCommandParameter((int)PresetAssignmentCommandParameter.ColorDoubleCIEy, Convert.ToInt32(propertyValue));
                    break;
                case PresetAssignmentProperty.ExtendedObjectId:
                    // Only NewValue changes; the Xid loaded in the constructor stays as the old
                    // value for comparison.
                    this.ExtendedObjectId.NewValue = propertyValue;
                    break;
            }
        }

        /// <summary>
        /// Decides IsValid from the assignable object, the tweak state and every stored parameter.
        /// It returns at the first failing check, and the loop stops at the first failing
        /// parameter.
        /// </summary>
        internal override void ValidateState()
        {
            // Starts true. A failing check sets it false and then returns or stops the loop, so no
            // later check can reset an earlier failure.
            this.IsValid = true;
            // Re-resolved here because AssignableObjectType and AssignableObjectId may have
            // changed through SetProperty since construction.
            this.assignableObject = DomainObjectFactory.GetAssignableObject(AssignableObjectType, AssignableObjectId);

            // A null assignable object makes this lifted comparison false, so a missing object
            // does not fail here; only an existing one with ControlType.None does.
            if (assignableObject?.ControlType == ControlType.None)
            {
                this.IsValid = false;
                Log.LogInformation("PresetAssignment:{PresetAssignmentId} is invalid because its AssignableObject:{AssignableObjectType}|{AssignableObjectId} is missing ControlType", Id, AssignableObjectType, AssignableObjectId);
                return;
            }

            // Looks first in the Area tree of the current hierarchy.
            this.assignableMockObject = MockObjectTrees.FindMockObjectInCurrentHeirarchy(MockObjectTreeType.Area, AssignableObjectId);

            if (this.assignableMockObject == null)
            {
                // When the item is not in the Area tree, the list for its object type from
                // MockObjectsTreeBuilder is searched by domain object id.
                this.assignableMockObject = MockObjectsTreeBuilder.FetchMockObjects(this.AssignableObjectType).Find(mockObject => mockObject.DomainObjectId == this.AssignableObjectId);
            }

            // Any earlier MergeValueTweak that could not place its value invalidates the
            // assignment, and so does a MaintainCurrentLevel command on an assignment already in
            // the project.
            if (this.hasInvalidTweaks || (this.PresetAssignmentCommandType == AssignmentCommandType.LevelUnchanged && this.UnderlyingDomainObject != null))
            {
                this.IsValid = false;
                return;
            }
            
            if (this.PresetAssignmentCommandType != AssignmentCommandType.LevelUnchanged)
            {
                // All returns true on an empty dictionary, so an assignment with no parameters, or
                // with none changed, is invalid here. A new assignment passes only because
                // AddUpdateAssignmentCommandParameter marks its parameters Updated.
                if (assignmentCommandParameters.All(parameter => parameter.Value.TweakType == TweakType.None))
                {
                    this.IsValid = false;
                    return;
                }
            }

            // Walks the positions of the command type's parameter list, which are also the
            // dictionary keys.
            for (int index = 0; index < parameterTypesForCommandType.Count; index++)
            {
                //Parameter types without a value in the preset assignment are not validated
                //Mostly will be "new PUD bits making it to older files" case
                if (!assignmentCommandParameters.ContainsKey(index))
                {
                    continue; 
                }

                // Every stored value is read as an int, in the database form produced by
                // AddUpdateAssignmentCommandParameter.
                int parameterValue = Convert.ToInt32(assignmentCommandParameters[index].NewValue);

                switch (parameterTypesForCommandType[index])
                {
                    case AssignmentCommandParameterType.LevelUnaffectedForLevel:
                        {
                            // A value is rejected only when the control type refuses it and it
                            // also lies outside 0 to 100. With no assignable object, every value
                            // passes. For example, 120 fails only if the control type refuses it,
                            // while 50 always passes.
                            if (this.assignableObject != null && !this.assignableObject.ControlType.IsValidUnaffectedLevelValue(parameterValue))
                            {
                                if (parameterValue < 0 || parameterValue > 100)
                                {
                                    IsValid = false;
                                }
                            }
                            break;
                        }

                    case AssignmentCommandParameterType.RaiseRateWithFlash:
                    case AssignmentCommandParameterType.LowerRateWithFlash:
                        // Accepts 0 to 57600 inclusive; -1 and 57601 both fail.
                        IsValid = parameterValue <= 57600 && ! (parameterValue < 0);
                        break;

                    case AssignmentCommandParameterType.LevelValuesForContactClosureMaintainedControlType:
                        // Only defined members of the enum pass; any other number fails.
                        IsValid = Enum.IsDefined(typeof(LevelValuesForContactClosureMaintainedControlType), parameterValue);
                        break;

                    case AssignmentCommandParameterType.LevelValuesForFanSpeedControlType:
                        IsValid = Enum.IsDefined(typeof(LevelValuesForFanSpeedControlType), parameterValue);
                        break;

                    case AssignmentCommandParameterType.LevelValuesForFanExhaustControlType:
                        // The parent id is read from ParentId.NewValue and cast to uint, so the
                        // parent checked is the one set through the sync rather than the stored
                        // one.
                        Scene scene = DomainObjectFactory.GetUnderlyingDomainObject(ParentObjectType, ((uint)ParentId.NewValue)) as Scene;
                        // For a non-daylighting area scene, the value itself is not checked.
                        // Validity depends only on whether a default value exists for that scene
                        // number, control type and command type.
                        if ((scene != null) && (!scene.IsDaylightingScene) && (scene.IsAreaScene))
                        {
                            IsValid = DefaultAssignableObjectValues.Instance.DoesDefaultSceneValueExist(scene.Number, assignableObject.ControlType, this.PresetAssignmentCommandType);
                        }
                        else
                        {
                            // Any other parent, including daylighting scenes, only requires the
                            // value to be a defined LevelValuesForFanExhaustControlType member.
                            IsValid = Enum.IsDefined(typeof(LevelValuesForFanExhaustControlType), parameterValue);
                        }
                        break;

                    case AssignmentCommandParameterType.SceneNumber:
                        // Area and ShadeGroup targets must already hold a scene with the new
                        // number. For any other assignable object, both casts give null and the
                        // check ends at the break.
                        Area area = this.assignableObject as Area;

                        if (area == null || area.SceneController.GetChildSceneByNumber(parameterValue) != null)
                        {
                            var shadeGroup = this.assignableObject as ShadeGroup;

                            if (shadeGroup == null || shadeGroup.SceneController.GetChildSceneByNumber(parameterValue) != null)
                            {
                                break;
                            }
                        }
                        // Reached only when an Area or a ShadeGroup lacks a scene with that
                        // number.
                        IsValid = false;
                        Log.LogInformation("PresetAssignment ID: {PresetAssignmentId}, AssignmentCommandParameterType: SceneNumber, New Scene Value: {NewSceneValue}. Marked invalid as new scene to set doesn't exist.", Id, parameterValue);
                        break;
                    case AssignmentCommandParameterType.Vibrancy:
                        // Accepts int.MinValue as well as 0 to 100 inclusive.
                        IsValid = parameterValue == int.MinValue || (parameterValue <= 100 && !(parameterValue < 0));
                        break;
                    case AssignmentCommandParameterType.CIE1931X:
                    case AssignmentCommandParameterType.CIE1931Y:
                        // Accepts 0 to 10000 inclusive, or int.MinValue. In reports,
                        // GetCIE1931Value passes int.MinValue through unconverted.
                        IsValid = (parameterValue <= 10000d && parameterValue >= 0d) || parameterValue == int.MinValue;
                        break;
                    case AssignmentCommandParameterType.CCT:
                        // The bounds 1400 and 10000 are passed to ColorModel.IsValidCCTValue,
                        // which makes the decision.
                        IsValid = ColorModel.IsValidCCTValue(parameterValue, 1400, 10000);
                        break;
                }

                // Parameter types without a case, such as the swatch ID, warm dim ID and vibrancy
                // default flag, leave IsValid as it was.
                if (!IsValid)
                {
                    Log.LogInformation("PresetAssignment:{PresetAssignmentId} is invalid because its AssignmentCommandParameter validation failed for parameter type - {AssignmentCommandParameterType}", Id, this.parameterTypesForCommandType[index]);
                    break;
                }
            }
        }

        /// <summary>
        /// Method that return database value from the processor
        /// </summary>
        /// <param name="assignmentCommandParameterType">assignment parameter type</param>
        /// <param name="parameterValue">parameter value which we wnt to convert in database format</param>
        /// <returns>parameter in the database format</returns>
        private int GetDatabaseValueFromProcessorValue(AssignmentCommandParameterType assignmentCommandParameterType, int parameterValue)
        {
            // Converts a value from processor form to database form, choosing the conversion by
            // command type and parameter type. Anything not matched is returned unchanged. Each
            // conversion first narrows the value to 16 bits and casts the result to ushort.
            switch (presetAssignmentCommandType)
            {
                case AssignmentCommandType.Lower:
                        // For LOWER, an intensity value goes through the processor-level
                        // conversion, and any non-zero result becomes 100. So a converted 37 is
                        // stored as 100, and 0 stays 0.
                        if (assignmentCommandParameterType == AssignmentCommandParameterType.IntensityUnaffectedForLevel)
                        {
                            parameterValue = (ushort)Utilities.GetProcessorLevelAs32BitUnsignedInteger((UInt16)parameterValue).Value;
                            parameterValue = parameterValue > 0 ? 100 : parameterValue;
                        }
                    break;
                case AssignmentCommandType.Raise:
                case AssignmentCommandType.RaiseToLevel:
                        // RAISE and RaiseToLevel convert only the level parameter; their other
                        // parameters pass through as sent.
                        if (assignmentCommandParameterType == AssignmentCommandParameterType.LevelUnaffectedForLevel)
                        {
                            parameterValue = (ushort)Utilities.GetProcessorLevelAs32BitUnsignedInteger((UInt16)parameterValue).Value;
                        }
                    break;
                case AssignmentCommandType.RaiseFan:
                        if (assignmentCommandParameterType == AssignmentCommandParameterType.LevelValuesForFanSpeedControlType)
                        {
                            parameterValue = (ushort)Utilities.GetProcessorLevelAs32BitUnsignedInteger((UInt16)parameterValue).Value;
                        }
                    break;
                case AssignmentCommandType.StartFadingFanExhaust:
                        if (assignmentCommandParameterType == AssignmentCommandParameterType.LevelValuesForFanExhaustControlType)
                        {
                            parameterValue = (ushort)Utilities.GetProcessorLevelAs32BitUnsignedInteger((UInt16)parameterValue).Value;
                        }
                    break;
                // For MaintainCurrentLevel, every parameter type is converted, not just one.
                case AssignmentCommandType.LevelUnchanged:
                    parameterValue = (ushort)Utilities.GetProcessorLevelAs32BitUnsignedInteger((UInt16)parameterValue).Value;
                    break;
                case AssignmentCommandType.LCTTimeSwitchedOff:
                        if (assignmentCommandParameterType == AssignmentCommandParameterType.LevelValuesForContactClosureMaintainedControlType)
                        {
                            parameterValue = (ushort)Utilities.GetProcessorLevelAs32BitUnsignedInteger((UInt16)parameterValue).Value;
                        }
                    break;
            }
            // Applied after the switch. A fade value is forced to 0 for RaiseFan and LOWER, the
            // types SetProperty maps fan speed and switched control types to. For example, a fade
            // of 20 sent for a Switched zone is stored as 0.
            if (assignmentCommandParameterType == AssignmentCommandParameterType.RaiseRateWithFlash)
            {
                if (presetAssignmentCommandType == AssignmentCommandType.RaiseFan || presetAssignmentCommandType == AssignmentCommandType.Lower)
                {
                    parameterValue = 0;
                }
            }

            return parameterValue;
        }

        /// <summary>
        /// Places one value from a synced object into the dictionary, at the position of the
        /// parameter type that matches the property number.
        /// </summary>
        internal override void MergeValueTweak(SyncedObject syncObject)
        {
            // Once a value could not be placed, later ones are ignored, and ValidateState rejects
            // the assignment.
            if (hasInvalidTweaks)
            {
                return;
            }

            int index = 0;
            AssignmentCommandParameterType parameterType;

            switch (syncObject.PropertyNumber)
            {
                case ConfigurationPropertyNumberEnum.Level:
                    // The level property goes to the first parameter type that holds a level,
                    // scene number or enum level value, so whichever of these the command type
                    // lists first receives it. When the list has none of them, FirstOrDefault
                    // gives Unknown, which no command type lists, so the index is -1.
                    parameterType = parameterTypesForCommandType.FirstOrDefault(assignmentCommandParameterType =>
                    {
                        switch (assignmentCommandParameterType)
                        {
                            case AssignmentCommandParameterType.LevelUnaffectedForLevel:
                            case AssignmentCommandParameterType.SceneNumber:
                            case AssignmentCommandParameterType.LevelValuesForFanSpeedControlType:
                            case AssignmentCommandParameterType.IntensityUnaffectedForLevel:
                            case AssignmentCommandParameterType.LevelValuesForFanExhaustControlType:
                            case AssignmentCommandParameterType.LevelValuesForContactClosureMaintainedControlType:
                                return true;
                        }

                        return false;
                    });
                    index = parameterTypesForCommandType.IndexOf(parameterType);
                    break;
                case ConfigurationPropertyNumberEnum.Fade:
                    // Fade in maps to the RaiseRateWithFlash position; fade out, below, maps to
                    // LowerRateWithFlash.
                    parameterType = parameterTypesForCommandType.FirstOrDefault(assignmentCommandParameterType => assignmentCommandParameterType == AssignmentCommandParameterType.RaiseRateWithFlash);
                    index = parameterTypesForCommandType.IndexOf(parameterType);
                    break;
                case ConfigurationPropertyNumberEnum.SwitchOffOrFadeOut:
                    parameterType = parameterTypesForCommandType.FirstOrDefault(assignmentCommandParameterType => assignmentCommandParameterType == AssignmentCommandParameterType.LowerRateWithFlash);
                    index = parameterTypesForCommandType.IndexOf(parameterType);
                    break;
                case ConfigurationPropertyNumberEnum.CCTColor:
                    parameterType = parameterTypesForCommandType.FirstOrDefault(assignmentCommandParameterType => assignmentCommandParameterType == AssignmentCommandParameterType.CCT);
                    index = parameterTypesForCommandType.IndexOf(parameterType);
                    break;
                case ConfigurationPropertyNumberEnum.CIE1931X:
                    parameterType = parameterTypesForCommandType.FirstOrDefault(assignmentCommandParameterType => assignmentCommandParameterType == AssignmentCommandParameterType.CIE1931X);
                    index = parameterTypesForCommandType.IndexOf(parameterType);
                    break;
                case ConfigurationPropertyNumberEnum.CIE1931Y:
                    parameterType = parameterTypesForCommandType.FirstOrDefault(assignmentCommandParameterType => assignmentCommandParameterType == AssignmentCommandParameterType.CIE1931Y);
                    index = parameterTypesForCommandType.IndexOf(parameterType);
                    break;
                case ConfigurationPropertyNumberEnum.Vibrancy:
                    parameterType = parameterTypesForCommandType.FirstOrDefault(assignmentCommandParameterType => assignmentCommandParameterType == AssignmentCommandParameterType.Vibrancy);
                    index = parameterTypesForCommandType.IndexOf(parameterType);
                    break;
                case ConfigurationPropertyNumberEnum.ColorSwatchTemplateID:
                    parameterType = parameterTypesForCommandType.FirstOrDefault(assignmentCommandParameterType => assignmentCommandParameterType == AssignmentCommandParameterType.ColorSwatchTemplateID);
                    index = parameterTypesForCommandType.IndexOf(parameterType);
                    break;
                case ConfigurationPropertyNumberEnum.WarmDimCurveID:
                    parameterType = parameterTypesForCommandType.FirstOrDefault(assignmentCommandParameterType => assignmentCommandParameterType == AssignmentCommandParameterType.WarmDimCurveId);
                    index = parameterTypesForCommandType.IndexOf(parameterType);
                    break;
                case ConfigurationPropertyNumberEnum.GUIAutoVibrancy:
                    parameterType = parameterTypesForCommandType.FirstOrDefault(assignmentCommandParameterType => assignmentCommandParameterType == AssignmentCommandParameterType.AutoVibrancy);
                    index = parameterTypesForCommandType.IndexOf(parameterType);
                    break;
            }

            // Sets the flag that turns every later merge into a no-op and makes ValidateState
            // fail.
            if (index == -1)
            {
                hasInvalidTweaks = true;
                return;
            }

            // The value goes through the same database conversion and tweak marking as values from
            // SetProperty.
            this.AddUpdateAssignmentCommandParameter(index, Convert.ToInt32(syncObject.UpdatedValue));
        }

        /// <summary>
        /// Attaches this object to its parent preset in the given tree and returns IsValid to
        /// report whether it was placed.
        /// </summary>
        internal override bool AddMockObjectToTreeStructure(MockObjectTreeType currentTreeType)
        {
            TweakType type;
            Preset treeTypeParent = null;
            // A deleted assignment is recorded with TweakType.Deleted under its stored parent.
            // Otherwise it is Updated when the project holds it and Added when it does not.
            if (ObjectType == ObjectType.PresetAssignmentDeleted)
            {
                type = TweakType.Deleted;
                if (UnderlyingDomainObject != null)
                {
                    treeTypeParent = UnderlyingDomainObject.BelridorParent as Preset;
                }
            }
            else
            {
                type = UnderlyingDomainObject != null ? TweakType.Updated : TweakType.Added;
                treeTypeParent = GetParentDomainObjectForTreeType(currentTreeType) as Preset;
            }
            // Falls back to the original ParentId when no parent preset could be resolved.
            uint treeTypeParentId = treeTypeParent != null ? treeTypeParent.Id : (uint)ParentId.OldValue;
            // Only two shapes are attached here: a shared or global preset in the ShareScene tree,
            // and a Scene parent in the AreaScene tree. For example, an area scene met while
            // building the ShareScene tree takes the else branch.
            if (treeTypeParent != null && ((currentTreeType == MockObjectTreeType.ShareScene && (treeTypeParent.IsShared || treeTypeParent.IsGlobal)) || (currentTreeType == MockObjectTreeType.AreaScene && treeTypeParent.ObjectType == ObjectType.Scene)))
            {
                // Reuses a preset mock object already in the tree, so several assignments of one
                // preset share one node. Otherwise, one is created using the parent's own parent
                // and added as a new tree.
                PresetMockObject mockObject = GetCurrentTreeHierarchy(currentTreeType).FirstOrDefault(m => m.DomainObjectId == treeTypeParentId) as PresetMockObject;
                if (mockObject == null)
                {
                    mockObject = MockObjectFactory.CreateMockObject(treeTypeParent.Id, treeTypeParent.ObjectType, treeTypeParent.BelridorParent.Id, treeTypeParent.BelridorParent.ObjectType) as PresetMockObject;
                    this.MockObjectTrees.AddNewTreeToCurrentHierarchy(currentTreeType, mockObject);
                }
                // The child is stored as a TweakedProperty with a null old value and this object
                // as the new value.
                mockObject.AddChildInternal(ObjectType.PresetAssignment, new TweakedProperty(type, null, this));
                this.CurrentTreeType = currentTreeType;
                // Sets CurrentTreeType and IsValid to mark the object as placed in this tree;
                // IsConfiguredForReport later reads CurrentTreeType.
                IsValid = true;
            }
            else
            {
                // For ShareScene and AreaScene trees whose parent does not fit, nothing is added
                // and IsValid keeps its value. Other tree types use the base placement.
                switch (currentTreeType)
                {
                    case MockObjectTreeType.ShareScene:
                    case MockObjectTreeType.AreaScene:
                        break;

                    default:
                        base.AddMockObjectToTreeStructure(currentTreeType);
                        break;
                }
            }
            return IsValid;
        }

        /// <summary>
        /// Method to calls the DomainObject methods to set the desired state
        /// </summary>
        internal override void SyncState()
        {
            // Writes values back for each parameter the stored assignment holds, taking the value
            // at the same type's position. Parameters never tweaked receive their loaded value
            // again. The assignment must exist in the project.
            int totalParameterCount = this.UnderlyingDomainObject.GetChildAssignmentCommandParameters().Count;
            for (int index = 0; index < totalParameterCount; index++)
            {
                // The parameter list is fetched from the domain object again for each index rather
                // than held between iterations.
                AssignmentCommandParameter assignmentCommandParameter = this.UnderlyingDomainObject.GetChildAssignmentCommandParameters()[index];

                AssignmentCommandParameterType assignmentCommandParameterType = assignmentCommandParameter.ParameterType;
                // Stored parameters whose type is not in the current command type's list are left
                // untouched.
                int parameterIndex = this.parameterTypesForCommandType.IndexOf(assignmentCommandParameterType);
                if (parameterIndex >= 0 && this.assignmentCommandParameters.ContainsKey(parameterIndex))
                {
                    int parameterValue = Convert.ToInt32(this.assignmentCommandParameters[parameterIndex].NewValue);

                    if (assignmentCommandParameterType == AssignmentCommandParameterType.RaiseRateWithFlash)
                    {
                        // Fade values pass through PresetAssignment.GetFadeParameterValue,
                        // together with the assignable object, before being written; other types
                        // are written as stored.
                        parameterValue = PresetAssignment.GetFadeParameterValue(parameterValue, this.UnderlyingDomainObject.AssignableObject);
                    }

                    this.UnderlyingDomainObject.SetAssignmentCommandParameter(assignmentCommandParameter.ParameterType, parameterValue);
                }
            }
        }

        public override bool IsConfiguredForReport
        {
            get
            {
                // Objects placed in the AreaScene tree never produce report lines, whatever the
                // base reports.
                return this.CurrentTreeType != MockObjectTreeType.AreaScene // No reports for this tree
                       && base.IsConfiguredForReport;
            }
        }

        /// <summary>
        /// Is it new tweak preset assignment whose assignable object is new
        /// </summary>
        public bool IsNewAssignableObjectTweak
        {
            get
            {
                // True once ValidateState has found a mock object for the assignable item; false
                // before ValidateState runs.
                return this.assignableMockObject != null;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds report text for each tweaked parameter and returns ReportDetails, even when the
        /// object is not configured for reports.
        /// </summary>
        internal override ReportInformation PrepareDataForReports()
        {
            // The next step reads the ControlType of this object, so the assignable object must
            // resolve here.
            this.assignableObject = DomainObjectFactory.GetAssignableObject(AssignableObjectType, AssignableObjectId);

            // Update presetAssignmentCommandGroup with the one calculated from AssignableObjectType and PresetAssignmentCommandType.
            // Its important to calculate this again to support reporting of PUDs that were changed to new PUDs where relative group coming 
            // through sync is incorrect
            this.presetAssignmentCommandGroup = ControlTypeCommandTypeParameterTypeReference.Instance.GetAssignmentCommandGroup(assignableObject.ControlType, this.presetAssignmentCommandType);

            if (this.IsConfiguredForReport)
            {
                // The display name is the assignable object's full path with angle separators.
                ReportDetails.DisplayName = GetFullPathToAssignableObject();
                ((PresetReportInformation)ReportDetails).AssignableItemName = this.GetAssignableItemName();

                // Collects descriptions only for new assignments, to be joined into one entry at
                // the end. Descriptions of stored assignments go straight to ReportDetails one at
                // a time.
                var descriptionValues = new List<object>();
                // Built before the loop so colour parameters can be described from all tweaked
                // colour values together. It is null unless AssignableObjectType's numeric value
                // is 370.
                ColorValueFormatter colorValueFormatter = CreateColorValueFormatter();

                for (var parameterIndex = 0; parameterIndex < parameterTypesForCommandType.Count; parameterIndex++)
                {
                    // Only parameters that carry a value and were tweaked are described.
                    if (assignmentCommandParameters.ContainsKey(parameterIndex) && assignmentCommandParameters[parameterIndex].TweakType != TweakType.None)
                    {
                        Tuple<int, int> oldAndNewValue = this.GetOldAndNewValueOfParameterAtIndex(parameterIndex);

                        var oldValue = oldAndNewValue.Item1;
                        var newValue = oldAndNewValue.Item2;

                        object propertyDescription = null;
                        var parameterType = this.parameterTypesForCommandType[parameterIndex];

                        switch (parameterType)
                        {
                            case AssignmentCommandParameterType.IntensityUnaffectedForLevel:
                            case AssignmentCommandParameterType.LevelUnaffectedForLevel:
                            case AssignmentCommandParameterType.SceneNumber:
                            case AssignmentCommandParameterType.LevelValuesForFanExhaustControlType:
                            case AssignmentCommandParameterType.LevelValuesForContactClosureMaintainedControlType:
                            case AssignmentCommandParameterType.LevelValuesForFanSpeedControlType:

                                // Level-like values are described according to the kind of
                                // assignable object. Other kinds leave the description null and
                                // add nothing.
                                switch (assignableObject)
                                {
                                    case Zone _:
                                        // For these control types, the numbers are turned into the
                                        // reference table's display strings for the current
                                        // command type.
                                        if (this.assignableObject.ControlType == ControlType.Switched ||
                                            this.assignableObject.ControlType == ControlType.SwitchedLevel ||
                                            this.assignableObject.ControlType == ControlType.FanExhaust ||
                                            this.assignableObject.ControlType == ControlType.ContactClosureOutputMaintained)
                                        {
                                            AssignmentCommandType commandType = this.presetAssignmentCommandType;

                                            string oldValueString = ControlTypeCommandTypeParameterTypeReference.Instance.GetDisplayParameterStringByDisplayValue(this.assignableObject.ControlType,
                                                                                                                            commandType,
                                                                                                                            oldValue);

                                            var newValueString = ControlTypeCommandTypeParameterTypeReference.Instance.GetDisplayParameterStringByDisplayValue(this.assignableObject.ControlType,
                                                                                                                                commandType,
                                                                                                                                newValue);

                                            propertyDescription = FormatDisplayName(oldValueString, newValueString, (I18NStringKey)switchedLevelSameStringId, (I18NStringKey)switchedLevelUpdatedStringId);
                                        }
                                        else if (this.assignableObject.ControlType == ControlType.FanSpeed)
                                        {
                                            // Fan speed and pulsed contact closure values are enum
                                            // members rather than numbers to print, so each goes
                                            // through its own name lookup.
                                            propertyDescription = GetFanSpeedPropertyDescription(oldValue, newValue);
                                        }
                                        else if (this.assignableObject.ControlType == ControlType.ContactClosureOutputPulsed)
                                        {
                                            propertyDescription = GetOpenCloseStopPropertyDescription(oldValue, newValue);
                                        }
                                        else if (this.assignableObject.ControlType.IsChromaZoneControlType())
                                        {
                                            // An old value of 65280 is reported with the
                                            // unaffected text in place of a number, using the
                                            // unaffected-updated key.
                                            if (65280 == oldValue)
                                            {
                                                propertyDescription = FormatDisplayName(ReportConstants.UnaffectedString, newValue, (I18NStringKey)intensitySameStringId, I18NStringKey.ProjSync_Title_Unaffected_Updated);
                                            }
                                            else
                                            {
                                                propertyDescription = FormatDisplayName(oldValue, newValue, (I18NStringKey)intensitySameStringId, (I18NStringKey)intensityUpdatedStringId);
                                            }
                                        }
                                        else
                                        {
                                            // All other zones show the raw old and new level
                                            // numbers with the level keys.
                                            propertyDescription = FormatDisplayName(oldValue, newValue, (I18NStringKey)levelSameStringId, (I18NStringKey)levelUpdatedStringId);
                                        }
                                        break;

                                    case ShadeGroup shadeGroup:
                                        try
                                        {
                                            // Shade group values are read as scene numbers of its
                                            // scene controller. If that fails, the exception is
                                            // logged and the values are described as shade group
                                            // states instead.
                                            propertyDescription = GetTweakStringForSceneController(shadeGroup.SceneController, oldValue, newValue);
                                        }
                                        catch (Exception e)
                                        {
                                            Log.LogError(e);

                                            string oldValueString = this.GetShadeGroupState(oldValue);
                                            string newValueString = this.GetShadeGroupState(newValue);

                                            propertyDescription = FormatDisplayName(oldValueString, newValueString, (I18NStringKey)switchedLevelSameStringId, (I18NStringKey)switchedLevelUpdatedStringId);
                                        }
                                        break;
                                    case Area area:
                                        // Area values are always read as scene numbers, with no
                                        // fallback.
                                        propertyDescription = GetTweakStringForSceneController(area.SceneController, oldValue, newValue);
                                        break;
                                }
                                break;

                            case AssignmentCommandParameterType.RaiseRateWithFlash:
                                // Fade is described only for zones whose control type supports
                                // fade. The empty string set otherwise is filtered out below.
                                if (this.assignableObject is Zone && this.assignableObject.ControlType.DoesSupportFade())
                                {
                                    var oldFadeString = GetFadeDelayAsString(oldValue);
                                    var newFadeString = GetFadeDelayAsString(newValue);

                                    // Fade uses the fade keys; LowerRateWithFlash below uses the
                                    // delay keys with the same time formatting.
                                    propertyDescription = FormatDisplayName(oldFadeString, newFadeString, (I18NStringKey)fadeSameStringId, (I18NStringKey)fadeUpdatedStringId);
                                }
                                else
                                {
                                    propertyDescription = string.Empty;
                                }
                                break;

                            case AssignmentCommandParameterType.LowerRateWithFlash:
                                // Delay text is produced for every assignable object except shade
                                // groups and areas, which leave a null description.
                                if (!(this.assignableObject is ShadeGroup || this.assignableObject is Area))
                                {
                                    var oldFadeString = GetFadeDelayAsString(oldValue);
                                    var newFadeString = GetFadeDelayAsString(newValue);

                                    propertyDescription = FormatDisplayName(oldFadeString, newFadeString, (I18NStringKey)delaySameStringId, (I18NStringKey)delayUpdatedStringId);
                                }
                                break;

                            case AssignmentCommandParameterType.CIE1931X:
                                // The formatter already holds every tweaked colour value, so the
                                // CIEx entry describes the colour point.
                                propertyDescription = colorValueFormatter.FormatColorValues(AssignmentCommandParameterType.CIE1931X);
                                break;
                            case AssignmentCommandParameterType.CIE1931Y:
                                // CIEy is described only when CIEx was not tweaked, so a change to
                                // both yields a single entry, from the CIEx case.
                                if (this.assignmentCommandParameters[this.parameterTypesForCommandType.IndexOf(AssignmentCommandParameterType.CIE1931X)].TweakType == TweakType.None)
                                {
                                    propertyDescription = colorValueFormatter.FormatColorValues(AssignmentCommandParameterType.CIE1931Y);
                                }
                                break;
                            case AssignmentCommandParameterType.CCT:
                                propertyDescription = colorValueFormatter.FormatColorValues(AssignmentCommandParameterType.CCT);
                                break;
                            case AssignmentCommandParameterType.Vibrancy:
                                // When the default flag was also tweaked, the VibrancyDefaultFlag
                                // case describes both, so vibrancy adds nothing here.
                                if (this.assignmentCommandParameters[this.parameterTypesForCommandType.IndexOf(AssignmentCommandParameterType.AutoVibrancy)].TweakType == TweakType.None)
                                {
                                    Tuple<int, int> defaultVibrancyFlagValues = this.GetOldAndNewValueOfParameterAtIndex(this.parameterTypesForCommandType.IndexOf(AssignmentCommandParameterType.AutoVibrancy));
                                    var isDefaultVibrancyOld = Convert.ToBoolean(defaultVibrancyFlagValues.Item1);
                                    var isDefaultVibrancyNew = Convert.ToBoolean(defaultVibrancyFlagValues.Item2);
                                    // An old vibrancy of int.MinValue is replaced by the vibrancy
                                    // of the recorded swatch.
                                    var vibrancyOriginalValue = GetVibrancyValue(oldValue, colorValueFormatter.ColorSwatchID);

                                    propertyDescription = colorValueFormatter.FormatVibrancyValues(isDefaultVibrancyOld, vibrancyOriginalValue, isDefaultVibrancyNew, newValue);
                                }
                                break;
                            case AssignmentCommandParameterType.AutoVibrancy:
                                // Convert.ToBoolean reads any non-zero value as true.
                                var isDefaultVibrancyFlagOld = Convert.ToBoolean(oldValue);
                                var isDefaultVibrancyFlagNew = Convert.ToBoolean(newValue);
                                // The flag is described together with the vibrancy values before
                                // and after.
                                Tuple<int, int> vibrancyValues = this.GetOldAndNewValueOfParameterAtIndex(this.parameterTypesForCommandType.IndexOf(AssignmentCommandParameterType.Vibrancy));
                                var vibrancySwatchOldValue = GetVibrancyValue(vibrancyValues.Item1, colorValueFormatter.ColorSwatchID);
                                propertyDescription = colorValueFormatter.FormatVibrancyValues(isDefaultVibrancyFlagOld, vibrancySwatchOldValue, isDefaultVibrancyFlagNew, vibrancyValues.Item2);
                                break;
                            case AssignmentCommandParameterType.WarmDimCurveId:
                                propertyDescription = colorValueFormatter.FormatColorValues(AssignmentCommandParameterType.WarmDimCurveId);
                                break;
                            default:
                                break;
                        }

                        // Drops null and empty-string descriptions; non-string descriptions, such
                        // as lists, are kept.
                        if (propertyDescription != null && (!(propertyDescription is string) || !string.IsNullOrEmpty(propertyDescription as string)))
                        {
                            if (UnderlyingDomainObject == null)
                            {
                                // A list description is flattened into the collected values
                                // instead of being nested.
                                if (propertyDescription is List<object>)
                                {
                                    descriptionValues.AddRange(propertyDescription as List<object>);
                                }
                                else
                                {
                                    descriptionValues.Add(propertyDescription);
                                }
                            }
                            else
                            {
                                ReportDetails.AddPropertyDetails(propertyDescription);
                            }
                        }
                    }
                }

                // MaintainCurrentLevel adds the single unaffected line in addition to any
                // parameter lines.
                if (this.presetAssignmentCommandType == AssignmentCommandType.LevelUnchanged)
                {
                    ReportDetails.AddPropertyDetails(this.unaffectedString);
                }

                if (descriptionValues.Count > 0)
                {
                    // When all pieces are strings, they become one comma-separated line: pieces
                    // "A" and "B" give "A, B".
                    if (descriptionValues.All(parameter => parameter is string))
                    {
                        ReportDetails.AddPropertyDetails(String.Join(", ", descriptionValues.ToArray()));
                    }
                    else
                    {
                        // Mixed pieces keep their objects. Every string except the last element
                        // gets ", " appended, so "A", an object, "B" become "A, ", the object,
                        // "B".
                        var descriptionList = new List<object>();

                        foreach (var value in descriptionValues)
                        {
                            if (value is string)
                            {
                                var valueString = value.ToString() + ", ";
                                // Compares against the last element by reference, so only the
                                // final entry is left without a separator.
                                if (value == descriptionValues.Last())
                                {
                                    valueString = value.ToString();
                                }
                                descriptionList.Add(valueString);
                            }
                            else
                            {
                                descriptionList.Add(value);
                            }
                        }
                        ReportDetails.AddPropertyDetails(descriptionList);
                    }
                }
            }
            return this.ReportDetails;
        }

        /// <summary>
        /// Names both scene numbers through the controller. When a number has no scene, reading
        /// Name throws; the shade group caller catches this.
        /// </summary>
        private string GetTweakStringForSceneController(SceneController sceneController, int oldValue, int newValue)
        {
            string oldValueString = sceneController.GetChildSceneByNumber(oldValue).Name;
            string newValueString = sceneController.GetChildSceneByNumber(newValue).Name;

            return FormatDisplayName(oldValueString, newValueString, (I18NStringKey)switchedLevelSameStringId, (I18NStringKey)switchedLevelUpdatedStringId);
        }

        /// <summary>
        /// Only builds a formatter when AssignableObjectType's numeric value is 370; otherwise it
        /// returns null.
        /// </summary>
        private ColorValueFormatter CreateColorValueFormatter()
        {
            ColorValueFormatter colorValueFormatter = null;

            if ((int)AssignableObjectType == 370)
            {
                colorValueFormatter = new ColorValueFormatter();
                // Fills before and after values for every tweaked colour parameter; untweaked ones
                // keep the formatter's defaults.
                for (int index = 0; index < this.parameterTypesForCommandType.Count; index++)
                {
                    if (assignmentCommandParameters.ContainsKey(index) && assignmentCommandParameters[index].TweakType != TweakType.None)
                    {
                        Tuple<int, int> oldAndNewValue = this.GetOldAndNewValueOfParameterAtIndex(index);

                        var oldValue = oldAndNewValue.Item1;
                        var newValue = oldAndNewValue.Item2;

                        switch(this.parameterTypesForCommandType[index])
                        {
                            case AssignmentCommandParameterType.CIE1931X:
                                // CIE values pass through GetCIE1931Value, so int.MinValue stays
                                // int.MinValue.
                                colorValueFormatter.CIE1931XValueBefore = GetCIE1931Value(oldValue);
                                colorValueFormatter.CIE1931XValueAfter = GetCIE1931Value(newValue);
                                break;
                            case AssignmentCommandParameterType.CIE1931Y:
                                colorValueFormatter.CIE1931YValueBefore = GetCIE1931Value(oldValue);
                                colorValueFormatter.CIE1931YValueAfter = GetCIE1931Value(newValue);
                                break;
                            case AssignmentCommandParameterType.CCT:
                                colorValueFormatter.CCTColorBefore = oldValue;
                                colorValueFormatter.CCTColorAfter = newValue;
                                break;
                            case AssignmentCommandParameterType.WarmDimCurveId:
                                colorValueFormatter.WarmDimCurveIDBefore = oldValue;
                                colorValueFormatter.WarmDimCurveIDAfter = newValue;
                                break;
                            case AssignmentCommandParameterType.ColorSwatchTemplateID:
                                // Only the old swatch ID is recorded. GetVibrancyValue uses it to
                                // look up the original vibrancy.
                                colorValueFormatter.ColorSwatchID = oldValue;
                                break;
                        }
                    }
                }
            }
            return colorValueFormatter;
        }

        /// <summary>
        /// Returns the old and new values as ints for a position; the key must exist in the
        /// dictionary.
        /// </summary>
        private Tuple<int, int> GetOldAndNewValueOfParameterAtIndex(int assignmentCommandParameterIndex)
        {
            int originalParameterValue;
            int newParameterValue = Convert.ToInt32(this.assignmentCommandParameters[assignmentCommandParameterIndex].NewValue);

            // A parameter added without a stored value has a null OldValue, so the old value is
            // taken equal to the new one. A new level of 40 then reports as 40 to 40.
            if (this.assignmentCommandParameters[assignmentCommandParameterIndex].OldValue != null)
            {
                originalParameterValue = Convert.ToInt32(this.assignmentCommandParameters[assignmentCommandParameterIndex].OldValue);
            }
            else
            {
                originalParameterValue = newParameterValue;
            }
            return Tuple.Create(originalParameterValue, newParameterValue);
        }

        /// <summary>
        /// Looks up the project's colour swatch template with the given ID only when the old
        /// vibrancy is int.MinValue and a swatch is known. First throws if no template has that ID.
        /// </summary>
        private int GetVibrancyValue(int oldValue, int colorSwatchID)
        {
            int vibrancy = oldValue;

            if (oldValue == int.MinValue && colorSwatchID != int.MinValue)
            {
                vibrancy = Project.Fetch().ObservableColorSwatchTemplates.First(colorswatchDO => colorswatchDO.Id == colorSwatchID).Vibrancy;
            }
            return vibrancy;
        }

        /// <summary>
        /// Returns int.MinValue as a double without conversion; other values go through
        /// Utilities.ConvertFromAssignmentCommandParameterValueToCIE.
        /// </summary>
        private double GetCIE1931Value(int value)
        {
            if (value == int.MinValue)
            {
                return value;
            }

            return Utilities.ConvertFromAssignmentCommandParameterValueToCIE(value);
        }

        internal override ProjectDomainObjectBase GetUnderlyingDomainObject()
        {
            return UnderlyingDomainObject;
        }

        /// <summary>
        /// Ignores the tree type and takes the parent from the original ParentId. It reads the
        /// parent as a Scene when the parent type is Scene and as a Preset otherwise, and returns
        /// the Scene through the Preset variable.
        /// </summary>
        internal override DomainObjectBase GetParentDomainObjectForTreeType(MockObjectTreeType treeType)
        {
            Preset parent = null;
            if(ParentObjectType == ObjectType.Scene)
            {
                parent = Scene.FetchScene((uint)ParentId.OldValue);
            }
            else
            {
                parent = Preset.Fetch((uint)ParentId.OldValue);
            }
            return parent;
        }

        internal override void AddChildInternal(ObjectType childType, TweakedProperty childValue)
        {
            // Nothing to do here; this class has no children.
        }

        internal override MockObject FindChildMockObject(uint mockObjectId)
        {
            MockObject matchingMockObject = null;

            // Matches only itself, since the object has no children.
            if (mockObjectId.Equals(Id))
            {
                matchingMockObject = this;
            }

            return matchingMockObject;
        }

        /// <summary>
        /// Turns a shade group level into text. Open and Close use their own strings, and the
        /// RaiseTo values get the RaiseTo text followed by the number. All other values use the
        /// enum's value string, or the unaffected text when the enum does not define them.
        /// </summary>
        private string GetShadeGroupState(int value)
        {
            string result = string.Empty;
            IBelridorI18NReaderInstance i18nInst = BelridorI18NReader.GetReader().GetInstance();
            switch (value)
            {
                case (int) LevelValuesForShadeGroupStateControlType.Open:
                    result = i18nInst.GetString(I18NStringKey.Enum_shadeGroupStateControl_Open);
                    break;

                case (int) LevelValuesForShadeGroupStateControlType.Close:
                    result = i18nInst.GetString(I18NStringKey.Enum_shadeGroupStateControl_Close);
                    break;

                case (int) LevelValuesForShadeGroupStateControlType.RaiseTo0:
                case (int) LevelValuesForShadeGroupStateControlType.RaiseTo25:
                case (int) LevelValuesForShadeGroupStateControlType.RaiseTo50:
                case (int) LevelValuesForShadeGroupStateControlType.RaiseTo75:
                    // The format "000" pads the number to at least three digits, so a value of 25
                    // would print as 025.
                    result = i18nInst.GetString(I18NStringKey.RaiseTo) + " " + value.ToString(string.Concat(Enumerable.Repeat("0", 3)));
                    break;

                default:
                    // Enum.GetName returns null for values the enum does not define; these then
                    // show as the unaffected text.
                    result = Enum.GetName(typeof(LevelValuesForShadeGroupStateControlType), value) ?? unaffectedString;
                    if (!result.Equals(unaffectedString))
                    {
                        result = BelridorEnum.GetValueString((LevelValuesForShadeGroupStateControlType)value);
                    }
                    break;
            }

            return result;
        }

        /// <summary>
        /// Defined fan speed values get their enum value string and undefined ones the unaffected
        /// text; both are formatted with the switched-level keys.
        /// </summary>
        private string GetFanSpeedPropertyDescription(int oldValue, int newValue)
        {
            string oldValueString = Enum.GetName(typeof(LevelValuesForFanSpeedControlType), oldValue) ?? unaffectedString;
            if (!oldValueString.Equals(unaffectedString))
            {
                oldValueString = BelridorEnum.GetValueString((LevelValuesForFanSpeedControlType)oldValue);
            }

            string newValueString = Enum.GetName(typeof(LevelValuesForFanSpeedControlType), newValue) ?? unaffectedString;
            if (!newValueString.Equals(unaffectedString))
            {
                newValueString = BelridorEnum.GetValueString((LevelValuesForFanSpeedControlType)newValue);
            }

            return FormatDisplayName(oldValueString, newValueString, (I18NStringKey)switchedLevelSameStringId, (I18NStringKey)switchedLevelUpdatedStringId);
        }


        /// <summary>
        /// Values are named as AssignmentCommandType members, with undefined values shown as the
        /// unaffected text, and formatted with the switched-level keys.
        /// </summary>
        private string GetOpenCloseStopPropertyDescription(int oldValue, int newValue)
        {
            string oldValueString = Enum.GetName(typeof(AssignmentCommandType), oldValue) ?? unaffectedString;
            if (!oldValueString.Equals(unaffectedString))
            {
                oldValueString = BelridorEnum.GetValueString((AssignmentCommandType)oldValue);
            }

            string newValueString = Enum.GetName(typeof(AssignmentCommandType), newValue) ?? unaffectedString;
            if (!newValueString.Equals(unaffectedString))
            {
                newValueString = BelridorEnum.GetValueString((AssignmentCommandType)newValue);
            }

            return FormatDisplayName(oldValueString, newValueString, (I18NStringKey)switchedLevelSameStringId, (I18NStringKey)switchedLevelUpdatedStringId);
        }

        /// <summary>
        /// Get assignmentCommandType based on the assignableobject controltype and processor level assigmentcommandtype
        /// </summary>
        /// <param name="assignableObjectControlType">Assigned Object contitype</param>
        /// <param name="processorAssignmentCommandType">Precess assignmentcommand type value</param>
        /// <returns></returns>
        private AssignmentCommandType GetGUIAssignmentCommandTypeFromProcessorValue(ControlType assignableObjectControlType, AssignmentCommandType processorAssignmentCommandType)
        {
            // Starts from the processor type, so control types not listed keep it unchanged.
            var guiAssignmentCommandType = processorAssignmentCommandType;
            switch (assignableObjectControlType)
            {
                // Each listed control type is forced to one command type regardless of what the
                // processor sent.
                case ControlType.Switched:
                case ControlType.SwitchedLevel:
                    guiAssignmentCommandType = AssignmentCommandType.Lower;
                    break;

                case ControlType.FanSpeed:
                    guiAssignmentCommandType = AssignmentCommandType.RaiseFan;
                    break;

                case ControlType.ContactClosureOutputMaintained:
                    guiAssignmentCommandType = AssignmentCommandType.LCTTimeSwitchedOff;
                    break;

                case ControlType.FixtureSwitchedLevel:
                case ControlType.FixtureSwitchedFavorite:
                    guiAssignmentCommandType = AssignmentCommandType.LCTRelayOnOrEnableModeChange;
                    break;

                case ControlType.FanExhaust:
                    guiAssignmentCommandType = AssignmentCommandType.StartFadingFanExhaust;
                    break;

                case ControlType.ContactClosureOutputPulsed:

                    // Pulsed contact closures change only LUTORAISE and LUTOLOWER into their LCT
                    // counterparts; any other command stays as sent.
                    if (processorAssignmentCommandType == AssignmentCommandType.LUTORAISE)
                    {
                        guiAssignmentCommandType = AssignmentCommandType.LCTRAISE;
                    }
                    else if (processorAssignmentCommandType == AssignmentCommandType.LUTOLOWER)
                    {
                        guiAssignmentCommandType = AssignmentCommandType.LCTLOWER;
                    }

                    break;

                default:
                    break;
            }
            return guiAssignmentCommandType;
        }

        /// <summary>
        /// Method returns the full path of the Assigned object
        /// </summary>
        /// <returns>full path of the Assigned object</returns>
        private string GetFullPathToAssignableObject()
        {
            // Requires assignableObject to be set and to be a ProjectDomainObjectBase;
            // PrepareDataForReports sets it first.
            return ((this.assignableObject as ProjectDomainObjectBase).Path.FullPathWithoutRootAreaWithAngleSeparator);
        }

        /// <summary>
        /// gets the fade or delay time in hh mm ss format
        /// fade is sent as read from database
        /// </summary>
        /// <param name="durationInSeconds"></param>
        /// <returns>string of the form hh mm ss (fade or delay)</returns>
        private static string GetFadeDelayAsString(int durationInSeconds)
        {
            // Database stores values in quarter seconds like 4, 8, 12, 16, ..., 1020
            // Convert Database Value to convert it to seconds
            durationInSeconds = durationInSeconds / 4;

            // The integer division drops leftover quarters, so 250 becomes 62 seconds, shown as 1
            // minute, 2 seconds using the minute and second strings.
            TimeSpan timeSpan = TimeSpan.FromSeconds(durationInSeconds);

            // At one hour or more, all three parts are shown: 14800 quarters is 3700 seconds,
            // shown as 1 hour, 1 minute, 40 seconds. TimeSpan.Hours is the hours component, from 0
            // to 23.
            if (durationInSeconds >= 3600)
            {
                return timeSpan.Hours.ToString() + " " + BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)hourStringId) + ", " + timeSpan.Minutes.ToString() + " " + BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)minuteStringId) + ", " + timeSpan.Seconds.ToString() + " " + BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)secondStringId);
            }
            // From 60 to 3599 seconds, only minutes and seconds are shown. Below 60, only seconds
            // are shown, so 0 shows as 0 seconds.
            if (durationInSeconds >= 60)
            {
                return timeSpan.Minutes.ToString() + " " + BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)minuteStringId) + ", " + timeSpan.Seconds.ToString() + " " + BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)secondStringId);
            }
            return timeSpan.Seconds.ToString() + " " + BelridorI18NReader.GetReader().GetInstance().GetString((I18NStringKey)secondStringId);
        }

        /// <summary>
        /// method to fill the assignmentCommandParameters dictionary by getting all the parameters related to the preset assignment
        /// from the database
        /// </summary>
        private void FillAssignmentCommandParameterDetails()
        {
            // Loads each stored parameter at the position of its type in the current list, with
            // old and new equal and TweakType.None; types not in the list are skipped. Each type
            // may occur only once among the stored parameters, because Dictionary.Add throws on a
            // repeated key.
            foreach (AssignmentCommandParameter assignmentCommandParameter in this.UnderlyingDomainObject.GetChildAssignmentCommandParameters())
            {
                int parameterIndex = this.parameterTypesForCommandType.IndexOf(assignmentCommandParameter.ParameterType);

                if (parameterIndex >= 0)
                {
                    assignmentCommandParameters.Add(parameterIndex, new TweakedProperty(TweakType.None, assignmentCommandParameter.ParameterValue, assignmentCommandParameter.ParameterValue));
                }
            }
        }

        /// <summary>
        /// method to update/add  a value in the assignmentCommandParameters dictionary
        /// </summary>
        /// <param name="index">key in the dictionary</param>
        /// <param name="parameterValue">value in the dictionary</param>
        private void AddUpdateAssignmentCommandParameter(int index, int parameterValue)
        {
            // Indices beyond the current parameter list are ignored silently, as is everything
            // when the list is empty. The list must already be set; for a new assignment, that
            // happens when the AssignmentCommandType property arrives.
            if (this.parameterTypesForCommandType.Count > index)
            {
                parameterValue = this.GetDatabaseValueFromProcessorValue(this.parameterTypesForCommandType[index], parameterValue);

                // An existing entry keeps its OldValue and takes the new value. It is marked
                // Updated only when the TweakedProperty reports IsUpdated, and an entry already
                // marked Updated stays so even if the value returns to the old one.
                if (this.assignmentCommandParameters.ContainsKey(index))
                {
                    this.assignmentCommandParameters[index].NewValue = parameterValue;
                    if (this.assignmentCommandParameters[index].IsUpdated)
                    {
                        this.assignmentCommandParameters[index].TweakType = TweakType.Updated;
                    }
                }
                else
                {
                    // A value with no stored counterpart gets a null OldValue. For a stored
                    // assignment it stays TweakType.None, so it neither counts as a change in
                    // ValidateState nor appears in reports, though it is still range-checked and
                    // written by SyncState.
                    this.assignmentCommandParameters.Add(index, new TweakedProperty(TweakType.None, null, parameterValue));

                    if (this.UnderlyingDomainObject == null) // it is a new assignment command parameter
                    {
                        this.assignmentCommandParameters[index].TweakType = TweakType.Updated;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the assignableitem type as string for reporting
        /// </summary>
        /// <returns></returns>
        private string GetAssignableItemName()
        {
            // The item name depends on the command group recalculated at the start of
            // PrepareDataForReports; AssignObjectType.Unknown yields an empty name.
            var assignableObjectType = PresetAssignment.GetAssignObjectType(this.assignableObject, this.presetAssignmentCommandGroup);
            
            if (assignableObjectType == AssignObjectType.Unknown)
            {
                return string.Empty;
            }

            return BelridorEnum.GetValueString(assignableObjectType);
        }

        #endregion

    }
}
