/*
 * Holds a fixed table, built once on first use, that maps each assignment command type to the
 * command type it reports as and to the ordered list of parameter types it carries. Instance
 * creates the single object lazily, and AssignmentCommandInfos fills its dictionary lazily by
 * calling Initialize. Initialize adds each row through AddEntry, which goes back through that same
 * property. Callers reach the table only through the static GetAssignmentCommandInfo, which
 * returns the shared AssignmentCommandInfo for a type, or null when the type has no row. Each
 * AssignmentCommandInfo copies its parameter types when it is built and gives them out only as a
 * read-only view.
 */
using System.Collections.Generic;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using System.Collections.ObjectModel;

namespace Belridor.Gulliver.InfoObjects.ReferenceInfo
{
    /// <summary>
    /// Information about each assignment command and its parameter list
    /// </summary>
    public class AssignmentCommandParameterInfo
    {
        #region Private Class Members

        /// <summary>
        /// Collection of assignment command info
        /// (keyed by assignment command type)
        /// </summary>
        private Dictionary<AssignmentCommandType, AssignmentCommandInfo> assignmentCommandInfos;

        /// <summary>
        /// Singleton instance of this object
        /// </summary>
        static AssignmentCommandParameterInfo instance;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        private AssignmentCommandParameterInfo() { }

        #endregion

        #region Private Properties

        /// <summary>
        /// Collection of assignment command info
        /// </summary>
        private Dictionary<AssignmentCommandType, AssignmentCommandInfo> AssignmentCommandInfos
        {
            get
            {
                // The field stays null until the first read, so the table is built on demand;
                // every later read goes straight to the return and sees the same dictionary.
                if (this.assignmentCommandInfos == null)
                {
                    // The field must be assigned before Initialize runs, because AddEntry adds
                    // through this same property; if the field were still null, each AddEntry
                    // would start another build and recurse without end.
                    this.assignmentCommandInfos = new Dictionary<AssignmentCommandType, AssignmentCommandInfo>();
                    // If Initialize throws part way, for example when Dictionary.Add meets a
                    // command type that was already added, the exception leaves this getter with
                    // the field already set, so later reads return only the rows added before that
                    // point.
                    Initialize();
                }

                return this.assignmentCommandInfos;
            }
        }

