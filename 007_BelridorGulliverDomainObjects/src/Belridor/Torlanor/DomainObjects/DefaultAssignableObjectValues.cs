/*
 * Fills in default parameter values for several assignment commands held in the shared
 * defaultAssignableObjectParameterValues table, which is keyed first by ControlType and then by
 * AssignmentCommandType. Each private method looks up one command's parameter list, walks it, and
 * writes a value chosen by the parameter's type: the caller's arguments for security flash on
 * dimmed, white-tune and switched loads, a test type for DALI emergency groups, and one shared
 * default for rentable-space updates. A parameter type that a method does not expect throws a
 * BelridorException with a localized key, which stops the walk partway, so parameters already
 * visited keep their new values. The switched variants also check the configured product type.
 */
#region Namespaces

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;

#endregion

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// All classes which inherits from IAssignableObject should come here.
    /// All IAssignableObject classes should call the below method during the constructors so that they will be populated with all parameters defaulted.
    /// This will supersede any default values of parameters in the Assignment table.
    /// If any default values for assignment type are not in sync with what needs to go into the database we can end up with a scenario well request 
    /// will send wrong parameters due to this dictionary's value mismatch.
    /// 
    /// Here are some of the places where we cannot default from this dictionary and we only default from Assignment table level due to other reasons:
    /// AudioOutputSystemDiagnostics
    /// 
    /// </summary>
    public partial class DefaultAssignableObjectValues : Singleton<DefaultAssignableObjectValues>
    {
        /// <summary>
        /// For Dimmer
        /// </summary>
        private void SetDefaultParameterValuesForDimmedGoToSecurityFlash(int delayValue, int flashLevel, int fadeRateValue, SecurityAssignmentType securityAssignmentTypeValue, SecurityRestore securityRestoreValue, SecurityLockState securityLockStateValue)
        {
            // Looks up the Dimmed entry for GoToSecurityFlash. Both indexers must find their key,
            // and every parameter in that list must be one of the four types handled below, or the
            // loop throws.
            foreach (ControlCommandParameterValue parameterValue in defaultAssignableObjectParameterValues[ControlType.Dimmed][AssignmentCommandType.GoToSecurityFlash])
            {
                switch (parameterValue.ParameterType)
                {
                    case AssignmentCommandParameterType.FlashRate:
                        parameterValue.SetParameterValue(fadeRateValue);
                        break;

                    // flashLevel is written unchanged into the SecurityFlashLevel parameter, so a flashLevel of
                    // 75 stores 75.
                    case AssignmentCommandParameterType.SecurityFlashLevel:
                        parameterValue.SetParameterValue(flashLevel);
                        break;

                    case AssignmentCommandParameterType.Delay:
                        parameterValue.SetParameterValue(delayValue);
                        break;

                    case AssignmentCommandParameterType.SecurityOptions:
                        // CalculateSecurityOptionsValue merges the three security arguments into
                        // one value, which is stored as an int. How they are combined is decided
                        // inside that method.
                        parameterValue.SetParameterValue((int)AssignmentCommandParameter.CalculateSecurityOptionsValue(securityAssignmentTypeValue, securityRestoreValue, securityLockStateValue));
                        break;

                    default:
                        // Throws on the first parameter not handled above. Parameters already
                        // visited in this loop keep the values set so far.
                        throw new BelridorException(I18NStringKey.BelridorException_InValidType);
                }
            }
        }

        /// <summary>
        /// For WhiteTune
        /// </summary>
        private void SetDefaultParameterValuesForWhiteTuneGoToSecurityFlash(int delayValue, int flashLevel, int fadeRateValue, SecurityAssignmentType securityAssignmentTypeValue, SecurityRestore securityRestoreValue, SecurityLockState securityLockStateValue)
        {
            // Follows the same steps as the dimmed method, but against the WhiteTune entry
            // for GoToSecurityFlash, so that list must also hold only FlashRate, SecurityFlashLevel, Delay and
            // SecurityOptions.
            foreach (ControlCommandParameterValue parameterValue in defaultAssignableObjectParameterValues[ControlType.WhiteTune][AssignmentCommandType.GoToSecurityFlash])
            {
                switch (parameterValue.ParameterType)
                {
                    case AssignmentCommandParameterType.FlashRate:
                        parameterValue.SetParameterValue(fadeRateValue);
                        break;

                    case AssignmentCommandParameterType.SecurityFlashLevel:
                        parameterValue.SetParameterValue(flashLevel);
                        break;

                    case AssignmentCommandParameterType.Delay:
                        parameterValue.SetParameterValue(delayValue);
                        break;

                    case AssignmentCommandParameterType.SecurityOptions:
                        parameterValue.SetParameterValue((int)AssignmentCommandParameter.CalculateSecurityOptionsValue(securityAssignmentTypeValue, securityRestoreValue, securityLockStateValue));
                        break;

                    default:
                        throw new BelridorException(I18NStringKey.BelridorException_InValidType);
                }
            }
        }

        /// <summary>
        /// For Switch and Sweep light
        /// </summary>
        private void SetDefaultParameterValuesForSwitchedGoToSecurityFlash(int delayValue, int levelValue, int flashRateValue, SecurityAssignmentType securityAssignmentTypeValue, SecurityRestore securityRestoreValue, SecurityLockState securityLockStateValue)
        {
            // Switched loads use the GoToSecuritySwitchedFlash command, whose parameters are
            // Delay, SecuritySwitchedFlashLevel, FlashRate and SecurityOptions rather than a SecurityFlashLevel.
            foreach (ControlCommandParameterValue parameterValue in defaultAssignableObjectParameterValues[ControlType.Switched][AssignmentCommandType.GoToSecuritySwitchedFlash])
            {
                switch (parameterValue.ParameterType)
                {
                    case AssignmentCommandParameterType.Delay:
                        parameterValue.SetParameterValue(delayValue);
                        break;
                    // In this overload levelValue is stored as given, so 100 stores 100. The
                    // seven-argument overload below instead combines a maximum and a minimum.
                    case AssignmentCommandParameterType.SecuritySwitchedFlashLevel:
                        parameterValue.SetParameterValue(levelValue);
                        break;

                    // flashRateValue fills the FlashRate slot, so a rate of 3 is stored as FlashRate
                    // 3.
                    case AssignmentCommandParameterType.FlashRate:
                        parameterValue.SetParameterValue(flashRateValue);
                        break;

                    case AssignmentCommandParameterType.SecurityOptions:
                        // For product types matched by IsQuantumOrMyRoomOrHWQSOrRadioRa3, all
                        // three security arguments are ignored. Every other product gets the
                        // computed options value.
                        if (TorlanorConfiguration.Instance.ProductType.IsQuantumOrMyRoomOrHWQSOrRadioRa3())
                        {
                            parameterValue.SetParameterValue(0);// for quantum and its variants, default value for this parameter will be 0
                        }
                        else
                        {
                            parameterValue.SetParameterValue((int)AssignmentCommandParameter.CalculateSecurityOptionsValue(securityAssignmentTypeValue, securityRestoreValue, securityLockStateValue));
                        }
                        break;

                    default:
                        // Uses a switched-specific error key, unlike the dimmed and white-tune
                        // methods.
                        throw new BelridorException(I18NStringKey.BelridorException_InValidSwitchedType);
                }
            }
        }

        /// <summary>
        /// Overload told apart by its extra int argument. It takes separate maximum and minimum
        /// levels and writes their combined value into SecuritySwitchedFlashLevel, filling the other three
        /// parameters exactly as the six-argument version does.
        /// </summary>
        private void SetDefaultParameterValuesForSwitchedGoToSecurityFlash(int delayValue, int maxLevelValue, int minLevelValue, int flashRateValue, SecurityAssignmentType securityAssignmentTypeValue, SecurityRestore securityRestoreValue, SecurityLockState securityLockStateValue)
        {
            foreach (ControlCommandParameterValue parameterValue in defaultAssignableObjectParameterValues[ControlType.Switched][AssignmentCommandType.GoToSecuritySwitchedFlash])
            {
                switch (parameterValue.ParameterType)
                {
                    case AssignmentCommandParameterType.Delay:
                        parameterValue.SetParameterValue(delayValue);
                        break;
                    case AssignmentCommandParameterType.SecuritySwitchedFlashLevel:
                        // Both levels are cast to uint before combining, so a negative level wraps
                        // (-1 becomes 4294967295), and the uint result is cast back to int for
                        // storage.
                        parameterValue.SetParameterValue((int)Utilities.CalculateSecurityMaxMinFlashValue((uint)maxLevelValue, (uint)minLevelValue));
                        break;

                    case AssignmentCommandParameterType.FlashRate:
                        parameterValue.SetParameterValue(flashRateValue);
                        break;

                    case AssignmentCommandParameterType.SecurityOptions:
                        if (TorlanorConfiguration.Instance.ProductType.IsQuantumOrMyRoomOrHWQSOrRadioRa3())
                        {
                            parameterValue.SetParameterValue(0);// for quantum and its variants, default value for this parameter will be 0
                        }
                        else
                        {
                            parameterValue.SetParameterValue((int)AssignmentCommandParameter.CalculateSecurityOptionsValue(securityAssignmentTypeValue, securityRestoreValue, securityLockStateValue));
                        }
                        break;

                    default:
                        throw new BelridorException(I18NStringKey.BelridorException_InValidSwitchedType);
                }
            }
        }

        #region DALI

        /// <summary>
        /// A DALI emergency test group has a single expected parameter, the test type.
        /// </summary>
        private void SetDefaultParameterValuesForDaliEmergencyTestGroup(DaliEmergencyTestType testType)
        {
            foreach (ControlCommandParameterValue parameterValue in defaultAssignableObjectParameterValues[ControlType.DaliEmergencyTestGroup][AssignmentCommandType.StartDaliEmergencyTest])
            {
                if (parameterValue.ParameterType == AssignmentCommandParameterType.DaliEmergencyTestType)
                {
                    // The enum is stored as its underlying integer value.
                    parameterValue.SetParameterValue((int)testType);
                }
                else
                {
                    // Any other parameter in the StartDaliEmergencyTest list throws with a
                    // DALI-specific key.
                    throw new BelridorException(I18NStringKey.DALIDevice_InValid_AssignmentCommandParameter);
                }
            }

        }

        #endregion

        #region RentableSpace

        /// <summary>
        /// Takes no arguments. Every rentable-space property (rented state, automation, initial entry,
        /// turn-down scene, do-not-disturb and make-up-room) is set to DefaultUnaffectedParameterValueForBlindShades.
        /// </summary>
        private void SetDefaultParameterValuesForRentableSpaceUpdateRentableSpacePropertiesValues()
        {
            foreach (ControlCommandParameterValue parameterValue in defaultAssignableObjectParameterValues[ControlType.RentableSpace][AssignmentCommandType.UpdateRentableSpaceProperties])
            {
                switch (parameterValue.ParameterType)
                {
                    case AssignmentCommandParameterType.RentedSpaceState:
                        parameterValue.SetParameterValue((int)DefaultUnaffectedParameterValueForBlindShades);
                        break;

                    case AssignmentCommandParameterType.AutomationEnabled:
                    case AssignmentCommandParameterType.InitialEntryPending:
                    case AssignmentCommandParameterType.TurnDownSceneActivationPending:
                    case AssignmentCommandParameterType.DoNotDisturbState:
                        parameterValue.SetParameterValue((int)DefaultUnaffectedParameterValueForBlindShades);
                        break;

                    case AssignmentCommandParameterType.MakeUpRoomState:
                        // Here the value is passed without the int cast, so SetParameterValue
                        // receives it in its declared type.
                        parameterValue.SetParameterValue(DefaultUnaffectedParameterValueForBlindShades);
                        break;

                    default:
                        // The error message gets the offending parameter type and the command name
                        // as format arguments, both given as enum names.
                        throw new BelridorException(I18NStringKey.RentableSpace_Command_InValidType, new object[] { parameterValue.ParameterType.ToString(), AssignmentCommandType.UpdateRentableSpaceProperties.ToString() });
                }
            }
        }
        #endregion

    }
}
