/*
 * Stops an area and one of its own zones from being programmed together, either on the same preset
 * or across a programming model's preset and its double-tap preset. Instead of ValidateRule, this
 * rule overrides both Validate methods. Each helper returns null when programming is allowed and a
 * detail string when it is not, and Process turns a non-null string into a PreValidationException
 * with a localized message. Preset.FindAreaAndZoneProgrammedTogether does the actual area and zone
 * comparison. This class chooses the preset assignments to run it against: the preset's own, those
 * of the double-tap preset in the owning model, or those of each model that shares the preset.
 */
using System;
using System.Linq;
using System.Text;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects.Commands;
using System.Collections.Generic;


namespace Belridor.Gulliver.DomainObjects.BusinessRules
{
    /// <summary>
    /// This class is a business rule to validates that if zone is programmed on preset, the zone cannot be programmed on single Area or(ILK preset)
    /// If an Area level control is programmed on a preset and it has zones programmed on the same preset, restrict the zones 
    /// from programming since Belridor system does not allow this scenario.
    /// </summary>
    class CanProgramAreaAndZoneOnSamePreset : PreValidationBusinessRuleBase
    {
        #region Constructor

        /// <summary>
        /// Create an instance of CanProgramAreaAndZoneOnSamePreset 
        /// </summary>
        /// <param name="commandType">Command Type</param>
        /// <param name="domainObjectType">Target domain object type</param>
        /// <param name="errorMessageStringKey">Fully qualified I18NStringKey</param>
        private CanProgramAreaAndZoneOnSamePreset(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
            : base(commandType, domainObjectType, errorMessageStringKey)
        {
            // Both constructors set the error code that Process also puts on the exception it
            // throws.
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CanProgramAreaAndZoneOnSamePreset;
        }

        /// <summary>
        /// Create an instance of CanProgramAreaAndZoneOnSamePreset business rule
        /// </summary>
        /// <param name="domainObjectType">Target domain object type</param>
        /// <param name="propertyName">Name of the property</param>
        /// <param name="errorMessageStringKey">Fully qualified I18NStringKey name</param>
        private CanProgramAreaAndZoneOnSamePreset(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
            : base(domainObjectType, propertyName, errorMessageStringKey)
        {
            this.businessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CanProgramAreaAndZoneOnSamePreset;
        }


        #endregion Constructor

        #region public Methods
        /// <summary>
        /// Creates an instance of CanProgramAreaAndZoneOnSamePreset business rule
        /// </summary>
        /// <param name="commandType">Command Type</param>
        /// <param name="domainObjectType">Target domain object type</param>
        /// <param name="errorMessageStringKey">Fully qualified I18NStringKey name</param>
        /// <returns>The refined new business rule instance</returns>
        public static CanProgramAreaAndZoneOnSamePreset Create(Type commandType, Type domainObjectType, I18NStringKey errorMessageStringKey)
        {
            // Use this factory for command validation; this overload reaches Validate(ICommand,
            // IDomainObject).
            return new CanProgramAreaAndZoneOnSamePreset(commandType, domainObjectType, errorMessageStringKey);
        }

        /// <summary>
        /// Creates an instance of CanProgramAreaAndZoneOnSamePreset business rule
        /// </summary>
        /// <param name="domainObjectType">Target domain object type</param>
        /// <param name="propertyName">Name of the property on the target domain object being validated</param>
        /// <param name="errorMessageStringKey">Fully qualified I18NStringKey name</param>
        /// <returns>The refined new business rule instance</returns>
        public static CanProgramAreaAndZoneOnSamePreset Create(Type domainObjectType, string propertyName, I18NStringKey errorMessageStringKey)
        {
            // Use this factory for property-change validation; this overload reaches
            // Validate(IDomainObject, object).
            return new CanProgramAreaAndZoneOnSamePreset(domainObjectType, propertyName, errorMessageStringKey);
        }
        #endregion public Methods

        #region Private Methods
        /// <summary>
        /// Are there more than 1 Zone/Area programmed on Preset Button
        /// </summary>
        /// <param name="preset">Preset on which Zone/Area would be programmed</param>
        /// <param name="assignableObject">Zone/Area that would be programmed on Preset</param>
        /// <param name="newArea">Area that needs to be validated. This is passed when a new area is created. If a panel/switchstation is moved from one area to another, this area will be the new area</param>
        /// <returns>null if no Zone/Areas are programmed, else returns the error Message that is to be displayed</returns>
        public static string ValidateForPreset(Preset preset, IAssignableObject assignableObject, DomainObjectBase newArea = null)
        {
            // Null means no conflict was found, and it stays null when either argument is null.
            string result = null;
            if (preset != null && assignableObject != null)
            {
                // Checks the preset's own assignments first. newArea is passed through so that an
                // area the object is being moved into counts as well.
                result = Preset.FindAreaAndZoneProgrammedTogether(assignableObject, preset.ObservablePresetAssignments, newArea);

                // A double-tap preset is checked only against its own assignments. Any other
                // preset with a clean result is also checked against the double-tap preset of the
                // model that owns it.
                if (result == null && !preset.IsDoubleTap)
                {
                    if (preset.IsShared)
                    {
                        // For a shared preset, each programming model that references it is
                        // checked. Aggregate with a null seed keeps the first non-null message:
                        // results null, "A", "B" give "A", and no references give null.
                        result = preset.GetSharedPresetProgrammingModelReferences()
                            .Select(pm => IsSharedPresetValid(pm, preset, assignableObject))
                            .Aggregate((string)null, (a, b) => (a ?? b));
                    }
                    else if (!preset.IsHoldPreset)
                    {
                        // A preset that is neither shared nor a hold preset uses its parent
                        // programming model; a hold preset skips the double-tap check.
                        var programmingModel = preset.BelridorParent as ProgrammingModel;
                        if (programmingModel != null)
                        {
                            result = ValidateForDoubleTapPreset(programmingModel, assignableObject);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Does target preset contain area and zone ProgrammingModels
        /// </summary>
        /// <param name="command">Command to be executed</param>
        /// <param name="target">To get the preset to validate preset has area and zone ProgrammingModels</param>
        /// <returns>null if no Zone/Areas are programmed, else returns the error Message that is to be displayed</returns>
        private string FindAreaAndZoneProgrammedTogether(ICommand command, IDomainObject target)
        {
            string result = null;
            // The second command parameter is taken as the object being programmed; it is null if
            // it does not implement IAssignableObject.
            var assignableObject = command.CommandParameters[1] as IAssignableObject;
            var preset = target as Preset;
            if (preset != null && assignableObject != null)
            {
                // Case of a preset target: the object is being programmed onto this preset.
                result = ValidateForPreset(preset, assignableObject);
            }
            else
            {
                // Case of an Area target with a Zone: the zone joins the area, so every preset the
                // zone is on is checked again with this area as newArea.
                var area = target as Area;
                if (area != null && assignableObject is Zone)
                {
                    // The loop runs only when at least one assignment is IsValidProgrammed, but it
                    // then checks every assignment and stops at the first conflict.
                    if (assignableObject.GetAllAssociatedPresetAssignments().Count(presetAssignment => presetAssignment.IsValidProgrammed) > 0)
                    {
                        foreach (var presetAssignment in assignableObject.GetAllAssociatedPresetAssignments())
                        {
                            var prst = presetAssignment.BelridorParent as Preset;
                            if (prst != null)
                            {
                                result = ValidateForPreset(prst, assignableObject, area);
                                if (result != null)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Checks the property value that is being set/changed for areas and zones programmed together
        /// </summary>
        /// <param name="target">Target object, where preset is assigned to them in PresetAssignment obj</param>
        /// <param name="propertyValue">Value of the property</param>
        /// <returns>null if no Zone/Areas are programmed, else returns the error Message that is to be displayed</returns>
        private string FindAreaAndZoneProgrammedTogether(IDomainObject target, object propertyValue)
        {
            // Property path: the target is a programming model and the new value is a preset.
            var programmingModel = target as ProgrammingModel;
            var preset = propertyValue as Preset;
            string message = null;
            if (programmingModel != null)
            {
                // Only models that allow double tap are checked, and a null AllowDoubleTap counts
                // as false.
                if (programmingModel.AllowDoubleTap.GetValueOrDefault())
                {
                    // Only shared or global presets are checked here.
                    if (preset != null && (preset.IsShared || preset.IsGlobal))
                    {
                        var doubleTapPreset = programmingModel.ObservablePresets.FirstOrDefault(p => p.IsDoubleTap);

                        if (doubleTapPreset != null)
                        {
                            // Each object assigned on the incoming preset is compared with the
                            // double-tap preset's assignments, and the first non-null message
                            // wins.
                            message = preset.ObservablePresetAssignments.Select(pA => Preset.FindAreaAndZoneProgrammedTogether(pA.AssignableObject,
                                doubleTapPreset.ObservablePresetAssignments)).Aggregate((string)null, (a, b) => (a ?? b));
                        }
                        else
                        {
                            message = null;
                        }
                    }
                }
            }
            return message;
        }

        /// <summary>
        /// Finds the model's hold preset for the three model types listed; any other type leaves
        /// prst null.
        /// </summary>
        private static string IsSharedPresetValid(ProgrammingModel pm, Preset preset, IAssignableObject assignableObject)
        {
            Preset prst = null;
            var advToggle = pm as AdvancedToggleProgrammingModel;
            var singleAction = pm as SingleActionProgrammingModel;
            var toggle = pm as ToggleProgrammingModel;

            if (advToggle != null)
                prst = advToggle.HoldPreset;
            else if (singleAction != null)
                prst = singleAction.HoldPreset;
            else if (toggle != null)
                prst = toggle.HoldPreset;            

            // The double-tap check is skipped only when the preset is this model's hold preset and
            // the model references it once. For example, a preset used both as hold and as another
            // action (count 2) is still checked.
            if ((prst != preset) || (pm.GetPresetReferenceCount(preset) > 1))
            {
                return ValidateForDoubleTapPreset(pm, assignableObject);
            }

            return null;
        }

        private static string ValidateForDoubleTapPreset(ProgrammingModel programmingModel, IAssignableObject assignableObject)
        {
            string message = null;

            // A null or false AllowDoubleTap means there is no double-tap preset to clash with, so
            // the method returns null.
            if (programmingModel.AllowDoubleTap.HasValue)
            {
                if (programmingModel.AllowDoubleTap.Value)
                {
                    // Only the first double-tap preset of the model is used.
                    Preset doubleTapPreset = programmingModel.ObservablePresets.FirstOrDefault(p => p.IsDoubleTap);
                    if (doubleTapPreset != null)
                    {
                        message = Preset.FindAreaAndZoneProgrammedTogether(assignableObject, doubleTapPreset.ObservablePresetAssignments);
                    }
                }
            }
            return message;
        }
        #endregion Private Methods

        #region PreValidationBusinessRuleBase Overrides
        /// <summary>
        /// Overrides the list three Validate methods of business rules and handles null message returned from <see cref="FindAreaAndZoneProgrammedTogether(IDomainObject, object)"/> and checks for validation process.
        /// </summary>
        /// <param name="target">Target object, where preset is assigned to them in PresetAssignment obj</param>
        /// <param name="propertyValue">Value of the property</param>
        /// <returns>True on successful validation</returns>
        public override bool Validate(IDomainObject target, object propertyValue)
        {
            // Logs the check first, logs an error only for a non-null message, and lets Process
            // decide the result.
            LogPreValidationBusinessRuleIfRequired(target, propertyValue);
            var message = FindAreaAndZoneProgrammedTogether(target, propertyValue);
            if (message != null)
                LogValidationError(target, propertyValue);
            return Process(message);
        }

        /// <summary>
        /// Overrides the list three Validate methods of business rules and handles null message returned from <see cref="FindAreaAndZoneProgrammedTogether(ICommand, IDomainObject)"/> and checks for validation process.
        /// </summary>
        /// <param name="command">Command to be executed</param>
        /// <param name="target">Target object the command will execute against</param>
        /// <returns>True on successful validation</returns>
        public override bool Validate(ICommand command, IDomainObject target)
        {
            // Same steps as the property overload, but the message comes from the command-based
            // helper.
            LogPreValidationBusinessRuleIfRequired(command, target);
            var message = FindAreaAndZoneProgrammedTogether(command, target);
            if (message != null)
                LogValidationError(command, target);
            return Process(message);
        }

        /// <summary>
        /// Returns true only for null; any other result, an empty string included, ends in an
        /// exception, so this method never returns false.
        /// </summary>
        private bool Process(string result)
        {
            if (result == null)
                return true;

            I18NStringKey errorMessageStringKey = this.errorMessageStringKey;
            var resxReader = BelridorI18NReader.GetReader();
            // Fills the rule's error string with tokenReplacementValues, or with no tokens when
            // those are null.
            string commandError = resxReader.GetInstance().GetExceptionString(errorMessageStringKey, true, I18NConfiguration.CurrentUICulture, tokenReplacementValues ?? Array.Empty<object>());
            I18NStringKey alreadyProgrammedStringKey = I18NStringKey.BRule_AreaAndZoneAlreadyProgrammedOnPreset;
            string alreadyProgrammedError = resxReader.GetInstance().GetString(alreadyProgrammedStringKey);
            // The final text joins the rule's error, the shared already-programmed text and the
            // helper's detail, separated by spaces.
            string configErrorMessage = $"{commandError} {alreadyProgrammedError} {result}";
            var preValidationException = new PreValidationException(configErrorMessage)
            {
                BusinessRulesErrorCodeEnum = BusinessRulesErrorCodeEnum.CanProgramAreaAndZoneOnSamePreset
            };
            // Failure is reported by throwing, not by the boolean return.
            throw preValidationException;
        }

        #endregion PreValidationBusinessRuleBase Overrides
    }
}