        /// <summary>
        /// Singleton instance of this object
        /// </summary>
        static AssignmentCommandParameterInfo Instance
        {
            get
            {
                // Created on first use by GetAssignmentCommandInfo; the private constructor leaves
                // this getter as the only place an instance comes from, and because that
                // constructor is empty, building the table waits until AssignmentCommandInfos is
                // first read.
                if (instance == null)
                {
                    instance = new AssignmentCommandParameterInfo();
                }

                return instance;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Adds an entry to the AssignmentCommandInfos collection
        /// </summary>
        /// <param name="assignmentCommandType">Assignment Command type</param>
        /// <param name="assignmentCommandTypeToReturn">Assignment Command type to return</param>
        /// <param name="assignmentCommandParameterTypes">Array of Assignment command parameter types</param>
        void AddEntry(AssignmentCommandType assignmentCommandType, AssignmentCommandType assignmentCommandTypeToReturn, params AssignmentCommandParameterType[] assignmentCommandParameterTypes)
        {
            // Each command type may be added once: Dictionary.Add throws ArgumentException on a
            // repeated key rather than replacing the row. The params array keeps the order written
            // at the call site, and ParameterList later reports the types in that order; a row
            // with no parameter types gets an empty list, not null.
            AssignmentCommandInfos.Add(assignmentCommandType, new AssignmentCommandInfo(assignmentCommandTypeToReturn, assignmentCommandParameterTypes));
        }

        /// <summary>
        /// Initializes all info objects maintained by this reference
        /// </summary>
        void Initialize()
        {
            // The first argument is the key, the second is the type the row reports through
            // AssignmentCommandTypeToReturn, and the rest are its parameter types in order. Here
            // the key and reported type match, and the parameters are Level, Fade, Delay.
            AddEntry(AssignmentCommandType.GotoLevel, AssignmentCommandType.GotoLevel, AssignmentCommandParameterType.Level, AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.Delay);
            // Several level-style commands report as GotoLevel but keep their own first parameter.
            // For GotoSwitchedLevel the lookup gives AssignmentCommandTypeToReturn GotoLevel and
            // ParameterList SwitchedLevel, Fade, Delay, so only the first parameter sets it apart
            // from a plain GotoLevel row.
            AddEntry(AssignmentCommandType.GotoSwitchedLevel, AssignmentCommandType.GotoLevel, AssignmentCommandParameterType.SwitchedLevel, AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.Delay);
            AddEntry(AssignmentCommandType.GotoLevelWithOptions, AssignmentCommandType.GotoLevelWithOptions, AssignmentCommandParameterType.Level, AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.LevelOptions);
            AddEntry(AssignmentCommandType.GotoScene, AssignmentCommandType.GotoScene, AssignmentCommandParameterType.SceneNumber, AssignmentCommandParameterType.Delay);
            AddEntry(AssignmentCommandType.SetDaylightingState, AssignmentCommandType.SetDaylightingState, AssignmentCommandParameterType.DaylightingState, AssignmentCommandParameterType.Delay);
            AddEntry(AssignmentCommandType.GoToWallState, AssignmentCommandType.GoToWallState, AssignmentCommandParameterType.WallState, AssignmentCommandParameterType.Delay);
            // The same pattern applies here and in the shade level, maintained closure level,
            // speed and exhaust rows below: each puts its own kind of level first and reports as
            // GotoLevel.
            AddEntry(AssignmentCommandType.GotoQedPosition, AssignmentCommandType.GotoLevel, AssignmentCommandParameterType.QedPosition, AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.Delay);
            AddEntry(AssignmentCommandType.SetAfterHoursState, AssignmentCommandType.SetAfterHoursState, AssignmentCommandParameterType.AfterHoursState, AssignmentCommandParameterType.Delay);
            AddEntry(AssignmentCommandType.GoToShadeLevel, AssignmentCommandType.GotoLevel, AssignmentCommandParameterType.ShadeLevel, AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.Delay);
            AddEntry(AssignmentCommandType.GoToMaintainedClosureLevel, AssignmentCommandType.GotoLevel, AssignmentCommandParameterType.MaintainedClosureLevel, AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.Delay);
            AddEntry(AssignmentCommandType.Pulse, AssignmentCommandType.Pulse, AssignmentCommandParameterType.PulseTime, AssignmentCommandParameterType.Delay);
            AddEntry(AssignmentCommandType.SetTimeClockState, AssignmentCommandType.SetTimeClockState, AssignmentCommandParameterType.TimeClockState, AssignmentCommandParameterType.Delay);
            AddEntry(AssignmentCommandType.GotoSpeed, AssignmentCommandType.GotoLevel, AssignmentCommandParameterType.FanSpeed, AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.Delay);
            AddEntry(AssignmentCommandType.GotoExhaust, AssignmentCommandType.GotoLevel, AssignmentCommandParameterType.FanExhaust, AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.Delay);
            AddEntry(AssignmentCommandType.SetHyperionState, AssignmentCommandType.SetHyperionState, AssignmentCommandParameterType.HyperionState, AssignmentCommandParameterType.Delay);
            AddEntry(AssignmentCommandType.SetHyperionMode, AssignmentCommandType.SetHyperionMode, AssignmentCommandParameterType.HyperionMode, AssignmentCommandParameterType.Delay);

            //Sequencetype objects
            AddEntry(AssignmentCommandType.GoToSequenceStep, AssignmentCommandType.GoToSequenceStep, AssignmentCommandParameterType.StepNumber, AssignmentCommandParameterType.Delay);
            // Apart from GoToSequenceStep and SequencePause, the sequence commands carry only
            // Delay, so their ParameterList holds a single item.
            AddEntry(AssignmentCommandType.SequenceStartNext, AssignmentCommandType.SequenceStartNext, AssignmentCommandParameterType.Delay);
            AddEntry(AssignmentCommandType.SequenceStop, AssignmentCommandType.SequenceStop, AssignmentCommandParameterType.Delay);
            AddEntry(AssignmentCommandType.SequencePause, AssignmentCommandType.SequencePause, AssignmentCommandParameterType.PauseTime, AssignmentCommandParameterType.Delay);
            AddEntry(AssignmentCommandType.SequencePrevious, AssignmentCommandType.SequencePrevious, AssignmentCommandParameterType.Delay);
            AddEntry(AssignmentCommandType.SequenceContinue, AssignmentCommandType.SequenceContinue, AssignmentCommandParameterType.Delay);

            // Stop is given no parameter types, so its ParameterList is empty; the Open, Close,
            // SetBacklightIntensity, SetStatusIntensity and TemperatureSensors rows below are the
            // same.
            AddEntry(AssignmentCommandType.Stop, AssignmentCommandType.Stop);

            //Security assignments
            //If there are any changes done in the existing assignment commands, 
            //we'll need to edit the bits in the AssignmentNumber field of Assignment class accordingly

            AddEntry(AssignmentCommandType.GoToSecurityFlash, AssignmentCommandType.Flash, AssignmentCommandParameterType.FlashRate, AssignmentCommandParameterType.SecurityFlashLevel, AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.SecurityOptions);
            // Both security flash commands report as Flash, which has no row of its own in this
            // table, so passing Flash to GetAssignmentCommandInfo returns null. Every security row
            // puts SecurityOptions last, after Delay.
            AddEntry(AssignmentCommandType.GoToSecuritySwitchedFlash, AssignmentCommandType.Flash, AssignmentCommandParameterType.FlashRate, AssignmentCommandParameterType.SecuritySwitchedFlashLevel, AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.SecurityOptions);
            AddEntry(AssignmentCommandType.GoToSecurityLevel, AssignmentCommandType.GotoLevel, AssignmentCommandParameterType.SecurityLevel, AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.SecurityOptions);
            AddEntry(AssignmentCommandType.GoToSecuritySwitchedLevel, AssignmentCommandType.GotoLevel, AssignmentCommandParameterType.SecuritySwitchedLevel, AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.SecurityOptions);
            AddEntry(AssignmentCommandType.GoToSecurityShadeLevel, AssignmentCommandType.GotoLevel, AssignmentCommandParameterType.SecurityShadeLevel, AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.SecurityOptions);
            

            // GoToLockState and GoToDeviceLockState further down have the same parameter list,
            // LockState, LockedLevel, Fade, Delay, but each reports as itself.
            AddEntry(AssignmentCommandType.GoToLockState, AssignmentCommandType.GoToLockState, AssignmentCommandParameterType.LockState, AssignmentCommandParameterType.LockedLevel, AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.Delay);
            // Some rows carry no Delay at all, such as this one, SetTimeClockMode, the HVAC rows
            // and the venetian blind rows, so a caller cannot assume that Delay is present or that
            // it comes last.
            AddEntry(AssignmentCommandType.StartDaliEmergencyTest, AssignmentCommandType.StartDaliEmergencyTest, AssignmentCommandParameterType.DaliEmergencyTestType);
            // This row uses the same Level parameter type as GotoLevel, as do the occupied and
            // unoccupied rows below; the occupied rows include Fade, while the unoccupied rows
            // carry only Level and Delay.
            AddEntry(AssignmentCommandType.SetDaylightingTSP, AssignmentCommandType.SetDaylightingTSP, AssignmentCommandParameterType.Level, AssignmentCommandParameterType.Delay);
            AddEntry(AssignmentCommandType.SetTimeClockMode, AssignmentCommandType.SetTimeClockMode, AssignmentCommandParameterType.TimeClockMode);
            AddEntry(AssignmentCommandType.SetOccupiedLevel, AssignmentCommandType.SetOccupiedLevel, AssignmentCommandParameterType.Level, AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.Delay);
            AddEntry(AssignmentCommandType.SetOccupiedLevelAndEvaluate, AssignmentCommandType.SetOccupiedLevelAndEvaluate, AssignmentCommandParameterType.Level, AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.Delay);
            AddEntry(AssignmentCommandType.SetUnOccupiedLevel, AssignmentCommandType.SetUnOccupiedLevel, AssignmentCommandParameterType.Level, AssignmentCommandParameterType.Delay);
            AddEntry(AssignmentCommandType.SetUnoccupiedLevelAndEvaluate, AssignmentCommandType.SetUnoccupiedLevelAndEvaluate, AssignmentCommandParameterType.Level, AssignmentCommandParameterType.Delay);
            AddEntry(AssignmentCommandType.GoToVariableState, AssignmentCommandType.GoToVariableState, AssignmentCommandParameterType.VariableState, AssignmentCommandParameterType.Delay);

            AddEntry(AssignmentCommandType.GoToDMXColorLevel, AssignmentCommandType.GotoLevel, AssignmentCommandParameterType.ColorLevel, AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.Delay);
            // The HVAC rows carry set point and delta values but neither Fade nor Delay;
            // HVACGoToSystemMode lists the mode before both set points and puts GreenOffset last.
            AddEntry(AssignmentCommandType.UpdateHVACData, AssignmentCommandType.UpdateHVACData, AssignmentCommandParameterType.HeatSetPointLevel, AssignmentCommandParameterType.CoolSetPointLevel);
            AddEntry(AssignmentCommandType.AdjustHvacZoneDeltas, AssignmentCommandType.AdjustHvacZoneDeltas, AssignmentCommandParameterType.TargetSetPoint, AssignmentCommandParameterType.PositiveDeltaValue, AssignmentCommandParameterType.NegativeDeltaValue); 
            AddEntry(AssignmentCommandType.HVACGoToSystemMode, AssignmentCommandType.HVACGoToSystemMode, AssignmentCommandParameterType.HVACSystemMode, AssignmentCommandParameterType.HeatSetPointLevel, AssignmentCommandParameterType.CoolSetPointLevel, AssignmentCommandParameterType.GreenOffset);
            // Here Level comes after TrimLevelPercentage, so Level is not always the first
            // parameter in a row.
            AddEntry(AssignmentCommandType.GoToGreenTrim, AssignmentCommandType.GoToGreenTrim, AssignmentCommandParameterType.TrimLevelPercentage, AssignmentCommandParameterType.Level, AssignmentCommandParameterType.Fade);
            AddEntry(AssignmentCommandType.Open, AssignmentCommandType.Open);
            AddEntry(AssignmentCommandType.Close, AssignmentCommandType.Close);
            AddEntry(AssignmentCommandType.GoToShadeLevelWithTilt, AssignmentCommandType.GoToShadeLevelWithTilt, AssignmentCommandParameterType.ShadeLevel, AssignmentCommandParameterType.BlindsTilt, AssignmentCommandParameterType.Delay);
            // The security tilt row reports as the plain GoToShadeLevelWithTilt, with
            // SecurityBlindLevel in place of ShadeLevel and SecurityOptions added at the end.
            AddEntry(AssignmentCommandType.GoToSecurityShadeLevelWithTilt, AssignmentCommandType.GoToShadeLevelWithTilt, AssignmentCommandParameterType.SecurityBlindLevel, AssignmentCommandParameterType.BlindsTilt, AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.SecurityOptions);
            AddEntry(AssignmentCommandType.OpenVenetianBlind, AssignmentCommandType.OpenVenetianBlind, AssignmentCommandParameterType.VenetianBlindAffectedProperties);
            AddEntry(AssignmentCommandType.CloseVenetianBlind, AssignmentCommandType.CloseVenetianBlind, AssignmentCommandParameterType.VenetianBlindAffectedProperties);
            AddEntry(AssignmentCommandType.GoToIntegrationCommand, AssignmentCommandType.GoToIntegrationCommand, AssignmentCommandParameterType.IntegrationCommand, AssignmentCommandParameterType.Delay);
            // OpenMotor and CloseMotor report as Open and Close but, unlike those rows, they carry
            // Delay.
            AddEntry(AssignmentCommandType.OpenMotor, AssignmentCommandType.Open, AssignmentCommandParameterType.Delay);
            AddEntry(AssignmentCommandType.CloseMotor, AssignmentCommandType.Close, AssignmentCommandParameterType.Delay);
            AddEntry(AssignmentCommandType.SetActiveSlider, AssignmentCommandType.SetActiveSlider, AssignmentCommandParameterType.CsdIdForSlider, AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.Delay);
            AddEntry(AssignmentCommandType.GoToDeviceLockState, AssignmentCommandType.GoToDeviceLockState, AssignmentCommandParameterType.LockState, AssignmentCommandParameterType.LockedLevel, AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.Delay);
            AddEntry(AssignmentCommandType.StopAfterClose, AssignmentCommandType.StopAfterClose, AssignmentCommandParameterType.VenetianBlindAffectedProperties);
            AddEntry(AssignmentCommandType.StopAfterOpen, AssignmentCommandType.StopAfterOpen, AssignmentCommandParameterType.VenetianBlindAffectedProperties);
            AddEntry(AssignmentCommandType.SetBacklightIntensity, AssignmentCommandType.SetBacklightIntensity);
            // SetStatusIntensity reports as SetBacklightIntensity, and both rows have empty
            // parameter lists.
            AddEntry(AssignmentCommandType.SetStatusIntensity, AssignmentCommandType.SetBacklightIntensity);
            AddEntry(AssignmentCommandType.TemperatureSensors, AssignmentCommandType.TemperatureSensors);
            // This is the longest row, with ten parameter types from Level through CCT in the
            // order given, so ParameterList.Count is 10 for GoToLoadState.
            AddEntry(AssignmentCommandType.GoToLoadState, AssignmentCommandType.GoToLoadState, AssignmentCommandParameterType.Level, AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.CIE1931X, AssignmentCommandParameterType.CIE1931Y, AssignmentCommandParameterType.ColorSwatchTemplateID, AssignmentCommandParameterType.Vibrancy, AssignmentCommandParameterType.AutoVibrancy, AssignmentCommandParameterType.WarmDimCurveId, AssignmentCommandParameterType.CCT);
            AddEntry(AssignmentCommandType.GoToNaturalShow, AssignmentCommandType.GoToNaturalShow, AssignmentCommandParameterType.Level, AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.NaturalShowObjectId);
            AddEntry(AssignmentCommandType.ActivateKaleidoDisplay, AssignmentCommandType.ActivateKaleidoDisplay, AssignmentCommandParameterType.Level, AssignmentCommandParameterType.Fade, AssignmentCommandParameterType.Delay, AssignmentCommandParameterType.Vibrancy, AssignmentCommandParameterType.KaleidoDisplayID);
            AddEntry(AssignmentCommandType.SetNaturalLightOptimizerEnabledState, AssignmentCommandType.SetNaturalLightOptimizerEnabledState, AssignmentCommandParameterType.NaturalLightOptimizerEnabledState);
            // UpdateRentableSpaceProperties carries six state parameters and no Delay or Fade.
            AddEntry(AssignmentCommandType.UpdateRentableSpaceProperties, AssignmentCommandType.UpdateRentableSpaceProperties, AssignmentCommandParameterType.RentedSpaceState, AssignmentCommandParameterType.AutomationEnabled, AssignmentCommandParameterType.MakeUpRoomState, AssignmentCommandParameterType.DoNotDisturbState, AssignmentCommandParameterType.TurnDownSceneActivationPending, AssignmentCommandParameterType.InitialEntryPending);
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Returns AssignmentCommandInfo object for the requested assignment command type
        /// </summary>
        /// <param name="assignmentCommandType">assignment command type</param>
        /// <returns>AssignmentCommandInfo object for the requested assignment command type</returns>
        static public AssignmentCommandInfo GetAssignmentCommandInfo(AssignmentCommandType assignmentCommandType)
        {
            // Reading AssignmentCommandInfos here builds the singleton and the table on the first
            // call. A type with no row, such as Flash, which appears only as a reported type,
            // gives null rather than an exception, so callers must check for null.
            if (!Instance.AssignmentCommandInfos.ContainsKey(assignmentCommandType))
            {
                return null;
            }

            // Every call for a given type returns the same AssignmentCommandInfo object; it has no
            // setters and shows its list only read-only, so callers share it without copying.
            return Instance.AssignmentCommandInfos[assignmentCommandType];
        }
        #endregion

        #region AssignmentCommandInfo Class

        /// <summary>
        /// Information about a single command and its parameters
        /// </summary>
        public class AssignmentCommandInfo
        {
            #region Private Class Members

            /// <summary>
            /// Assignment Command type to be used in pulse time conversion
            /// </summary>
            private AssignmentCommandType assignmentCommandTypeToReturn;

            /// <summary>
            /// List of Assignment Command Parameter Types to be returned by GetCommandsAndValuesList
            /// </summary>
            private List<AssignmentCommandParameterType> parameterList;

            #endregion

            #region Constructor

            /// <summary>
            /// Initializes a new instance of information about an assignment to a switch time object
            /// </summary>
            /// <param name="assignmentCommandTypeToReturn">Assignment Command type to be used in pulse time conversion</param>
            /// <param name="assignmentCommandParameterTypes">An array of assignment command parameter types</param>
            public AssignmentCommandInfo(AssignmentCommandType assignmentCommandTypeToReturn, params AssignmentCommandParameterType[] assignmentCommandParameterTypes)
            {
                // Stored as given; it may equal the key the info is stored under, or name another
                // type, including one that has no row of its own.
                this.assignmentCommandTypeToReturn = assignmentCommandTypeToReturn;
                // Copies the params array into a new list, so later changes to the array the
                // caller passed do not reach this object; with no types given, the params form
                // passes an empty array and the list is empty.
                this.parameterList = new List<AssignmentCommandParameterType>(assignmentCommandParameterTypes);
            }
            #endregion

            #region Public Properties

            /// <summary>
            /// Returns a assignment command type to be used in pulse time conversion
            /// </summary>
            public AssignmentCommandType AssignmentCommandTypeToReturn
            {
                get
                {
                    return this.assignmentCommandTypeToReturn;
                }
            }

            /// <summary>
            /// Returns a list of Assignment Command Parameter Types to be returned by GetCommandsAndValuesList
            /// </summary>
            public ReadOnlyCollection<AssignmentCommandParameterType> ParameterList
            {
                get
                {
                    // AsReadOnly wraps the private list without copying it, so each read gets a
                    // new wrapper, but callers cannot add, remove or replace items through it.
                    return this.parameterList.AsReadOnly();
                }
            }
            #endregion
        }

        #endregion
    }

   
}
