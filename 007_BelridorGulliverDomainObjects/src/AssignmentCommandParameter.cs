/*
 * Holds one typed command parameter value and converts it between the level a user sets and the
 * 16-bit value sent to the processor. An optional fetch delegate can supply the value on read,
 * taking the parameter type and the stored value, so ParameterValue may differ from what was
 * stored. CalculateProcessorLevelForParameterValueAndType converts outward by type, and
 * GetProcessorLevelAsInt applies the matching conversion back from a processor block. The shade
 * types are scaled by 100 in both directions. Custom serialization writes the type, the stored
 * value and the delegate.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;

using System;
using System.Runtime.Serialization;

namespace Belridor.Gulliver.DomainObjects
{

    [Serializable]
    public class AssignmentCommandParameter : ISerializable
    {
        public const int HOLD_LEVELVALUE = 0;
        public const int NoTiltLevel = 0;

        public AssignmentCommandParameterType ParameterType { get; private set; }

        private int parameterValue;

        /// <summary>
        /// When set, this delegate is called on every read of ParameterValue, and when null the
        /// stored value is returned as is.
        /// </summary>
        private AssignmentCommandParameterFetch assignmnentCommandParameterDelegate;

        public int ParameterValue
        {
            get
            {
                if (assignmnentCommandParameterDelegate != null)
                {
                    // The stored field is passed in, not the result of an earlier read, so the
                    // delegate always starts from the stored value.
                    return assignmnentCommandParameterDelegate(ParameterType, this.parameterValue);
                }

                return parameterValue;
            }
            private set
            {
                parameterValue = value;
            }
        }
        #region Constructors

        public AssignmentCommandParameter(AssignmentCommandParameterType parameterType, int value)
        {
            ParameterType = parameterType;
            this.parameterValue = value;
        }

        public AssignmentCommandParameter(AssignmentCommandParameterType parameterType, int value, AssignmentCommandParameterFetch assignmentCommandParameterFetchMethod)
        {
            ParameterType = parameterType;
            this.parameterValue = value;
            this.assignmnentCommandParameterDelegate = assignmentCommandParameterFetchMethod;
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Saves the raw stored value rather than ParameterValue, so a restored object runs its
        /// delegate again on read. The delegate itself is written too.
        /// </summary>
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            info.AddValue("ParameterType", ParameterType);
            info.AddValue("parameterValue", parameterValue);
            info.AddValue("assignmnentCommandParameterDelegate", assignmnentCommandParameterDelegate);

        }

        /// <summary>
        /// Reads the same three keys that GetObjectData writes, and the names must match exactly.
        /// </summary>
        protected AssignmentCommandParameter(SerializationInfo info, StreamingContext context)
        {
            this.ParameterType = (AssignmentCommandParameterType)info.GetValue("ParameterType", typeof(AssignmentCommandParameterType)); ;
            parameterValue = info.GetInt32("parameterValue");
            assignmnentCommandParameterDelegate = (AssignmentCommandParameterFetch)info.GetValue("assignmnentCommandParameterDelegate", typeof(AssignmentCommandParameterFetch));
        }

        #endregion


        public ushort CalculateProcessorLevelForParameterValueAndType()
        {
            // Starts from the value cast to ushort, so types with no case below are sent as that
            // raw value. In an unchecked context, only the low 16 bits of a larger int are kept.
            // Each use of ParameterValue below calls the delegate again.
            ushort levelValue = (ushort)this.ParameterValue;
            switch (this.ParameterType)
            {
                case AssignmentCommandParameterType.FanSpeedType:
                    // Translates by enum member name: the user value is cast to
                    // LevelValuesForFanSpeedControlType, and the processor member with the same
                    // name is parsed. Enum.Parse throws if that name is missing from the processor
                    // enum.
                    LevelValuesForFanSpeedControlType parameterValue = (LevelValuesForFanSpeedControlType)this.ParameterValue;
                    levelValue = (ushort)(int)Enum.Parse(typeof(ProcessorPresetLevelValuesForFanSpeedControlType), parameterValue.ToString());
                    break;
                case AssignmentCommandParameterType.Level:
                case AssignmentCommandParameterType.IndividualRampRate:
                case AssignmentCommandParameterType.OnLevel:
                case AssignmentCommandParameterType.RaiseLevel:
                case AssignmentCommandParameterType.LowerLevel:
                case AssignmentCommandParameterType.StpBiasLevel:
                case AssignmentCommandParameterType.PresetAssignBlockIndividualFadeTime:
                case AssignmentCommandParameterType.RecallPresetFadeTime:
                case AssignmentCommandParameterType.RecallPresetDelayTime:
                case AssignmentCommandParameterType.RecallSceneDelayTime:
                case AssignmentCommandParameterType.LutronivPresetTransTime:
                    // Level, fade and delay types are passed as unsigned values to
                    // Utilities.CalculateProcessorLevel.
                    uint levelAs32BitInt = (uint)this.ParameterValue;
                    levelValue = Utilities.CalculateProcessorLevel(levelAs32BitInt);
                    break;
                case AssignmentCommandParameterType.IndividualBlindLevel:
                case AssignmentCommandParameterType.PresetBlindLevel:
                case AssignmentCommandParameterType.TiltLevel:
                case AssignmentCommandParameterType.RecallTiltLevel:
                    // Shade values are stored at 100 times the level passed on, so 5000 becomes
                    // 50.0 before conversion. The value 65280 is sent unchanged.
                    uint shadeLevelAs32BitInt = (uint)this.ParameterValue;
                    if(shadeLevelAs32BitInt!= 65280)
                        levelValue = Utilities.CalculateShadeLevelForProcessor(shadeLevelAs32BitInt/100.0);
                    else
                       levelValue = (ushort)shadeLevelAs32BitInt;
                    break;
                case AssignmentCommandParameterType.SecurityFlashLevel:
                case AssignmentCommandParameterType.SecurityBypassMaximumFlash:
                case AssignmentCommandParameterType.SecurityBypassMinimumFlash:
                    levelValue = Utilities.CalculateProcessorSecurityMaxMinFlashValue((ushort)this.ParameterValue);
                    break;
                // Only RestoreLEDsOnAssignmentCommands is turned into 1, and any other restore
                // mode keeps its raw value.
                case AssignmentCommandParameterType.GroupKeypadRestoreMode:
                    if (this.ParameterValue == (int)KeypadRestoreMode.RestoreLEDsOnAssignmentCommands)
                    {
                        levelValue = (int)1;
                    }
                    break;
                case AssignmentCommandParameterType.TriggerMode:
                    break;
                case AssignmentCommandParameterType.DecoderOperation:
                    break;
                case AssignmentCommandParameterType.CeilingFanDirection:
                    break;
                case AssignmentCommandParameterType.ButtonLEDRate:
                    break;
                case AssignmentCommandParameterType.LEDTimeoutTime:
                    break;
                case AssignmentCommandParameterType.LEDMode:
                    break;
                case AssignmentCommandParameterType.ToggleMode:
                    break;
                case AssignmentCommandParameterType.DELAY_TIME:
                    break;
                case AssignmentCommandParameterType.AuxContactMode:
                    break;
                case AssignmentCommandParameterType.AuxContactCount:
                    break;
                case AssignmentCommandParameterType.Channel:
                    break;
                case AssignmentCommandParameterType.MultiSceneAssignBlockRaiseLowerMode:
                    break;
                case AssignmentCommandParameterType.TimeClockType:
                    break;
                case AssignmentCommandParameterType.RelayType:
                    break;
                case AssignmentCommandParameterType.SetLEDState:
                    break;
                case AssignmentCommandParameterType.LEDColor:
                    break;
                case AssignmentCommandParameterType.LEDFlashRate:
                    break;
                case AssignmentCommandParameterType.SecurityReventLED:
                    break;
                case AssignmentCommandParameterType.SecurityLockState:
                    break;
                default:
                    break;
            }
            return levelValue;
        }

        /// <summary>
        /// Packs three settings into one word: the assignment type at bit 0, the restore value
        /// shifted left by 1 and the lock state shifted left by 4. The restore value stays clear of
        /// the lock state only while it is below 8. For type 1, restore 2 and lock 1, the steps
        /// give 1, then 1 | 4 = 5, then 5 | 16 = 21.
        /// </summary>
        public static ushort CalculateSecurityOptionsValue(SecurityAssignmentType securityAssignmentTypeValue, SecurityRestore securityRestoreValue, SecurityLockState securityLockStateValue)
        {
            int shiftBitCount = 0;
            ushort bitMask = (ushort)(0 | (int)securityAssignmentTypeValue);
            shiftBitCount = shiftBitCount + 1;
            bitMask = (ushort)(bitMask | ((ushort)securityRestoreValue << shiftBitCount));
            shiftBitCount = shiftBitCount + 3;
            bitMask = (ushort)(bitMask | ((ushort)securityLockStateValue << shiftBitCount));
            return bitMask;
        }

        /// <summary>
        /// Reverses CalculateProcessorLevelForParameterValueAndType for a block read back from the
        /// processor, returning the user value as an int.
        /// </summary>
        internal static int GetProcessorLevelAsInt(AssignmentParameterLocalBlock assignmentParameterBlock)
        {
            int levelValue;
            switch (assignmentParameterBlock.Type)
            {
                case AssignmentCommandParameterType.FanSpeedType:
                    // Maps the processor fan speed member back to the user enum member with the
                    // same name, and a name missing from the user enum throws.
                    ProcessorPresetLevelValuesForFanSpeedControlType parameterValue = (ProcessorPresetLevelValuesForFanSpeedControlType)assignmentParameterBlock.Value;
                    levelValue = (ushort)(int)Enum.Parse(typeof(LevelValuesForFanSpeedControlType), parameterValue.ToString());
                    break;
                case AssignmentCommandParameterType.Level:
                case AssignmentCommandParameterType.IndividualRampRate:
                case AssignmentCommandParameterType.OnLevel:
                case AssignmentCommandParameterType.RaiseLevel:
                case AssignmentCommandParameterType.LowerLevel:
                case AssignmentCommandParameterType.StpBiasLevel:
                case AssignmentCommandParameterType.PresetAssignBlockIndividualFadeTime:
                case AssignmentCommandParameterType.RecallPresetFadeTime:
                case AssignmentCommandParameterType.RecallPresetDelayTime:
                case AssignmentCommandParameterType.RecallSceneDelayTime:
                case AssignmentCommandParameterType.LutronivPresetTransTime:
                    // Reading .Value on the nullable result throws if the conversion returns null.
                    levelValue = (int)Utilities.GetProcessorLevelAs32BitUnsignedInteger((UInt16)assignmentParameterBlock.Value).Value;
                    break;
                case AssignmentCommandParameterType.IndividualBlindLevel:
                case AssignmentCommandParameterType.PresetBlindLevel:
                case AssignmentCommandParameterType.TiltLevel:
                case AssignmentCommandParameterType.RecallTiltLevel:
                    // Multiplies by 100 to undo the division used when sending, and 65280 is again
                    // passed through as is.
                    if ((UInt16)assignmentParameterBlock.Value != 65280)
                        levelValue = (int)Utilities.GetProcessorShadeLevelAs32BitUnsignedInteger((UInt16)assignmentParameterBlock.Value).Value * 100;
                    else
                        levelValue = (UInt16)assignmentParameterBlock.Value;
                    break;
                case AssignmentCommandParameterType.SecurityFlashLevel:
                case AssignmentCommandParameterType.SecurityBypassMaximumFlash:
                case AssignmentCommandParameterType.SecurityBypassMinimumFlash:
                    levelValue = Utilities.GetSecurityFlashValue((UInt16)assignmentParameterBlock.Value);
                    break;
                // Restore mode and the remaining types return the block value unchanged.
                case AssignmentCommandParameterType.GroupKeypadRestoreMode:
                case AssignmentCommandParameterType.TriggerMode:
                case AssignmentCommandParameterType.DecoderOperation:
                case AssignmentCommandParameterType.CeilingFanDirection:
                case AssignmentCommandParameterType.ButtonLEDRate:
                case AssignmentCommandParameterType.LEDTimeoutTime:
                case AssignmentCommandParameterType.LEDMode:
                case AssignmentCommandParameterType.ToggleMode:
                case AssignmentCommandParameterType.DELAY_TIME:
                case AssignmentCommandParameterType.AuxContactMode:
                case AssignmentCommandParameterType.AuxContactCount:
                case AssignmentCommandParameterType.Channel:
                case AssignmentCommandParameterType.MultiSceneAssignBlockRaiseLowerMode:
                case AssignmentCommandParameterType.TimeClockType:
                case AssignmentCommandParameterType.RelayType:
                case AssignmentCommandParameterType.SecurityReventLED:
                case AssignmentCommandParameterType.SecurityLockState:
                case AssignmentCommandParameterType.SetLEDState:
                case AssignmentCommandParameterType.LEDColor:
                case AssignmentCommandParameterType.LEDFlashRate:
                default:
                    levelValue = (int)assignmentParameterBlock.Value;
                    break;
            }
            return levelValue;
        }

        /// <summary>
        /// Replaces the fetch delegate, and passing null makes ParameterValue return the stored
        /// value again.
        /// </summary>
        internal void UpdateAssignmnentCommandParameterDelegate(AssignmentCommandParameterFetch assignmnentCommandParameterFetchDelegate)
                {
                        this.assignmnentCommandParameterDelegate = assignmnentCommandParameterFetchDelegate;
                }

        }
    }
