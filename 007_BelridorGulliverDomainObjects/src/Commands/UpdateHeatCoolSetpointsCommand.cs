/*
 * Writes a heat and a cool setpoint onto a preset assignment as its two actual setpoint
 * parameters. Fractional inputs are rounded when the command is built. At execute time the current
 * values are read, and the order of the two writes is picked by comparing the new cool value with
 * the midpoint of the current pair. Any other target is left untouched, and undo throws an
 * exception keyed UnAuthorizedOperation.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System;

namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal class UpdateHeatCoolSetpointsCommand : CommandBase
    {
        #region Private Members

        /// <summary>
        /// Filled from the current parameters each time ExecuteDo runs on a preset assignment.
        /// </summary>
        private int oldHeatSetpoint;
        private int oldCoolSetpoint;

        #endregion

        #region Public Properties

        public int HeatSetpoint { get; private set; }
        public int CoolSetpoint { get; private set; }
        /// <summary>
        /// Stored and exposed; ExecuteDo does not read it.
        /// </summary>
        public bool DoesSetPointHaveMultiplyFactor { get; private set; }

        #endregion

        #region Constructor

        internal UpdateHeatCoolSetpointsCommand(ProjectDomainObjectBase objectBase, int heatSetpoint, int coolSetpoint, bool doesSetpointHaveMultiplyFactor)
            : base(objectBase)
        {
            HeatSetpoint = heatSetpoint;
            CoolSetpoint = coolSetpoint;
            DoesSetPointHaveMultiplyFactor = doesSetpointHaveMultiplyFactor;
        }

        /// <summary>
        /// Math.Round defaults to rounding halves to even, so 70.5 becomes 70 and 71.5 becomes 72.
        /// </summary>
        internal UpdateHeatCoolSetpointsCommand(ProjectDomainObjectBase objectBase, double heatSetpoint, double coolSetpoint, bool doesSetpointHaveMultiplyFactor)
            : base(objectBase)
        {
            HeatSetpoint = (int)Math.Round(heatSetpoint);
            CoolSetpoint = (int)Math.Round(coolSetpoint);
            DoesSetPointHaveMultiplyFactor = doesSetpointHaveMultiplyFactor;
        }

        #endregion

        protected override void ExecuteDo()
        {
            PresetAssignment presetAssignment = Target as PresetAssignment;
            // Targets other than a PresetAssignment are silently skipped.
            if (presetAssignment != null)
            {
                oldHeatSetpoint = presetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.Setpoint1Actual).ParameterValue;
                oldCoolSetpoint = presetAssignment.GetAssignmentCommandParameter(AssignmentCommandParameterType.Setpoint2Actual).ParameterValue;
                // The right side is the integer midpoint of the current pair. For example, heat 68
                // and cool 76 give 68 - (-8/2) = 72, so a new cool of 80 is written before heat,
                // and a new cool of 70 is written after it.
                if (CoolSetpoint > oldHeatSetpoint - (oldHeatSetpoint - oldCoolSetpoint) / 2)
                {
                    presetAssignment.UpdateParameter(AssignmentCommandParameterType.Setpoint2Actual, CoolSetpoint);
                    presetAssignment.UpdateParameter(AssignmentCommandParameterType.Setpoint1Actual, HeatSetpoint);
                }
                else
                {
                    presetAssignment.UpdateParameter(AssignmentCommandParameterType.Setpoint1Actual, HeatSetpoint);
                    presetAssignment.UpdateParameter(AssignmentCommandParameterType.Setpoint2Actual, CoolSetpoint);
                }
            }
        }

        protected override void UndoDo()
        {
            throw new BelridorException(I18NStringKey.UnAuthorizedOperation);
        }

        protected override string GetName()
        {
            return "UpdateHeatCoolSetpoints";
        }

        /// <summary>
        /// The multiply-factor flag is not listed among the parameters.
        /// </summary>
        public override object[] CommandParameters => new object[] { Target, HeatSetpoint, CoolSetpoint };
    }
}
