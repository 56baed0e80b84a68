/*
 * Defines the security-mode sequence, an automatic sequence that loops until it is stopped. Its
 * default steps are one step named after the area-control mode plus a local terminate preset. It
 * supplies the choices a user sees when assigning a command to it: leave unchanged, play back the
 * first step, or stop. It also narrows state conditions to running or stopped. Steps are added
 * through AddNewChildCommand rather than directly.
 */
namespace Belridor.Gulliver.DomainObjects {
    #region Using Directives

    using Infrastructure.BusinessRuleFramework;
    using Infrastructure.CommandFramework;
    using Infrastructure.ExceptionFramework;
    using Infrastructure.DomainObjectFramework;
    using Infrastructure.I18N;
    using Infrastructure.RuntimeDomainObjectFramework;
    using Infrastructure.Utilities;

    using InfoObjects.ReferenceInfo;

    using Belridor.Gulliver.DomainObjects.Commands;

    using System.Collections.Generic;
    using System.Collections.ObjectModel;

#endregion

    public class SecurityModeSequence : ModeSequence {
        /// <summary>
        /// Parameter value of the no-change entry built in GetListOfDisplayParameterValues.
        /// </summary>
        public const int UnaffectedLevelValue = -1;

        /// <summary>
        /// Written here from its one use, the parameter value of the stop entry built in
        /// GetListOfDisplayParameterValues; the first commit declares it nowhere. Only the named member is listed;
        /// its number (0: apart from the no-change -1 and the step numbers from 1) is inferred.
        /// </summary>
        public enum AdvanceOrChangeStateAction
        {
            GoFromLocalPresetToStop
        }

        /// <summary>
        /// Constructor for creating a new object of this class. Used only by the FetchService during Item fetch operation.
        /// </summary>
        internal SecurityModeSequence()
            : base() {
            // Only the object type is set here; the remaining state is filled in when the object
            // is fetched.
            this.ObjectType = ObjectType.SecurityModeSequence;
        }

        /// <summary>
        /// New sequences always loop until stopped, with Time set to 0 and auto tracking turned
        /// off.
        /// </summary>
        private SecurityModeSequence(string name, ProjectDomainObjectBase belridorParent)
            : base(name, ObjectType.SecurityModeSequence, SequenceType.AutomaticSequence, belridorParent) {
            this.TerminationCondition = SequenceTerminationCondition.LoopUntilStop;
            this.Time = 0;
            this.UseAutoTrackingForSequence = false;
        }

        internal static SecurityModeSequence Create(string name, ProjectDomainObjectBase belridorParent) {
            return new SecurityModeSequence(name, belridorParent);
        }

        /// <summary>
        /// Adds a single step with the localized area-control-mode name, then creates a local
        /// preset on the terminate container.
        /// </summary>
        protected override void AddDefaultSequenceSteps(LedLogicType ledLogic) {
            this.AddNewSequenceStep(BelridorI18NReader.GetReader().GetInstance().GetString(I18NConstant.IDS_STR_AREA_CONTROL_MODE));
            this.TerminatePresetContainer.CreateNewLocalPreset();
        }

        /// <summary>
        /// Builds up to three entries in a fixed order. First comes no change, with
        /// UnaffectedLevelValue as a ChangeToState; then playback of the first step, as
        /// AdvanceToStep with that step's number; then stop, as a Stop. The middle entry is left
        /// out when the first child step is not a SecurityModeSequenceStep, so callers may get two
        /// entries.
        /// </summary>
        public override ReadOnlyCollection<ParameterValueDisplayObject> GetListOfDisplayParameterValues() {
            IBelridorI18NReaderInstance i18NReaderInstance = BelridorI18NReader.GetReader().GetInstance();
            List<ParameterValueDisplayObject> displayParameterValues = new List<ParameterValueDisplayObject>();

            ParameterValueDisplayObject displayObject = new ParameterValueDisplayObject(i18NReaderInstance.GetString(I18NConstant.IDS_STR_NON_EGRESS_DOOR_BUTTON_NO_CHANGE), SecurityModeSequence.UnaffectedLevelValue, AssignmentCommandType.ChangeToState);
            displayParameterValues.Add(displayObject);

            // Indexes the first child step, so at least one step must exist;
            // AddDefaultSequenceSteps adds one.
            SecurityModeSequenceStep securityModeSequenceStepObject = this.GetChildSequenceSteps()[0] as SecurityModeSequenceStep;
            
            if(securityModeSequenceStepObject != null) {
                ParameterValueDisplayObject firstStepObject = new ParameterValueDisplayObject(i18NReaderInstance.GetString(I18NConstant.IDS_STR_ASQ_ACTION_CMD_ASQ_PLAYBACK_PRESET), (int)securityModeSequenceStepObject.StepNumber, AssignmentCommandType.AdvanceToStep);
                displayParameterValues.Add(firstStepObject);
            }                                                                                                                                     

            // The stop entry carries the GoFromLocalPresetToStop action, cast to int, as its
            // parameter value.
            displayObject = new ParameterValueDisplayObject(i18NReaderInstance.GetString(I18NConstant.IDS_STR_AREA_CONTROL_STOP), (int)SecurityModeSequence.AdvanceOrChangeStateAction.GoFromLocalPresetToStop, AssignmentCommandType.Stop);
            displayParameterValues.Add(displayObject);

            return displayParameterValues.AsReadOnly();
        }

        /// <summary>
        /// The command's result is cast as the sequence itself, and the last entry of its step list
        /// is returned as the step just added. An empty or null name uses the command overload that
        /// takes no name.
        /// </summary>
        private SecurityModeSequenceStep AddNewSequenceStep(string name) {
            SecurityModeSequence securityModeSequenceObject;

            if (string.IsNullOrEmpty(name)) {
                securityModeSequenceObject = new AddNewChildCommand(this, ObjectType.SequenceStep).Execute() as SecurityModeSequence;
            } else {
                securityModeSequenceObject = new AddNewChildCommand(this, ObjectType.SequenceStep, name).Execute() as SecurityModeSequence;
            }

            return (SecurityModeSequenceStep)securityModeSequenceObject.ChildSequenceSteps[securityModeSequenceObject.ChildSequenceSteps.Count - 1];
        }

        #region Notification handling
        /// <summary>
        /// For the sequence-state property, only Running and Stopped are offered, combined into one
        /// composite operand. Every other property falls back to the base class.
        /// </summary>
        public override ConditionOperandValueBase GetConditionOperandValue(RuntimePropertyNumberEnum propertyEnum, ConditionType conditionType) {

            ConditionOperandValueBase conditionOperandValue;
            if (propertyEnum == RuntimePropertyNumberEnum.RP_SEQ_STATE) {
                List<object> runningAndStop = new List<object>();
                runningAndStop.Add(SequenceState.Running);
                runningAndStop.Add(SequenceState.Stopped);
                conditionOperandValue = new CompositeConditionOperandValue(runningAndStop);
            } else {
                conditionOperandValue = base.GetConditionOperandValue(propertyEnum, conditionType);
            }
            return conditionOperandValue;
        }
        #endregion Notification handling
    }
}
